/*
 * Builds a structural section property in Grasshopper from a profile (a string, planar curve or
 * surface), an optional name, a material, a lowest property ID and an optional colour. Two
 * components do this, a visible one and a hidden one. Both register their inputs and a single
 * output, then pass the work to the shared Solve method. They differ only in the Compute boolean
 * input and in the flag given to Solve. ClearData releases every section property ID held in the
 * inherited mExistData list before the next solution.
 */
using System;
using System.Windows.Forms;
using Grasshopper.Kernel;
using ZenviNia.Structure;
using ZenviNia.SolviFen;
using Grasshopper.Kernel.Types;

namespace ZenviNia.GH.Structure
{
   public partial class ggCreateSectionProperty : ggGHCompStructureAttributes
   {
      /// <summary>
      /// The hidden subclass reuses this name, nickname and description, so Grasshopper tells the
      /// two apart only by ComponentGuid.
      /// </summary>
      public ggCreateSectionProperty() : base(ggGH.mPref + "CreateSectionProp", "ggSP", "Create Section Property") { }
      public ggCreateSectionProperty(string sName, string sAbbreviation, string sDescription) : base(sName, sAbbreviation, sDescription) { }
      public override GH_Exposure Exposure { get { return GH_Exposure.quarternary; } }
      /// <summary>
      /// Releases each property before emptying the list; clearing first would lose the IDs and
      /// leave those properties allocated.
      /// </summary>
      public override void ClearData()
      {
         foreach (int i in mExistData)
            ggGHUtil.releaseSectionProperty(i);
         mExistData.Clear();
         base.ClearData();
      }
      protected override void RegisterInputParams(GH_InputParamManager pManager)
      {
         pManager.AddGenericParameter("Profile", "P", "String, planar curve or surface defining property", GH_ParamAccess.item);
         pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
         pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
         pManager.AddBooleanParameter("Compute", "C", "Compute Analysis Attributes, please review values are acceptable", GH_ParamAccess.item);
         pManager.AddIntegerParameter("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
         pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);

         // Name (index 1) and Color (index 5) may stay unconnected; Low Prop ID already falls back
         // to its registered default of 1.
         pManager[1].Optional = pManager[5].Optional = true;
      }
      protected override void RegisterOutputParams(GH_OutputParamManager pManager)
      {
         pManager.AddGenericParameter("Section Property ", "P", "Section Property", GH_ParamAccess.item);
      }
      protected override void SolveInstance(IGH_DataAccess DA)
      {
         // Passes true, matching the input list above that has the Compute boolean at index 3.
         Solve(DA, true);
      }

      /// <summary>
      /// Saved definitions find this component by this GUID, so it must stay fixed.
      /// </summary>
      public override System.Guid ComponentGuid { get { return new System.Guid("fe080d88-bfdc-4922-944e-9759f3727edc"); } }
      protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.props; } }
   }
   // deprecated for lack of CompProp
   public class ggCreateSectionProperty_OBSOLETE : ggCreateSectionProperty
   {
      public ggCreateSectionProperty_OBSOLETE() : base(ggGH.mPref + "CreateSectionProp", "ggSP", "Create Section Property") { }
      public ggCreateSectionProperty_OBSOLETE(string sName, string sAbbreviation, string sDescription) : base(sName, sAbbreviation, sDescription) { }
      /// <summary>
      /// Hidden exposure keeps this variant off the toolbar while it still loads where it already
      /// exists.
      /// </summary>
      public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
      protected override void RegisterInputParams(GH_InputParamManager pManager)
      {
         pManager.AddGenericParameter("Profile", "P", "String, planar curve or surface defining property", GH_ParamAccess.item);
         pManager.AddTextParameter("Name", "N", "Name for Property", GH_ParamAccess.item);
         pManager.AddGenericParameter("Material", "M", "Property Material", GH_ParamAccess.item);
         pManager.AddIntegerParameter("Low Prop ID", "PID", "Generated property id lowest number", GH_ParamAccess.item, 1);
         pManager.AddColourParameter("Color", "C", "Color", GH_ParamAccess.item);
         // Without Compute, Color moves from index 5 to 4, so the optional indices are 1 and 4
         // here.
         pManager[1].Optional = pManager[4].Optional = true;
      }
      protected override void RegisterOutputParams(GH_OutputParamManager pManager)
      {
         pManager.AddGenericParameter("Section Property ", "P", "Section Property", GH_ParamAccess.item);
      }
      protected override void SolveInstance(IGH_DataAccess DA)
      {
         // Passes false because this input list has no Compute boolean.
         Solve(DA, false);
      }

      public override System.Guid ComponentGuid { get { return new System.Guid("{917b1331-70d5-424d-9b26-5093e605a5ee}"); } }
   }

}
