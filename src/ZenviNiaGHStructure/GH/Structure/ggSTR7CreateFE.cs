/*
 * Grasshopper component that creates a plate finite element from a 2D property and up to four
 * corners. Each corner can be a node id, a GH_Node or a point. Inputs are read in nested order:
 * the property and the first three corners are required, and any unreadable one ends the solve
 * with no output. ggGHUtil.allocateFE returns the element and may also return a second one through
 * its ref argument. The ids of all returned elements go into mExistData, and ClearData releases
 * them with ggGHUtil.releaseFE.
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
    public class ggSTR7CreateFE : ggGHCompStructureElement
    {
        public ggSTR7CreateFE() : base(ggGH.mPref + "CreateFiniteElement", "ggFE", "Create Structural Finite Element from points") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        /// <summary>
        /// Releases every element id created by earlier solves, then empties the list so that no id
        /// is released twice.
        /// </summary>
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseFE(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Prop", "P", "Struct 2D Property", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node", "N1", "First Node or Point", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 2", "N2", "Second Node or Point", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 3", "N3", "Third Node or Point", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node 4", "N4", "Fourth Node or Point", GH_ParamAccess.item);
            pManager.AddNumberParameter("Angle", "A", "Axis orientation Angle (Degrees)", GH_ParamAccess.item, 0.0);
            pManager.AddIntegerParameter("Group", "G", "Group Id", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Quad", "Q", "Split non-compliant Quad Elements", GH_ParamAccess.item, true);
            // Node 4, Angle and Group are optional, and Quad has a default of true.
            pManager[5].Optional = pManager[4].Optional = pManager[6].Optional = true;
       }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FiniteElement", "E", "Structural Model FE", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null;
            if (DA.GetData(0, ref goo))
            {
                // The property id is resolved in this order: the Value.ID of a GH_Struct2dProp,
                // then a GH_Integer, then anything that casts to int. If none of these works, the
                // solve returns with no output.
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
                        if (goo.CastTo<int>(out tmp))
                            prop = tmp;
                        else
                            return;
                    }
                }
                // index is incremented after each read, so inputs 1 to 7 are read in registration
                // order. Reordering the inputs would shift the Angle, Group and Quad reads.
                int index = 1;
                IGH_Goo g1 = null, g2 = null, g3 = null, g4 = null;
                Point3d p1 = Point3d.Unset, p2 = Point3d.Unset, p3 = Point3d.Unset, p4 = Point3d.Unset;
                // Each corner fills either its node id or its point. The other stays at its
                // placeholder, either a distinct negative number or Point3d.Unset, and both sets
                // are passed to allocateFE.
                int n1 = -1, n2 = -2, n3 = -3, n4 = -4;
                Point3d pp = new Point3d();
                if (DA.GetData(index++, ref g1))
                {
                    if (g1 is GH_Integer)
                        n1 = (g1 as GH_Integer).Value;
                    else if (g1 is GH_Node)
                        n1 = (g1 as GH_Node).Value.ID;
                    else if (GH_Convert.ToPoint3d(g1, ref pp, GH_Conversion.Both))
                        p1 = pp;
                    else
                        return;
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
                            // The fourth corner is optional. When it is empty, n4 stays -4 and p4
                            // stays Unset. When it is given but cannot be converted, the solve
                            // returns.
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
                            GH_Number ghAngle = null;
                            // If the angle is missing, 0 degrees is used.
                            if (!DA.GetData(index++, ref ghAngle))
                                ghAngle = new GH_Number(0);
                            // gd is never read from an input, so mDummy is always false.
                            GH_Boolean gd = new GH_Boolean(false);
                            int group = 0;
                            // group stays 0 when the optional Group input is empty.
                            DA.GetData(index++, ref group);

                            GH_Boolean ghQuad = new GH_Boolean(true);
                            DA.GetData(index++, ref ghQuad);
                            
                            IStructFiniteElement fe2 = null;
                            StructFiniteElemAtts featts = new StructFiniteElemAtts() { mGroup = group, mDummy = gd.Value };
                            // allocateFE returns the primary element and sets fe2 when it produces
                            // a second one. ghQuad.Value is passed as the final argument. A null
                            // result gives no output and records nothing.
                            IStructFiniteElement fe = ggGHUtil.allocateFE(prop, n1, n2, n3, n4, p1, p2, p3, p4, null, Vector3d.Unset, ghAngle.Value, ref fe2, featts, ghQuad.Value);
                            if (fe != null)
                            {
                                List<GH_FiniteElem> ff = new List<GH_FiniteElem>()
                                {
                                    new GH_FiniteElem(fe)
                                };
                                // Each returned id is recorded so that ClearData can release it.
                                mExistData.Add(fe.ID);
                                if (fe2 != null)
                                {
                                    ff.Add(new GH_FiniteElem(fe2));
                                    mExistData.Add(fe2.ID);
                                    // Two elements are output as a list, and a single element is
                                    // output as one item.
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
        public override Guid ComponentGuid { get { return new Guid("{A1B1F160-9D28-4B8F-910E-4F9B6F4BADE8}"); } }
        protected override System.Drawing.Bitmap Icon { get {return ggGH.mAddFE; } }
    }

}
