/*
 * Grasshopper component that meshes a list of breps with Strand7, using a settings object from the
 * settings component, and outputs one mesh.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace zenleTor
{
    public class Strand7MeshBrep : Strand7API_Component
    {
        public Strand7MeshBrep() : base(ZenviNia.GH.ggGH.mPref + "MeshBrep", "ggMeshBrep", "Call Strand7 Mesh on Brep using Strand7 API"){ }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Settings", "S", "Strand7 Mesh Settings", GH_ParamAccess.item);
            pManager.AddBrepParameter("Breps", "B", "Breps to mesh as a list", GH_ParamAccess.list);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) { pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item); }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Brep> _breps = new List<Brep>();
            // Breps are read first; with no breps or no settings the component returns before
            // touching the API.
            if (!DA.GetDataList(1, _breps))
                return;
            // gh_settings starts as defaults but is replaced by the input, and a failed read ends
            // the solve.
            GH_SurfaceMesherSettings gh_settings = new GH_SurfaceMesherSettings();
            if (!DA.GetData(0, ref gh_settings))
                return;

            CheckAPI();
            // All breps go into one Strand7 model, so the output is a single mesh; an API error
            // thrown here surfaces as a component error.
            Mesh m = BrepMesher.Strand7MeshBrep(_breps, gh_settings.Value);
            DA.SetData(0, m);
        }
        public override Guid ComponentGuid { get { return new Guid("e1d70994-6e0f-49d8-a601-dbabf6faccdf"); } }
    }
}
