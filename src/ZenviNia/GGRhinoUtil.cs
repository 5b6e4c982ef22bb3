using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.PlugIns;
using ZenviNia.Ifc;
using ZenviNia.SolviFen;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;
using Result = Rhino.Commands.Result;

namespace ZenviNia
{
    /// <summary>
    /// Rhino side of the plug-in. The plug-in's OnLoad makes the one instance; the commands, the
    /// file import and the model's drawing code reach it through Instance. Model work goes through
    /// ggGHUtil, so its licence checks stay on every path.
    /// </summary>
    public class GGRhinoUtil
    {
        public static GGRhinoUtil Instance { get; private set; }
        readonly PlugIn mPlugIn;
        public DocEventWatcher EventWatcher { get; private set; }
        /// <summary>
        /// The document's redraw switch, turned off while many objects are drawn.
        /// </summary>
        public RedrawSwitch Redraw { get; private set; }

        public GGRhinoUtil(PlugIn plugIn)
        {
            mPlugIn = plugIn;
            EventWatcher = new DocEventWatcher();
            Redraw = new RedrawSwitch();
            Instance = this;
        }

        /// <summary>
        /// Reads the saved settings and starts following the document's add and delete events.
        /// </summary>
        public LoadReturnCode init(ref string errorMessage)
        {
            try
            {
                ReadAppSettings();
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            EventWatcher.Enable();
            return LoadReturnCode.Success;
        }
        public void unload()
        {
            EventWatcher.Disable();
            if (Instance == this)
                Instance = null;
        }

        #region Licence
        /// <summary>
        /// Shows the text the user sends to obtain a licence: product, version, machine, user and
        /// the current validation state.
        /// </summary>
        public Result requestLicense()
        {
            string state = "";
            Licensing.Current.ValidateFree(ref state);
            RhinoApp.WriteLine("Licence request for " + PlugInName + " " + PlugInVersion);
            RhinoApp.WriteLine("Machine: " + Environment.MachineName);
            RhinoApp.WriteLine("User: " + Environment.UserName);
            RhinoApp.WriteLine("System: " + Environment.OSVersion);
            RhinoApp.WriteLine("State: " + state);
            return Result.Success;
        }
        /// <summary>
        /// Takes a licence file, keeps a copy with the settings and validates again. Answers a
        /// Result value.
        /// </summary>
        public int updateLicense()
        {
            string file = AskOpenPath("License (*.lic)|*.lic|All files (*.*)|*.*", "Licence file", true);
            if (string.IsNullOrEmpty(file))
                return (int)Result.Cancel;
            if (!File.Exists(file))
            {
                RhinoApp.WriteLine("Licence file not found: " + file);
                return (int)Result.Failure;
            }
            Directory.CreateDirectory(SettingsDirectory);
            File.Copy(file, Path.Combine(SettingsDirectory, "license.lic"), true);
            string error = "";
            if (Licensing.Current.ValidateFree(ref error) != Licensing.VALIDATE.FREE)
            {
                RhinoApp.WriteLine("Licence not valid: " + error);
                return (int)Result.Failure;
            }
            RhinoApp.WriteLine("Licence updated");
            return (int)Result.Success;
        }
        #endregion

        #region Model
        /// <summary>
        /// Imports a Strand7 text file and draws what it holds. An empty file name asks for one: a
        /// dialog when interactive, the command line when scripted.
        /// </summary>
        public bool openModel(RhinoDoc doc, string file, bool interactive)
        {
            if (string.IsNullOrEmpty(file))
                file = AskOpenPath(ggPluginBasic.mStrModelType + " (*" + ggPluginBasic.mExtText + ")|*" + ggPluginBasic.mExtText, "Strand7 text file", interactive);
            if (!FileFound(file))
                return false;
            StructureAnalysisModel model;
            List<string> errors = new List<string>();
            try
            {
                model = ExtractModel(File.ReadAllLines(file).ToList(), ref errors);
            }
            catch (Exception e)
            {
                RhinoApp.WriteLine(e.Message);
                return false;
            }
            foreach (string error in errors)
                RhinoApp.WriteLine(error);
            DrawModel(doc ?? RhinoDoc.ActiveDoc, model);
            RhinoApp.WriteLine("Imported " + file);
            return true;
        }
        /// <summary>
        /// Makes the model the current one and draws its nodes, beams and plates on the model's
        /// layers, with redraw off meanwhile.
        /// </summary>
        internal void DrawModel(RhinoDoc doc, StructureAnalysisModel model)
        {
            if (!ggGHUtil.Databases.Contains(model))
                ggGHUtil.Databases.Add(model);
            ggGHUtil.CurrentModel = model;
            bool redraw = Redraw.IsEnabled;
            Redraw.Disable();
            foreach (StrandNode node in model.Data.Nodes)
                if (node != null)
                    ggGHUtil.bakeNode(doc, node);
            foreach (StructElem beam in model.Data.Beams)
                if (beam != null)
                    ggGHUtil.bakeElement(doc, beam);
            foreach (Strand7AreaElement plate in model.Data.Plates)
                if (plate != null)
                    ggGHUtil.bakeFE(doc, plate);
            if (redraw)
                Redraw.Enable(true);
        }

        /// <summary>
        /// Writes id and model coordinates of the current model's nodes, only the selected ones
        /// when any node is selected, to a file the user names. Answers a Result value.
        /// </summary>
        public int extractNodes(RhinoDoc doc)
        {
            List<StrandNode> nodes = ggGHUtil.CurrentModel.Data.Nodes.Where(n => n != null).ToList();
            HashSet<Guid> selected = SelectedIds(doc ?? RhinoDoc.ActiveDoc);
            if (nodes.Any(n => selected.Contains(n.Guid)))
                nodes = nodes.Where(n => selected.Contains(n.Guid)).ToList();
            if (nodes.Count == 0)
            {
                RhinoApp.WriteLine("No model nodes to export");
                return (int)Result.Nothing;
            }
            string file = AskSavePath("Text (*.txt)|*.txt|All files (*.*)|*.*", "Node coordinates");
            if (string.IsNullOrEmpty(file))
                return (int)Result.Cancel;
            File.WriteAllLines(file, nodes.Select(n => string.Format(CultureInfo.InvariantCulture, "{0}, {1:R}, {2:R}, {3:R}", n.ID, n.Point.X, n.Point.Y, n.Point.Z)));
            RhinoApp.WriteLine(nodes.Count + " nodes written to " + file);
            return (int)Result.Success;
        }
        /// <summary>
        /// Reports how many of the selected objects are model nodes, beams and plates. Answers a
        /// Result value.
        /// </summary>
        public int getSummary()
        {
            HashSet<Guid> selected = SelectedIds(RhinoDoc.ActiveDoc);
            if (selected.Count == 0)
            {
                RhinoApp.WriteLine("Nothing selected");
                return (int)Result.Nothing;
            }
            ModelData data = ggGHUtil.CurrentModel.Data;
            int nodes = data.Nodes.Count(n => n != null && selected.Contains(n.Guid));
            int beams = data.Beams.Count(b => b != null && (selected.Contains(b.Guid) || selected.Contains(b.SolidGuid)));
            int plates = data.Plates.Count(p => p != null && (selected.Contains(p.Guid) || selected.Contains(p.SolidGuid)));
            RhinoApp.WriteLine("Selected " + selected.Count + " objects: " + nodes + " nodes, " + beams + " beams, " + plates + " plates, " + (selected.Count - nodes - beams - plates) + " other");
            return (int)Result.Success;
        }
        /// <summary>
        /// Writes the current model as IFC to a file the user names.
        /// </summary>
        public bool ConvertToIFC()
        {
            try
            {
                StructureAnalysisModel.ConvertToIfcOptions options = new StructureAnalysisModel.ConvertToIfcOptions() { GenerateStructureAnalysis = true };
                if (ggGHUtil.ExportToIFC(ModelView.Ifc4DesignTransfer, "", options))
                    return true;
                RhinoApp.WriteLine("No IFC file written");
            }
            catch (Exception e)
            {
                RhinoApp.WriteLine(e.Message);
            }
            return false;
        }
        /// <summary>
        /// Reads an IFC file the user names into the current model and draws it.
        /// </summary>
        public bool convertFromIFC()
        {
            string file = AskOpenPath("IFC (*.ifc)|*.ifc", "IFC file", true);
            if (!FileFound(file))
                return false;
            string log = "";
            try
            {
                DatabaseIfc db = new DatabaseIfc(file);
                if (!ggGHUtil.ConvertFromIFC(db, true, new IfcStructuralAnalysisModel.ConvertFromIfcOptions(db.ScaleSI), ref log))
                {
                    RhinoApp.WriteLine(log);
                    return false;
                }
            }
            catch (Exception e)
            {
                RhinoApp.WriteLine(e.Message);
                return false;
            }
            if (!string.IsNullOrEmpty(log))
                RhinoApp.WriteLine(log);
            DrawModel(RhinoDoc.ActiveDoc, ggGHUtil.CurrentModel);
            return true;
        }
        public void disableEventWatcher()
        {
            EventWatcher.Disable();
            RhinoApp.WriteLine("Event watcher disabled: document changes no longer reach the model");
        }
        #endregion

        #region Document
        /// <summary>
        /// The current model as Strand7 text, kept in the 3dm document; empty when there is no
        /// model or it cannot be written.
        /// </summary>
        public string writeDoc()
        {
            if (!ggGHUtil.CurrentModel.Data.Nodes.Any(n => n != null))
                return "";
            string file = Path.GetTempFileName();
            try
            {
                if (ggGHUtil.saveModel(file, Strand7Version.latest))
                    return File.ReadAllText(file);
            }
            catch (Exception e)
            {
                RhinoApp.WriteLine(e.Message);
            }
            finally
            {
                File.Delete(file);
            }
            return "";
        }
        /// <summary>
        /// Restores the model kept in the 3dm document as the current model. Its objects come with
        /// the document, so nothing is drawn.
        /// </summary>
        public void ReadDocument(string text)
        {
            List<string> errors = new List<string>();
            try
            {
                StructureAnalysisModel model = ExtractModel(FieldCleaner.SplitLines(text), ref errors);
                ggGHUtil.Databases.Add(model);
                ggGHUtil.CurrentModel = model;
            }
            catch (Exception e)
            {
                RhinoApp.WriteLine(e.Message);
            }
            foreach (string error in errors)
                RhinoApp.WriteLine(error);
        }
        static StructureAnalysisModel ExtractModel(List<string> lines, ref List<string> errors)
        {
            return ggGHUtil.extractModel(lines, false, new List<StructNode>(), new List<IStructBeam>(), new List<IStructFiniteElement>(), new List<StructMaterial>(), new List<StructPropSec>(), new List<Struct2DProp>(), new List<StructList>(), new List<StructLoadCase>(), new List<StructLoadCaseCombination>(), ref errors);
        }
        /// <summary>
        /// Answers the description of the import file type and gives its extension through the ref,
        /// in the order FileTypeList.AddFileType(description, extension) takes them.
        /// </summary>
        public string AddFileType(ref string extension)
        {
            extension = ggPluginBasic.mExtText.TrimStart('.');
            return ggPluginBasic.mStrModelType + " (*" + ggPluginBasic.mExtText + ")";
        }
        /// <summary>
        /// The object scripts reach the plug-in through; an empty id is given the plug-in's id.
        /// </summary>
        public static object GetPlugInObjectInterface(ref Guid idPlugIn)
        {
            if (idPlugIn == Guid.Empty)
                idPlugIn = ggPluginBasic.mPlugInID;
            return Instance;
        }
        #endregion

        #region Settings
        string PlugInName { get { return (mPlugIn != null ? mPlugIn.GetType() : GetType()).Assembly.GetName().Name; } }
        string PlugInVersion { get { return (mPlugIn != null ? mPlugIn.GetType() : GetType()).Assembly.GetName().Version.ToString(); } }
        internal string SettingsDirectory { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), PlugInName); } }
        string SettingsFile { get { return Path.Combine(SettingsDirectory, "settings.txt"); } }

        /// <summary>
        /// Writes the document options (drawing switches and tolerances) as name=value lines.
        /// </summary>
        public void SaveAppSettings()
        {
            Directory.CreateDirectory(SettingsDirectory);
            List<string> lines = new List<string>();
            foreach (FieldInfo f in typeof(StructDocOptions).GetFields())
                lines.Add(f.Name + "=" + Convert.ToString(f.GetValue(StructureModel.DocOptions), CultureInfo.InvariantCulture));
            File.WriteAllLines(SettingsFile, lines);
            RhinoApp.WriteLine("Settings saved to " + SettingsFile);
        }
        void ReadAppSettings()
        {
            if (!File.Exists(SettingsFile))
                return;
            Dictionary<string, FieldInfo> fields = typeof(StructDocOptions).GetFields().ToDictionary(f => f.Name);
            foreach (string line in File.ReadAllLines(SettingsFile))
            {
                int i = line.IndexOf('=');
                FieldInfo f;
                if (i > 0 && fields.TryGetValue(line.Substring(0, i), out f))
                {
                    string value = line.Substring(i + 1);
                    f.SetValue(StructureModel.DocOptions, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
                }
            }
        }
        #endregion

        #region Input
        static HashSet<Guid> SelectedIds(RhinoDoc doc)
        {
            if (doc == null)
                return new HashSet<Guid>();
            return new HashSet<Guid>(doc.Objects.GetSelectedObjects(false, false).Select(o => o.Id));
        }
        /// <summary>
        /// A file to read: from a dialog when interactive, else from the command line.
        /// </summary>
        static string AskOpenPath(string filter, string title, bool interactive)
        {
            if (!interactive)
            {
                string name = "";
                if (Rhino.Input.RhinoGet.GetString(title, false, ref name) != Result.Success)
                    return "";
                return name;
            }
            Rhino.UI.OpenFileDialog dlg = new Rhino.UI.OpenFileDialog() { Filter = filter, Title = title };
            return dlg.ShowOpenDialog() ? dlg.FileName : "";
        }
        /// <summary>Whether a file was named and is there; says so when it is not there.</summary>
        static bool FileFound(string file)
        {
            if (string.IsNullOrEmpty(file))
                return false;
            if (File.Exists(file))
                return true;
            RhinoApp.WriteLine("File not found: " + file);
            return false;
        }
        static string AskSavePath(string filter, string title)
        {
            Rhino.UI.SaveFileDialog dlg = new Rhino.UI.SaveFileDialog() { Filter = filter, Title = title };
            return dlg.ShowSaveDialog() ? dlg.FileName : "";
        }
        #endregion

        /// <summary>
        /// Follows the document's add and delete events while enabled, so the current model stays
        /// in step with what is drawn: a deleted object leaves the model, and a model object added
        /// from outside a bake (a copy, an undone delete) marks the model dirty. Bakes suspend the
        /// add events for the objects they draw; the deletes a bake makes to replace its old
        /// objects are part of that and are not followed either.
        /// </summary>
        public class DocEventWatcher
        {
            bool mEnabled;
            public bool SuspendAddEvent { get; set; }
            public bool IsAddEventSuspended() { return SuspendAddEvent; }
            public void SuspendAddEvents() { SuspendAddEvent = true; }
            public void SetAddEventSuspended(bool suspended) { SuspendAddEvent = suspended; }

            internal void Enable()
            {
                if (mEnabled)
                    return;
                RhinoDoc.AddRhinoObject += OnAddObject;
                RhinoDoc.DeleteRhinoObject += OnDeleteObject;
                mEnabled = true;
            }
            internal void Disable()
            {
                if (!mEnabled)
                    return;
                RhinoDoc.AddRhinoObject -= OnAddObject;
                RhinoDoc.DeleteRhinoObject -= OnDeleteObject;
                mEnabled = false;
            }
            void OnAddObject(object sender, RhinoObjectEventArgs e)
            {
                if (SuspendAddEvent || !StructureModel.Layers._bIsCapturingAddDelete)
                    return;
                if (e.TheObject != null && e.TheObject.Attributes.GetUserString(RhinoKeys.ElementKey) != null)
                    ggGHUtil.CurrentModel.IsDirty = true;
            }
            void OnDeleteObject(object sender, RhinoObjectEventArgs e)
            {
                if (!SuspendAddEvent && StructureModel.Layers._bIsCapturingAddDelete)
                    ggGHUtil.deleteRhinoStructureElement(e.TheObject != null && e.TheObject.Document != null ? e.TheObject.Document : RhinoDoc.ActiveDoc, e.ObjectId);
            }
        }

        /// <summary>
        /// Switches the active document's redraw: IsEnabled tells whether it is on, Disable turns it off and
        /// Enable turns it on again, redrawing the views when asked.
        /// </summary>
        public class RedrawSwitch
        {
            public bool IsEnabled
            {
                get
                {
                    RhinoDoc doc = RhinoDoc.ActiveDoc;
                    return doc != null && doc.Views.RedrawEnabled;
                }
            }
            public void Disable()
            {
                RhinoDoc doc = RhinoDoc.ActiveDoc;
                if (doc != null)
                    doc.Views.RedrawEnabled = false;
            }
            public void Enable(bool redraw)
            {
                RhinoDoc doc = RhinoDoc.ActiveDoc;
                if (doc == null)
                    return;
                doc.Views.RedrawEnabled = true;
                if (redraw)
                    doc.Views.Redraw();
            }
        }
    }
}
