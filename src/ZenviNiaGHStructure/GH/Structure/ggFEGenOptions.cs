/*
 * Packs the finite element generation settings into one GH_FiniteElemOptions output: node
 * tolerance, quad handling, and the lowest IDs for generated nodes and elements.
 */
using System;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ZenviNia.Structure;
using ZenviNia.SolviFen;
namespace ZenviNia.GH.Structure
{
    public class ggFEGenOptions : ggGHCompStructureAttributes
    {
        public ggFEGenOptions()
            : base(ggGH.mPref + "FiniteElementGenerationOption", "ggFEO", "Options for generation of Finite Element")
        {
            // Turns off this component's preview; its only output is an options object.
            Hidden = true;
        }
            
        public override GH_Exposure Exposure { get { return GH_Exposure.quinary; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // Every input has a default, so the component solves even with nothing connected.
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance for locating nodes, negative denotes use Rhino Plugin value", GH_ParamAccess.item, -1);
            pManager.AddBooleanParameter("Quads", "Q", "Triangulate Quads with warping or aspect ratios, set to False if you wish to ignore, particularly for membrane form finding", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("LowNodeID", "N", "Lowest acceptable id for generated nodes", GH_ParamAccess.item, 1);
            pManager.AddIntegerParameter("LowElemID", "E", "Lowest acceptable id for generated elements", GH_ParamAccess.item, 1);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Finite Element generation options", "O", "Finite Element generation options", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // These initial values are overwritten, because each input has a registered default;
            // for example, Quads defaults to true, not false.
            double tolerance = 0;
            DA.GetData(0, ref tolerance);
            bool quad = false;
            DA.GetData(1, ref quad);
            int lowNode = 1;
            int lowElem = 1;
            DA.GetData(2, ref lowNode);
            DA.GetData(3, ref lowElem);
            // Tolerance is multiplied by GGRhino.mScaleFromCAD before it is stored, while the
            // other three values pass through unchanged. Example: with a scale of 0.001, a
            // tolerance of 5 becomes 0.005.
            GH_FiniteElemOptions ge = new GH_FiniteElemOptions(new FiniteElementOptions(quad, tolerance * GGRhino.GGRhino.mScaleFromCAD, lowNode, lowElem));
            DA.SetData(0, ge);
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{1e68dba6-c15d-467c-a9de-475b485607bf}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return ggGH.mGenFE;
            }
        }
    }
}
