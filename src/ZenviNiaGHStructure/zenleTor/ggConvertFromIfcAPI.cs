/*
 * Button component that reads an IFC file, converts its structural content to a Strand7 model
 * saved through the API, and reports the outcome as text. Conversion options default to the file's
 * SI scale with all members included, unless an options object is supplied. With no target path, a
 * save dialog asks for one, and cancelling ends the solve with no output. It runs only when the
 * button is pressed or Enabled is true.
 */
using ZenviNia.GH;
using ZenviNia.Ifc;
using Grasshopper.Kernel;
using System;
using System.IO;
using ZenviNia.GH.Structure;
using ZenviNia.GH.Types;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Rhino.UI;

namespace zenleTor
{
    public class ggConvertFromIfcAPI : Strand7API_ComponentButton
    {
        public override Guid ComponentGuid { get { return new Guid("d2ae0f55-2b82-4160-9713-9bb2991d6471"); } }
        protected override System.Drawing.Bitmap Icon { get { return ZenviNia.Properties.Resources.logo_ifc24x24; } }
        public ggConvertFromIfcAPI() : base(ZenviNia.GH.ggGH.mPref + "ConvertFromIfc", "ggCFI", "Convert From Ifc") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        public override string getButtonText() { return "Convert"; }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "E", "Enabled", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Ifc", "I", "Path to Ifc File", GH_ParamAccess.item);
            pManager.AddGenericParameter("Options", "O", "Structural Detection Options", GH_ParamAccess.item);
            pManager.AddTextParameter("Path", "P", "FilePath for Strand7 Data. .st7", GH_ParamAccess.item);
            // Options and Path are optional; the IFC path is required, and without it the solve
            // ends with no output.
            pManager[2].Optional = pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Log", "L", "Log", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Boolean enabled = false;
            bool showWindow = false;
            if (DA.GetData(0, ref enabled))
            {
                if (ButtonActivate() || enabled)
                {
                    // CheckAPI runs before the try, so an init failure leaves the solve as a
                    // thrown exception rather than a runtime message.
                    CheckAPI();
                    try
                    {
                        Message = "";
                        string fileIfcIn = "";
                        string fileStrand = "";
                        string warning = "";
                        
                        _ = OnPingDocument().FilePath;
                        if (DA.GetData(1, ref fileIfcIn))
                        {
                            DatabaseIfc db = new DatabaseIfc(fileIfcIn);
                            // Default options take the database's SI scale and set
                            // AnalysisMembersOnly to false, so non-analysis members are included;
                            // a supplied options object replaces them whole, scale included.
                            IfcStructuralAnalysisModel.ConvertFromIfcOptions opts = new IfcStructuralAnalysisModel.ConvertFromIfcOptions(db.ScaleSI) { AnalysisMembersOnly = false };
                            GH_ConvertFromIfcOptions gh_opts = null;
                            if (DA.GetData(2, ref gh_opts))
                                opts = gh_opts.Value;
                            DA.GetData(3, ref fileStrand);
                            if (string.IsNullOrEmpty(fileStrand))
                            {
                                SaveFileDialog dlg = new SaveFileDialog();
                                // The dialog is filtered to .st7 files, and a cancelled or closed
                                // dialog returns with no log output.
                                dlg.Filter = "Strand7 (*.st7)|*.st7";
                                bool? res = dlg.ShowSaveDialog();
                                if (res.HasValue && res.Value)
                                    fileStrand = dlg.FileName;
                                else return;
                            }
                            // SaveUsingAPI is set after any supplied options are taken, so the API
                            // save applies whichever options came in.
                            opts.SaveUsingAPI = true;
                            // A false return outputs the warning text as the log and stops.
                            if (!ZenviNia.ggGHUtil.BakeFromIFC(db, true, fileStrand, opts, ref warning))
                            {
                                DA.SetData(0, warning);
                                return;
                            }
                            // An empty warning gives a Succeeded line naming the file written; a
                            // non-empty warning is output in its place.
                            if(string.IsNullOrEmpty(warning))
                                DA.SetData(0, "Succeeded" + (showWindow ? "" : (string.IsNullOrEmpty(fileStrand) ? "" : " File written to : " + fileStrand)));
                            else
                                DA.SetData(0, warning);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exception text is prefixed with ggIFC and includes the stack trace.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ggIFC" + ex.Message + ex.StackTrace);
                    }
                }
                else
                    Message = "Disabled";
            }
        }
        
    }
}
