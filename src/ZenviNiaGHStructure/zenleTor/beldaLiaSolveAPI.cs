/*
 * Button component that bakes the Grasshopper structural model to a Strand7 file, solves it
 * through the API and outputs the queried results as a tree. A run happens when the button is
 * pressed or Enabled is true; otherwise the message shows Disabled. The file path falls back to a
 * fixed file under the user's application data folder, and the result queries are passed to the
 * shared solve routine.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.IO;
using ZenviNia.GH.Structure;
using ZenviNia.Structure;
using ZenviNia.Structure.Results;
using Grasshopper.Kernel.Types;

namespace zenleTor
{
    public class beldaLiaSolveAPI : Strand7API_ComponentButton
    {
        public override Guid ComponentGuid { get { return new Guid("7685a9e3-705b-448a-bd65-4c61ec837e79"); } }
        public beldaLiaSolveAPI() : base(ZenviNia.GH.ggGH.mPref + "SolveUsingAPI", "ggSA", "Bake and Solve Model using API") { }
        public override GH_Exposure Exposure { get { return GH_Exposure.tertiary; } }
        public override string getButtonText() { return "Solve"; }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "E", "Enabled", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Path", "F", "FilePath to Save File", GH_ParamAccess.item);
            pManager.AddGenericParameter("Queries", "Q", "Queries", GH_ParamAccess.list);
            // Path and Queries are optional, and Enabled has a default of false, so reading it
            // normally succeeds.
            pManager[1].Optional = pManager[2].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Results", "R", "Results", GH_ParamAccess.tree);
            pManager.AddTextParameter("Log", "L", "Log", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Boolean enabled = false;
            // If Enabled cannot be read, nothing runs and Message is left as it was.
            if (DA.GetData(0, ref enabled))
            {
                if (ButtonActivate() || enabled)
                {
                    // CheckAPI sits outside the try, so an init failure is thrown out of the solve
                    // rather than added as a runtime message.
                    CheckAPI();
                    try
                    {
                        Message = "";
                        string path = "";
                        _ = OnPingDocument().FilePath;
                        DA.GetData(1, ref path);
                        if (string.IsNullOrEmpty(path))
                            path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenviNia", "Strand7Model.txt");
                        // Only the name and folder of the path are kept, and the document is
                        // written with a .txt extension; a path ending in .st7 gives the same name
                        // with .txt.
                        string fName = System.IO.Path.GetFileNameWithoutExtension(path);
                        string folder = System.IO.Path.GetDirectoryName(path);

                        string warning = "";
                        // Bake options start from the settings stored for this document, with
                        // DocumentPath set to the .txt path.
                        StructureAnalysisModel.BakeOptions bakeopts = new StructureAnalysisModel.BakeOptions(ZenviNia.GH.ggGHSettingsDocObject.EnsureSettings(this).BakeOptions) { DocumentPath = System.IO.Path.Combine(folder, fName+".txt") };
                        List<GH_ResultsExtract> queries = new List<GH_ResultsExtract>();
                        // When Queries is absent the list stays empty, and the solve gets an empty
                        // query list.
                        DA.GetDataList(2, queries);
                        List<List<object>> results = new List<List<object>>();
                        // Results are filled in as rows of objects; a non-empty warning is
                        // reported as an error but the tree is still output.
                        ZenviNia.ggGHUtil.SolveAPI(bakeopts, queries.ConvertAll(x => x.Value), results, ref warning);
                        if (!string.IsNullOrEmpty(warning))
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, warning);
                        DA.SetDataTree(0, GH_ResultsExtract.convert(results));
                    }
                    catch (Exception ex)
                    {
                        // The stack trace is appended to the message shown on the component.
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message + ex.StackTrace);
                    }
                }
                else
                    Message = "Disabled";
            }
        }
    }
}
