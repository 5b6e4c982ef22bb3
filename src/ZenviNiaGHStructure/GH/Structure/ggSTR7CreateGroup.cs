/*
 * A Grasshopper component that allocates a structure group from a name, an optional lowest
 * acceptable ID and a colour, and outputs it wrapped as a GH_Group. The ID of each group it
 * creates is kept in mExistData, and ClearData releases those groups before the next solution. Any
 * exception during allocation is reported as error messages on the component instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Structure;
using System.Drawing;
using Grasshopper.Kernel;

namespace ZenviNia.GH.Structure
{
   public class ggSTR7CreateGroup : ggGHCompStructureElement
   {
      public ggSTR7CreateGroup() : base(ggGH.mPref + "CreateGroup", "ggGroup", "Create Group") { }
      protected override void RegisterOutputParams(GH_OutputParamManager pManager)
      {
      pManager.AddGenericParameter("Group", "G", "Structure Group", GH_ParamAccess.item);
      }
      public override GH_Exposure Exposure { get { return GH_Exposure.septenary; } }
      protected override void RegisterInputParams(GH_InputParamManager pManager)
      {
         pManager.AddTextParameter("Name", "N", "Name", GH_ParamAccess.item);
         pManager.AddIntegerParameter("List ID", "I", "List lowest acceptable ID", GH_ParamAccess.item);
         pManager[1].Optional = true;
         pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item, System.Drawing.Color.Empty);
      }
      protected override void SolveInstance(IGH_DataAccess DA)
      {
      string sm = "";
      try
      {
         string sName = "";
         DA.GetData(0, ref sName);
         int iID = 1;
         // List ID is optional; when it is unconnected GetData leaves iID at 1.
         DA.GetData(1, ref iID);
         // Starts as Color.Empty, which is also the registered default of the Color input.
         Grasshopper.Kernel.Types.GH_Colour gcol = new Grasshopper.Kernel.Types.GH_Colour(Color.Empty);
         DA.GetData(2, ref gcol);

         StructGroup group = ggGHUtil.allocateGroup(iID, sName, gcol.Value);
         DA.SetData(0, new GH_Group(group));
         // Records the ID that the returned group carries rather than the requested iID, because
         // release must use the ID actually assigned.
         mExistData.Add(group.ID);
      }
      catch (Exception ex)
      {
         // Reports the message and then the stack trace as separate error lines, so a failed
         // allocation shows on the component with no output set.
         AddRuntimeMessage(GH_RuntimeMessageLevel.Error, sm);
         AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message);
         AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.StackTrace); 
      }
      }
 
      /// <summary>
      /// Releases every group created since the last clear, then empties the list so no ID is
      /// released twice.
      /// </summary>
      public override void ClearData()
      {
         foreach (int i in mExistData)
            ggGHUtil.releaseGroup(i);
         mExistData.Clear();
         base.ClearData();
      }      
      public override bool Write(GH_IO.Serialization.GH_IWriter writer)
      {
         return base.Write(writer);
      }
      
      public override System.Guid ComponentGuid { get { return new System.Guid("{6968362E-BECA-4257-8857-551935C21821}"); } }
      protected override System.Drawing.Bitmap Icon { get { return ggGH.mCreateList; } }
   }
}
