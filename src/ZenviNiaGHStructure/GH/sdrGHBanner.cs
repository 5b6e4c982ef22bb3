/*
 * Supplies the plug-in details Grasshopper reads from a GH_AssemblyInfo subclass: icon,
 * description and author, with name and version taken from ggAssembly's shared static values.
 */
using System;
using Grasshopper.Kernel;

namespace ZenviNia.GH
{
    public class sdrGHBanner : Grasshopper.Kernel.GH_AssemblyInfo
    {
        public sdrGHBanner()
        { }

        public override System.Drawing.Bitmap Icon { get { return Properties.Resources.ggIcon24x24; } }
        public override string Description { get { return "Components to generate Strand7 Data"; } }
        public override string Name { get { return ggAssembly.mName; } }
        /// <summary>
        /// Version and AssemblyVersion return the same ggAssembly.Version string, so the two can
        /// never differ.
        /// </summary>
        public override string Version { get { return ggAssembly.Version; } }
        public override string AssemblyVersion { get { return ggAssembly.Version; } }
        public override string AuthorContact { get { return "support@vendor.example"; } }
        public override string AuthorName { get { return "ZenviNia Pty Ltd"; } }
    }
}
