/*
 * Grasshopper components that build structural model objects: a point contact property and beam
 * elements. Each component gets a new object from ggGHUtil, stores its ID in mExistData, and in
 * ClearData releases every stored ID before calling the base clear, so objects from an earlier
 * solve are freed when the component recomputes. The property component copies each input onto the
 * allocated property only when that input's GetData call succeeds. The beam components take either
 * a centreline curve or two end nodes, find a reference point on the element, turn the orientation
 * input into a point or node ID near that reference, and pass everything to ggGHUtil.allocateBeam.
 * The hidden variant repeats the beam logic but has no beam ID input.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.Kernel.Parameters;

using ZenviNia.Structure;

namespace ZenviNia.GH.Structure
{
    using STRAND7 = ZenviNia.Structure.STRAND7;
    /// <summary>
    /// Component that outputs a STRAND7 point contact property wrapped in GH_StructPropSec; its
    /// parameter indices in SolveInstance must match the order in RegisterInputParams.
    /// </summary>
    public class ggSTR7CreatePointContactProperty : ggGHCompStructureAttributes
    {
        public ggSTR7CreatePointContactProperty() : base(ggGH.mPref + "CreatePointContactProp", "ggPCP", "Create Structural Point Contact Property") { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Each ID in mExistData came from a successful allocation in SolveInstance. They are
        /// released first and the list is then emptied, so no ID is released twice and none is left
        /// behind when the base clear runs.
        /// </summary>
        public override void ClearData()
        {
            foreach (int id in mExistData)
                ggGHUtil.releaseSectionProperty(id);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
            pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Influence", "I", "Load Influencer", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Results", "R", "Results Saved for elements", GH_ParamAccess.item, true);

            // The enum names serve two purposes: they are summarised into the description, and
            // they give the integer parameter its named values. pManager[5] is found by position,
            // so inserting a parameter before it would shift indices 5, 11, 12 and 15 here and
            // every GetData index in SolveInstance.
            string[] enumStrings = Enum.GetNames(typeof(STRAND7.ContactType));
            pManager.AddIntegerParameter("Type", "T", "Contact type" + ggGHBasic.summarizeEnum(enumStrings), GH_ParamAccess.item, (int)STRAND7.ContactType.Normal);
            ggGHBasic.setIntParameterWithEnum(pManager[5] as Param_Integer, enumStrings);
            pManager.AddNumberParameter("InitialAxialStiffness", "S", "Initial Axial Stiffness N/m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("FrictionC1", "F", "Friction Coefficient C1", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("FrictionC2", "F", "Friction Coefficient C2", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("DynamicStiff", "D", "DynamicStiff", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("ContactStrain", "S", "Contact Strain Tolerance", GH_ParamAccess.item, 1E-5);
            enumStrings = Enum.GetNames(typeof(STRAND7.YieldSurfaceType));
            pManager.AddIntegerParameter("Yield", "Y", "Yield Surface type" + ggGHBasic.summarizeEnum(enumStrings), GH_ParamAccess.item, (int)STRAND7.YieldSurfaceType.Rectangular);
            ggGHBasic.setIntParameterWithEnum(pManager[11] as Param_Integer, enumStrings);
            enumStrings = Enum.GetNames(typeof(STRAND7.FrictionModelType));
            pManager.AddIntegerParameter("Friction", "M", "Friction Model type" + ggGHBasic.summarizeEnum(enumStrings), GH_ParamAccess.item, (int)STRAND7.FrictionModelType.Elastic);
            ggGHBasic.setIntParameterWithEnum(pManager[12] as Param_Integer, enumStrings);
            pManager.AddBooleanParameter("Update", "U", "Update Direction", GH_ParamAccess.item, true);
            pManager.AddNumberParameter("MaxTension", "T", "Max Tension N", GH_ParamAccess.item, 0);
            enumStrings = Enum.GetNames(typeof(STRAND7.TakeupType));
            pManager.AddIntegerParameter("TakeupType", "T", "Takeup Type" + ggGHBasic.summarizeEnum(enumStrings), GH_ParamAccess.item, (int)STRAND7.TakeupType.Tension);
            ggGHBasic.setIntParameterWithEnum(pManager[15] as Param_Integer, enumStrings);

            // Color has no default value, so it is marked optional; a missing colour leaves the
            // property's own colour unchanged.
            pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Structure Section Property ", "P", "Structural Section Property", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // propID starts at 1, which matches the PID default. The "as" cast gives null if
            // allocation fails or returns another type, and in that case the component sets no
            // output.
            int propID = 1;
            string name = "";
            DA.GetData(0, ref name);
            DA.GetData(1, ref propID);
            STRAND7.STRAND7PointContactProp pcp = ggGHUtil.allocatePointContactProp(name, propID) as STRAND7.STRAND7PointContactProp;
            if (pcp != null)
            {
                GH_Colour col = new GH_Colour();
                if (DA.GetData(2, ref col))
                    pcp.Color = col.Value;
                // bData is reused for every boolean input. Each assignment sits inside its own
                // successful GetData check, so a failed read never copies an earlier input's
                // value.
                bool bData = true;
                if (DA.GetData(3, ref bData))
                    pcp.LoadInfluencer = bData;
                if (DA.GetData(4, ref bData))
                    pcp.ResultsSaved = bData;

                // iData holds the raw integer for each enum input. It is cast straight to the enum
                // type, so a number outside the named values reaches the property setter
                // unchanged.
                int iData = 0;
                if (DA.GetData(5, ref iData))
                {
                    // Any exception from the setter is swallowed, so a rejected contact type still
                    // lets the property be output with its previous value.
                    try
                    {
                        pcp.ContactType = (STRAND7.ContactType)iData;
                    }
                    catch { }
                }
                // dData is shared by the numeric inputs in the same way bData is shared by the
                // booleans. For example, InitialAxialStiffness left at its default of 0 writes 0
                // to the property.
                double dData = 0;
                if (DA.GetData(6, ref dData))
                    pcp.InitialAxialStiffness = dData;
                if (DA.GetData(7, ref dData))
                    pcp.FrictionC1 = dData;
                if (DA.GetData(8, ref dData))
                    pcp.FrictionC2 = dData;
                if (DA.GetData(9, ref bData))
                    pcp.DynamicStiff = bData;
                if (DA.GetData(10, ref dData))
                    pcp.ContactStrainTolerance = dData;
                // Yield surface, friction model and takeup type below follow the same guarded
                // cast-and-assign pattern as the contact type.
                if (DA.GetData(11, ref iData))
                {
                    try
                    {
                        pcp.YieldSurface = (STRAND7.YieldSurfaceType)iData;
                    }
                    catch { }
                }
                if (DA.GetData(12, ref iData))
                {
                    try
                    {
                        pcp.FrictionModel = (STRAND7.FrictionModelType)iData;
                    }
                    catch { }
                }
                if (DA.GetData(13, ref bData))
                    pcp.UpdateDir = bData;
                if (DA.GetData(14, ref dData))
                    pcp.MaxTension = dData;
                if (DA.GetData(15, ref iData))
                {
                    try
                    {
                        pcp.TakeupType = (STRAND7.TakeupType)iData;
                    }
                    catch { }
                }

                // The ID is recorded only after the property is fully configured and wrapped, so
                // ClearData releases exactly the properties that reached the output.
                GH_StructPropSec section = new GH_StructPropSec(pcp);
                mExistData.Add(pcp.ID);
                DA.SetData(0, section);
            }
        }

        public override Guid ComponentGuid => new Guid("6ef460b4-72c4-4110-8140-a1a638578c28");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.props;
    }
    /// <summary>
    /// Component that builds one beam element from a section property ID, end nodes or a centreline
    /// curve, and an optional orientation.
    /// </summary>
    public class ggSTR7CreateBeam : ggGHCompStructureElement
    {
        public ggSTR7CreateBeam() : base(ggGH.mPref + "CreateBeam", "ggBeam", "Create Structural Beam") { }
        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        /// <summary>
        /// Every element ID recorded by SolveInstance is released through releaseElement before the
        /// list and base data are cleared.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                         ggGHUtil.releaseElement(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Input order: 0 property, 1 first node or curve, 2 second node, 3 orientation, 4
            // angle, 5 group, 6 beam ID, 7 attributes. Inputs 2 to 7 are optional, but the second
            // node is still needed when input 1 is not a curve.
            pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node/CL", "NCL", "First Node or Curve CL", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node", GH_ParamAccess.item);
            pManager.AddGenericParameter("Orientation", "O", "Orientation Vector or Surface Normal", GH_ParamAccess.item);
            pManager[2].Optional = pManager[3].Optional = true;
            pManager.AddNumberParameter("Angle", "A", "Section profile orientation Angle (Degrees)", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Group", "G", "Group id", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ID", "I", "Beam id", GH_ParamAccess.item);
            pManager.AddGenericParameter("Beam Atts", "A", "Attributes of Beam", GH_ParamAccess.item);
            pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Beam", "B", "Structural Model Beam", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double dAngle = 0;

            IGH_Goo Obj = null;
            IGH_Goo NodeN = null;
            Point3d nodePt2 = Point3d.Unset;
            Point3d nodePt = Point3d.Unset;        //provisional node
            Point3d ori = Point3d.Unset;            //orientation position

            // Distinct negative sentinels mark node IDs that were not supplied. Lookups below run
            // only for IDs above zero, and unresolved values are passed to allocateBeam as they
            // are.
            int iNode = -1, jNode = -2, kNode = -3;

            int num = 0;
            // Without a section property ID, nothing is produced.
            if (DA.GetData(0, ref num))
            {
                Point3d rhPt = new Point3d();
                if (DA.GetData(1, ref Obj))
                {
                    Curve crv = null;
                    // Curve conversion is tried first. Otherwise the first input is read as an
                    // integer node ID, then as a GH_Node, then as a point. If none of these match,
                    // the method returns with no output.
                    if (!GH_Convert.ToCurve(Obj, ref crv, GH_Conversion.Both))
                    {
                        GH_Integer ghInt = Obj as GH_Integer;

                        if (ghInt != null)
                            iNode = ghInt.Value;
                        else if (Obj is GH_Node)
                            iNode = (Obj as GH_Node).Value.ID;
                        else if (!GH_Convert.ToPoint3d(Obj, ref rhPt, GH_Conversion.Both))
                            return;
                        else
                            nodePt = rhPt;
                    }

                    // Pt is the reference point on the element used to place the orientation
                    // point. It stays Unset when a line element's end coordinates cannot be
                    // resolved.
                    Point3d Pt = Point3d.Unset;
                    if (crv == null)           //line element
                    {
                        // A line element needs the second node. If input 2 is missing, the method
                        // returns without creating a beam.
                        if ((DA.GetData(2, ref NodeN)))
                        {
                            Point3d rIPt = new Point3d();
                            if (NodeN is GH_Integer)
                                jNode = (NodeN as GH_Integer).Value;
                            else if (NodeN is GH_Node)
                                jNode = (NodeN as GH_Node).Value.ID;
                            else if (!GH_Convert.ToPoint3d(NodeN, ref rIPt, GH_Conversion.Both))
                                return;
                            else
                                nodePt2 = rIPt;
                            // Ends given as node IDs are looked up through ggGHUtil.Node and
                            // scaled by mScaleToCAD so they match point inputs. Ends given as
                            // points are used directly.
                            Point3d ptI = nodePt, ptJ = nodePt2;
                            if (!ptI.IsValid && iNode > 0)
                            {
                                IStructNode iN = ggGHUtil.Node(iNode);
                                if (iN != null)
                                    ptI = iN.Point * GGRhino.GGRhino.mScaleToCAD;
                            }
                            if (!ptJ.IsValid && jNode > 0)
                            {
                                IStructNode iN = ggGHUtil.Node(jNode);
                                if (iN != null)
                                    ptJ = iN.Point * GGRhino.GGRhino.mScaleToCAD;
                            }

                            // Midpoint of the two ends. For example, ptI (0,0,0) and ptJ (4,2,0)
                            // give Pt (2,1,0).
                            if (ptI.IsValid && ptJ.IsValid)
                                Pt = new Point3d((ptI.X + ptJ.X) / 2, (ptI.Y + ptJ.Y) / 2, (ptI.Z + ptJ.Z) / 2);
                        }
                        else
                            return;
                    }
                    else
                    {
                        // The point at the middle of the curve's parameter domain; on a
                        // non-uniformly parameterised curve this need not be halfway along its
                        // length.
                        Pt = crv.PointAt(crv.Domain.Mid);
                    }
                    // The orientation input is read in this order: a Brep, or a Surface converted
                    // to a Brep; a GH_Node giving kNode; a vector; a point; an integer node ID.
                    if (DA.GetData(3, ref NodeN))		//Orientation Position
                    {
                        Brep B = null;
                        Surface S = null;
                        // The surface conversion is tried only when Brep conversion fails, so a
                        // Brep input is never converted twice.
                        if ((!GH_Convert.ToBrep(NodeN, ref B, GH_Conversion.Both)) && (GH_Convert.ToSurface(NodeN, ref S, GH_Conversion.Both)))
                            B = S.ToBrep();

                        if (B != null)
                        {
                            Point3d closest; ComponentIndex ci; double u, v; Rhino.Geometry.Vector3d out_normal;
                            // A maximum distance of 0 means no distance limit in RhinoCommon. The
                            // surface normal at the closest point, scaled by mScaleToCAD, is added
                            // to Pt to give the orientation point.
                            if (B.ClosestPoint(Pt, out closest, out ci, out u, out v, 0, out out_normal))
                                ori = Pt + (GGRhino.GGRhino.mScaleToCAD * out_normal);
                            else
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to detect orientation point!");
                        }
                        else if (NodeN is GH_Node)
                            kNode = (NodeN as GH_Node).Value.ID;
                        else
                        {
                            // The vector is unitized and then scaled, so only its direction
                            // matters. An invalid vector leaves ori Unset with no message.
                            Rhino.Geometry.Vector3d direction = Vector3d.XAxis;
                            if (GH_Convert.ToVector3d(NodeN, ref direction, GH_Conversion.Both))
                            {
                                if (direction.IsValid)
                                {
                                    direction.Unitize();
                                    ori = Pt + (GGRhino.GGRhino.mScaleToCAD * direction);
                                }
                            }
                            else if (!GH_Convert.ToPoint3d_Primary(NodeN, ref rhPt) && !GH_Convert.ToPoint3d_Secondary(NodeN, ref rhPt) && !GH_Convert.ToInt32(NodeN, out kNode, GH_Conversion.Both))
                                return;
                            else
                                ori = rhPt;
                        }
                    }
                    // Angle keeps 0 and attributes keep a new GH_BeamAtts when those optional
                    // inputs are not connected.
                    DA.GetData(4, ref dAngle);
                    GH_BeamAtts beamAtts = new GH_BeamAtts();
                    DA.GetData(7, ref beamAtts);
                    // Node IDs, explicit points, the curve and the orientation are all passed
                    // together. Unset points, a null curve for a line element, and negative
                    // sentinel IDs indicate which forms were not supplied.
                    ZenviNia.Structure.Elements.StructElem beam = ggGHUtil.allocateBeam(beamAtts.Value, num, iNode,jNode, nodePt, nodePt2, crv, kNode, ori, dAngle);
                    GH_Beam ghBeam = new GH_Beam(beam);
                    int iD = 0;
                    // The optional beam ID is written to mStr7ID after allocation and before the
                    // validity check.
                    if (DA.GetData(6, ref iD))
                        beam.mStr7ID = iD;
                    // Only a valid beam gets its group, is output, and has its ID recorded for
                    // release in ClearData.
                    if (ghBeam.IsValid)
                    {
                        int grp = 0;
                        if (DA.GetData(5, ref grp))
                            beam.GroupID = grp;
                        DA.SetData(0, ghBeam);
                        mExistData.Add(ghBeam.Value.ID);
                    }
                }
            }
        }
        public override Guid ComponentGuid => new Guid("{70D339A4-9123-4C83-8E5E-046FF843AE76}");
        protected override System.Drawing.Bitmap Icon => ggGH.mAddBeam;
    }
    /// <summary>
    /// Earlier beam component, kept hidden from the toolbar. It has its own Guid, so it is a
    /// separate component type from ggSTR7CreateBeam.
    /// </summary>
    public class ggSTR7CreateBeam2_OBSOLETE : ggGHCompStructureElement
    {
        public ggSTR7CreateBeam2_OBSOLETE() : base(ggGH.mPref + "CreateBeam", "ggBeam", "Create Structural Beam") { }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        /// <summary>
        /// Same release order as ggSTR7CreateBeam.ClearData.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                         ggGHUtil.releaseElement(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node/CL", "NCL", "First Node or Curve CL", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node", GH_ParamAccess.item);
            pManager.AddGenericParameter("Orientation", "O", "Orientation Vector or Surface Normal", GH_ParamAccess.item);
            pManager[2].Optional = pManager[3].Optional = true;
            pManager.AddNumberParameter("Angle", "A", "Section profile orientation Angle (Degrees)", GH_ParamAccess.item, 0);
            pManager.AddIntegerParameter("Group", "G", "Group id", GH_ParamAccess.item);
            pManager.AddGenericParameter("Beam Atts", "A", "Attributes of Beam", GH_ParamAccess.item);
            // Inputs 4 to 6 (angle, group, attributes) are optional. There is no beam ID input, so
            // attributes sit at index 6 rather than 7.
            pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Beam", "B", "Structural Model Beam", GH_ParamAccess.item);
        }

        /// <summary>
        /// Follows the same path as ggSTR7CreateBeam.SolveInstance, but reads attributes from input
        /// 6 and never sets mStr7ID.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double dAngle = 0;

            IGH_Goo Obj = null;
            IGH_Goo NodeN = null;
            Point3d nodePt2 = Point3d.Unset;
            Point3d nodePt = Point3d.Unset;        //provisional node
            Point3d ori = Point3d.Unset;            //orientation position

            int iNode = -1, jNode = -2, kNode = -3;

            int num = 0;
            if (DA.GetData(0, ref num))
            {
                Point3d rhPt = new Point3d();
                if (DA.GetData(1, ref Obj))
                {
                    Curve crv = null;
                    // The first input resolves as a curve, an integer ID, a GH_Node or a point, in
                    // that order, or the method returns.
                    if (!GH_Convert.ToCurve(Obj, ref crv, GH_Conversion.Both))
                    {
                        GH_Integer ghInt = Obj as GH_Integer;

                        if (ghInt != null)
                            iNode = ghInt.Value;
                        else if (Obj is GH_Node)
                            iNode = (Obj as GH_Node).Value.ID;
                        else if (!GH_Convert.ToPoint3d(Obj, ref rhPt, GH_Conversion.Both))
                            return;
                        else
                            nodePt = rhPt;
                    }

                    Point3d Pt = Point3d.Unset;
                    // A line element requires the second node and uses the midpoint of its ends as
                    // the reference point.
                    if (crv == null)           //line element
                    {
                        if ((DA.GetData(2, ref NodeN)))
                        {
                            Point3d rIPt = new Point3d();
                            if (NodeN is GH_Integer)
                                jNode = (NodeN as GH_Integer).Value;
                            else if (NodeN is GH_Node)
                                jNode = (NodeN as GH_Node).Value.ID;
                            else if (!GH_Convert.ToPoint3d(NodeN, ref rIPt, GH_Conversion.Both))
                                return;
                            else
                                nodePt2 = rIPt;
                            Point3d ptI = nodePt, ptJ = nodePt2;
                            if (!ptI.IsValid && iNode > 0)
                            {
                                IStructNode iN = ggGHUtil.Node(iNode);
                                if (iN != null)
                                    ptI = iN.Point * GGRhino.GGRhino.mScaleToCAD;
                            }
                            if (!ptJ.IsValid && jNode > 0)
                            {
                                IStructNode iN = ggGHUtil.Node(jNode);
                                if (iN != null)
                                    ptJ = iN.Point * GGRhino.GGRhino.mScaleToCAD;
                            }

                            if (ptI.IsValid && ptJ.IsValid)
                                Pt = new Point3d((ptI.X + ptJ.X) / 2, (ptI.Y + ptJ.Y) / 2, (ptI.Z + ptJ.Z) / 2);
                        }
                        else
                            return;
                    }
                    else
                    {
                        Pt = crv.PointAt(crv.Domain.Mid);
                    }
                    // The orientation is resolved exactly as in the current component: a surface
                    // normal offset, a node, a unit vector offset, a point or an integer ID.
                    if (DA.GetData(3, ref NodeN))		//Orientation Position
                    {
                        Brep B = null;
                        Surface S = null;
                        if ((!GH_Convert.ToBrep(NodeN, ref B, GH_Conversion.Both)) && (GH_Convert.ToSurface(NodeN, ref S, GH_Conversion.Both)))
                            B = S.ToBrep();

                        if (B != null)
                        {
                            Point3d closest; ComponentIndex ci; double u, v; Rhino.Geometry.Vector3d out_normal;
                            if (B.ClosestPoint(Pt, out closest, out ci, out u, out v, 0, out out_normal))
                                ori = Pt + (GGRhino.GGRhino.mScaleToCAD * out_normal);
                            else
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Unable to detect orientation point!");
                        }
                        else if (NodeN is GH_Node)
                            kNode = (NodeN as GH_Node).Value.ID;
                        else
                        {
                            Rhino.Geometry.Vector3d direction = Vector3d.XAxis;
                            if (GH_Convert.ToVector3d(NodeN, ref direction, GH_Conversion.Both))
                            {
                                if (direction.IsValid)
                                {
                                    direction.Unitize();
                                    ori = Pt + (GGRhino.GGRhino.mScaleToCAD * direction);
                                }
                            }
                            else if (!GH_Convert.ToPoint3d_Primary(NodeN, ref rhPt) && !GH_Convert.ToPoint3d_Secondary(NodeN, ref rhPt) && !GH_Convert.ToInt32(NodeN, out kNode, GH_Conversion.Both))
                                return;
                            else
                                ori = rhPt;
                        }
                    }
                    DA.GetData(4, ref dAngle);
                    GH_BeamAtts beamAtts = new GH_BeamAtts();
                    // Attributes come from index 6 here. Rewiring this component to index 7 would
                    // read past the last registered input.
                    DA.GetData(6, ref beamAtts);
                    ZenviNia.Structure.Elements.StructElem beam = ggGHUtil.allocateBeam(beamAtts.Value, num, iNode,jNode, nodePt, nodePt2, crv, kNode, ori, dAngle);
                    GH_Beam ghBeam = new GH_Beam(beam);

                    // As in the current component, only a valid beam is grouped, output and
                    // recorded in mExistData.
                    if (ghBeam.IsValid)
                    {
                        int grp = 0;
                        if (DA.GetData(5, ref grp))
                            beam.GroupID = grp;
                        DA.SetData(0, ghBeam);
                        mExistData.Add(ghBeam.Value.ID);
                    }
                }
            }
        }
        public override Guid ComponentGuid => new Guid("{2C8419AE-8A6D-4D85-A40E-53BCA84E3060}");
        protected override System.Drawing.Bitmap Icon => ggGH.mAddBeam;
    }
}
