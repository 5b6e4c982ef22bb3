/*
 * Keeps process-wide static settings: a display name, a shared options object and a cached version
 * string.
 */
using System;
using System.Reflection;

namespace ZenviNia
{
    internal class ggAssembly
    {
        internal static string mName = "Unknown";
        internal static MelmeBexOptions mOptions = new MelmeBexOptions();
        internal static string Version { get { try { if (string.IsNullOrEmpty(mVersion)) { mVersion = "0.0.0.0"; try { mVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); } catch (Exception ) {} } } catch (Exception ) {}  return mVersion; } }
        private static string mVersion = "";
    }
}
