/*
 * Builds a SurfaceMeshSettings from eight inputs and outputs it wrapped for the brep mesher. The
 * four number inputs are optional and leave the class defaults in place when absent. The integer
 * and boolean inputs carry defaults equal to the class ones.
 */
using ZenviNia.Structure;
using ZenviNia.SolviFen;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System;
using System.Drawing;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.DocObjects;

namespace zenleTor
{
    public class Strand7MeshSurfaceSettings : Strand7API_Component
    {
        public Strand7MeshSurfaceSettings() : base(ZenviNia.GH.ggGH.mPref + "MeshSettings", "ggMSS", "Strand7 Mesh Surface Settings") { }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Size", "S", "Target Mesh Size", GH_ParamAccess.item);
            pManager.AddNumberParameter("Ratio", "R", "Length Ratio", GH_ParamAccess.item);
            pManager.AddNumberParameter("Increase", "I", "Mesh Maximum Increase", GH_ParamAccess.item);
            pManager.AddNumberParameter("Edge", "E", "Minimum Length to Mesh Edges", GH_ParamAccess.item);
            // Only the four number inputs are marked optional; the later inputs are registered
            // with default values instead.
            pManager[0].Optional = pManager[1].Optional = pManager[2].Optional = pManager[3].Optional = true;
            // This input and input 6 share the nickname T, so they are told apart by position.
            pManager.AddIntegerParameter("Target", "T", "Target Node Count", GH_ParamAccess.item,4);
            pManager.AddIntegerParameter("Circle", "C", "Minimum Edges on Circle", GH_ParamAccess.item, 3);
            pManager.AddBooleanParameter("Transition", "T", "Apply Mesh Transitioning", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Near", "N", "Consider Near Vertex", GH_ParamAccess.item, true);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Settings", "S", "Mesh Settings", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Starts from the class defaults so any unset input keeps them: size 1, ratio 10,
            // increase 3, edge 0.1.
            BrepMesher.SurfaceMeshSettings settings = new BrepMesher.SurfaceMeshSettings();

            // These locals are copied into the settings only when GetData succeeds, so their
            // starting values never reach the settings by themselves.
            double targetMeshSize = 0;
            double lengthRatio = 0;
            double maximumIncrease = 0;
            double edgeLength = 0;
            int targetNodeCount = 4;
            int minEdgesCircle = 3;
            bool applyMeshTransitioning = true;
            bool considerNearVertex = true;

            // Each field is overwritten only when its input supplies a value; for example, a Size
            // of 0.5 alone gives 0.5, 10, 3 and 0.1 before length scaling.
            if (DA.GetData(0, ref targetMeshSize))
                settings.TargetMeshSize = targetMeshSize;
            if (DA.GetData(1, ref lengthRatio))
                settings.MeshLengthRatio = lengthRatio;
            if (DA.GetData(2, ref maximumIncrease))
                settings.MeshMaximumIncrease = maximumIncrease;
            if (DA.GetData(3, ref edgeLength))
                settings.MeshOnEdgesLongerThan = edgeLength;
            if (DA.GetData(4, ref targetNodeCount))
                settings.TargetNodeCount = targetNodeCount;
            if (DA.GetData(5, ref minEdgesCircle))
                settings.MinEdgesCircle = minEdgesCircle;
            if (DA.GetData(6, ref applyMeshTransitioning))
                settings.ApplyMeshTransitioning = applyMeshTransitioning;
            if (DA.GetData(7, ref considerNearVertex))
                settings.ConsiderNearVertex = considerNearVertex;

            // The output is wrapped so the mesh component's generic Settings input can read it
            // back as GH_SurfaceMesherSettings.
            DA.SetData(0, new GH_SurfaceMesherSettings(settings));
        }
        public override Guid ComponentGuid { get { return new Guid("151cbd35-d1fe-44d4-a820-769528f26ab3"); } }
    }
}
