/*
 * Grasshopper components that build structural-model inputs. One creates a beam from a section
 * property id plus either a centreline curve or two ends, given as node ids, node objects or
 * points. It also takes an optional orientation, angle and attribute set. The other components
 * build the pieces that feed it: curve-element attributes (end releases, offsets, support, id
 * numbering, node coincidence tolerance), beam supports and face supports, with lengths converted
 * from CAD units. Support output goes into the attributes' Support input, and the attributes
 * output goes into the beam component's Beam Atts input. The beam component records the ids of
 * beams it allocates so it can release them when its data is cleared.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

using Rhino;
using Rhino.Geometry;
using GH_IO;
using GH_IO.Serialization;

using ZenviNia.SolviFen;
using ZenviNia.Structure;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Component that allocates one beam per solve in the shared structural model and outputs it as
    /// a GH_Beam; GH_Exposure.hidden keeps it off the toolbar while still letting saved definitions
    /// load it.
    /// </summary>
    public class ggSTR7CreateBeam_OBSOLETE : ggGHCompStructureElement
    {
        public ggSTR7CreateBeam_OBSOLETE()
          : base(ggGH.mPref + "CreateBeam" , "ggBeam", "Create Structural Beam")
        {
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        /// <summary>
        /// Releases every beam id this component allocated in earlier solves before clearing its
        /// own data, so recomputing does not leave the previous beams in the model; mExistData is
        /// filled at the end of SolveInstance.
        /// </summary>
        public override void ClearData()
        {
            for (int a = 0; a < mExistData.Count; a++) ggGHUtil.releaseElement(mExistData[a]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddIntegerParameter("Prop", "P", "Model id of Section Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node/CL", "NCL", "First Node or Curve CL", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node", GH_ParamAccess.item);
            pManager.AddGenericParameter("Orientation", "O", "Orientation Vector or Surface Normal", GH_ParamAccess.item);
            // Inputs 2 and 3 are optional because a curve in input 1 makes the second node
            // unnecessary, and orientation may be omitted entirely.
            pManager[2].Optional = pManager[3].Optional = true;
            pManager.AddNumberParameter("Angle", "A", "Section profile orientation Angle (Degrees)", GH_ParamAccess.item, 0.0);
            pManager.AddGenericParameter("Beam Atts", "A", "Attributes of Beam", GH_ParamAccess.item);
            // Angle has a default of 0, and the attributes input falls back to a fresh GH_BeamAtts
            // in SolveInstance when nothing is connected.
            pManager[4].Optional = pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Structure Model Beam", "B", "Structural Model Beam", GH_ParamAccess.item);
        }

        /// <summary>
        /// Resolves each end as a curve, node id, node object or point, then derives a reference
        /// point and an orientation target before allocating the beam; a missing property, first
        /// end or needed second end returns with no output.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double angle = 0;
            IGH_Goo start = null, finish = null, orientation = null;
            Point3d start_pt = Point3d.Unset;
            Point3d finish_pt = Point3d.Unset;
            Point3d orient_pt = Point3d.Unset;
            // The three ids start at distinct negative values meaning "not given"; only start and
            // finish are later looked up, and only when greater than zero.
            int start_id = -1;
            int finish_id = -2;
            int orient_id = -3;
            Curve cl = null;
            int propID = 0;
            if (!DA.GetData(0, ref propID))
                return;
            Point3d pt = default(Point3d);
            if (!DA.GetData(1, ref start))
                return;
            // A curve (secondary conversion allowed) takes priority; otherwise an integer is taken
            // as a node id, a GH_Node gives its node's ID, and a point gives coordinates, with
            // anything else ending the solve without output.
            if (!Grasshopper.Kernel.GH_Convert.ToCurve(start, ref cl, GH_Conversion.Secondary))
            {
                GH_Integer iStart = start as GH_Integer;
                if (iStart != null)
                    start_id = iStart.Value;
                else
                {
                    GH_Node gStart = start as GH_Node;
                    if (gStart != null)
                        start_id = gStart.Value.ID;
                    else
                    {
                        if (!GH_Convert.ToPoint3d(start, ref pt, GH_Conversion.Secondary))
                            return;
                        start_pt = pt;
                    }
                }
            }
            // Reference point from which the orientation is measured; it stays at the origin if
            // the ends cannot be resolved to coordinates.
            Point3d orient = Point3d.Origin;
            if (cl == null)
            {
                // The second end is read only when no curve was given, with the same integer,
                // node, point precedence as the first end.
                if (!DA.GetData(2, ref finish))
                    return;
                GH_Integer iFinish = finish as GH_Integer;
                if (iFinish != null)
                    finish_id = iFinish.Value;
                else
                {
                    GH_Node gFinish = finish as GH_Node;
                    if (gFinish != null)
                        finish_id = gFinish.Value.ID;
                    else
                    {
                        if (!GH_Convert.ToPoint3d(finish, ref pt, GH_Conversion.Secondary))
                            return;
                        finish_pt = pt;
                    }
                }
                // Ends given by id are looked up and scaled into CAD units so both ends are
                // comparable with raw points; for example nodes at (0,0,0) and (2,0,0) with scale
                // 1 give a reference point of (1,0,0).
                Point3d st = start_pt, fn = finish_pt;
                if (!st.IsValid && start_id > 0)
                {
                    IStructNode s = ggGHUtil.Node(start_id);
                    if (s != null)
                        st = s.Point * GGRhino.GGRhino.mScaleToCAD;
                }
                if (!fn.IsValid && finish_id > 0)
                {
                    IStructNode f = ggGHUtil.Node(finish_id);
                    if (f != null)
                        fn = f.Point * GGRhino.GGRhino.mScaleToCAD;
                }
                if(st.IsValid && fn.IsValid)
                    orient = new Point3d((st.X + fn.X) / 2, (st.Y + fn.Y) / 2, (st.Z + fn.Z) / 2);
            }
            else
            {
                // Evaluates at the middle of the curve's parameter domain, which is not
                // necessarily the midpoint by length.
                orient = cl.PointAt(cl.Domain.Mid);
            }
          
            // Orientation is tried as a Brep or surface first, then a node, a vector, a point and
            // finally an integer id; an empty input leaves orient_id at -3 and orient_pt unset.
            if (DA.GetData(3, ref orientation))
            {
                Brep brep = null;
                Surface s = null;
                if (!Grasshopper.Kernel.GH_Convert.ToBrep(orientation, ref brep, GH_Conversion.Secondary))
                    if (Grasshopper.Kernel.GH_Convert.ToSurface(orientation, ref s, GH_Conversion.Secondary))
                        brep = s.ToBrep();
                if (brep != null)
                {
                    ComponentIndex ci;
                    Point3d onBrep;
                    double u, v;
                    Vector3d tn;
                    // The surface normal at the point closest to the reference point is added to
                    // it, scaled to CAD units; for example reference (1,0,0), normal (0,0,1) and
                    // scale 1000 give (1,0,1000). On failure an error is shown but the beam is
                    // still allocated with orient_pt unset.
                    if (brep.ClosestPoint(orient, out onBrep, out ci, out u, out v, 0.0, out tn))
                        orient_pt = orient + tn * GGRhino.GGRhino.mScaleToCAD;
                    else AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unable to detect orientation point!");
                }
                else
                {
                    GH_Node gOrient = orientation as GH_Node;
                    if (gOrient != null)
                        orient_id = gOrient.Value.ID;
                    else
                    {
                        // A valid vector is unitized before scaling, so its length never matters,
                        // only its direction; an invalid vector leaves orient_pt unset without
                        // stopping the solve.
                        Vector3d dir = Vector3d.XAxis;
                        if (GH_Convert.ToVector3d(orientation, ref dir, GH_Conversion.Secondary))
                        {
                            if (dir.IsValid)
                            {
                                dir.Unitize();
                                orient_pt = orient + dir * GGRhino.GGRhino.mScaleToCAD;
                            }
                        }
                        else
                        {
                            // If the value is neither a point nor an integer, the solve stops
                            // without producing a beam. An integer sets only the node id.
                            if (GH_Convert.ToPoint3d_Primary(orientation, ref pt) || GH_Convert.ToPoint3d_Secondary(orientation, ref pt))
                                orient_pt = pt;
                            else if (!GH_Convert.ToInt32(orientation, out orient_id, GH_Conversion.Secondary))
                                return;
                        }
                    }
                }
            }
            // Angle stays 0 when the input has no data.
            DA.GetData(4, ref angle);
            // The fresh GH_BeamAtts is what gets passed on when input 5 supplies nothing.
            GH_BeamAtts ggattr = new GH_BeamAtts();
            DA.GetData(5, ref ggattr);
            // Both the id and point form of each end are handed over; for each end only one of
            // them was set above, the other keeping its sentinel or Point3d.Unset.
            GH_Beam res = new GH_Beam(ggGHUtil.allocateBeam(ggattr.Value, propID, start_id, finish_id, start_pt, finish_pt, cl, orient_id, orient_pt, angle));
            // Only a valid beam is output and recorded; an invalid one produces no output and is
            // not added to mExistData.
            if (res.IsValid)
            {
                DA.SetData(0, res);
                mExistData.Add(res.Value.ID);
            }
        }

        /// <summary>
        /// Grasshopper uses this GUID to match saved component instances, so it must stay fixed.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("fb3fdc29-6366-4c78-b9b5-284338b81341"); }
        }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddBeam; } }
    }
    /// <summary>
    /// Component that packages end releases, end offsets, an optional beam support, id numbering
    /// bases and a node coincidence tolerance into one StructCurveElemAtts for the beam component.
    /// </summary>
    public class ggSTR7BeamAtts : ggGHCompStructureAttributes
    {
        public ggSTR7BeamAtts()
           : base(ggGH.mPref + ggGH.mLabelBeam + "Atts", "ggBA", "Create " + ggGH.mLabelBeam + " Attributes")
        {
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // Each release parameter gets a default GH_ElemRelease as persistent data, so an
            // unconnected release input still supplies a release value.
            ggParamBeamRelease release1 = new ggParamBeamRelease();
            release1.SetPersistentData(new GH_ElemRelease());
            ggParamBeamRelease release2 = new ggParamBeamRelease();
            release2.SetPersistentData(new GH_ElemRelease());
            pManager.AddParameter(release1, "ReleaseA", "RA", "Beam End Release end A", GH_ParamAccess.item);
            pManager.AddParameter(release2, "ReleaseB", "RB", "Beam End Release end B", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetA", "OA", "Beam offset end A", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetB", "OB", "Beam offset end B", GH_ParamAccess.item);            
            pManager.AddGenericParameter("Support", "S", "Beam Support", GH_ParamAccess.item);           
            pManager.AddIntegerParameter("Low Node ID", "NID", "Generated node id lowest number", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Low Beam ID", "BID", "Generated beam id lowest number", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Coincident Node Tol", "T", "Generated nodes coincidence tolerance for existing, negative to force creation, zero rhino plugin default", GH_ParamAccess.item, 0);
            // All eight inputs are optional; those with defaults fall back to them and the rest
            // keep the values set in SolveInstance.
            pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = pManager[6].Optional = pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(ggGH.mLabelBeam + "Atts", "A", "Attributes of " + ggGH.mLabelBeam + " Part", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Inputs are read with a running index, so the order of reads must match the order of
            // registration in RegisterInputParams.
            int index = 0;
            string tag = "";
            GH_Colour colour = new GH_Colour(Color.Empty);
            GH_ElemRelease releaseA = new GH_ElemRelease(), releaseB = new GH_ElemRelease();
            DA.GetData(index++, ref releaseA);
            DA.GetData(index++, ref releaseB);
            Vector3d offsetA = new Vector3d();
            Vector3d offsetB = new Vector3d();
            DA.GetData(index++, ref offsetA);
            DA.GetData(index++, ref offsetB);
            int lowNodeID = 1, lowElemID = 1;
            bool label = false;
            // Stays null when no support is connected, in which case mSupport is not assigned.
            GH_BeamSupport support = null;
            DA.GetData(index++, ref support);
            DA.GetData(index++, ref lowNodeID);
            DA.GetData(index++, ref lowElemID);
            double tol = 0;
            DA.GetData(index++, ref tol);
            // Offsets and tolerance are converted from CAD units to model units; with a factor of
            // 0.001, an offset (500,0,0) becomes (0.5,0,0) and a tolerance of 2 becomes 0.002.
            // Sign and zero survive the multiplication, so negative and zero tolerances keep their
            // meaning.
            double scale = GGRhino.GGRhino.mScaleFromCAD;
            ZenviNia.Structure.Elements.StructElem.StructCurveElemAtts atts = new ZenviNia.Structure.Elements.StructElem.StructCurveElemAtts(lowElemID, tag, colour.Value, label, lowNodeID, releaseA.Value, releaseB.Value, offsetA * scale, offsetB * scale, tol * scale);
            if (support != null)
                atts.mSupport = support.Value;
            DA.SetData(0, new GH_BeamAtts(atts));
        }

        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("875c17ed-4a52-4885-aa2b-29a057382e64"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
    /// <summary>
    /// Earlier attribute component, hidden from the toolbar, with the same inputs as the current
    /// one except the Support input, so the running indices after the offsets are one lower.
    /// </summary>
    public class ggSTR7BeamAtts_OBSOLETE : ggGHCompStructureAttributes
    {
        public ggSTR7BeamAtts_OBSOLETE()
          : base(ggGH.mPref + ggGH.mLabelBeam + "Atts", "ggBA", "Create "+ggGH.mLabelBeam+" Attributes")
        {
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            ggParamBeamRelease release1 = new ggParamBeamRelease();
            release1.SetPersistentData(new GH_ElemRelease());
            ggParamBeamRelease release2 = new ggParamBeamRelease();
            release2.SetPersistentData(new GH_ElemRelease());
            pManager.AddParameter(release1, "ReleaseA", "RA", ggGH.mLabelBeam+" End Release end A", GH_ParamAccess.item);
            pManager.AddParameter(release2, "ReleaseB", "RB", ggGH.mLabelBeam+" End Release end B", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetA", "OA", ggGH.mLabelBeam+" offset end A", GH_ParamAccess.item);
            pManager.AddVectorParameter("OffsetB", "OB", ggGH.mLabelBeam+" offset end B", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low Node ID", "NID", "Generated node id lowest number", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("Low Beam ID", "BID", "Generated beam id lowest number", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Coincident Node Tol", "T", "Generated nodes coincidence tolerance for existing, negative to force creation, zero rhino plugin default", GH_ParamAccess.item, 0);
            // Only the first six inputs are marked optional; the tolerance input still always has
            // data through its default of 0.
            pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(ggGH.mLabelBeam + "Atts", "A", "Attributes of " + ggGH.mLabelBeam + " Part", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int index = 0;
            string tag = "";
            GH_Colour colour = new GH_Colour(Color.Empty);
            GH_ElemRelease releaseA = new GH_ElemRelease(), releaseB = new GH_ElemRelease();            
            DA.GetData(index++, ref releaseA);
            DA.GetData(index++, ref releaseB);
            Vector3d offsetA = new Vector3d();
            Vector3d offsetB = new Vector3d();
            DA.GetData(index++, ref offsetA);
            DA.GetData(index++, ref offsetB);
            int lowNodeID = 1, lowElemID = 1;
            bool label = false;
            DA.GetData(index++, ref lowNodeID);
            DA.GetData(index++, ref lowElemID);
            double tol = 0;
            DA.GetData(index++, ref tol);
            double scale = GGRhino.GGRhino.mScaleFromCAD;
            // Builds the same attributes as the current component, with the same unit conversion
            // of offsets and tolerance, but never sets a support.
            GH_BeamAtts res = new GH_BeamAtts(new ZenviNia.Structure.Elements.StructElem.StructCurveElemAtts(lowElemID, tag, colour.Value, label, lowNodeID, releaseA.Value, releaseB.Value, offsetA * scale, offsetB * scale, tol * scale));
            DA.SetData(0, res);
            
        }

        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("{9ea134bc-e5ae-4a21-be57-564cf61032b7}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
    
    /// <summary>
    /// Component that builds a Strand7BeamSupport from a direction, a stiffness, a compression-only
    /// flag and an optional gap.
    /// </summary>
    public class ggBeamSupport : ggGHCompStructureAttributes 
    {
        public ggBeamSupport()
          : base(ggGH.mPref + "BeamSupport", "ggBS", "Create Beam Support")
        {
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The enum names are used both to summarise the choices in the input description and
            // to set up the integer parameter through the ggGHBasic helpers.
            string[] labels = Enum.GetNames(typeof(ZenviNia.Structure.Elements.Strand7BeamSupport.SupportAxisDirection));
            pManager.AddIntegerParameter("Direction", "D", "Support Direction "+ggGHBasic.summarizeEnum(labels), GH_ParamAccess.item, (int)ZenviNia.Structure.Elements.Strand7BeamSupport.SupportAxisDirection.Pos1);
            ggGHBasic.setIntParameterWithEnum(pManager[0] as Param_Integer, labels);
            pManager.AddNumberParameter("Support", "S", "Support Stiffness", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Compression", "C", "Compression only", GH_ParamAccess.item, false);
            // Gap has no default, so when it is absent the support keeps whatever gap its
            // constructor set.
            pManager.AddNumberParameter("Gap", "G", "Gap", GH_ParamAccess.item);
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter(ggGH.mLabelBeam + "Atts", "A", "Attributes of " + ggGH.mLabelBeam + " Part", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double support = 0, gap = 0;
            bool compression = false;
            int iDir = 0;
            // Direction and stiffness must both be read; otherwise the component outputs nothing.
            if (DA.GetData(0, ref iDir) && DA.GetData(1, ref support))
            {
                ZenviNia.Structure.Elements.Strand7BeamSupport.SupportAxisDirection dir = ZenviNia.Structure.Elements.Strand7BeamSupport.SupportAxisDirection.Pos1;
                try { dir = (ZenviNia.Structure.Elements.Strand7BeamSupport.SupportAxisDirection)iDir; }
                catch { }
                // Compression has a default of false, so the read result is not checked.
                DA.GetData(2, ref compression);
                ZenviNia.Structure.Elements.Strand7BeamSupport bSupport = new ZenviNia.Structure.Elements.Strand7BeamSupport(1, dir, support, compression);
                // Only the gap is a length and is converted from CAD units; the stiffness is
                // passed through as entered.
                if (DA.GetData(3, ref gap))
                    bSupport.Gap = gap*GGRhino.GGRhino.mScaleFromCAD;
                DA.SetData(0, new GH_BeamSupport(bSupport));
            }
        }

        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("721ac716-bfc9-4762-92bb-d8f78a601ea2"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
    /// <summary>
    /// Component that builds a Strand7FaceSupport from normal and lateral stiffness plus optional
    /// compression, gap, face side and bearing limit settings.
    /// </summary>
    public class ggFaceSupport : ggGHCompStructureAttributes
    {
        public ggFaceSupport()
          : base(ggGH.mPref + "FaceSupport", "ggFS", "Create Face Support")
        {
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Support", "S", "Support in normal direction Pa / m", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Lateral", "L", "Support in lateral direction Pa / m", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Compression", "C", "Compression only", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Gap", "G", "When a non-zero gap is defined, the support stiffness becomes active only after the plate has moved to close the gap.", GH_ParamAccess.item);
            pManager.AddBooleanParameter("PosZ", "P", "If true applies the support attribute on the +z surface of the plate", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("BearingLimit", "B", "If set, the compressive normal stress is limited to the specified Max value.", GH_ParamAccess.item, false);
            pManager.AddNumberParameter("Max", "M", "Maximum compressive normal stress that can be supported.  Used only if Limited bearing capacity is set. Pa", GH_ParamAccess.item);
            // Gap, PosZ and Max are optional; Max has no default, so without it MaxBearingCapacity
            // keeps the value from the Strand7FaceSupport constructor.
            pManager[3].Optional = pManager[4].Optional = pManager[6].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FaceSupport", "S", "Face Support", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double support = 0, lateral = 0, max = 0, gap = 0;
            bool compression = false, posZ = true, bearing = false;
            // The support object is created before any input is read, but it is output only when
            // both stiffness values were read.
            ZenviNia.Structure.STRAND7.Strand7FaceSupport aSup = new ZenviNia.Structure.STRAND7.Strand7FaceSupport();
            if (DA.GetData(0, ref support) && DA.GetData(1, ref lateral))
            {
                aSup.FaceSupportNormal = support;
                aSup.FaceSupportLateral = lateral;
                // Each optional value overrides a property only when its input supplied data,
                // otherwise the constructor's value stays.
                if (DA.GetData(2, ref compression))
                    aSup.CompressionOnly = compression; 
                if (DA.GetData(3, ref gap))
                    aSup.Gap = gap * GGRhino.GGRhino.mScaleFromCAD;
                if (DA.GetData(4, ref posZ))
                    aSup.FaceSupportPosZ = posZ;
                if (DA.GetData(5, ref bearing))
                    aSup.BearingLimit = bearing;
                // Max is read whether or not the bearing limit flag is set; the flag alone decides
                // whether it is used.
                if (DA.GetData(6, ref max))
                    aSup.MaxBearingCapacity = max;
                DA.SetData(0, new GH_FaceSupport(aSup));
            }
        }

        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("3b6374e4-6d3d-4f63-bd31-adc150f3709d"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
    /// <summary>
    /// Earlier face support component, hidden from the toolbar, taking only normal and lateral
    /// stiffness and the compression-only flag.
    /// </summary>
    public class ggFaceSupport_OBSOLETE : ggGHCompStructureAttributes
    {
        public ggFaceSupport_OBSOLETE()
          : base(ggGH.mPref + "FaceSupport", "ggFS", "Create Face Support")
        {
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Support", "S", "Support in normal direction", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Lateral", "L", "Support in lateral direction", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Compression", "C", "Compression only", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FaceSupport", "S", "Face Support", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double support = 0, lateral = 0;
            bool compression = false; 
            ZenviNia.Structure.STRAND7.Strand7FaceSupport aSup = new ZenviNia.Structure.STRAND7.Strand7FaceSupport();
            // Both stiffness values must be read for any output; the other face support properties
            // keep their constructor values.
            if (DA.GetData(0, ref support) && DA.GetData(1, ref lateral))
            {
                aSup.FaceSupportNormal = support;
                aSup.FaceSupportLateral = lateral;
                if (DA.GetData(2, ref compression))
                    aSup.CompressionOnly = compression;              
                DA.SetData(0, new GH_FaceSupport(aSup));
            }
        }

        public override bool Write(GH_IWriter writer)
        {            
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("2b0b75b1-54cd-4d7a-a676-7c5e0d184fca"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBeamAtt; } }
    }
}
