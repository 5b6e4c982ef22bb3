// Stand-in for Rhino (RhinoCommon): commands and plug-ins, with the hooks a host uses to load a
// plug-in, run its commands and hand it file imports and document archives.
using System;
using System.Collections.Generic;
using System.Reflection;
using Rhino.FileIO;

namespace Rhino.Commands
{
    public enum Result { Success = 0, Cancel = 1, Nothing = 2, Failure = 3, UnknownCommand = 4 }
    public enum RunMode { Interactive = 0, Scripted = 1 }
    [Flags]
    public enum Style { ScriptRunner = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandStyleAttribute : Attribute
    {
        /// <summary>
        /// The styles argument is dropped here and nothing keeps it, whereas RhinoCommon's
        /// attribute stores it in its Styles property.
        /// </summary>
        public CommandStyleAttribute(Style styles) { }
    }

    public abstract class Command
    {
        public abstract string EnglishName { get; }
        /// <summary>From the class's GuidAttribute, as Rhino does when a command does not give its own.</summary>
        public virtual Guid Id => GetType().GUID;
        public PlugIns.PlugIn PlugIn { get; internal set; }
        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
        internal Result HostRun(RhinoDoc doc, RunMode mode) => RunCommand(doc, mode);
    }
}

namespace Rhino.PlugIns
{
    /// <summary>
    /// RhinoCommon also has ErrorShowDialog, with the value 1, which this stub leaves out.
    /// </summary>
    public enum LoadReturnCode { Success = 0, ErrorNoDialog = 2 }
    public enum PlugInLoadTime { AtStartup = 1, WhenNeeded = 2 }

    public abstract class PlugIn
    {
        public Assembly Assembly => GetType().Assembly;
        public string Name => Assembly.GetName().Name;
        public string Version => Assembly.GetName().Version.ToString();
        public virtual PlugInLoadTime LoadTime => PlugInLoadTime.WhenNeeded;
        protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;
        protected virtual void OnShutdown() { }
        public virtual object GetPlugInObject() => null;
        protected virtual bool ShouldCallWriteDocument(FileWriteOptions options) => false;
        protected virtual void WriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options) { }
        protected virtual void ReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options) { }

        internal LoadReturnCode HostLoad(ref string errorMessage) => OnLoad(ref errorMessage);
        internal void HostShutdown() => OnShutdown();
        internal bool HostShouldCallWriteDocument(FileWriteOptions options) => ShouldCallWriteDocument(options);
        internal void HostWriteDocument(RhinoDoc doc, BinaryArchiveWriter archive, FileWriteOptions options) => WriteDocument(doc, archive, options);
        internal void HostReadDocument(RhinoDoc doc, BinaryArchiveReader archive, FileReadOptions options) => ReadDocument(doc, archive, options);
    }

    public abstract class FileImportPlugIn : PlugIn
    {
        protected abstract FileTypeList AddFileTypes(FileReadOptions options);
        protected abstract bool ReadFile(string filename, int index, RhinoDoc doc, FileReadOptions options);
        internal FileTypeList HostAddFileTypes(FileReadOptions options) => AddFileTypes(options);
        internal bool HostReadFile(string filename, int index, RhinoDoc doc, FileReadOptions options) => ReadFile(filename, index, doc, options);
    }

    public class FileTypeList
    {
        internal readonly List<string> Descriptions = new List<string>();
        internal readonly List<string> Extensions = new List<string>();
        public FileTypeList() { }
        public int AddFileType(string description, string extension)
        {
            Descriptions.Add(description);
            Extensions.Add((extension ?? "").TrimStart('*', '.'));
            return Descriptions.Count - 1;
        }
    }
}
