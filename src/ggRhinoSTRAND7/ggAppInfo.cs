/*
 * Holds static application details: a lazily computed assembly version, one shared options
 * instance, and plug-in constants whose request command names are built from a shared prefix.
 */
using System;
using System.Reflection;

namespace ZenviNia
{
  internal class ggAssembly
  {
    internal static string mName = "Unknown";
    private static string mVersion = "";
    internal static string Version { get { try { if (string.IsNullOrEmpty(mVersion)) { mVersion = "0.0.0.0"; try { mVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(); } catch (System.Exception) { } } }  catch (System.Exception) { }  return mVersion; } }
    internal static MelmeBexOptions mOptions = new MelmeBexOptions();
  }
  internal class ggPluginBasic
  {
    internal static string strCmdPref = "beldaLia";
    public static Guid mPlugInID = new Guid("{00AF4251-DD05-4b72-B227-6DE2509B8023}");
    internal static string mExtText = ".txt", mStrModelType = "Strand7";
    /// <summary>
    /// Works because static initializers run in textual order, so strCmdPref is already set here.
    /// </summary>
    internal static string mLicRequest = strCmdPref + "ZZLicenseRequest", mSupportRequest = strCmdPref + "ZZSupportRequest";
  }
}
