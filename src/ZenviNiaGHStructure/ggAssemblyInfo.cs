using System;

namespace ZenviNia
{
     class ggAssemblyInfo
    {
        internal static string mName = "ggRhinoSTRAND7";
        internal static string mVersion = "26.8.18.82";
        internal static string Version { get { return mVersion; } }
    }
}
