/*
 * Three Grasshopper components are defined here. A hidden one reads breps and a mesh size, one
 * builds linear static solver data from active freedom cases, and one builds beam force result
 * queries against one or more result cases. The solver data component allocates through ggGHUtil
 * and records the returned key in mExistData so ClearData can release it. The query component
 * derives from GH_Component directly and records nothing for release.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ZenviNia.Structure;
using STR7 = ZenviNia.Structure.STRAND7;

using GH_IO.Serialization;
using Rhino.DocObjects;
using Grasshopper.Kernel.Parameters;
using Results = ZenviNia.Structure.Results;

/// <summary>
/// The namespace for Grasshopper extensions
/// </summary>
namespace ZenviNia.GH.Structure
{
    public class ggSTR7MeshBreps : ggGHComp {
		public ggSTR7MeshBreps() : base(ggGH.mPref + "MeshBreps", "ggMBS", "Mesh Breps in Strand7", ggGH.mGHCat, ggGH.mGHSubCat + "API") { }
		/// <summary>
		/// Hidden exposure keeps this component off the toolbar.
		/// </summary>
		public override GH_Exposure Exposure => GH_Exposure.hidden;
		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
			pManager.AddBrepParameter("Breps", "B", "Breps", GH_ParamAccess.list);
			pManager.AddNumberParameter("Size", "S", "Size", GH_ParamAccess.item);
		}
		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
			pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
		}
		protected override void SolveInstance(IGH_DataAccess DA) {
			List<Brep> breps = new List<Brep>();
			// The size is read only when the brep list has data; an empty size input leaves it at
			// 0.
			if (DA.GetDataList(0, breps)) {
				double size = 0;
				DA.GetData(1, ref size);
            }
        }
		public override Guid ComponentGuid {get {return new Guid("{D40BA8DD-BA10-4B2F-BFC5-0BBBFB4191C9}"); } }
		protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.TributoryLoad; } }
    }
    public class ggSTR7SolverDataLinearStatic : ggGHComp {
        public ggSTR7SolverDataLinearStatic() : base(ggGH.mPref + "SolverDataLinearStatic", "ggSDLS", "Create Solver Data Linear Static", ggGH.mGHCat, ggGH.mGHSubCat+"Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
            pManager.AddGenericParameter("ActiveFreedoms", "A", "Active Freedom Cases", GH_ParamAccess.list);
            // The combination file flag defaults to true when unconnected.
            pManager.AddBooleanParameter("Combinations", "C", "Generate Combination File", GH_ParamAccess.item, true);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
            pManager.AddGenericParameter("FreedomCase", "F", "Freedom Case", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA) {
            List<GH_FreedomCaseActiveLinearStatic> afcs = new List<GH_FreedomCaseActiveLinearStatic>();
            bool comboFile = true;
            // Both inputs must deliver data; with no active freedom cases GetDataList returns
            // false and nothing is allocated or output.
            if (DA.GetDataList(0, afcs) && DA.GetData(1, ref comboFile)) {
                // Each wrapper's Value is converted with as, so a value that is not a
                // FreedomStateLinearStatic becomes null in the list handed to the solver data.
                STRAND7.SolverDataLinearStatic sdls = new STRAND7.SolverDataLinearStatic(afcs.ConvertAll(x => x.Value as STRAND7.FreedomStateLinearStatic), comboFile);
                // The key returned here, not an object ID, is what ClearData later hands to
                // releaseSolverData.
                int k = ggGHUtil.allocateSolverData(sdls);
                GH_StructObj ghsdls = new GH_StructObj(sdls);
                DA.SetData(0, ghsdls);
                mExistData.Add(k);
            }
        }
        public override Guid ComponentGuid { get { return new Guid("d0a972ed-f97c-4b9c-ac09-f87e2ede19bc"); } }
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.TributoryLoad; } }
        public override void ClearData() {
            // Every solver data key recorded since the last clear is released, then the list and
            // base data are cleared.
            foreach (int ii in mExistData)
                ggGHUtil.releaseSolverData(ii);
            mExistData.Clear();
            base.ClearData();
        }
    }
	public class ggQuery1dForce : GH_Component {
        public ggQuery1dForce()
          : base(ggGH.mPref + "Query" + ggGH.mLabelBeam + "Force", "ggQuery" + ggGH.mLabelBeam + "For", "Query " + ggGH.mLabelBeam + " Element Forces", ggGH.mGHCat, ggGH.mGHSubCat + "Solver") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager) {
			pManager.AddGenericParameter("Curve Elements", "E", "Curve Elements", GH_ParamAccess.list);
			// Flatten mapping merges all branches of the element input into one list, so a single
			// solve covers every element regardless of tree structure.
			pManager[0].DataMapping = GH_DataMapping.Flatten;
            pManager.AddGenericParameter("ResultCase", "R", "Load Case or Combination for Results", GH_ParamAccess.list);
			pManager.AddBooleanParameter("Shearx", "Sx", "Shear Plane x", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Sheary", "Sy", "Shear Plane y", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Axial", "A", "Axial", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Momentx", "Mx", "Moment Plane x", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Momenty", "My", "Moment Plane y", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Torque", "T", "Torque", GH_ParamAccess.item, false);
			pManager.AddBooleanParameter("Absolute Values", "A", "Absolute Values", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager) {
            pManager.AddGenericParameter("Result Query", "Q", "Result Query", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA) {
            List<GH_Beam> beams = new List<GH_Beam>();
            // Both the element list and the result case list must have data, otherwise no query is
            // produced.
            if (DA.GetDataList(0, beams)) {
                List<IGH_ResultCaseCandidate> rcs = new List<IGH_ResultCaseCandidate>();
                if (DA.GetDataList(1, rcs)) {
                    // Each flag selects one force component to include in the query; all default
                    // to false.
                    bool fx = false, fy = false, axial = false, mx = false, my = false, torque = false;
                    DA.GetData(2, ref fx);
                    DA.GetData(3, ref fy);
                    DA.GetData(4, ref axial);
                    DA.GetData(5, ref mx);
                    DA.GetData(6, ref my);
                    DA.GetData(7, ref torque);
                    // Only element IDs go to the query, taken from each beam wrapper in input
                    // order.
                    List<int> els = beams.ConvertAll(x => x.Value.ID);
                    bool abs = false;
                    // The absolute-values flag is the only setting carried by the 1D results
                    // option.
                    DA.GetData(8,ref abs);
                    Results.Results1DOption opt = new Results.Results1DOption(abs);
                    // One query is built per result case, each over the full element list, e.g. 4
                    // beams and 2 result cases give 2 queries of 4 elements each.
                    List<GH_ResultsExtract> qs = rcs.ConvertAll(x => new GH_ResultsExtract(ggGHUtil.createResultForce1d(els, x.ResultCase, fx, fy, axial, mx, my, torque, opt)));
                    DA.SetDataList(0, qs);
                }
            }
        }
        /// <summary>
        /// Write only delegates to the base, so this component saves no extra state.
        /// </summary>
        public override bool Write(GH_IWriter writer) {
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("{4e116d87-4393-47d7-ae2f-96a1b4300501}"); } }
        protected override System.Drawing.Bitmap Icon { get { return Properties.Resources.BeamAttribute; } }
    }
}
