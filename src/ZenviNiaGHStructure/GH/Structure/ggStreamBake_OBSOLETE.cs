/*
 * Grasshopper component, hidden in both toolbar and preview, that calls ggGHUtil.saveModel with a
 * text-file path and Strand7Version.V2449. It outputs saveModel's return value as Succeeded.
 * Nothing runs unless a path is supplied and Enabled is true. Exceptions are caught and shown on
 * the component as an error message.
 */
using System;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Drawing;
using GH_IO.Serialization;
using System.IO;
using ZenviNia.Structure;
using Rhino;
using Rhino.DocObjects;
using Rhino.Collections;
using ZenviNia.SolviFen;

namespace ZenviNia.GH.Structure
{
    public class ggStreamBake_OBSOLETE : ggGHCompStructureAttributes, ggGHDeferredSolve
    {
        public override Guid ComponentGuid
        {
            get { return new Guid("{92F4EFD4-598B-436A-9CE7-22F48EEEE71D}"); }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get { return ggGH.mBake; }
        }
        public ggStreamBake_OBSOLETE() : base(ggGH.mPref + "Stream Bake", "ggSB", "Stream Bake") { Hidden = true; }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "P", "FilePath", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Enabled", "E", "Enabled", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("Succeeded", "S", "Succeeded", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            try
            {
                GH_String sfile = null;
                // The path is read first; without a path, the Enabled input is not even checked.
                if (DA.GetData(0, ref sfile))
                {
                    GH_Boolean bEnabled = new GH_Boolean();
                    // A missing or false Enabled input leaves Succeeded unset.
                    if (DA.GetData(1, ref bEnabled) && bEnabled.Value)
                    {
                        // The path is lower-cased, and ".txt" is appended when the entered path
                        // does not already end with ".txt". For example, "Model" becomes
                        // "model.txt".
                        string sFilePath = sfile.Value.ToLower();
                        if (!sfile.Value.EndsWith(".txt"))
                            sFilePath += ".txt";
                        DA.SetData(0, ggGHUtil.saveModel(sFilePath, Strand7Version.V2449));
                    }
                }
            }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ggIFC" + e.Message + e.StackTrace); }
        }
    }
}
