/*
 * Grasshopper component, hidden from the toolbar, that outputs an existing or newly allocated
 * structural node at a point through ggGHUtil.allocateNode. It takes a point plus an optional
 * restraint, lowest node ID, tolerance and coordinate system. A StructNodeAttributes object is
 * built only if a restraint or a coordinate system arrives. Each node ID it outputs is kept in
 * mExistData, and ClearData releases every kept ID through ggGHUtil.releaseNode before clearing
 * the list.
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
    public class ggCreateOrFindNode_OBSOLETE : ggGHCompStructureElement
    {
        public ggCreateOrFindNode_OBSOLETE() : base(ggGH.mPref + "CreateOrFindNode", "ggNode", "Locate Existing or Create Structural Node") {  }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point", "P", "Coordinate of Node", GH_ParamAccess.item);
            ggParamNodeRestraint r = new ggParamNodeRestraint();
            pManager.AddParameter(r, "Restraint", "R", "Node Restraint", GH_ParamAccess.item);
            pManager.AddIntegerParameter("LowNodeID", "I", "Lowest Acceptable Node ID", GH_ParamAccess.item);
            double dTol = 0.001 * GGRhino.GGRhino.mScaleToCAD;
            pManager.AddNumberParameter("Tol", "T", "Tolerance for detection of existing nodes, negative denotes use plugin setting from Rhino document", GH_ParamAccess.item, dTol);
            pManager.AddGenericParameter("CoordSys", "C", "Coordinate System as Structure Axis", GH_ParamAccess.item);
            // Only the point is required; the restraint, lowest ID, tolerance and coordinate
            // system are optional.
            pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = pManager[4].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) { pManager.AddGenericParameter("Node", "N", "Structural Model Node", GH_ParamAccess.item); }
        public override void ClearData()
        {
            // The IDs are released before the list is cleared, so every node recorded by earlier
            // solves is handed back.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseNode(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Point pt = null;
            // A missing or invalid point ends the solve with no node allocated and no output set.
            if (DA.GetData(0, ref pt) && pt.IsValid)
            {
                StructNodeAttributes gha = null;
                GH_NodeRestraint r = new GH_NodeRestraint();
                if (DA.GetData(1, ref r))
                {
                    gha = new StructNodeAttributes();
                    gha.Restraint = r.Value;
                }
                // These values are the fallbacks used when the lowest-ID or tolerance inputs yield
                // nothing.
                GH_Integer intNodeLowID = new GH_Integer(1); double dTol = 0.001;
                // When a restraint is given, the ID read from the input is also kept as the
                // attributes' mLowID.
                if (DA.GetData(2, ref intNodeLowID) && gha != null)
                    gha.mLowID = intNodeLowID.Value;
                DA.GetData(3, ref dTol);
                GH_StructAxis ghAxis = null;
                // A coordinate system alone still creates attributes, storing only the ID of the
                // axis.
                if (DA.GetData(4, ref ghAxis))
                {
                    if (gha == null)
                        gha = new StructNodeAttributes();
                    gha.mAxis = ghAxis.Value.ID;
                }
                // A negative tolerance switches to the active document's ModelAbsoluteTolerance,
                // or to 0.001 when no document is open. For example, Tol = -5 with a document
                // tolerance of 0.001 gives 0.001.
                if (dTol < 0)
                {
                    RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
                    if (doc == null)
                        dTol = 0.001;
                    else
                        dTol = doc.ModelAbsoluteTolerance;
                }
                // The lowest ID from the input is passed to allocateNode whether or not attributes
                // exist. When neither a restraint nor an axis was given, gha is null here.
                GH_Node gh = new GH_Node(ggGHUtil.allocateNode(pt.Value, gha, intNodeLowID.Value, dTol, true));
                // The ID is stored so that ClearData can release the node later.
                mExistData.Add(gh.Value.ID);
                DA.SetData(0, gh);
            }
        }
        public override bool Write(GH_IWriter writer) { return base.Write(writer); }
        public override Guid ComponentGuid { get { return new Guid("{1339FD0A-8822-4C67-B1F8-7367240E28B9}"); } }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mAddNode; } }
        internal static string mType = "Node";
    }
}
