/*
 * Meshes Rhino breps through the Strand7 API by passing them through temporary files.
 * Strand7MeshBrep writes the breps to a .3dm in the temp folder and imports it into a new Strand7
 * model. It surface-meshes that model with the values from a SurfaceMeshSettings, exports a text
 * file and reads it back as a Rhino mesh. SurfaceMeshSettings turns its fields into the integer
 * and double arrays the surface-mesh call takes, scaling the two length values. lengthUnit
 * supplies the import unit code from the active document.
 */
using St7API;
using System;
using System.Collections.Generic;
using Rhino;
using Rhino.FileIO;
using Rhino.Geometry;
using System.Xml.Schema;
using static zenleTor.BrepMesher;
using Grasshopper.Kernel.Attributes;
using System.IO;
using ZenviNia.Structure;
using System.Security.Policy;
using ZenviNia.Ifc;
using ZenviNia.Structure.Results;
using Rhino.Render;
using ZenviNia.SolviFen;

namespace zenleTor
{
    class BrepMesher
    {
        /// <summary>
        /// Holds the surface-mesh inputs with their defaults; the settings component starts from a
        /// new instance and overwrites only the fields whose inputs are supplied.
        /// </summary>
        public class SurfaceMeshSettings
        {
            internal double TargetMeshSize = 1;
            internal double MeshLengthRatio = 10;
            internal double MeshMaximumIncrease = 3;
            internal double MeshOnEdgesLongerThan = 0.1;
            internal int TargetNodeCount = 4;
            internal int MinEdgesCircle = 3;
            internal bool ApplyMeshTransitioning = true;
            internal bool ConsiderNearVertex = true;
            /// <summary>
            /// Packs the integer options in the fixed order the surface-mesh call reads:
            /// TargetNodeCount at index 2, MinEdgesCircle at 5, and the two flags at 6 and 8 as 1
            /// or 0, with the other slots fixed.
            /// </summary>
            internal int[] configArray() { return new int[] { 1, 1, TargetNodeCount, -1, 1, MinEdgesCircle, convert(ApplyMeshTransitioning), 1, convert(ConsiderNearVertex) }; }
            /// <summary>
            /// Only the absolute lengths, the target size and the edge threshold, are multiplied by
            /// lengthScale, while the ratio and increase stay as given; with defaults and a scale
            /// of 1000 this gives {1000, 10, 3, 100}.
            /// </summary>
            internal double[] settings(double lengthScale) { return new double[] { TargetMeshSize*lengthScale, MeshLengthRatio, MeshMaximumIncrease, MeshOnEdgesLongerThan*lengthScale}; }
            private int convert(bool b) { return b ? 1 : 0; }
        }
        internal static Mesh Strand7MeshBrep(List<Brep> breps, SurfaceMeshSettings settings)
        {
            int file = ZenviNia.Structure.StructureAnalysisModel.getFileId();
            string folder = System.IO.Path.GetTempPath();
            // The base name is the current time in STEP date format with colons removed, so the
            // .st7, .3dm and .txt files share one stem; an existing .st7 of that name is deleted
            // before the new file is created.
            string fileName = ZenviNia.Ifc.IfcDateTime.FormatSTEP(DateTime.Now).Replace(":", "");
            string file7 = System.IO.Path.Combine(folder, fileName + ".st7");
            if (File.Exists(file7))
                File.Delete(file7);
            string file3dm = System.IO.Path.Combine(folder, fileName + ".3dm");
            string fileST7 = System.IO.Path.Combine(folder, fileName + ".txt");

            RhinoDoc doc = RhinoDoc.ActiveDoc;
            File3dm model3dm = new File3dm();
            // The .3dm takes the active document's unit system, so its lengths match the unit code
            // that lengthUnit reports to the import.
            model3dm.Settings.ModelUnitSystem = doc.ModelUnitSystem;
            foreach(Brep brep in breps)
                model3dm.Objects.AddBrep(brep);
            // Written as a version 6 .3dm for the Strand7 import to read.
            model3dm.Write(file3dm, 6);
            

            int unit = lengthUnit(doc);
            // The last import integer is the unit code from lengthUnit, and the document's
            // absolute tolerance is passed as the single glue value.
            int[] importIntegers = new int[] { 1, 0, 0, 1, System.Drawing.Color.Red.ToArgb(), unit };
            double[] glue = new double[] { doc.ModelAbsoluteTolerance };
            // Starts the API on first use; an init failure is thrown before any Strand7 file is
            // created.
            if (!Strand7API.mIsInitialized)
            {
                string error = "";
                if (!Strand7API.Strand7Init(ref error))
                {
                    throw new Exception(error);
                }
            }
            // Each step runs only when the one before succeeded; the first failure closes the file
            // and is thrown with the API's error text, so no missing export is read as a mesh.
            int result = St7.St7NewFile(file, file7, folder);
            if (result == 0)
                result = St7.St7ImportRhino(file, file3dm, importIntegers, glue, 1);

            int[] config = settings.configArray();
            // The length scale is read from shared static state at call time, so the mesh lengths
            // follow whatever scale is current.
            double lengthScale = GGRhino.GGRhino.mScaleFromCAD;
            double[] ps = settings.settings(lengthScale);
            if (result == 0)
                result = St7.St7SurfaceMesh(file, config, ps, 1);
            St7.St7SaveFile(file);
            if (result == 0)
                result = St7.St7ExportST7(file, fileST7, 1, 0);
            // The file is closed whatever the result, so the Strand7 handle is released before any
            // error is thrown below.
            St7.St7CloseFile(file);
            if (result != 0)
            {
                System.Text.StringBuilder errString = new System.Text.StringBuilder(255);
                // When the API has no text for the code, the bare number is appended instead.
                if (St7.St7GetAPIErrorString(result, errString, errString.Capacity) != 0)
                    errString.Append(result);
                throw new Exception("Strand7 Error: " + errString);
            }

            // The mesh is read from the exported text file before the temporary files are removed.
            Mesh m = ZenviNia.ggGHUtil.FileToMesh(fileST7);
            // Cleanup failures are swallowed, so a locked temp file does not lose the mesh already
            // read.
            try
            {
                System.IO.File.Delete(file7);
                System.IO.File.Delete(fileST7);
                System.IO.File.Delete(file3dm);
            }
            catch { }

            return m;
        }
        /// <summary>
        /// Maps the document unit system to the Strand7 import unit code; any system not listed
        /// yields 10.
        /// </summary>
        private static int lengthUnit(RhinoDoc doc)
        {
            UnitSystem us = doc.ModelUnitSystem;
            if (us == UnitSystem.Millimeters)
                return 1;
            else if (us == UnitSystem.Meters)
                return 4;
            else if (us == UnitSystem.Feet)
                return 2;
            else if (us == UnitSystem.Inches)
                return 0;
            else if (us == UnitSystem.Centimeters)
                return 8;
            return 10;
        }
    }
}
