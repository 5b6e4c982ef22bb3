/*
 * Grasshopper component that converts a source text file into an IFC file and outputs the path
 * returned by the export. It does this only when its Enabled input is true and a source path is
 * supplied. SolveInstance reads the schema toggle, output path, analysis flag and merge flag. It
 * maps them to an Ifc.ModelView and a ConvertToIfcOptions object and passes everything to
 * ggGHUtil.ExportToIFC. Any exception is caught and shown on the component as an error message.
 */
using System;
using System.Windows.Forms;
using Grasshopper.Kernel;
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
    public class beldaLiaToIfc : ggGHSolveBase
    {
        protected override Bitmap Icon { get { return Properties.Resources.logo_ifc24x24; } }

        /// <summary>
        /// Setting Hidden to true switches off the component's preview. The Exposure below also
        /// marks the component obscure in the toolbar.
        /// </summary>
        public beldaLiaToIfc() : base(ggGH.mPref + "Strand7FileToIfc", "ggSTI", "Convert Strand7 Text File to Ifc", ggGH.mGHCat, ggGH.mGHSubCat) { Hidden = true; }
        public override GH_Exposure Exposure { get { return GH_Exposure.primary | GH_Exposure.obscure; } }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBooleanParameter("Enabled", "E", "Enabled", GH_ParamAccess.item, false);
            pManager.AddTextParameter("Strand7FilePath", "S", "File path to source Strand7 .txt file", GH_ParamAccess.item);
            pManager.AddBooleanParameter("IFC4", "R", "IFC4 schema", GH_ParamAccess.item, true);
            pManager.AddTextParameter("IfcFilePath", "P", "FilePath to save IFC file", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Analysis", "A", "Include Structural Analysis definition", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("Merge", "M", "Merge adjacent linear elements into a common physical.  Element end releases (such as torsion) will prevent merge", GH_ParamAccess.item, true);
            // Only Enabled and the IFC output path are optional. Enabled falls back to its false
            // default, and a missing output path leaves ifcFile as an empty string when it reaches
            // ExportToIFC.
            pManager[0].Optional = pManager[3].Optional = true;
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "P", "Path file to generated IFC file", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            try
            {
                bool bEnabled = false, ifc4 = true, analysis = true, merge = true;
                // No inputs are read and no output is set unless Enabled is both supplied and
                // true, so a disabled component never starts an export.
                if (DA.GetData(0, ref bEnabled) && bEnabled)
                {
                    // The inherited mEnabled flag is set as soon as the Enabled check passes,
                    // before the source path is checked.
                    mEnabled = true;
                    DA.GetData(2, ref ifc4);
                    string ifcFile = "", sFile = "";
                    // Without a source path, nothing is exported and the Path output stays empty.
                    if (DA.GetData(1, ref sFile))
                    {
                        DA.GetData(3, ref ifcFile);
                        DA.GetData(4, ref analysis);
                        DA.GetData(5, ref merge);
                        // True selects Ifc4DesignTransfer and false selects Ifc2x3. Because the
                        // IFC4 input defaults to true, IFC4 is used unless it is set to false.
                        Ifc.ModelView mv = ifc4 ? Ifc.ModelView.Ifc4DesignTransfer : Ifc.ModelView.Ifc2x3;
                        StructureAnalysisModel.ConvertToIfcOptions opts = new StructureAnalysisModel.ConvertToIfcOptions() { MergeAdjacentCurveElements = merge, GenerateStructureAnalysis=analysis };
                        string file = ggGHUtil.ExportToIFC(mv, sFile, ifcFile, opts);
                        DA.SetData(0, file);
                    }
                }
            }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "ggIFC" + e.Message + e.StackTrace); }
        }
        public override Guid ComponentGuid { get { return new Guid("2eb5c53e-4365-4396-85ca-1c55fd6f0701"); } }
    }
}
