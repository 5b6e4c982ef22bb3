/*
 * Grasshopper component that creates a construction stage from a name, a stage ID, optional
 * element groups and two morphing flags. SolveInstance proceeds only when a name is supplied. It
 * collects the Name of each supplied GH_List and passes them through ggGHUtil.ListDiff into a new
 * StructStage. The stage is then registered with ggGHUtil.allocateStage and its ID recorded in
 * mExistData. ClearData releases every recorded stage before clearing the list, so stages from the
 * previous solution are freed.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.SolviFen;
using System.Drawing;
using GH_IO.Serialization;
using ZenviNia.Structure.STRAND7;
using static ZenviNia.Structure.StructStage;
using ZenviNia.Properties;
using ZenviNia.Structure.StructLists;

namespace ZenviNia.GH.Structure
{
    public class ggSTR7CreateStage : ggGHCompStructureAttributes
    {
        public ggSTR7CreateStage() : base(ggGH.mPref + "CreateStage", "ggStage", "Create Stage") 
        {}
        public override GH_Exposure Exposure { get { return GH_Exposure.septenary; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
            // Stage ID defaults to 1 when left unconnected, matching the initial value of iStage
            // below.
            pManager.AddIntegerParameter("Stage ID", "I", "Stage lowest acceptable ID", GH_ParamAccess.item, 1);
            pManager.AddGenericParameter("Element group/s associated with stage", "A", "Active group/s in stage (Defaults to All). This is early work in progress so please contact support@structsupport.example if not behaving as intended!", GH_ParamAccess.list);
            pManager.AddBooleanParameter("Morph Into Postion", "MP", "Morph into position feature, default false", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("Morph Fixed Nodes", "MN", "Morph fixed nodes feature, default false", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Stage", "S", "Stage", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string sName = "";
            int iStage = 1;
            bool bMorphIntoPos = false, bMorphFixedNodes = false;
            List<GH_List> activeFilters = new List<GH_List>();
            if (DA.GetData(0, ref sName))
            {
                DA.GetData(1, ref iStage);
                // An unconnected group input leaves activeFilters empty, so filtNames is empty
                // when it reaches ListDiff.
                DA.GetDataList(2, activeFilters);
                List<string> filtNames = new List<string>();
                if (activeFilters.Count > 0)
                {
                    foreach (GH_List gooList in activeFilters)
                        filtNames.Add(gooList.Value.Name);
                }
                else
                    activeFilters = null;
                DA.GetData(3, ref bMorphIntoPos);
                DA.GetData(4, ref bMorphFixedNodes);
                StructStage stage = new StructStage(iStage, sName, bMorphIntoPos, bMorphFixedNodes, ggGHUtil.ListDiff(filtNames));
                // The stage must be allocated before its ID is recorded, since ClearData releases
                // exactly the IDs held in mExistData.
                ggGHUtil.allocateStage(stage);
                mExistData.Add(stage.ID);
                DA.SetData(0, new GH_StructStage(stage));
            }
        }
        public override void ClearData()
        {
            for (int i = 0; i < mExistData.Count; ++i)
                ggGHUtil.releaseStage(mExistData[i]);
            mExistData.Clear();
            base.ClearData();
        }
        /// <summary>
        /// Adds nothing to what the base class writes.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override Guid ComponentGuid { get { return new Guid("{770BE38F-758E-4A7A-8BEE-363AF879C3CC}"); } }
        protected override Bitmap Icon { get { return ggGH.mCreateList; } }
    }
}
