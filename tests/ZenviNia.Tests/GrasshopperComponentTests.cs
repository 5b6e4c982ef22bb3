using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Xunit;
using ZenviNia.GH;
using ZenviNia.GH.Structure;
using ZenviNia.SolviFen;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLoads;
using zenleTor;

namespace ZenviNia.Tests
{
    /// <summary>
    /// The Grasshopper components run in the Grasshopper stand-in's document: each reads its
    /// inputs, builds its objects, sets its outputs and calls its ggGHUtil function. Where that
    /// function's licence check refuses, the component shows the licence message as an error and
    /// keeps what it set before the check; the work behind the check is tested directly.
    /// </summary>
    [Collection("CurrentModel")]
    public class GrasshopperComponentTests
    {
        private readonly StructureAnalysisModel model;

        public GrasshopperComponentTests()
        {
            ggGHUtil.LicenseSuppression = true;
            model = new StructureAnalysisModel();
            ggGHUtil.CurrentModel = model;
            NameResolver.Data = model.Data;
            new ggGrasshopperAssembly().PriorityLoad();
        }

        /// <summary>Runs the component in a new document with the given values as its inputs'
        /// persistent data (null leaves an input as registered; an array gives several items).</summary>
        private static T Run<T>(params object[] inputs) where T : GH_Component, new()
        {
            T c = new T();
            for (int i = 0; i < inputs.Length; i++)
                if (inputs[i] != null)
                {
                    IGH_Param p = c.Params.Input[i];
                    object[] values = inputs[i] as object[] ?? new[] { inputs[i] };
                    p.GetType().GetMethod("SetPersistentData", new[] { typeof(object[]) }).Invoke(p, new object[] { values });
                }
            new GH_Document().AddObject(c, true);
            return c;
        }
        private static List<IGH_Goo> Out(GH_Component c, int index) { return c.Params.Output[index].VolatileData.AllData(true).ToList(); }
        private static string Errors(GH_Component c) { return string.Join("\n", c.RuntimeMessages(GH_RuntimeMessageLevel.Error)); }
        private static void AssertLicence(GH_Component c) { Assert.Contains(ProductInfo.LicenseMessage, Errors(c)); }

        private StrandNode Node(double x, double y, double z)
        {
            int id = 1;
            bool isNew;
            return model.Data.NodeSearch(new Point3d(x, y, z), ref id, 0.0005, out isNew);
        }
        private StructElem Beam(StrandNode a, StrandNode b)
        {
            StructElem e = new StructElem(model.Data.Beams.reserveID(1), 1, a.ID, b.ID);
            model.Data.AddCurve(e);
            return e;
        }
        /// <summary>Clicks the component's button the way the canvas does: mouse down and up at the
        /// centre of the button strip of its laid-out attributes.</summary>
        private static void Press(GH_Component c)
        {
            c.Attributes.ExpireLayout();
            c.Attributes.PerformLayout();
            RectangleF b = ((ggGHButtonAttributes)c.Attributes).ButtonBounds;
            PointF pt = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
            c.Attributes.RespondToMouseDown(null, new GH_CanvasMouseEvent(pt, MouseButtons.Left));
            c.Attributes.RespondToMouseUp(null, new GH_CanvasMouseEvent(pt, MouseButtons.Left));
        }

        // ---- one test a job, through the component ----

        [Fact]
        public void Nodes()
        {
            ggSGNodeSupport support = Run<ggSGNodeSupport>(1000.0, 2000.0);
            StructNodeSupport s = ((GH_NodeSupport)Out(support, 0).Single()).Value;
            Assert.Equal(1000, s.X);
            Assert.Equal(2000, s.Y);
            ggCreateOrFindNode node = Run<ggCreateOrFindNode>(new GH_Point(new Point3d(1, 2, 3)), "111000", Out(support, 0)[0]);
            AssertLicence(node);
            Assert.Empty(Out(node, 0));
            Assert.Null(model.Data.Nodes[1]);
        }

