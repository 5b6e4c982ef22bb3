using System;

namespace ZenviNia
{
    internal class ggAssemblyInfo
    {
        internal static string mName = "Unknown";
        internal static string mVersion = "26.8.19.8";
        internal static string Version { get { return mVersion; } }
    }
}
