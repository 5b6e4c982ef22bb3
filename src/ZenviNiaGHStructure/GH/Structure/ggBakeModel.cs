/*
 * Grasshopper components that export the current structural model as a Strand7 text file. The
 * three bake components build StructureAnalysisModel.BakeOptions from the document's settings
 * object and apply the chosen text-file version. ggBakeModel also adds any extra user lines. They
 * then call ggGHUtil.bakeVirtual only when ButtonActivate() or MenuActivate() returns true, and
 * show any error string it fills in on the component. The two _OBSOLETE classes are hidden from
 * the toolbar and keep their own GUIDs. ggStreamBake skips bakeVirtual and writes to a given path
 * through ggGHUtil.saveModel while its Enabled input is true.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;
using Grasshopper.Kernel.Parameters;
using ZenviNia.Structure;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using ZenviNia.SolviFen;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Main bake component: takes a Strand7 version and optional extra text lines, and bakes only
    /// when the button or menu activation reports true.
    /// </summary>
    public class ggBakeModel : ggBakeAbstract
    {
        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        public ggBakeModel()
            : base()
        {
        }

        /// <summary>
        /// The Version input is a plain integer that setIntParameterWithEnum labels with the
        /// Strand7Version names; it defaults to Strand7Version.latest.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            string[] names = Enum.GetNames(typeof(Strand7Version));
            pManager.AddIntegerParameter("Version", "V", "Strand7 Text File Version " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Strand7Version.latest);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(0) as Param_Integer, names);
            // Append is read as a whole tree and is optional, so an unconnected input adds no
            // lines.
            pManager.AddTextParameter("Append", "A", "Additional text lines to append to strand7 bake", GH_ParamAccess.tree);
            pManager[1].Optional = true;
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Options start from the BakeOptions held by the document's settings object, which
            // EnsureSettings supplies for this component.
            StructureAnalysisModel.BakeOptions options = new StructureAnalysisModel.BakeOptions(ggGHSettingsDocObject.EnsureSettings(this).BakeOptions);
            options.TemplatePath = "";
            int version=(int)Strand7Version.latest;
            // With no Version data, options.Version keeps the value that came from the settings.
            if (DA.GetData(0, ref version))
            {
                // Any exception from the cast or from GetVersion is swallowed, leaving
                // options.Version at the settings value.
                try
                {
                    Strand7Version np7type = (Strand7Version)version;
                    options.Version = ZenviNia.Structure.StructureAnalysisModel.GetVersion(np7type);
                }
                catch { }
            }
            GH_Structure<GH_String> added ;
            if (DA.GetDataTree(1, out added))
            {
                // All branches are flattened in branch order, and each string goes to UserLines in
                // sequence.
                foreach (List<GH_String> l in added.Branches)
                    foreach(GH_String str in l)
                        options.UserLines.Add(str.Value);
            }
            try
            {
                // The bake runs only when activation is reported; otherwise a solve only rebuilds
                // the options and writes no output.
                if (ButtonActivate() || MenuActivate())
                {
                    // bakeVirtual reports failure by filling this string through ref; it stays
                    // empty when nothing goes wrong.
                    string error = "";
                    ggGHUtil.bakeVirtual(options, ref error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                        // The error text also goes to the Log output at index 0.
                        DA.SetData(0, error); 
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions become an error message prefixed with ggGH.mPref, carrying the
                // message and stack trace, so the solve ends without throwing.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ggGH.mPref + ex.Message + ex.StackTrace);
            }
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Log", "L", "Log of Bake", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Succeeded", "S", "Succeeded", GH_ParamAccess.item);
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("ac257f8c-f410-40ce-aed2-ad22b1139b16"); }
        }
    }
    /// <summary>
    /// Hidden variant of ggBakeModel without the Append input; it bakes with the chosen version and
    /// no extra user lines.
    /// </summary>
    public class ggBakeModel2_OBSOLETE : ggBakeAbstract
    {
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        public ggBakeModel2_OBSOLETE()
            : base()
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            string[] names = Enum.GetNames(typeof(Strand7Version));
            pManager.AddIntegerParameter("Version", "V", "Strand7 Text File Version " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Strand7Version.latest);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(0) as Param_Integer, names);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructureAnalysisModel.BakeOptions options = new StructureAnalysisModel.BakeOptions(ggGHSettingsDocObject.EnsureSettings(this).BakeOptions);
            options.TemplatePath = "";
            int version=(int)Strand7Version.latest;
            if (DA.GetData(0, ref version))
            {
                try
                {
                    Strand7Version np7type = (Strand7Version)version;
                    options.Version = ZenviNia.Structure.StructureAnalysisModel.GetVersion(np7type);
                }
                catch { }
            }
            try
            {
                if (ButtonActivate() || MenuActivate())
                {
                    string error = "";
                    ggGHUtil.bakeVirtual(options, ref error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                        DA.SetData(0, error); 
                    }
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ggGH.mPref + ex.Message + ex.StackTrace);
            }
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Log", "L", "Log of Bake", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Succeeded", "S", "Succeeded", GH_ParamAccess.item);
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("6555a524-74ba-4e70-b765-61b6ef69a4bb"); }
        }
    }
    /// <summary>
    /// Hidden variant that inherits ggBakeModel but registers no inputs, so it always bakes with
    /// the version from the settings and writes no outputs.
    /// </summary>
    public class ggBakeModel_OBSOLETE : ggBakeModel
    {
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        /// <summary>
        /// The empty override removes the Version and Append inputs that ggBakeModel would
        /// register.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            StructureAnalysisModel.BakeOptions options = new StructureAnalysisModel.BakeOptions(ggGHSettingsDocObject.EnsureSettings(this).BakeOptions);
            options.TemplatePath = "";
            try
            {
                if (ButtonActivate() || MenuActivate())
                {
                    string error = "";
                    ggGHUtil.bakeVirtual(options, ref error);
                    if (!string.IsNullOrEmpty(error))
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, error);
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ggGH.mPref + ex.Message + ex.StackTrace);
            }
        }

        public ggBakeModel_OBSOLETE()
            : base()
        {
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // The Log description carries ggGHBasic.NotImplementedMsg() on the end.
            pManager.AddTextParameter("Log", "L", "Log of Bake" + ggGHBasic.NotImplementedMsg(), GH_ParamAccess.item);
            pManager.AddBooleanParameter("Succeeded", "S", "Succeeded", GH_ParamAccess.item);
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{B249FAB4-AB7E-4CDA-9844-F0EA8ECE96D8}"); }
        }
        protected override Bitmap Icon
        {
            get { return ZenviNia.Properties.Resources.BakeStructure; }
        }
    }
    /// <summary>
    /// Writes the model straight to a text file at a given path, with no activation button; the
    /// Enabled input controls when it writes.
    /// </summary>
    public class ggStreamBake : ggGHCompStructureAttributes, ggGHDeferredSolve
    {
        public override Guid ComponentGuid
        {
            get { return new Guid("348f29cf-6dc7-4b4b-a3f2-cb84eb4c6723"); }
        }
        protected override Bitmap Icon
        {
            get { return ggGH.mBake; }
        }

        public ggStreamBake()
            : base(ggGH.mPref + "Stream Bake", "ggSB", "Stream Bake")
        {
            // Turns off viewport preview for this component.
            Hidden = true;
        }
        public override GH_Exposure Exposure { get { return GH_Exposure.primary | GH_Exposure.obscure ; } }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            string[] names = Enum.GetNames(typeof(Strand7Version));
            pManager.AddIntegerParameter("Version", "V", "Strand7 Text File Version " + ggGHBasic.summarizeEnum(names), GH_ParamAccess.item, (int)Strand7Version.latest);
            ggGHBasic.setIntParameterWithEnum(pManager.Param(0) as Param_Integer, names);
            pManager.AddTextParameter("Path", "P", "FilePath", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enabled", "E", "Enabled", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Succeeded", "S", "Succeeded", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            try
            {
                Strand7Version type = Strand7Version.latest;
                int version=(int)type;
                if (DA.GetData(0, ref version))
                {
                    try
                    {
                        // A failed cast leaves type at Strand7Version.latest.
                        type = (Strand7Version)version;
                    }
                    catch { }
                }
                string path = null;
                // Without a Path value nothing is written and no output is set.
                if (DA.GetData(1, ref path))
                {
                    bool enabled=false;
                    // Enabled defaults to false, so a file is written only after it is set to
                    // true.
                    if (DA.GetData(2, ref enabled) && enabled)
                    {
                        // The extension check ignores case: "model" becomes "model.txt", while
                        // "MODEL.TXT" is left unchanged.
                        if (!path.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                            path += ".txt";
                        // The return value of saveModel goes to the Succeeded output, index 0.
                        DA.SetData(0, ggGHUtil.saveModel(path, type));
                    }
                }
            }
            catch (Exception ex)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ggIFC" + ex.Message + ex.StackTrace);
            }
        }
    }
}