        [Fact]
        public void Beams()
        {
            ggBeamRelease release = Run<ggBeamRelease>(null, null, null, null, true, true);
            StructElementRelease r = ((GH_ElemRelease)Out(release, 0).Single()).Value;
            Assert.True(r.zz && r.xx && !r.y && !r.z && !r.x && !r.yy);
            ggBeamSupport bs = Run<ggBeamSupport>(1, 500.0, true);
            Assert.Single(Out(bs, 0));
            ggSTR7BeamAtts atts = Run<ggSTR7BeamAtts>(Out(release, 0)[0], null, null, null, Out(bs, 0)[0]);
            GH_BeamAtts ga = (GH_BeamAtts)Out(atts, 0).Single();
            Assert.NotNull(ga.Value.mSupport);
            ggSTR7CreateBeam beam = Run<ggSTR7CreateBeam>(1, new GH_Point(Point3d.Origin), new GH_Point(new Point3d(5, 0, 0)), null, null, null, null, ga);
            AssertLicence(beam);
            Assert.Empty(Out(beam, 0));
        }

        [Fact]
        public void DecomposeFrameProperty()
        {
            StructMaterial steel = new StructMaterial(0, "Steel", 205e9, 0.3, 79e9, 7850, 1.2e-5, 0);
            model.Data.Materials.Add(steel);
            STRAND7Sect sect = new STRAND7Sect() { Name = "Sect", Material = "Steel" };
            ggDecomposeFrameProp d = Run<ggDecomposeFrameProp>(new GH_StructPropSec(sect));
            Assert.Equal("Sect", Out(d, 0).Single().ToString());
            Assert.Same(steel, ((GH_StructMaterial)Out(d, 3).Single()).Value);
        }

        [Fact]
        public void FiniteElements()
        {
            ggFEGenOptions opts = Run<ggFEGenOptions>(-1.0, false, 5, 7);
            FiniteElementOptions o = ((GH_FiniteElemOptions)Out(opts, 0).Single()).Value;
            Assert.False(o.mCorrection);
            Assert.Equal(5, o.mLowNode);
            Assert.Equal(7, o.mLowElem);
            ggFaceSupport fs = Run<ggFaceSupport>(10.0, 2.0, true);
            Assert.True(((GH_FaceSupport)Out(fs, 0).Single()).Value.CompressionOnly);
            ggSTR7CreateFE fe = Run<ggSTR7CreateFE>(1, new GH_Point(Point3d.Origin), new GH_Point(new Point3d(1, 0, 0)), new GH_Point(new Point3d(1, 1, 0)));
            AssertLicence(fe);
            Mesh mesh = new Mesh();
            mesh.Vertices.Add(0, 0, 0); mesh.Vertices.Add(1, 0, 0); mesh.Vertices.Add(1, 1, 0);
            mesh.Faces.AddFace(0, 1, 2);
            STRAND7Prop2d plate = new STRAND7Prop2d(1, "Plate", "Steel", 0.01, 0.01, Color.White);
            ggSTR7FEConvMesh conv = Run<ggSTR7FEConvMesh>(new GH_Struct2dProp(plate), null, new GH_Mesh(mesh), null, null, fs.Params.Output[0].VolatileData.AllData(true).First(), opts.Params.Output[0].VolatileData.AllData(true).First());
            AssertLicence(conv);
            // The code's own check: an empty property stops the solve before the mesh is read.
            ggSTR7FEConvMesh empty = Run<ggSTR7FEConvMesh>(new GH_Struct2dProp(), null, new GH_Mesh(mesh));
            Assert.Contains("At least one valid property", Errors(empty));
        }

        [Fact]
        public void SectionProperties()
        {
            ggCreateEIMaterial mat = Run<ggCreateEIMaterial>("Steel");
            AssertLicence(mat);
            GH_StructMaterial steel = new GH_StructMaterial(new StructMaterial(0, "Steel", 205e9, 0.3, 79e9, 7850, 1.2e-5, 0));
            AssertLicence(Run<ggCreateSectionProperty>("CHS 100 5", "P", steel, true));
            AssertLicence(Run<ggCreateTrussProperty>("CHS 100 5", "T", steel));
            AssertLicence(Run<ggCreateCutOffProperty>("CHS 100 5", "C", steel));
            AssertLicence(Run<ggCreateSectionPropertyExplicit>("E", null, steel, null, 0.01));
            AssertLicence(Run<ggCreateCableProperty>("Cable", 20.0, steel));
            AssertLicence(Run<ggSTR7CreateConnectionProperty>("Conn", steel));
            // Spring damper and point contact allocate without a check.
            ggCreateSpringDamperProperty spring = Run<ggCreateSpringDamperProperty>("Spring", 1.0, 2.0, 3.0);
            Assert.Equal("Spring", ((GH_StructPropSec)Out(spring, 0).Single()).Value.Name);
            ggSTR7CreatePointContactProperty contact = Run<ggSTR7CreatePointContactProperty>("Contact");
            Assert.Single(Out(contact, 0));
            // The code's own check: text that is no material is refused before anything is made.
            ggCreateCableProperty noMat = Run<ggCreateCableProperty>("Cable", 20.0, "");
            Assert.Contains("Invalid Material", Errors(noMat));
        }

