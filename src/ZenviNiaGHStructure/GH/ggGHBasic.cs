using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using ZenviNia.Structure;

namespace ZenviNia.GH
{
    /// <summary>
    /// Helpers for integer inputs that select an enum member by its position in the enum's names.
    /// </summary>
    public static class ggGHBasic
    {
        /// <summary>
        /// Lists the names with their positions, e.g. " (0 = X, 1 = Y, 2 = Z)".
        /// </summary>
        public static string summarizeEnum(string[] names)
        {
            StringBuilder sb = new StringBuilder(" (");
            for (int i = 0; i < names.Length; i++)
                sb.Append((i > 0 ? ", " : "") + i.ToString() + " = " + names[i]);
            return sb.Append(")").ToString();
        }
        /// <summary>
        /// Replaces the named values of the integer parameter with the names, each valued by its
        /// position.
        /// </summary>
        public static void setIntParameterWithEnum(Param_Integer param, string[] names)
        {
            param.ClearNamedValues();
            for (int i = 0; i < names.Length; i++)
                param.AddNamedValue(names[i], i);
        }
        public static string NotImplementedMsg() { return " (not implemented)"; }
    }
    /// <summary>
    /// Structural settings of a Grasshopper document, one object per document; components without a
    /// document share one. The bake options write next to the document's file (its name with .txt),
    /// or to ZenviNia\Strand7Model.txt in the application data folder while the document is unsaved.
    /// </summary>
    public class ggGHSettingsDocObject
    {
        private static readonly ConditionalWeakTable<GH_Document, ggGHSettingsDocObject> mSettings = new ConditionalWeakTable<GH_Document, ggGHSettingsDocObject>();
        private static readonly ggGHSettingsDocObject mNoDocument = new ggGHSettingsDocObject(null);
        public StructureAnalysisModel.BakeOptions BakeOptions { get; }
        private ggGHSettingsDocObject(GH_Document doc)
        {
            string path = doc == null ? null : doc.FilePath;
            BakeOptions = new StructureAnalysisModel.BakeOptions();
            BakeOptions.DocumentPath = string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenviNia", "Strand7Model.txt") : Path.ChangeExtension(path, ".txt");
        }
        public static ggGHSettingsDocObject EnsureSettings(IGH_DocumentObject component)
        {
            GH_Document doc = component.OnPingDocument();
            if (doc == null)
                return mNoDocument;
            return mSettings.GetValue(doc, d => new ggGHSettingsDocObject(d));
        }
    }
}

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Base of the bake components: the model is written only when the button on the component or
    /// its menu item is pressed.
    /// </summary>
    public abstract class ggBakeAbstract : ggGHButtonComponentSolveBase
    {
        protected ggBakeAbstract()
            : base(ggGH.mPref + "BakeModel", "ggBake", "Bake structural model to Strand7 text file", ggGH.mGHCat, ggGH.mGHSubCat) { }
        public override string getButtonText() { return "Bake"; }
        protected override System.Drawing.Bitmap Icon { get { return ggGH.mBake; } }
    }
}
