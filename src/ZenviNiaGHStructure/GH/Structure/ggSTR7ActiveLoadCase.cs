/*
 * Grasshopper component that combines a freedom case, an Included flag and a list of load cases
 * into one linear-static freedom state. It outputs that state wrapped as
 * GH_FreedomCaseActiveLinearStatic, to be wired into a solver data component. The output is set
 * only when both the freedom case and the flag are read; the load case list may be empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia.Structure.STRAND7;
using ZenviNia;
using ZenviNia.STRAND7;
using Rhino.Geometry.Collections;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Data;
using Grasshopper.GUI.Gradient;
using Grasshopper;
using Grasshopper.Kernel.Types;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7ActiveLoadCase : ggGHComp
    {
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public ggSTR7ActiveLoadCase()
           : base(ggGH.mPref + "ActiveLoadCase", "ggALCLS", "Create Active Load Case Linear Static, must be wired into solver data component", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Freedom", "F", "Freedom Case", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Included", "I", "Included", GH_ParamAccess.item, true);
            pManager.AddGenericParameter("Cases", "C", "Active Load Cases", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("ActiveFreedomCase", "F", "Active Freedom Case for Linear Static Solver", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_FreedomCase fc = null;
            bool included = true;
            // The && stops early, so the flag is read only after a freedom case arrives. Included
            // defaults to true when left unwired.
            if (DA.GetData(0, ref fc) && DA.GetData(1, ref included))
            {
                List<GH_LoadCase> cases = new List<GH_LoadCase>();
                // The return value is ignored, so with nothing wired the state is built with an
                // empty case list.
                DA.GetDataList(2, cases);
                // If the freedom case input holds something other than a FreedomCase, the as cast
                // passes null into the state.
                GH_FreedomCaseActiveLinearStatic gh = new GH_FreedomCaseActiveLinearStatic(new FreedomStateLinearStatic(fc.Value as FreedomCase, included, cases.ConvertAll(x=>x.Value)));
                DA.SetData(0, gh);
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper uses this fixed Guid to find the component in saved definitions, so
            // changing it orphans existing files.
            get { return new Guid("8963b65d-860d-4afb-a869-e14406e6c4b8"); }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }

    }
}