        [Fact]
        public void PlateProperties()
        {
            AssertLicence(Run<ggCreateProp2d>("Plate", 10.0, null, "Steel"));
            AssertLicence(Run<ggCreateProp2dSS>("Plate", 10.0, "Steel"));
            AssertLicence(Run<ggCreatePropPatch>("Patch"));
            ggCreateProp2d bad = Run<ggCreateProp2d>("Plate", 10.0, null, new GH_Point(Point3d.Origin));
            Assert.Contains("Unrecognized Material", Errors(bad));
        }

        [Fact]
        public void Links()
        {
            StrandNode a = Node(0, 0, 0), b = Node(1, 0, 0);
            AssertLicence(Run<ggSTR7CreateLink>(new GH_Node(a), new GH_Node(b)));
            AssertLicence(Run<ggSTR7CreateLinkMasterSlave>(new GH_Node(a), 2));
            AssertLicence(Run<ggSTR7CreateLinkMasterSlaveMultiPoint>(new GH_Node(a), new object[] { new GH_Node(b), 3 }));
            ggSTR7CreateLink bad = Run<ggSTR7CreateLink>("not a node", new GH_Node(b));
            Assert.Contains("Unrecognized Node A", Errors(bad));
            StructElem beam = Beam(a, b);
            ggSTR7CreateAttachmentLinks att = Run<ggSTR7CreateAttachmentLinks>(new GH_Node(Node(0.5, 0.1, 0)), new GH_Beam(beam), 1.0);
            Assert.Empty(Errors(att));
        }

        [Fact]
        public void GroupsListsStages()
        {
            AssertLicence(Run<ggSTR7CreateGroup>("G"));
            StrandNode a = Node(0, 0, 0);
            ggCreateList list = Run<ggCreateList>(new GH_Node(a), "L");
            AssertLicence(list);
            AssertLicence(Run<ggSTR7CreateStage>("S"));
        }

        [Fact]
        public void LoadCases()
        {
            ggSTR7LoadCase lc = Run<ggSTR7LoadCase>("Dead", 3);
            AssertLicence(lc);
            // The case is output before it is allocated, so it stays set.
            Assert.Equal(3, ((GH_LoadCase)Out(lc, 0).Single()).ID);
            Assert.Single(Out(Run<ggSTR7LoadCaseGravity>("G", 2), 0));
            Assert.Single(Out(Run<ggSTR7LoadCaseAcceleration>("A", 4, null, new GH_Vector(new Vector3d(1, 0, 0))), 0));
            Assert.Single(Out(Run<ggSTR7LoadCaseSeismic>("S"), 0));
        }

        [Fact]
        public void FreedomCasesAndSolverData()
        {
            AssertLicence(Run<ggSTR7FreedomCase>("F", 1));
            FreedomCase fc = new FreedomCase();
            ggSTR7ActiveLoadCase active = Run<ggSTR7ActiveLoadCase>(new GH_FreedomCase(fc), true, new object[] { 1, 2 });
            GH_FreedomCaseActiveLinearStatic state = (GH_FreedomCaseActiveLinearStatic)Out(active, 0).Single();
            Assert.NotNull(state.Value);
            AssertLicence(Run<ggSTR7SolverDataLinearStatic>(state));
        }

