/*
 * Drives the Rhino plug-in as the host would. The constructor sets LicenseSuppression, installs an
 * empty current model and a new active document, clears queued answers, calls the non-public
 * PlugIn.OnLoad by reflection, and then captures console output. Dispose restores the console,
 * unloads the utility singleton and clears the queue. Run queues dialog answers in HostInput and
 * invokes the protected RunCommand. DrawFrame parses examples/frame.txt, adds two members and a
 * plate and draws them, and most drawing, export, selection, save and event-watcher tests start
 * from it. Jobs that reach a licence check must fail, print a licence message and leave the
 * document and target files untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Rhino;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.PlugIns;
using Xunit;
using ZenviNia.Ifc;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;

namespace ZenviNia.Tests
{
    /// <summary>
    /// The Rhino plug-in's commands and hooks, run as the Rhino host runs them: the plug-in is
    /// loaded through its OnLoad, commands run in a fresh document, dialog answers are queued.
    /// Where a job reaches a licence check it stops there; the drawing behind the check is tested
    /// directly on a model read from examples/frame.txt.
    /// </summary>
    [Collection("CurrentModel")]
    public class RhinoPluginTests : IDisposable
    {
        /// <summary>
        /// A new document per test instance, so counts of drawn objects start from zero in every
        /// test.
        /// </summary>
        private readonly RhinoDoc doc;
        private readonly ggPluginAssembly plugIn = new ggPluginAssembly();
        /// <summary>
        /// The original writer is captured when the instance is built, so Dispose can put it back
        /// after the redirect.
        /// </summary>
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        public RhinoPluginTests()
        {
            ggGHUtil.LicenseSuppression = true;
            ggGHUtil.CurrentModel = new StructureAnalysisModel();
            // Setting ActiveDoc makes the new document the one that commands and hooks see.
            RhinoDoc.ActiveDoc = doc = RhinoDoc.Create(null);
            HostInput.Clear();
            object[] args = { "" };
            // OnLoad is non-public, so it is invoked through reflection on PlugIn; args supplies
            // its single string argument, starting empty, and the test fails unless the load
            // succeeds.
            Assert.Equal(LoadReturnCode.Success, typeof(PlugIn).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugIn, args));
            // Output is redirected only after a successful load, so only messages written from
            // here on are collected in output for the tests to check.
            Console.SetOut(output);
        }
        public void Dispose()
        {
            Console.SetOut(console);
            // Instance may be null if loading never completed, hence the null-conditional call.
            GGRhinoUtil.Instance?.unload();
            HostInput.Clear();
        }

        private static string Frame
        {
            get
            {
                // Walks up from the test binary's directory to the first folder that holds
                // examples/frame.txt, so the lookup does not depend on how deep the build output
                // sits; it throws once the root is passed.
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "examples", "frame.txt")))
                        return Path.Combine(d.FullName, "examples", "frame.txt");
                throw new FileNotFoundException("examples/frame.txt");
            }
        }
        private static string TempFile(string ext) { return Path.Combine(Path.GetTempPath(), "h10-" + Guid.NewGuid().ToString("N") + ext); }
        /// <summary>
        /// Finds the method by name on the declaring type, public or not, and returns what it
        /// returns (null for a void method); a missing name makes GetMethod return null and the
        /// call throw.
        /// </summary>
        private static object Hook(object target, Type declaring, string name, params object[] args)
        {
            return declaring.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }
        /// <summary>The host makes the archives (their constructors are the host's).</summary>
        private static T Archive<T>(Stream stream)
        {
            // The archive constructors that take a Stream are non-public, so Activator is asked
            // for the non-public constructor.
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { stream }, null);
        }
        private Result Run(Command command, params string[] answers)
        {
            // Answers are queued in order before the command runs, because the command takes them
            // from HostInput as it prompts.
            foreach (string a in answers)
                HostInput.Enqueue(a);
            // RunCommand is protected on Command, so it is invoked by reflection in Interactive
            // mode against this test's document.
            return (Result)Hook(command, typeof(Command), "RunCommand", doc, RunMode.Interactive);
        }
        /// <summary>
        /// The frame read and drawn as the import does once past its licence check, with two
        /// members and a plate added (their text records use hidden keywords, which no line can match).
        /// </summary>
        private StructureAnalysisModel DrawFrame()
        {
            StructureAnalysisModel model = new StructureAnalysisModel();
            List<string> errors = new List<string>();
            Assert.True(model.ParseLines(FieldCleaner.Clean(File.ReadAllLines(Frame)), StructObj.STATUS.INITIALIZE, false, ref errors), string.Join("\n", errors));
            // Member 1 runs from node 2 to 3 and member 2 from 3 to 5, both with property 1; the
            // plate spans nodes 2, 3 and 5.
            model.Data.AddCurve(new StructElem(1) { NodeIds = new[] { 2, 3 }, PropertyNumber = 1 });
            model.Data.AddCurve(new StructElem(2) { NodeIds = new[] { 3, 5 }, PropertyNumber = 1 });
            model.Data.AddArea(new Strand7AreaElement(1, 1, new int[] { 2, 3, 5 }));
            // Drawing also makes this model the current one, which the next test asserts.
            GGRhinoUtil.Instance.DrawModel(doc, model);
            return model;
        }

        [Fact]
        public void ImportRegistersTheTextFileTypeStopsAtTheLicenceAndReportsAMissingFile()
        {
            // AddFileTypes is protected on FileImportPlugIn, and the registered extensions are
            // read from FileTypeList's non-public Extensions field.
            FileTypeList types = (FileTypeList)Hook(plugIn, typeof(FileImportPlugIn), "AddFileTypes", new FileReadOptions());
            List<string> extensions = (List<string>)typeof(FileTypeList).GetField("Extensions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(types);
            Assert.Equal(new[] { "txt" }, extensions);
            // GGInterpret takes its path from the queued answer and fails at the licence; ReadFile
            // on the same file also returns false, and neither draws anything.
            Assert.Equal(Result.Failure, Run(new GGInterpret(), Frame));
            Assert.False((bool)Hook(plugIn, typeof(FileImportPlugIn), "ReadFile", Frame, 0, doc, new FileReadOptions()));
            Assert.Contains("licence", output.ToString());
            Assert.Empty(doc.Objects);

            string missing = TempFile(".txt");
            // A missing file fails with a "File not found" message naming the path.
            Assert.Equal(Result.Failure, Run(new GGInterpret(), missing));
            Assert.Contains("File not found: " + missing, output.ToString());
        }

        [Fact]
        public void ParsedFrameIsDrawnOnTheNodeLayerAndBecomesTheCurrentModel()
        {
            StructureAnalysisModel model = DrawFrame();
            Assert.Same(model, ggGHUtil.CurrentModel);
            // Nine objects: six nodes, two members and one plate, which matches the counts in the
            // selection summary test.
            Assert.Equal(9, doc.Objects.Count());
            Assert.All(model.Data.Nodes.Where(n => n != null), n => Assert.Equal(StructureModel.Layers.NodeLayer.LayerIndex, doc.Objects.Find(n.Guid).Attributes.LayerIndex));
            Point p = (Point)doc.Objects.Find(model.Data.Nodes[5].Guid).Geometry;
            Point3d expected = new Point3d(8, 0, 3);
            // Node 5 sits at (8, 0, 3) in model coordinates; mXformToCAD maps it into document
            // coordinates, and member 2, which runs from node 3 to 5, must end at that same point.
            expected.Transform(GGRhino.GGRhino.mXformToCAD);
            Assert.Equal(expected, p.Location);
            Curve member = (Curve)doc.Objects.Find(model.Data.Beams[2].Guid).Geometry;
            Assert.Equal(StructureModel.Layers.FrameLayer.LayerIndex, doc.Objects.Find(model.Data.Beams[2].Guid).Attributes.LayerIndex);
            Assert.Equal(expected, member.PointAtEnd);
            Assert.True(doc.Views.RedrawEnabled);

            // Drawing again replaces the objects; the model keeps every member, plate and node.
            GGRhinoUtil.Instance.DrawModel(doc, model);
            Assert.Equal(9, doc.Objects.Count());
            Assert.NotNull(model.Data.Beams[1]);
            Assert.NotNull(doc.Objects.Find(model.Data.Plates[1].Guid));
            Assert.NotNull(doc.Objects.Find(model.Data.Beams[1].Guid));
        }

        [Fact]
        public void SolidsAreDrawnForWedgesScaledSectionsBarePlatesAndShapelessSections()
        {
            StructureAnalysisModel model = new StructureAnalysisModel();
            ggGHUtil.CurrentModel = model;
            // Four nodes: the origin and one unit step along each axis.
            Point3d[] pts = { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0), new Point3d(0, 0, 1) };
            for (int i = 0; i < 4; i++)
                model.Data.AddNode(new StrandNode(i + 1, pts[i]));
            // Section 1 has a shape parsed from text, while section 2's properties are built from
            // a single token with no dimensions; the plate property has equal thickness values.
            model.Data.Sections.Add(new STRAND7Sect(1, "I", StructMaterial.Default(), new StructPropSec.Parameters()) { StructProperty = StructBaseProperties.Parse("I 0.3 0.15 0.01 0.006") });
            model.Data.Sections.Add(new STRAND7Sect(2, "E", StructMaterial.Default(), new StructPropSec.Parameters()) { StructProperty = new StructBaseProperties("E") });
            model.Data.Props2d.Add(new STRAND7Prop2d(1, "Slab", "", 0.2, 0.2, System.Drawing.Color.Gray));
            // A wedge (slot 3 empty), a member with a scaled section, one with a section without
            // shape (drawn as meshes), a plain member (extruded with meshes off), and a plate
            // thickened with plate centrelines off.
            StructElem wedge = new StructElem(1, 1, new[] { 1, 2, 3, 0, 4, 0, 0, 0 }) { ElemKind = StructElem.ELEMTYPE.VOLUME };
            // Member 2 uses section 1 with an explicit section and ScaleZEnd 2; members 3 and 4
            // join node 1 to nodes 3 and 4.
            StructElem scaled = new StructElem(2, 1, 1, 2) { IsSectionExplicit = true, ScaleZEnd = 2 };
            StructElem shapeless = new StructElem(3, 2, 1, 3);
            StructElem straight = new StructElem(4, 1, 1, 4);
            Strand7AreaElement plate = new Strand7AreaElement(1, 1, new[] { 1, 2, 3 });
            StructDocOptions options = StructureModel.DocOptions;
            // DocOptions is static and shared, so the four flags touched here are saved and
            // restored in finally.
            bool[] saved = { options.optDraw3D, options.optExtrude2d, options.optDraw2DCL, options.optDrawMeshElements };
            try
            {
                options.optDraw3D = options.optExtrude2d = options.optDrawMeshElements = true;
                options.optDraw2DCL = false;
                foreach (StructElem e in new[] { wedge, scaled, shapeless, straight })
                {
                    // Set for each element just before it is baked, so only straight is baked with
                    // mesh drawing off.
                    options.optDrawMeshElements = e != straight;
                    model.Data.AddCurve(e);
                    ggGHUtil.bakeElement(doc, e);
                }
                model.Data.AddArea(plate);
                ggGHUtil.bakeFE(doc, plate);
            }
            finally
            {
                options.optDraw3D = saved[0]; options.optExtrude2d = saved[1]; options.optDraw2DCL = saved[2]; options.optDrawMeshElements = saved[3];
            }
            // The wedge's closed Brep is found under its own Guid; the others are checked through
            // SolidGuid, which stays Guid.Empty when no solid is made.
            Assert.True(((Brep)doc.Objects.Find(wedge.Guid).Geometry).IsSolid);
            Assert.IsType<Brep>(doc.Objects.Find(scaled.SolidGuid).Geometry);
            Assert.Equal(Guid.Empty, shapeless.SolidGuid);
            Assert.NotNull(doc.Objects.Find(straight.SolidGuid));
            Assert.True(((Brep)doc.Objects.Find(plate.SolidGuid).Geometry).IsSolid);
        }

        [Fact]
        public void DrawingLeavesRedrawOffWhenItWasOff()
        {
            // With redraw disabled before drawing, it must still be disabled afterwards;
            // Enable(true) then turns it back on.
            GGRhinoUtil.Instance.Redraw.Disable();
            DrawFrame();
            Assert.False(doc.Views.RedrawEnabled);
            GGRhinoUtil.Instance.Redraw.Enable(true);
            Assert.True(doc.Views.RedrawEnabled);
        }

        [Fact]
        public void SolidsWithAMissingSectionAndSelectedAreasWithoutLinesAreDrawn()
        {
            StructDocOptions options = StructureModel.DocOptions;
            try
            {
                // The static DocOptions is swapped for a fresh object with 3D and area drawing on;
                // the previous object goes back in finally.
                StructureModel.DocOptions = new StructDocOptions() { optDraw3D = true, optDrawArea = true };
                StructureAnalysisModel model = DrawFrame();
                // Property 4 is the missing section the test name refers to; baking must not
                // throw, and afterwards the model holds a section with that number.
                model.Data.AddCurve(new StructElem(3) { NodeIds = new[] { 1, 2 }, PropertyNumber = 4 });
                ggGHUtil.bakeElement(doc, model.Data.Beams[3]);
                Assert.Equal(4, model.Data.Sections[4].ID);
                // A StructArea over nodes 2, 3 and 5, drawn through DrawSelectedElements with id 1
                // in the only non-empty id list.
                StructArea area = new StructArea() { ID = 1, NodeIds = { 2, 3, 5 } };
                model.Data.Areas.Add(area);
                Assert.True(model.DrawSelectedElements(doc, new List<StructNode>(), new List<int>(), new List<int>(), new List<int>(), new List<int>() { 1 }, new List<int>(), null));
                Assert.NotNull(doc.Objects.Find(area.Guid));
            }
            finally { StructureModel.DocOptions = options; }
        }

        [Fact]
        public void ExportPointsWritesTheSelectedNodesOrAllWhenNoneIsSelected()
        {
            // With no model drawn yet, the command has nothing to export.
            Assert.Equal(Result.Nothing, Run(new exportCoords()));
            StructureAnalysisModel model = DrawFrame();
            string file = TempFile(".txt");
            try
            {
                Assert.Equal(Result.Success, Run(new exportCoords(), file));
                // With nothing selected, every frame node is written as id then x, y, z in model
                // coordinates, one line per node: six lines for six nodes.
                Assert.Equal(6, File.ReadAllLines(file).Length);
                Assert.Contains("3, 4, 0, 3", File.ReadAllLines(file));

                // Node 5 and a plain point are selected, and only node 5 is written ("5, 8, 0,
                // 3"), so points outside the model are left out.
                doc.Objects.Select(model.Data.Nodes[5].Guid, true);
                doc.Objects.Select(doc.Objects.AddPoint(new Point3d(1, 1, 1), null), true);
                Assert.Equal(Result.Success, Run(new exportCoords(), file));
                Assert.Equal(new[] { "5, 8, 0, 3" }, File.ReadAllLines(file));
                // No answer is queued for the file prompt, so the command cancels.
                Assert.Equal(Result.Cancel, Run(new exportCoords()));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SelectionSummaryCountsModelObjectsAndOthers()
        {
            // Before any model is drawn there is nothing to summarise.
            Assert.Equal(Result.Nothing, Run(new getSelectionSumm()));
            DrawFrame();
            doc.Objects.AddPoint(new Point3d(1, 1, 1), null);
            doc.Objects.Select(doc.Objects.Select(o => o.Id).ToList());
            Assert.Equal(Result.Success, Run(new getSelectionSumm()));
            // Ten selected: the nine drawn frame objects plus the extra point, which is counted as
            // other.
            Assert.Contains("Selected 10 objects: 6 nodes, 2 beams, 1 plates, 1 other", output.ToString());
        }

        [Fact]
        public void ConvertToIfcStopsAtTheLicenceAndWritesNothing()
        {
            DrawFrame();
            string file = TempFile(".ifc");
            // The IFC path comes from the queued answer; the licence refusal comes before anything
            // is written to it.
            Assert.Equal(Result.Failure, Run(new ggConvertToIFC(), file));
            Assert.False(File.Exists(file));
            Assert.Contains("licence", output.ToString());
        }

        [Fact]
        public void ConvertFromIfcReadsTheFileThenStopsAtTheLicence()
        {
            string missing = TempFile(".ifc");
            Assert.Equal(Result.Failure, Run(new ggConvertFromIFC(), missing));
            Assert.Contains("File not found: " + missing, output.ToString());

            StructureAnalysisModel frame = new StructureAnalysisModel();
            Assert.True(frame.ImportFile(Frame));
            string file = TempFile(".ifc");
            try
            {
                // ConvertToIfc on a model imported outside the command writes a real IFC4 design
                // transfer file, so the command has a file to read; it then fails at the licence
                // with the document still empty.
                Assert.True(frame.ConvertToIfc(ModelView.Ifc4DesignTransfer, new StructureAnalysisModel.ConvertToIfcOptions() { GenerateStructureAnalysis = true }).WriteFile(file));
                Assert.Equal(Result.Failure, Run(new ggConvertFromIFC(), file));
                Assert.Contains("licence", output.ToString());
                Assert.Empty(doc.Objects);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ModelDataIsKeptOnlyInFullSavesAndAnUnwritableModelLeavesNoChunk()
        {
            // Only a full save calls WriteDocument: a save as file version 2 or one of selected
            // objects only returns false.
            Assert.True((bool)Hook(plugIn, typeof(PlugIn), "ShouldCallWriteDocument", new FileWriteOptions()));
            Assert.False((bool)Hook(plugIn, typeof(PlugIn), "ShouldCallWriteDocument", new FileWriteOptions() { FileVersion = 2 }));
            Assert.False((bool)Hook(plugIn, typeof(PlugIn), "ShouldCallWriteDocument", new FileWriteOptions() { WriteSelectedObjectsOnly = true }));

            // With no model nothing is written; with one, the bake stops at the licence.
            Assert.Equal("", GGRhinoUtil.Instance.writeDoc());
            StructureAnalysisModel model = DrawFrame();
            MemoryStream stream = new MemoryStream();
            BinaryArchiveWriter archive = Archive<BinaryArchiveWriter>(stream);
            // The bake reaches the licence check, so after Flush the stream is still empty and no
            // chunk exists.
            Hook(plugIn, typeof(PlugIn), "WriteDocument", doc, archive, new FileWriteOptions());
            Hook(archive, typeof(BinaryArchiveWriter), "Flush");
            Assert.Equal(0, stream.Length);
            Assert.Contains("licence", output.ToString());

            // Reading a document without the chunk, or with one the licence refuses, keeps the model.
            Hook(plugIn, typeof(PlugIn), "ReadDocument", doc, Archive<BinaryArchiveReader>(new MemoryStream()), new FileReadOptions());
            stream = new MemoryStream();
            archive = Archive<BinaryArchiveWriter>(stream);
            // A chunk is written by hand: version 1.0 followed by the frame text as a string.
            archive.Write3dmChunkVersion(1, 0);
            archive.WriteString(File.ReadAllText(Frame));
            Hook(archive, typeof(BinaryArchiveWriter), "Flush");
            // Rewound so the reader starts at the chunk.
            stream.Position = 0;
            Hook(plugIn, typeof(PlugIn), "ReadDocument", doc, Archive<BinaryArchiveReader>(stream), new FileReadOptions());
            // The current model is still the one DrawFrame set, so neither read replaced it.
            Assert.Same(model, ggGHUtil.CurrentModel);
        }

        [Fact]
        public void LicenceRequestShowsWhatToSendAndUpdateTakesAFileButStillRefuses()
        {
            Assert.Equal(Result.Success, Run(new SSIRequestLicense()));
            // The request prints the machine name and the licence state.
            Assert.Contains("Machine: " + Environment.MachineName, output.ToString());
            Assert.Contains("State: No valid free licence", output.ToString());

            string missing = TempFile(".lic");
            // A missing licence file fails with a message naming the path.
            Assert.Equal(Result.Failure, Run(new SSIUpdateLicense(), missing));
            Assert.Contains("Licence file not found: " + missing, output.ToString());

            string file = TempFile(".lic");
            File.WriteAllText(file, "licence");
            try
            {
                Assert.Equal(Result.Failure, Run(new SSIUpdateLicense(), file));
                // The given file is copied into the settings directory as license.lic before
                // validation refuses it.
                Assert.Equal("licence", File.ReadAllText(Path.Combine(GGRhinoUtil.Instance.SettingsDirectory, "license.lic")));
                Assert.Contains("Licence not valid", output.ToString());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void VersionNamesThePluginAssembly()
        {
            Assert.Equal(Result.Success, Run(new ssiVerCommand()));
            Assert.Contains("ggRhinoSTRAND7", output.ToString());
            // The output names the assembly and the assembly version of ggPluginAssembly.
            Assert.Contains(" Version " + typeof(ggPluginAssembly).Assembly.GetName().Version, output.ToString());
        }

        [Fact]
        public void SavedSettingsAreReadBackWhenThePluginLoads()
        {
            bool original = StructureModel.DocOptions.optDrawLines;
            try
            {
                // The flag is flipped and saved, then flipped back in memory only, so the value
                // after reloading can come only from the saved settings.
                StructureModel.DocOptions.optDrawLines = !original;
                Assert.Equal(Result.Success, Run(new ggSaveSettingsCommand()));
                StructureModel.DocOptions.optDrawLines = original;
                GGRhinoUtil.Instance.unload();
                string error = "";
                // A new GGRhinoUtil is initialised after unloading the old one, and its init reads
                // the saved settings back.
                Assert.Equal(LoadReturnCode.Success, new GGRhinoUtil(plugIn).init(ref error));
                Assert.Equal(!original, StructureModel.DocOptions.optDrawLines);
            }
            finally
            {
                StructureModel.DocOptions.optDrawLines = original;
                // The original value is restored and saved again, so the settings file ends as it
                // was before the test.
                GGRhinoUtil.Instance.SaveAppSettings();
            }
        }

        [Fact]
        public void DeletedObjectsLeaveTheModelUntilEitherDisableCommandRuns()
        {
            StructureAnalysisModel model = DrawFrame();
            ZenviNia.Structure.StructLoads.StructLoadBeamUDL udl = new ZenviNia.Structure.StructLoads.StructLoadBeamUDL(1, model.Data.LoadCases[1], false, false, DIRECTION.Z, -1500);
            model.Data.Loads.Add(udl);
            ZenviNia.Structure.StructLoads.StructLoad2DFace face = new ZenviNia.Structure.StructLoads.StructLoad2DFace(1, 1, -3000);
            model.Data.Loads.Add(face);
            // While events are watched, deleting a node's object clears its Guid but keeps the
            // node, while deleting a member or plate removes it from the model.
            doc.Objects.Delete(model.Data.Nodes[2].Guid, true);
            Assert.Equal(Guid.Empty, model.Data.Nodes[2].Guid);
            doc.Objects.Delete(model.Data.Beams[1].Guid, true);
            Assert.Null(model.Data.Beams[1]);
            doc.Objects.Delete(model.Data.Plates[1].Guid, true);
            Assert.Null(model.Data.Plates[1]);
            // Their loads go with them and the node load stays, so the conversion behind the licence check completes.
            Assert.Null(model.Data.Loads[udl.ID]);
            Assert.Null(model.Data.Loads[face.ID]);
            Assert.NotNull(model.Data.Loads[1]);
            Assert.NotNull(model.ConvertToIfc(ModelView.Ifc4DesignTransfer, new StructureAnalysisModel.ConvertToIfcOptions()));

            // After disableEventWatcher, deletions no longer reach the model, so node 3 keeps its
            // Guid.
            Assert.Equal(Result.Success, Run(new disableEventWatcher()));
            Guid id = model.Data.Nodes[3].Guid;
            doc.Objects.Delete(id, true);
            Assert.Equal(id, model.Data.Nodes[3].Guid);

            // Reloading the utility turns watching back on, as node 4 shows; the
            // disableEventWatcher in the SolviFen namespace then switches it off again, as node 5
            // shows.
            GGRhinoUtil.Instance.unload();
            string error = "";
            new GGRhinoUtil(plugIn).init(ref error);
            doc.Objects.Delete(model.Data.Nodes[4].Guid, true);
            Assert.Equal(Guid.Empty, model.Data.Nodes[4].Guid);
            Assert.Equal(Result.Success, Run(new ZenviNia.SolviFen.disableEventWatcher()));
            id = model.Data.Nodes[5].Guid;
            doc.Objects.Delete(id, true);
            Assert.Equal(id, model.Data.Nodes[5].Guid);
        }
    }
}
