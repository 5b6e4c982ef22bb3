/*
 * Creates uniform face pressure loads from a vector for area elements and puts them out as a list.
 * SolveInstance reads a load case and an element input and scales the vector into the stored
 * units. It then hands the vector to ggGHUtil.allocateLoad2dFace, either for a whole GH_List or
 * for one GH_FiniteElem. The ID of every load made is kept in mExistData across solves, and
 * ClearData frees those loads through ggGHUtil.clearLoads before emptying the list.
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
    public class ggSTR7LoadAreaFace : ggGHComp
    {
        public ggSTR7LoadAreaFace() : base(ggGH.mPref + "LoadAreaFace", "ggFL", "Create Uniform Pressure for Area Elements", ggGH.mGHCat, ggGH.mGHSubCat + "Loads") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.senary; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Load" + ggSTR7LoadCase.mName, ggSTR7LoadCase.mAbrev, "Load " + ggSTR7LoadCase.mName, GH_ParamAccess.item);
            pManager.AddGenericParameter("Loaded Elements", "E", "Loaded Elements", GH_ParamAccess.item);
            pManager.AddVectorParameter("Load", "L", "Load Load", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Projected", "P", "Projected", GH_ParamAccess.item, false);
            string[] names = Enum.GetNames(typeof(Units.Stress));
            // pManager[4] must stay this Unit input's position, so adding an input before it means
            // changing the index too.
            pManager.AddIntegerParameter("Unit", "U", "Pressure Unit " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Units.Stress.kPa); ggGHBasic.setIntParameterWithEnum(pManager[4] as Param_Integer, names);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Face Loads", "L", "Face Loads", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Goo element = null;
            GH_LoadCase sglc = null;
            // sglc.Value is used below with no null test; this check is what guards it.
            if (DA.GetData(0, ref sglc) && DA.GetData(1, ref element))
            {
                Vector3d load = Vector3d.Zero;
                if (DA.GetData(2, ref load))
                {
                    bool projected = false; DA.GetData(3, ref projected);
                  
                    // kN_m2 applies only if the Unit input yields nothing, since the input
                    // registers kPa as its default.
                    Units.Stress us = Units.Stress.kN_m2;
                    int ui = 0;
                    if (DA.GetData(4, ref ui))
                        try { us = (Units.Stress)ui; } catch (Exception) { }
                    // The vector is scaled by the reciprocal of the factor Units gives for the
                    // chosen unit, and N_m2 keeps 1 without the call. With a factor of 0.5, a load
                    // of (0, 0, -2) becomes (0, 0, -4).
                    double dFactor = 1;
                    if (us != Units.Stress.N_m2)
                        dFactor = 1 / Units.GetPressureUnitFactor(us);

                    // A list of elements gets one load per entry from the list overload; anything
                    // else must be a single finite element.
                    GH_List llgh = element as GH_List;
                    if (llgh != null)
                    {
                        List<StructLoads.StructLoad> nsl = ggGHUtil.allocateLoad2dFace(llgh.Value, sglc.Value, dFactor * load, projected);
                        List<GH_StructLoad> l = new List<GH_StructLoad>(nsl.Count);
                        for (int i = 0; i < nsl.Count; i++)
                        { l.Add(new GH_StructLoad(nsl[i])); mExistData.Add(nsl[i].ID); }
                        DA.SetDataList(0, l);
                    }
                    else
                    {
                        var gfe = element as GH_FiniteElem;
                        if (gfe == null)
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Element input must contain elements or group of elements!");
                        else
                        {
                            StructLoads.StructLoad nsl = ggGHUtil.allocateLoad2dFace(gfe.Value, sglc.Value, dFactor * load, projected);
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
            // Loads are freed by the IDs still held, so this must run before mExistData is
            // cleared.
            ggGHUtil.clearLoads(mExistData);
            mExistData.Clear();
            base.ClearData();
        }
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved components to this GUID, so it must not change.
            get { return new Guid("{71695351-0B10-4AD3-B3B8-20A9ACAFCB0D}"); }
        }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.TributoryLoad; } }
    }
}
