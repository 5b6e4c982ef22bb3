/*
 * Makes a seismic load case from a name, a gravity axis and acceleration, two seismic vector
 * components, mass and base shear factors, an elevation exponent, a base height and optional
 * non-structural load cases. SolveInstance builds a StructLoads.STRAND7LoadCaseSeismic and outputs
 * it wrapped as a GH_LoadCase. It registers the case with ggGHUtil.allocateLoadCase and records
 * its ID in mExistData. ClearData releases each recorded case through ggGHUtil.releaseLoadCase,
 * then empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenviNia.Structure;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using StructLoads = ZenviNia.Structure.StructLoads;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7LoadCaseSeismic : ggGHComp
    {
        public ggSTR7LoadCaseSeismic() : base(ggGH.mPref + "LoadCaseSeismic", "ggLCG", "Create gravity load case", ggGH.mGHCat, ggGH.mGHSubCat+"Loads"){ }
        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Low ID", "I", "Lowest acceptable case ID", GH_ParamAccess.item, 1);
            string[] names = Enum.GetNames(typeof(ZenviNia.AXIS));
            // pManager[2] must remain the gravity direction input; its integer default is the
            // numeric value of AXIS.Z.
            pManager.AddIntegerParameter("Grav Direction", "D", "Gravity direction " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)AXIS.Z); ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, names);
            pManager.AddNumberParameter("Grav Accel", "A", "Gravity Acceleration", GH_ParamAccess.item, -9.806);
            pManager.AddNumberParameter("Seismic V1", "V1", "Seismic Vector V1. V1 direction is dependent on the direction specified for Gravity", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Seismic V2", "V2", "Seismic Vector V2. V2 direction is dependent on the direction specified for Gravity", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Str Mass Factor", "a", "Structural Mass Factor, alpha", GH_ParamAccess.item, 0.27);
            pManager.AddNumberParameter("Non Str Mass Factor", "y", "Non Structural Mass Factor", GH_ParamAccess.item, 1.46);
            pManager.AddNumberParameter("Base Shear Factor", "b", "Base Shear Factor, beta", GH_ParamAccess.item, 3.437);
            pManager.AddNumberParameter("Evaluation Exp", "k", "Elevation exponent value k for a seismic load case definition", GH_ParamAccess.item, 0.876);
            pManager.AddNumberParameter("Base Ref Height", "H", "Defines the vertical base coordinate value h0", GH_ParamAccess.item, 0);
            // Flattening merges all branches into one list, and because the input is optional, the
            // case can be made with no non-structural cases.
            pManager.AddGenericParameter("Non Str Load Cases", "C", "List of Load Cases for inclusion of non-structural mass from selected load cases.", GH_ParamAccess.list); pManager[11].DataMapping = GH_DataMapping.Flatten; pManager[11].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Load Case", "C", "Gravity load case", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            // Only the name is required; every other input falls back to the start values below
            // when it yields nothing.
            if (DA.GetData(0, ref name))
            {
                int lowId = 0;
                int gd = 1;
                // Some start values differ from the registered defaults (gA 0 versus -9.806, lowId
                // 0 versus 1); they matter only when an input gives no data.
                double gA = 0, seismicV1 = 1, seismicV2 = 1, baseRefH = 0, strucMF = 0.27, nonStrucMF = 1.46, beta = 3.437, k = 0.876;
                DA.GetData(1, ref lowId);
                DA.GetData(2, ref gd);
                AXIS grav = AXIS.Z;
                // The integer is turned into decimal text and parsed, so it maps to the AXIS
                // member with that numeric value; the default (int)AXIS.Z gives Z.
                Enum.TryParse(gd.ToString(), out grav);
                DA.GetData(3, ref gA);
                DA.GetData(4, ref seismicV1);
                DA.GetData(5, ref seismicV2);
                DA.GetData(6, ref strucMF);
                DA.GetData(7, ref nonStrucMF);
                DA.GetData(8, ref beta);
                DA.GetData(9, ref k);
                DA.GetData(10, ref baseRefH);

                List<int> ncl = new List<int>();
                List<GH_LoadCase> nonStr = new List<GH_LoadCase>();
                // When the list input yields nothing, ncl stays an empty list rather than null.
                if (DA.GetDataList(11, nonStr))
                    ncl = nonStr.Select(x => x.ID).ToList();

                // Argument order matters: baseRefH is passed before the mass factors, although it
                // is read last.
                StructLoads.STRAND7LoadCaseSeismic gl = new StructLoads.STRAND7LoadCaseSeismic(lowId,name, grav, gA, seismicV1, seismicV2, baseRefH, strucMF, nonStrucMF, beta, k, ncl);
                GH_LoadCase glc = new GH_LoadCase(gl);
                DA.SetData(0, glc);
                // Registration happens after the output is set, and the ID is recorded only after
                // registration.
                ggGHUtil.allocateLoadCase(gl);
                mExistData.Add(gl.ID);
            }
        }
        public override Guid ComponentGuid
        {
            get { return new Guid("{49B83CB8-21C3-4DB5-BAAE-2801711F2469}"); }
        }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.TributoryLoad; } }
        public override void ClearData()
        {
            // Each case is released by its own ID, in the order the IDs were recorded.
            for (int i = 0; i < mExistData.Count; i++)
                ggGHUtil.releaseLoadCase(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
    }
}
