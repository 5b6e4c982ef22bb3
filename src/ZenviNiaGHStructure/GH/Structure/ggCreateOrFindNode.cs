/*
 * Grasshopper component that outputs a structural node at a point through ggGHUtil.allocateNode,
 * locating an existing node within a tolerance or creating a new one. SolveInstance builds a
 * StructNodeAttributes object only when a restraint, a spring support or a coordinate system is
 * supplied; with none of these, the attributes passed on are null. Every node ID it outputs is
 * recorded in the inherited mExistData list. ClearData hands each recorded ID to
 * ggGHUtil.releaseNode before emptying the list, so the nodes this component handed out are
 * released when its data is cleared.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Drawing;
using GH_IO.Serialization;
using ZenviNia.Structure;
using ZenviNia.SolviFen;
using Rhino;

namespace ZenviNia.GH.Structure
{
    public class ggCreateOrFindNode : ggGHCompStructureElement
    {
        public ggCreateOrFindNode() : base(ggGH.mPref + "CreateOrFindNode", "ggNode", "Locate Existing or Create Structural Node") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point", "P", "Coordinate of Node", GH_ParamAccess.item);
            ggParamNodeRestraint r = new ggParamNodeRestraint();
            pManager.AddParameter(r, "Restraint", "R", "Node Restraint", GH_ParamAccess.item);
            pManager.AddGenericParameter("Support", "S", "Spring Support", GH_ParamAccess.item);
            pManager.AddIntegerParameter("LowNodeID", "I", "Lowest Acceptable Node ID", GH_ParamAccess.item);
            // The default tolerance is 0.001 scaled by GGRhino.GGRhino.mScaleToCAD. For example, a
            // scale of 1000 gives a default of 1.0.
            double dTol = 0.001 * GGRhino.GGRhino.mScaleToCAD;
            pManager.AddNumberParameter("Tol", "T", "Tolerance for detection of existing nodes, negative denotes use plugin setting from Rhino document", GH_ParamAccess.item, dTol);
            pManager.AddGenericParameter("CoordSys", "C", "Coordinate System as Structure Axis", GH_ParamAccess.item);
            // Only the point is required; the other five inputs are optional.
            pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = pManager[5].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { pManager.AddGenericParameter("Node", "N", "Structural Model Node", GH_ParamAccess.item); }
        public override void ClearData()
        {
            // The IDs must be released before mExistData.Clear(); clearing first would lose the
            // IDs that need releasing.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseNode(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Point pt = null;
            // A missing or invalid point produces no output and allocates nothing.
            if (DA.GetData(0, ref pt) && pt.IsValid)
            {
                StructNodeAttributes gha = null;
                GH_NodeRestraint r = new GH_NodeRestraint();
                if (DA.GetData(1, ref r))
                {
                    gha = new StructNodeAttributes();
                    gha.Restraint = r.Value;
                }
                GH_NodeSupport support = new GH_NodeSupport();
                // Attributes are created lazily, so a support given without a restraint still gets
                // an attributes object to hold its SupportStiffness.
                if (DA.GetData(2, ref support))
                {
                    if (gha == null)
                        gha = new StructNodeAttributes();
                    gha.SupportStiffness = support.Value;
                }
                int lowNodeID = 1;
                double dTol = 0.001 * GGRhino.GGRhino.mScaleToCAD;
                // If no ID is supplied, 1 is used as the lowest acceptable node ID.
                if (!DA.GetData(3, ref lowNodeID))
                    lowNodeID = 1;
                // If the Tol input yields nothing, dTol keeps the scaled default computed just
                // above.
                DA.GetData(4, ref dTol);
                GH_StructAxis ghAxis = null;
                if (DA.GetData(5, ref ghAxis))
                {
                    if (gha == null)
                        gha = new StructNodeAttributes();
                    gha.mAxis = ghAxis.Value.ID;
                }
                // A negative tolerance is replaced by the active Rhino document's
                // ModelAbsoluteTolerance, or by 0.001 when no document is open. For example, Tol =
                // -1 with a document tolerance of 0.01 gives 0.01.
                if (dTol < 0)
                {
                    RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
                    if (doc == null)
                        dTol = 0.001;
                    else
                        dTol = doc.ModelAbsoluteTolerance;
                }
                // allocateNode receives the point, the possibly null attributes, the lowest ID and
                // the resolved tolerance. The node it returns is wrapped in a GH_Node for output.
                GH_Node gh = new GH_Node(ggGHUtil.allocateNode(pt.Value, gha, lowNodeID, dTol, true));
                // Recording the ID here is what allows ClearData to release this node later.
                mExistData.Add(gh.Value.ID);
                DA.SetData(0, gh);
            }
        }
        public override bool Write(GH_IWriter writer) { return base.Write(writer); }
        public override Guid ComponentGuid { get { return new Guid("be683f7a-1d94-44a6-aff4-d0f35cfb3ac1"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
        internal static string mType = "Node";
    }
}
