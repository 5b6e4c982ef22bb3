/*
 * Holds the process-wide Strand7 API state. Strand7Init starts the API and records success in
 * mIsInitialized, which the mesher and the component checks read before any API call. EnsureDlls
 * loads the .NET API assembly from the Strand7 program folder when the plugin loads.
 */
using St7API;
using System;
using System.Text;
using System.IO;
using ZenviNia.Ifc;
using System.CodeDom.Compiler;

namespace zenleTor
{
    static class Strand7API
    {
        internal static bool mIsInitialized = false;
        /// <summary>
        /// mIsInitialized is set only when St7Init succeeds, so a refused init is tried again on
        /// the next call.
        /// </summary>
        internal static bool Strand7Init(ref string errorMessage)
        {
            if (mIsInitialized)
            {
                return true;
            }
            int status = St7.St7Init();
            if (status == 0)
            {
                mIsInitialized = true;
                return true;
            }
            // Status -2 gets a licence message; other codes are turned into text by the API, with
            // the raw code used when the API has no text for it.
            if (status == -2)
                errorMessage = "Strand7 API not licensed, User required to purchase the API license!";
            else
            {
                System.Text.StringBuilder errString = new System.Text.StringBuilder(255);
                int j = St7.St7GetAPIErrorString(status, errString, errString.Capacity);
                if (j == 0)
                    errorMessage = "Strand7 Error: " + errString;
                else
                    errorMessage = "Unrecognized API Error code " + status.ToString();
            }
            return false;
        }
        internal static bool EnsureDlls()
        {
            // Looks only at the fixed R31 install path under Program Files, and returns false when
            // the assembly is not there.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Strand7 R31\API Includes\Grasshopper\St7API_DotNet.dll");
            if (File.Exists(path))
            {
                return (System.Reflection.Assembly.LoadFrom(path) != null);
            }
            return false;
        }
    }
}
