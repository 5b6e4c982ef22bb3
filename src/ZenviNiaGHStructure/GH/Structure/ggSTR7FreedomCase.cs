/*
 * Grasshopper component that builds a freedom case. It allocates one through ggGHUtil from an ID
 * and name, applies the case type, rigid-body removal and six restraint flags, and outputs it
 * wrapped in GH_FreedomCase. Each allocated ID is recorded in mExistData, so ClearData, which
 * Grasshopper calls before recomputing, can hand every allocation back through releaseFreedomCase.
 * Allocation and release must stay paired this way.
 */
using System;
using System.Drawing;

using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia;
using ZenviNia.STRAND7;
using Rhino.Geometry.Collections;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Data;
using Grasshopper.GUI.Gradient;
using Grasshopper;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using Rhino;
using Grasshopper.Kernel.Parameters;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7FreedomCase : ggGHComp
    {
        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.primary; }
        }

        public ggSTR7FreedomCase()
           : base(ggGH.mPref + "FreedomCase", "ggFC", "Create Freedom Case", ggGH.mGHCat, ggGH.mGHSubCat + "Loads")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ID", "I", "ID", GH_ParamAccess.item, 1);
            // One name array feeds both the input's description text and its enum value list, so
            // both stay in step with FreedomCaseType.
            string[] names = System.Enum.GetNames(typeof(FreedomCase.FreedomCaseType));
            pManager.AddIntegerParameter("Type", "T", "Freedom Type " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)FreedomCase.FreedomCaseType.Normal);
            // Index 2 is the Type input registered just above, so this depends on the order of the
            // Add calls.
            ggGHBasic.setIntParameterWithEnum(pManager[2] as Param_Integer, names);
            pManager.AddBooleanParameter("RigidBody", "R", "Remove Rigid Body", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("DX", "DX", "Restrain DX", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("DY", "DZ", "Restrain DY", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("DZ", "DZ", "Restrain DZ", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("RX", "RX", "Restrain RX", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("RY", "RZ", "Restrain RY", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("RZ", "RZ", "Restrain RZ", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("FreedomCase", "F", "Freedom Case", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            // Name has no default, so nothing is allocated or output until a name is wired in.
            if (DA.GetData(0, ref name))
            {
                int id = 0;
                if (DA.GetData(1, ref id))
                {
                    FreedomCase fl = ggGHUtil.allocateFreedomCase(id, name);

                    int type = 0;
                    if (DA.GetData(2, ref type))
                    {
                        // An int-to-enum cast accepts any number, so a value such as 99 reaches
                        // the CaseType setter. Any exception there is swallowed and the case is
                        // still output.
                        try { fl.CaseType = (FreedomCase.FreedomCaseType)type; }
                        catch (Exception) { }
                    }
                    // One flag variable is reused for every input. A failed GetData leaves the
                    // property alone, and the false defaults supply a value for unwired inputs.
                    bool flag = false;
                    if (DA.GetData(3, ref flag))
                        fl.RemoveRigidBody = flag;
                    if (DA.GetData(4, ref flag))
                        fl.RestrainDX = flag;
                    if (DA.GetData(5, ref flag))
                        fl.RestrainDY = flag;
                    if (DA.GetData(6, ref flag))
                        fl.RestrainDZ = flag;
                    if (DA.GetData(7, ref flag))
                        fl.RestrainRX = flag;
                    if (DA.GetData(8, ref flag))
                        fl.RestrainRY = flag;
                    if (DA.GetData(9, ref flag))
                        fl.RestrainRZ = flag;
                    GH_FreedomCase ghfc = new GH_FreedomCase(fl);
                    DA.SetData(0, ghfc);
                    // Recording the ID here is what lets ClearData release this allocation later.
                    mExistData.Add(fl.ID);
                }
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("735ef4bf-f099-4b00-b57d-530354978b1c"); }
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.TributoryLoad;
            }
        }


        public override void ClearData()
        {
            // Releases every ID allocated since the last clear, then empties the list so no ID is
            // released twice.
            foreach (int i in mExistData)
                ggGHUtil.releaseFreedomCase(i);
            mExistData.Clear();
            base.ClearData();
        }

    }
}
