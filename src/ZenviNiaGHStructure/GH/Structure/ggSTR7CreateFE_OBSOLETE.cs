/*
 * Builds a plate finite element from a property and three or four corners and passes them, with an
 * axis angle and a quad flag, to ggGHUtil.allocateFE. SolveInstance first turns the property into
 * an integer ID, then reads the corners in input order, each as a node ID, a node or a point. It
 * stops without output when the property, one of the first three corners, or any connected corner
 * cannot be interpreted. The IDs of every element allocateFE returns are stored in mExistData, and
 * ClearData releases them before emptying the list, so each recompute frees the elements of the
 * previous solve.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.Props;
using ZenviNia.Ifc;
using ZenviNia.SolviFen;
using ZenviNia.Structure.Elements;
using static ZenviNia.Structure.Elements.StructElem;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Earlier variant without a Group input, hidden from the toolbar but kept under its own GUID.
    /// It therefore shares the display name with ggSTR7CreateFE.
    /// </summary>
    public class ggSTR7CreateFE_OBSOLETE : ggGHCompStructureElement
    {
        public ggSTR7CreateFE_OBSOLETE() : base(ggGH.mPref + "CreateFiniteElement", "ggFE", "Create Structural Finite Element from points") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.obscure | GH_Exposure.hidden; } }
        public override void ClearData()
        {
            // The release loop has to run before the Clear below. After that call the recorded
            // element IDs are gone, and the elements allocated by earlier solves could no longer
            // be released from here.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseFE(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The positions are 0 for the property, 1 to 4 for the corners, 5 for the angle and 6
            // for the quad flag. SolveInstance reads them in that order through a running index,
            // so adding or reordering inputs changes what each read receives.
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node", "N1", "First Node or Point", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node or Point", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 3", "N3", "Third Node or Point", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 4", "N4", "Fourth Node or Point", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "A", "Axis orientation Angle (Degrees)", GH_ParamAccess.item, 0.0);
            // The default of true is the value SolveInstance hands to allocateFE as the last
            // argument when nothing is connected.
            pManager.AddBooleanParameter("Quad", "Q", "Split non-compliant Quad Elements", GH_ParamAccess.item, true);
            // Only the fourth corner and the angle are optional. Quad has a default value.
            pManager[5].Optional = pManager[4].Optional = true;
       }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FiniteElement", "E", "Structural Model FE", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            // A missing property ends the solve with no output and no runtime message.
            if (DA.GetData(0, ref goo))
            {
                // Every path that continues overwrites this 1. For example, a GH_Integer of 5
                // gives prop 5, and a wrapped 2D property gives its ID rather than its name.
                int prop = 1;
                GH_Struct2dProp g = goo as GH_Struct2dProp;
                if (g != null)
                    prop = g.Value.ID;
                else
                {
                    GH_Integer gi = goo as GH_Integer;
                    if (gi != null)
                        prop = gi.Value;
                    else
                    {
                        int tmp = 0;
                        // Input that is neither a wrapped property nor an integer must cast to
                        // int, otherwise the solve ends silently.
                        if (goo.CastTo<int>(out tmp))
                            prop = tmp;
                        else
                            return;
                    }
                }
                // Input order: property, corners 1 to 4, angle, quad. index advances through every
                // GetData, even one that fails.
                int index = 1;
                IGH_Goo g1 = null, g2 = null, g3 = null, g4 = null;
                Point3d p1 = Point3d.Unset, p2 = Point3d.Unset, p3 = Point3d.Unset, p4 = Point3d.Unset;
                // A corner given as a point keeps the distinct negative default for its node
                // number.
                int n1 = -1, n2 = -2, n3 = -3, n4 = -4;
                // pp is shared scratch for all four corners. Each successful conversion copies it
                // into that corner's own point before the next corner overwrites it.
                Point3d pp = new Point3d();
                if (DA.GetData(index++, ref g1))
                {
                    // The integer check comes before the node and point checks, so an integer is
                    // always read as a node ID and never as a coordinate.
                    if (g1 is GH_Integer)
                        n1 = (g1 as GH_Integer).Value;
                    else if (g1 is GH_Node)
                        n1 = (g1 as GH_Node).Value.ID;
                    else if (GH_Convert.ToPoint3d(g1, ref pp, GH_Conversion.Both))
                        p1 = pp;
                    else
                        return;
                    // A missing second or third corner ends the solve without output, because the
                    // rest of the reading is nested inside these checks.
                    if (DA.GetData(index++, ref g2))
                    {
                        if (g2 is GH_Integer)
                            n2 = (g2 as GH_Integer).Value;
                        else if (g2 is GH_Node)
                            n2 = (g2 as GH_Node).Value.ID;
                        else if (GH_Convert.ToPoint3d_Primary(g2, ref pp) || GH_Convert.ToPoint3d_Secondary(g2, ref pp))
                            p2 = pp;
                        else
                            return;
                        if (DA.GetData(index++, ref g3))
                        {
                            if (g3 is GH_Integer)
                                n3 = (g3 as GH_Integer).Value;
                            else if (g3 is GH_Node)
                                n3 = (g3 as GH_Node).Value.ID;
                            else if (GH_Convert.ToPoint3d_Primary(g3, ref pp) || GH_Convert.ToPoint3d_Secondary(g3, ref pp))
                                p3 = pp;
                            else
                                return;
                            // When corner 4 is absent, n4 stays at -4 and p4 stays Unset, and both
                            // are passed to allocateFE unchanged.
                            if (DA.GetData(index++, ref g4))
                            {
                                if (g4 is GH_Integer)
                                    n4 = (g4 as GH_Integer).Value;
                                else if (g4 is GH_Node)
                                    n4 = (g4 as GH_Node).Value.ID;
                                else if (GH_Convert.ToPoint3d_Primary(g4, ref pp) || GH_Convert.ToPoint3d_Secondary(g4, ref pp))
                                    p4 = pp;
                                else
                                    return;
                            }
                            // The angle defaults to 0 degrees when not connected.
                            GH_Number ghAngle = null;
                            if (!DA.GetData(index++, ref ghAngle))
                                ghAngle = new GH_Number(0);
                            // This flag is not tied to any input, so mDummy is false for every
                            // element made here.
                            GH_Boolean gd = new GH_Boolean(false);

                            GH_Boolean ghQuad = new GH_Boolean(true);
                            // Index 6 here is the Quad flag, because this variant has no Group
                            // input.
                            DA.GetData(index++, ref ghQuad);
                            
                            IStructFiniteElement fe2 = null;
                            // mGroup is not set, so the attributes keep their default group.
                            StructFiniteElemAtts featts = new StructFiniteElemAtts() { mDummy = gd.Value };
                            // The null and Vector3d.Unset arguments fill slots this component does
                            // not supply. The angle goes through in degrees as read, for example
                            // 30 stays 30.
                            IStructFiniteElement fe = ggGHUtil.allocateFE(prop, n1, n2, n3, n4, p1, p2, p3, p4, null, Vector3d.Unset, ghAngle.Value, ref fe2, featts, ghQuad.Value);
                            // A null result leaves the output empty and records nothing, so
                            // ClearData has nothing to release for this solve.
                            if (fe != null)
                            {
                                List<GH_FiniteElem> ff = new List<GH_FiniteElem>()
                                {
                                    new GH_FiniteElem(fe)
                                };
                                // The ID is recorded right after allocation, so ClearData releases
                                // exactly the elements this component created.
                                mExistData.Add(fe.ID);
                                // When allocateFE splits the element, both IDs are tracked and
                                // both elements are output as a list.
                                if (fe2 != null)
                                {
                                    ff.Add(new GH_FiniteElem(fe2));
                                    mExistData.Add(fe2.ID);
                                    DA.SetDataList(0, ff);
                                }
                                else
                                    DA.SetData(0, ff[0]);
                            }
                        }
                    }
                }
            }
        }
        public override Guid ComponentGuid { get { return new Guid("{7DABC8D3-B8AB-4E72-8775-FCA05D98250C}"); } }
        protected override System.Drawing.Bitmap Icon { get {return ggGH.mAddFE; } }
    }

}
