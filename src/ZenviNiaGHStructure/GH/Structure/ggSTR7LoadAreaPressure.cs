/*
 * Creates uniform pressure loads from a single number for area elements, either one finite element
 * or a list of them. The pressure is scaled into stored units and passed with the load case to
 * ggGHUtil.allocateLoad2dFace. Each resulting load is wrapped for output while its ID goes into
 * mExistData. ClearData later frees those loads through ggGHUtil.clearLoads, then empties the ID
 * list.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Structure;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using StructLoads = ZenviNia.Structure.StructLoads;
using StructLists = ZenviNia.Structure.StructLists;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7LoadAreaPressure : ggGHComp
    {
        public ggSTR7LoadAreaPressure() : base(ggGH.mPref + "LoadAreaPressure", "ggFL", "Create Uniform Pressure for Area Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.senary; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + ggSTR7LoadCase.mName, ggSTR7LoadCase.mAbrev, "Load " + ggSTR7LoadCase.mName, GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Elements", GH_ParamAccess.item);
            pManager.AddNumberParameter("Load Pressure", "P", "Load Pressure", GH_ParamAccess.item);
            string[] names = Enum.GetNames(typeof(Units.Stress));
            // Index 3 is this Unit input's place in the registration order above.
            pManager.AddIntegerParameter("Unit", "U", "Pressure Unit " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Units.Stress.kPa); ggGHBasic.setIntParameterWithEnum(pManager[3] as Param_Integer, names);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Face Loads", "L", "Face Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo element = null;
            GH_LoadCase sglc = null;
            // sglc.Value is dereferenced below with no further test, so the load case must be read
            // here.
            if (DA.GetData(0, ref sglc) && DA.GetData(1, ref element))
            {
                double load = 0;
                // Without a pressure value the component ends with no output and no message.
                if (DA.GetData(2, ref load))
                {
                    // The kN_m2 start value is used only when the Unit input yields nothing; the
                    // input registers kPa as its default.
                    Units.Stress us = Units.Stress.kN_m2;
                    int ui = 0;
                    if (DA.GetData(3, ref ui))
                        try { us = (Units.Stress)ui; } catch (Exception) { }
                    // The pressure is multiplied by one over the factor Units reports for the
                    // unit, except for N_m2, which keeps 1. For a factor of 1000, a pressure of 5
                    // becomes 0.005.
                    double dFactor = 1;
                    if (us != Units.Stress.N_m2)
                        dFactor = 1 / Units.GetPressureUnitFactor(us);

                    GH_List llgh = element as GH_List;
                    // A GH_List goes to the list overload, which returns one load per entry; a
                    // GH_FiniteElem gets exactly one.
                    if (llgh != null)
                    {
                        List<StructLoads.StructLoad> nsl = ggGHUtil.allocateLoad2dFace(llgh.Value, sglc.Value, dFactor * load);
                        List<GH_StructLoad> l = new List<GH_StructLoad>(nsl.Count);
                        for (int i = 0; i < nsl.Count; i++)
                        { l.Add(new GH_StructLoad(nsl[i])); mExistData.Add(nsl[i].ID); }
                        DA.SetDataList(0, l);
                    }
                    else
                    {
                        var gfe = element as GH_FiniteElem;
                        // Any other input type only raises an error and sets no output.
                        if (gfe == null)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Element input must contain elements or group of elements!");
                        else
                        {
                            StructLoads.StructLoad nsl = ggGHUtil.allocateLoad2dFace(gfe.Value, sglc.Value, dFactor * load);
                            List<GH_StructLoad> l = new List<GH_StructLoad>(1); l.Add(new GH_StructLoad(nsl));
                            mExistData.Add(nsl.ID);
                            DA.SetDataList(0, l);
                        }
                    }
                }
            }
        }
        public override void ClearData()
        {
            // Freeing must come before Clear, as the IDs are the only handle to the loads made.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved components to this fixed GUID.
            get { return new Guid("{5A712B92-855D-4ECD-884E-E66679A599D8}"); }
        }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.TributoryLoad; } }
    }
}
