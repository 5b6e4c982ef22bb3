/*
 * Rhino command that switches off the event watcher on the shared GGRhinoUtil instance and always
 * reports success.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;

namespace ZenviNia.SolviFen
{
    public class disableEventWatcher : Command
    {
        /// <summary>
        /// Rhino identifies the command by this fixed Guid, so it must stay the same.
        /// </summary>
        public override Guid Id { get { return new Guid("5DDB3DBC-2FC8-419A-9C9E-8E74E196C51C"); } }
        /// <summary>
        /// Typed name is the prefix from ggPluginAssembly.strCmdPref, a space, then
        /// disableEventWatcher.
        /// </summary>
        public override string EnglishName { get { return ggPluginAssembly.strCmdPref + " disableEventWatcher"; } }
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            GGRhinoUtil.Instance.disableEventWatcher();
			return Result.Success;
        }
    }
}
