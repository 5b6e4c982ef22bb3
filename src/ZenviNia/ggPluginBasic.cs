/*
 * Static plugin settings: a fixed plugin GUID, file extension, model type, and request names built
 * by appending suffixes to a command prefix.
 */
using System;

namespace ZenviNia
{
  internal class ggPluginBasic
  {
    internal static string strCmdPref = "beldaLia";
    public static System.Guid mPlugInID = new Guid("{00AF4251-DD05-4b72-B227-6DE2509B8023}");
    internal static string mExtText = ".txt";
    internal static string mStrModelType = "Strand7";
    /// <summary>
    /// Static initializers run in declaration order, so strCmdPref must stay declared above this
    /// line or the concatenation would see null.
    /// </summary>
    internal static string mLicRequest = strCmdPref + "ZZLicenseRequest";
    internal static string mSupportRequest = strCmdPref + "ZZSupportRequest";
  }
}
