/*
 * Registers a Rhino plug-in that imports STRAND7 text data and adds a set of commands that each
 * forward their work to GGRhinoUtil.Instance. OnLoad builds a GGRhinoUtil from the plug-in and
 * returns the code from its init, and OnShutdown calls unload. Most command names are built from
 * the shared prefix strCmdPref, so changing that prefix renames them together. The plug-in also
 * stores the model as a single string inside the .3dm file: WriteDocument writes it and
 * ReadDocument reads it back in the same order.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.UI;
using Rhino.Input;
using Rhino.Input.Custom;

namespace ZenviNia
{
    /// <summary>
    /// The command name comes from mLicRequest, which is strCmdPref plus "ZZLicenseRequest", so it
    /// takes the shared prefix even though the string is built in the plug-in class.
    /// </summary>
    public class SSIRequestLicense : Command
    {
        public SSIRequestLicense()
        {
        }
        /// <summary>
        /// Rhino identifies a command by this Guid, so a new value would make it a different
        /// command to Rhino.
        /// </summary>
        public override Guid Id
        {
            get { return new Guid("{F1139386-C66C-46f1-8484-CD64DBB2A89C}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.mLicRequest;
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            return GGRhinoUtil.Instance.requestLicense();
        }
    }

    public class SSIUpdateLicense : Command
    {
        public SSIUpdateLicense()
        {
        }
        public override Guid Id
        {
            get { return new Guid("{98B463B6-4F54-473a-8339-E3C28C7ECD1B}"); }
        }

        public override string EnglishName
        {
            get { return ggPluginAssembly.strCmdPref + "ZZLicenseUpdate"; }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // If updateLicense returns a number or another enum, the cast keeps only its numeric
            // value, so those codes are read as Rhino's Result members.
            return (Result)GGRhinoUtil.Instance.updateLicense();
        }
    }
    public class ssiVerCommand : Command
    {
        public ssiVerCommand()
        {
        }
        public override Guid Id
        {
            get { return new Guid("{293F06F2-CA85-4241-A395-5E581AEF5188}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "Version";
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The assembly is the one that holds this command type, not the calling assembly.
            Assembly thisAssem = GetType().Assembly;
            // AssemblyName.ToString() already gives the full display name with its Version= part,
            // so the version appears twice in the line.
            RhinoApp.Write(thisAssem.GetName() + " Version " + thisAssem.GetName().Version.ToString() + " Location " + thisAssem.Location + "\n");
            return Result.Success;
        }
    }

    public class ggSaveSettingsCommand : Command
    {
        public ggSaveSettingsCommand()
        {
        }
        public override Guid Id
        {
            get { return new Guid("{44EB6A96-C6B2-4AF0-8A6D-3E6A0B225408}"); }
        }

        public override string EnglishName
        {
            get { return ggPluginAssembly.strCmdPref + "SaveSettings"; }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The command reports Success whatever the save does, because SaveAppSettings is
            // called without looking at any result.
            GGRhinoUtil.Instance.SaveAppSettings();
            return Result.Success;
        }
    }

    /// <summary>
    /// ScriptRunner style lets a command run script commands through RhinoApp while it is itself
    /// running.
    /// </summary>
    [CommandStyle(Style.ScriptRunner)]
    public class GGInterpret : Command
	{
        public override string EnglishName
        {
            get
            {
                // This name has no strCmdPref prefix; with abrev as "STRAND7" it becomes
                // "ggInterpretSTRAND7".
                return "ggInterpret" + ggPluginAssembly.abrev;
            }
        }
        public override Guid Id
        {
            get { return new Guid("{DAB289EC-E09C-4af9-8D95-FC549C532089}"); }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // An empty file name goes to openModel, and the interactive flag is true only for
            // RunMode.Interactive, so scripted runs pass false. ReadFile, by contrast, always
            // passes true.
            if (!GGRhinoUtil.Instance.openModel(doc, "", mode == RunMode.Interactive))
                return Result.Failure;
            return Result.Success;
        }
    }

    public class exportCoords : Command
    {
        public override Guid Id
        {
            get { return new Guid("{886F3428-396A-451b-AFFC-4213AD4AAFEE}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "ExportPoints";
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The return of extractNodes is cast to Result, so its numeric codes must line up with
            // Result's values.
            return (Result)GGRhinoUtil.Instance.extractNodes(doc);
        }
    }
    public class getSelectionSumm : Command
    {
        public override Guid Id
        {
            get { return new Guid("{54A0977B-041B-4d21-A1A6-C18386CFC111}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "GetSelectSummary";
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Same cast as ExportPoints: getSummary's numeric value is read as a Result member.
            return (Result)GGRhinoUtil.Instance.getSummary();
        }
    }

    public class ggConvertToIFC : Command
    {
        public override Guid Id
        {
            get { return new Guid("{C093F170-EF8C-4F71-813F-7E44157AC64C}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "ConvertToIFC";
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // A false return from ConvertToIFC maps to Failure. Any other outcome is Success.
            if (!GGRhinoUtil.Instance.ConvertToIFC())
                return Result.Failure;
            return Result.Success;
        }
    }
    public class ggConvertFromIFC : Command
    {
        public override Guid Id
        {
            get { return new Guid("{FACAAD12-A84F-4A38-A6EC-64B000487CCC}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "ConvertFromIFC";
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // A false return from convertFromIFC maps to Failure. Any other outcome is Success.
            if (!GGRhinoUtil.Instance.convertFromIFC())
                return Result.Failure;
            return Result.Success;
        }
    }
    public class disableEventWatcher : Command
    {
        public override Guid Id
        {
            get { return new Guid("{4C09C999-AA3E-4098-AC28-09F97011967A}"); }
        }

        public override string EnglishName
        {
            get
            {
                return ggPluginAssembly.strCmdPref + "DisableEventWatcher";
            }
        }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The command always returns Success once the call returns.
            GGRhinoUtil.Instance.disableEventWatcher();
            return Result.Success;
        }
    }

	/// <summary>
	/// As a FileImportPlugIn the class supplies file types and ReadFile to Rhino's import, and it
	/// also uses the document read and write hooks to keep its text in .3dm files.
	/// </summary>
	public class ggPluginAssembly : Rhino.PlugIns.FileImportPlugIn
	{
        /// <summary>
        /// Shared command prefix: with it, the version command is named "beldaLiaVersion".
        /// </summary>
        internal static string strCmdPref = "beldaLia";
        public static Guid mPlugInID = new Guid("{00AF4251-DD05-4b72-B227-6DE2509B8023}");
        internal static string mName = "ggRhinoSTRAND7";
        internal static string fileDesc = "STRAND7 Structural Data (*.txt)";
        internal static string dlgFileDesc = "STRAND7 Structural Data (*.txt)|*.txt";
        internal static string abrev = "STRAND7";
        internal static string mExt = ".txt";
        internal static string mStrModelTypeAbrev = "STRAND7";
        internal static string mStrModelType = "STRAND7";
        /// <summary>
        /// Static initializers run in textual order, so abrev is set above and this yields
        /// "ggSTRAND7".
        /// </summary>
        internal static string mSSITAG = "gg" + abrev;
        /// <summary>
        /// This must stay below strCmdPref. If it moved above, the prefix would still be null and
        /// the name would be only "ZZLicenseRequest".
        /// </summary>
        internal static string mLicRequest = strCmdPref + "ZZLicenseRequest";

        /// <summary>
        /// Taken from the running assembly's metadata. It is separate from the literal in
        /// ggAssemblyInfo.mVersion, and the two can differ.
        /// </summary>
        internal static string mVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        internal static bool mInit = true;

        public override Rhino.PlugIns.PlugInLoadTime LoadTime
        {
            get
            {
                // Loading at startup makes the commands and the import file type available before
                // any of them is first used.
                return Rhino.PlugIns.PlugInLoadTime.AtStartup;
            }
        }

        #region
        /// <summary>
        /// Returns whatever init reports. If construction or init throws, errorMessage gets mName
        /// and the exception message, and the method still returns Success.
        /// </summary>
        protected override Rhino.PlugIns.LoadReturnCode OnLoad(ref string errorMessage)
		{
			try 
			{
                return new GGRhinoUtil(this).init(ref errorMessage);
            }
            catch (Exception ex)
			{
				errorMessage = "Exception " + mName + " " + ex.Message;
			}
            return Rhino.PlugIns.LoadReturnCode.Success;
		}

        protected override void OnShutdown()
		{
            GGRhinoUtil.Instance.unload();
        }
        #endregion
                
        #region File Import

        /// <summary>
        /// GGRhinoUtil gives the extension through the ref argument and returns the description.
        /// Both feed one file type entry.
        /// </summary>
        protected override Rhino.PlugIns.FileTypeList AddFileTypes(Rhino.FileIO.FileReadOptions options)
        {
            // Only one entry is added, so the index that ReadFile receives refers to that single
            // type.
            Rhino.PlugIns.FileTypeList ftypes = new Rhino.PlugIns.FileTypeList();
            string extension = "";
            string description = GGRhinoUtil.Instance.AddFileType(ref extension);

            ftypes.AddFileType(description, extension);

            return ftypes;
        }
        protected override bool ReadFile(string filename, int index, RhinoDoc doc, Rhino.FileIO.FileReadOptions options)
        {
            // The import always opens in interactive mode, whatever the read options say.
            return GGRhinoUtil.Instance.openModel(doc, filename, true);
        }

        protected override bool ShouldCallWriteDocument(Rhino.FileIO.FileWriteOptions options)
        {
            if (options.FileVersion == 3 || options.FileVersion == 2) //v3.Batch (Offline rendering in v3), v2.PreviewRender (Realtime rendering in v3) 
                return false;
            // Saves of selected objects only also skip the model text, so partial exports carry
            // none of it.
            if (options.WriteSelectedObjectsOnly)
                return false;
            return true;
        }


        /// <summary>
        /// The chunk version 1.0 is written before the string, and ReadDocument reads them back in
        /// that same order. If writeDoc gives null or empty text, nothing is written.
        /// </summary>
        protected override void WriteDocument(RhinoDoc doc, Rhino.FileIO.BinaryArchiveWriter archive, Rhino.FileIO.FileWriteOptions options)
        {
            string modelText = GGRhinoUtil.Instance.writeDoc();
            if (string.IsNullOrEmpty(modelText) == false)
            {
                archive.Write3dmChunkVersion(1, 0);
                archive.WriteString(modelText);
            }
        }
        
        protected override void ReadDocument(RhinoDoc doc, Rhino.FileIO.BinaryArchiveReader archive, Rhino.FileIO.FileReadOptions options)
        {
            int major, minor;
            try
            {
                // The version must be read before the string to match the layout that
                // WriteDocument uses.
                archive.Read3dmChunkVersion(out major, out minor);
                string modelText = archive.ReadString();
                // Empty text is not passed on, so the current state in GGRhinoUtil is left
                // unchanged for such files.
                if (string.IsNullOrEmpty(modelText) == false)
                    GGRhinoUtil.Instance.ReadDocument(modelText);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rhino hands this object to other plug-ins or scripts that ask for it through
        /// GetPlugInObject. The ref Guid passed to GGRhinoUtil starts as Guid.Empty.
        /// </summary>
        public override object GetPlugInObject()
        {
            Guid idPlugIn = Guid.Empty;
            return GGRhinoUtil.GetPlugInObjectInterface(ref idPlugIn);
        }

        #endregion
        
    }

    internal class ggAssemblyInfo
    {
        /// <summary>
        /// Hard-coded version string, kept apart from the assembly version read at load time in
        /// ggPluginAssembly.mVersion.
        /// </summary>
        internal static string mVersion = "26.6.5.8";
    }

}
