/*
 * Gives Grasshopper the plug-in's descriptive metadata and holds the category names, name prefix
 * and toolbar icons that components share. GHBanner answers Grasshopper's GH_AssemblyInfo queries,
 * mostly with fixed text, while name and version come from ggAssemblyInfo. ggGH keeps only static
 * fields, which are set once by their initializers when the class is first used, and has no
 * methods.
 */
using System;
using Grasshopper.Kernel;

namespace ZenviNia.GH
{
    /// <summary>
    /// Plug-in metadata shown by Grasshopper; name and version come from ggAssemblyInfo.
    /// </summary>
    public class GHBanner : GH_AssemblyInfo
    {
        public override System.Drawing.Bitmap Icon { get { return Properties.Resources.ggIcon24x24; } }
        public override string Description { get { return "Components to generate Strand7 Data"; } }
        /// <summary>
        /// Name and Version are read from ggAssemblyInfo on every access, so editing those members
        /// there changes what Grasshopper lists without touching this class.
        /// </summary>
        public override string Name { get { return ggAssemblyInfo.mName; } }
        public override string Version { get { return ggAssemblyInfo.Version; } }
        public override string AuthorContact { get { return "support@plugin-vendor.example"; } }
        public override string AuthorName { get { return "ZenviNia Pty Ltd"; } }
    }
    /// <summary>
    /// Shared category names, prefix and icons; components combine mGHSubCat with "API" for their
    /// tab.
    /// </summary>
    class ggGH
    {
        /// <summary>
        /// Each icon field holds one Bitmap, loaded from the assembly's resources by its
        /// initializer, so every component that reads the same field gets the same instance.
        /// </summary>
        internal static System.Drawing.Bitmap mAddNode = ZenviNia.Properties.Resources.NodeCreate;
        
        /// <summary>
        /// Components are grouped under this category in the Grasshopper ribbon.
        /// </summary>
        internal static string mGHCat = "GeomGymAnalysis";
        internal static string mGHCatShortName = "SA";
        internal static System.Drawing.Bitmap mAddBeam = ZenviNia.Properties.Resources.BeamCreate;
        internal static System.Drawing.Bitmap mAddFE = ZenviNia.Properties.Resources.FEpoints;
        internal static System.Drawing.Bitmap mGenFE = ZenviNia.Properties.Resources.FEmesh;
        internal static System.Drawing.Bitmap mNodeAtt = ZenviNia.Properties.Resources.NodeAttribute;
        internal static System.Drawing.Bitmap mNodeRestraint = ZenviNia.Properties.Resources.NodeRestraint;
        internal static System.Drawing.Bitmap mNodeSupport = ZenviNia.Properties.Resources.NodeSupport;
        internal static System.Drawing.Bitmap mCreateList = ZenviNia.Properties.Resources.ListCreate;
        internal static System.Drawing.Bitmap mBeamAtt = ZenviNia.Properties.Resources.BeamAttribute;
        internal static System.Drawing.Bitmap mBeamRel = ZenviNia.Properties.Resources.BeamRelease;
        internal static System.Drawing.Bitmap mBeamType = ZenviNia.Properties.Resources.BeamType;
        internal static System.Drawing.Bitmap mBake = ZenviNia.Properties.Resources.BakeStructure;
        internal static System.Drawing.Bitmap mTribLoad = ZenviNia.Properties.Resources.TributoryLoad;

        /// <summary>
        /// These string fields are internal static and not readonly, so any code in the assembly
        /// can reassign them, and every later reader sees the new value.
        /// </summary>
        internal static string mApplication = "STRAND7";
        /// <summary>
        /// Prefixed to every component name, for example "ggSTR7MeshBrep".
        /// </summary>
        internal static string mPref = "ggSTR7";
        internal static string mGHSubCat = "Strand7";
        internal static string mLabelBeam = "Beam";
    }
}