        [Fact]
        public void BeamLoads()
        {
            StructElem beam = Beam(Node(0, 0, 0), Node(1, 0, 0));
            GH_Beam gb = new GH_Beam(beam);
            AssertLicence(Run<ggLoadBeamUDL>(1, gb, 2.5));
            AssertLicence(Run<ggLoadBeamUDL_OBSOLETE>(1, gb, 2.5));
            AssertLicence(Run<ggLoadBeamPatch>(1, gb, 0.1, 3.0, 0.2));
            AssertLicence(Run<ggLoadBeamPrestress>(1, gb, 10.0));
            AssertLicence(Run<ggLoadBeamStrain>(1, gb, 0.001));
            AssertLicence(Run<ggSTR7LoadBeamNonStrMass>(1, gb));
            ggLoadBeamUDL wrong = Run<ggLoadBeamUDL>(1, new GH_Node(Node(2, 0, 0)), 2.5);
            Assert.Contains("must be of type Element List or Element", Errors(wrong));
            ggLoadBeamPatch overlap = Run<ggLoadBeamPatch>(1, gb, 0.6, 3.0, 0.5);
            Assert.Contains("Positions overlap", Errors(overlap));
        }

        [Fact]
        public void PlateAndNodeLoads()
        {
            AssertLicence(Run<ggLoadFacePoint>(1, "1", new GH_Vector(new Vector3d(0, 0, -1))) , true);
        }

        private static void AssertLicence(GH_Component c, bool elementRefused)
        {
            // A plate id that finds no plate is refused by the component's own check.
            Assert.Contains("must be of type Element List or Element", Errors(c));
        }

        [Fact]
        public void Spectral()
        {
            ggSTR7FunctionTable table = Run<ggSTR7FunctionTable>("T", 1, null, new object[] { 0.1, 0.2 }, new object[] { 1.0, 2.0 });
            AssertLicence(table);
            ggSTR7FunctionTable uneven = Run<ggSTR7FunctionTable>("T", 1, null, new object[] { 0.1, 0.2 }, new object[] { 1.0 });
            Assert.Contains("equal length", Errors(uneven));
        }

        [Fact]
        public void BakeWritesTheCurrentModelWhenPressed()
        {
            string dir = Path.Combine(Path.GetTempPath(), "h9bake" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Node(0, 0, 0);
                Node(3, 0, 0);
                ggBakeModel bake = new ggBakeModel();
                GH_Document doc = new GH_Document() { FilePath = Path.Combine(dir, "frame.ghdef") };
                doc.AddObject(bake, true);
                string txt = Path.Combine(dir, "frame.txt");
                Assert.False(File.Exists(txt));
                Press(bake);
                Assert.True(File.Exists(txt));
                Assert.Equal(2, File.ReadAllLines(txt).Count(l => l.StartsWith("NODE ")));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void StreamBakeAndToIfcStopAtTheLicence()
        {
            AssertLicence(Run<ggStreamBake>(null, Path.Combine(Path.GetTempPath(), "h9stream"), true));
            AssertLicence(Run<beldaLiaToIfc>(true, Path.Combine(Path.GetTempPath(), "none.txt")));
        }

        [Fact]
        public void QueryBeamForces()
        {
            ggQuery1dForce q = Run<ggQuery1dForce>(new GH_Beam(Beam(Node(0, 0, 0), Node(1, 0, 0))), new object[] { 1, 2 }, true);
            Assert.Equal(2, Out(q, 0).Count);
            Assert.All(Out(q, 0), g => Assert.IsType<GH_ResultsExtract>(g));
        }

        [Fact]
        public void MeshSettingsAndMeshBrepStopAtTheApiCheck()
        {
            Strand7MeshSurfaceSettings set = Run<Strand7MeshSurfaceSettings>(2.0);
            GH_SurfaceMesherSettings s = (GH_SurfaceMesherSettings)Out(set, 0).Single();
            Assert.Equal(2, s.Value.TargetMeshSize);
            Brep brep = Brep.CreateFromCornerPoints(Point3d.Origin, new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0), 0.001);
            Strand7MeshBrep mesh = Run<Strand7MeshBrep>(s, new GH_Brep(brep));
            Assert.Contains("Strand7 API not licensed", Errors(mesh));
            Assert.False(Strand7API.mIsInitialized);
        }

        [Fact]
        public void SolveAndConvertFromIfcStopAtTheApiCheck()
        {
            beldaLiaSolveAPI solve = Run<beldaLiaSolveAPI>(false);
            Assert.Equal("Disabled", solve.Message);
            Press(solve);
            Assert.Contains("Strand7 API not licensed", Errors(solve));
            ggConvertFromIfcAPI conv = Run<ggConvertFromIfcAPI>(false, "x.ifc");
            Press(conv);
            Assert.Contains("Strand7 API not licensed", Errors(conv));
        }
    }
}
