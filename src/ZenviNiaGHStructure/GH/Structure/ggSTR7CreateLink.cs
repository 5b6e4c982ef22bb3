/*
 * Grasshopper component that allocates a pin or rigid link constraint between two nodes. Each node
 * input accepts either a GH_Node, whose ID is used, or any value Grasshopper can convert to an
 * integer, which is taken directly as a node ID. The link type integer is cast to STRAND7LinkPlane
 * and passed, with both node IDs, to ggGHUtil.allocateRigidConstraint. The new constraint's ID is
 * recorded in mExistData, and ClearData releases each recorded constraint one by one before
 * clearing the list.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using GH_IO.Serialization;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.STRAND7;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7CreateLink : ggGHCompStructureAttributes
    {
        public ggSTR7CreateLink() : base(ggGH.mPref + "CreateLink", "ggLink", "Create pinned or rigid link contraint between 2 nodes")
        { }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Node A", "A", "Node A", GH_ParamAccess.item);
            pManager.AddGenericParameter("Node B", "B", "Node B", GH_ParamAccess.item);
            string[] names = System.Enum.GetNames(typeof(ZenviNia.Structure.STRAND7.STRAND7LinkPlane));
            pManager.AddIntegerParameter("Link Type", "T", "Pin or rigid constraint type" + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)ZenviNia.Structure.STRAND7.STRAND7LinkPlane.PIN);
            // pManager[2] is the Link Type input, and the enum value list is attached to it by
            // position.
            ggGHBasic.setIntParameterWithEnum(pManager[2] as Grasshopper.Kernel.Parameters.Param_Integer, names);
            pManager.AddGenericParameter("CoordSys", "C", "CoordSys", GH_ParamAccess.item);
            // Only the link type and coordinate system inputs are optional; a missing link type
            // leaves linkPlane at PIN.
            pManager[2].Optional = pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Link", "L", "Link Constraint", GH_ParamAccess.item);
        }
        public override void ClearData()
        {
            foreach (int i in mExistData)
                ggGHUtil.releaseConstraint(i);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo goo = null, goo2 = null;
            // A node ID stays 0 when its input yields no data.
            int nodeA = 0, iPlane = 0, nodeB = 0;
            STRAND7LinkPlane linkPlane = STRAND7LinkPlane.PIN;
            if (DA.GetData(0, ref goo))
            {
                // A wrapped node contributes its own ID. Any other value goes through both primary
                // and secondary conversion, so a number such as 12 is used as node ID 12.
                if (goo is GH_Node node)
                    nodeA = node.Value.ID;
                else if (!GH_Convert.ToInt32(goo, out nodeA, GH_Conversion.Both))
                {
                    // Returning here skips allocation, so nothing is recorded in mExistData or
                    // output for this iteration.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "XXX Unrecognized Node A");
                    return;
                }
            }
            if (DA.GetData(1, ref goo2))
            {
                if (goo2 is GH_Node node)
                    nodeB = node.Value.ID;
                else if (!GH_Convert.ToInt32(goo2, out nodeB, GH_Conversion.Both))
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "XXX Unrecognized Node B");
                    return;
                }
            }
            // A failed enum cast leaves linkPlane at X, but an undefined integer is cast without an
            // exception.
            if (DA.GetData(2, ref iPlane))
            {
                try { linkPlane = (STRAND7LinkPlane)iPlane; }
                catch (Exception)
                { }
            }
            StructObj c = ggGHUtil.allocateRigidConstraint(nodeA, nodeB, linkPlane, 0);
            // Recording the ID is what lets ClearData release this constraint later.
            mExistData.Add(c.ID);
            DA.SetData(0, new GH_StructObj(c));
        }
        public override Guid ComponentGuid { get { return new Guid("{B14C8366-21CA-4F14-B169-316D615DFE03}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
    }
}
