/*
 * Runs the Grasshopper components of the plugin in a new Grasshopper document and checks what each
 * one outputs, what it puts into the current model and which error it shows. Run builds a
 * component, loads its inputs as persistent data and adds it to a document, and the tests read
 * outputs right after that. Out and Errors read the results back, and Press clicks the button
 * components use. The constructor sets the shared static model, as the allocation tests do, and
 * loads the plugin's assembly priority code. The later tests check the casting rules of the goo
 * and parameter types, and the API work behind the checks.
 */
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
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;
using zenleTor;

namespace ZenviNia.Tests
{
    /// <summary>
    /// The Grasshopper components run in the Grasshopper stand-in's document: each reads its
    /// inputs, builds its objects, sets its outputs and calls its ggGHUtil function. Where that
    /// function's licence check refuses, the component shows the licence message as an error and
    /// keeps what it set before the check; the work behind a check is tested directly.
    /// </summary>
    [Collection("CurrentModel")]
    public class GrasshopperComponentTests
    {
        /// <summary>
        /// A new model per test, because xUnit makes a new instance for every Fact.
        /// </summary>
        private readonly StructureAnalysisModel model;

        public GrasshopperComponentTests()
        {
            ggGHUtil.LicenseSuppression = true;
            model = new StructureAnalysisModel();
            ggGHUtil.CurrentModel = model;
            NameResolver.Data = model.Data;
            // PriorityLoad runs the plugin's assembly start-up code before any component is
            // created in the tests.
            new ggGrasshopperAssembly().PriorityLoad();
        }

        /// <summary>Runs the component in a new document, each value given becoming the persistent
        /// data of that input (null keeps the input as registered; an array gives several items).</summary>
        private static T Run<T>(params object[] inputs) where T : GH_Component, new()
        {
            // Inputs are set by position. Passing fewer values than the component has inputs
            // leaves the rest as registered.
            T c = new T();
            for (int i = 0; i < inputs.Length; i++)
                if (inputs[i] != null)
                    Set(c.Params.Input[i], inputs[i] as object[] ?? new[] { inputs[i] });
            // The tests read outputs and messages right after this call, so they depend on adding
            // the component to the document to run its solution.
            new GH_Document().AddObject(c, true);
            return c;
        }
        private static void Set(IGH_Param p, object[] values)
        {
            // IGH_Param has no SetPersistentData, so reflection finds the public overload that
            // takes an object array on the concrete parameter type. This fails if that type has no
            // such overload.
            p.GetType().GetMethod("SetPersistentData", new[] { typeof(object[]) }).Invoke(p, new object[] { values });
        }
        /// <summary>
        /// AllData(true) skips null items, so a component that outputs nothing gives an empty list.
        /// </summary>
        private static List<IGH_Goo> Out(GH_Component c, int index) { return c.Params.Output[index].VolatileData.AllData(true).ToList(); }
        private static string Errors(GH_Component c) { return string.Join("\n", c.RuntimeMessages(GH_RuntimeMessageLevel.Error)); }
        private static void AssertLicence(GH_Component c)
        {
            // The message includes the component's type and its errors, so a failure shows which
            // component stopped for another reason.
            Assert.True(Errors(c).Contains(ProductInfo.LicenseMessage), c.GetType().Name + ": " + Errors(c));
        }
        /// <summary>Clicks the component's button as the canvas does: mouse down and up at the centre
        /// of the button strip of its laid-out attributes.</summary>
        private static void Press(GH_Component c)
        {
            // The layout is expired and redone so ButtonBounds is computed before it is read. The
            // cast fails for a component without button attributes.
            c.Attributes.ExpireLayout();
            c.Attributes.PerformLayout();
            RectangleF b = ((ggGHButtonAttributes)c.Attributes).ButtonBounds;
            PointF pt = new PointF(b.X + b.Width / 2, b.Y + b.Height / 2);
            // A down and an up at the same point make a click. No canvas is passed, since the
            // attributes respond from the point alone.
            c.Attributes.RespondToMouseDown(null, new GH_CanvasMouseEvent(pt, MouseButtons.Left));
            c.Attributes.RespondToMouseUp(null, new GH_CanvasMouseEvent(pt, MouseButtons.Left));
        }

        private StrandNode Node(double x, double y, double z)
        {
            int id = 1;
            bool isNew;
            // The same 0.0005 merge tolerance as the allocation tests, so calling Node twice with
            // one point returns the same node.
            return model.Data.NodeSearch(new Point3d(x, y, z), ref id, 0.0005, out isNew);
        }
        private StructElem Beam()
        {
            // Both end nodes go through Node, so repeated Beam or Plate calls share nodes at
            // (0,0,0) and (1,0,0).
            StructElem e = new StructElem(model.Data.Beams.reserveID(1), 1, Node(0, 0, 0).ID, Node(1, 0, 0).ID);
            model.Data.AddCurve(e);
            return e;
        }
        private Strand7AreaElement Plate()
        {
            Strand7AreaElement p = new Strand7AreaElement(model.Data.Plates.reserveID(1), 1, new int[] { Node(0, 0, 0).ID, Node(1, 0, 0).ID, Node(1, 1, 0).ID });
            model.Data.AddArea(p);
            return p;
        }
        private static GH_LoadCase Case(int id) { return new GH_LoadCase(new StructLoadCase(id, "C" + id, StructLoadCase.INERTIATYPE.NONE)); }
        private static GH_StructMaterial Steel() { return new GH_StructMaterial(new StructMaterial(0, "Steel", 205e9, 0.3, 79e9, 7850, 1.2e-5, 0)); }

        // ---- one test a job, through the components ----

        [Fact]
        public void NodeWithRestraintAndSupport_ClearDataReleasesIt()
        {
            // The second input, 2000, becomes the support's Y value on the node, as the later
            // assert shows.
            ggSGNodeSupport support = Run<ggSGNodeSupport>(1000.0, 2000.0);
            // The restraint string "110000" restrains X and Y only. The support goo is wired
            // straight from the support component's output.
            ggCreateOrFindNode node = Run<ggCreateOrFindNode>(new GH_Point(new Point3d(1000, 0, 0)), "110000", Out(support, 0)[0]);
            StructNode n = ((GH_Node)Out(node, 0).Single()).Value;
            Assert.Same(n, model.Data.Nodes[n.ID]);
            Assert.True(n.m_restraint.X && n.m_restraint.Y && !n.m_restraint.Z);
            Assert.Equal(2000, n.m_support.Y);
            // ClearData removes the node this component allocated from the model.
            node.ClearData();
            Assert.Null(model.Data.Nodes[n.ID]);
            // The hidden earlier version keeps the Low Node ID given with a restraint.
            ggCreateOrFindNode_OBSOLETE old = Run<ggCreateOrFindNode_OBSOLETE>(new GH_Point(new Point3d(1000, 0, 0)), "110000", 50);
            // The obsolete component is given 50 as its low node id, so the node it makes has an
            // id of at least 50.
            Assert.True(((GH_Node)Out(old, 0).Single()).Value.ID >= 50);
        }

        [Fact]
        public void BeamFromReleaseSupportAndAttributes_StopsAtTheLicence()
        {
            // The fifth and sixth inputs set moment releases that show up as zz and xx, with yy
            // left fixed.
            ggBeamRelease release = Run<ggBeamRelease>(null, null, null, null, true, true);
            ggBeamSupport support = Run<ggBeamSupport>(1, 500.0, true);
            ggSTR7BeamAtts atts = Run<ggSTR7BeamAtts>(Out(release, 0)[0], null, null, null, Out(support, 0)[0]);
            StructElem.StructCurveElemAtts a = ((GH_BeamAtts)Out(atts, 0).Single()).Value;
            Assert.True(a.ReleaseA.zz && a.ReleaseA.xx && !a.ReleaseA.yy);
            Assert.Equal(Strand7BeamSupport.SupportAxisDirection.Pos1, a.mSupport.Direction);
            // The support written with the arguments 7.3 and 1 ends in its direction, the 500
            // value, a zero and COMP.
            Assert.EndsWith("Pos1 500 0 COMP", a.mSupport.ToString(7.3, 1));
            ggSTR7CreateBeam beam = Run<ggSTR7CreateBeam>(1, new GH_Point(Point3d.Origin), new GH_Point(new Point3d(5, 0, 0)), null, null, null, null, Out(atts, 0)[0]);
            AssertLicence(beam);
            Assert.Empty(Out(beam, 0));
            // Because the component stops at the check, no beam is added and no output is set.
            Assert.Equal(0, model.Data.Beams.Count);
        }

        [Fact]
        public void DecomposeFrameProperty()
        {
            StructMaterial steel = Steel().Value;
            steel.ID = 1;
            model.Data.Materials.Add(steel);
            STRAND7Sect sect = new STRAND7Sect(4, "Sect", steel, new StructPropSec.Parameters());
            sect.StructProperty = StructBaseProperties.Parse("RHS 0.2 0.1 0.005 0.008");
            sect.StructProperty.Asy = 0.0012;
            // Outputs are read by position: 0 is the name, 1 the id, 2 the profile text and 3 the
            // material.
            ggDecomposeFrameProp d = Run<ggDecomposeFrameProp>(new GH_StructPropSec(sect));
            Assert.Equal("Sect", Out(d, 0).Single().ToString());
            Assert.Equal("4", Out(d, 1).Single().ToString());
            Assert.Same(steel, ((GH_StructMaterial)Out(d, 3).Single()).Value);
            // The explicit section reads the wired profile through its text: shape and constants come back.
            StructBaseProperties back = StructBaseProperties.Parse(Out(d, 2).Single().ToString());
            Assert.IsType<StructRHSProperties>(back);
            Assert.Equal(0.2, back.getDepth());
            // Area, Iyy, torsion constant and the shear area Asy set by hand must all come back
            // through the text.
            Assert.Equal(new[] { sect.StructProperty.A, sect.StructProperty.Iyy, sect.StructProperty.It, 0.0012 }, new[] { back.A, back.Iyy, back.It, back.Asy });
            // Constants without a shape come back too.
            Assert.Equal(0.01, StructBaseProperties.Parse(new StructBaseProperties() { A = 0.01 }.ToString()).A);
        }

        [Fact]
        public void FiniteElementsFromPointsAndMesh_StopAtTheLicence()
        {
            // The second input clears mCorrection and the third sets the low node id to 5.
            ggFEGenOptions opts = Run<ggFEGenOptions>(-1.0, false, 5, 7);
            FiniteElementOptions o = ((GH_FiniteElemOptions)Out(opts, 0).Single()).Value;
            Assert.False(o.mCorrection);
            Assert.Equal(5, o.mLowNode);
            ggFaceSupport fs = Run<ggFaceSupport>(10.0, 2.0, true);
            Assert.True(((GH_FaceSupport)Out(fs, 0).Single()).Value.CompressionOnly);
            // The record is written with 7.3 and 3 as arguments; its values include 10 and 2 and
            // the compression-only flag 1.
            Assert.Equal("FSUPPORT\t1\t3\tPOSZ\t10\t2\t0\t0\t1\t0", ((GH_FaceSupport)Out(fs, 0).Single()).Value.ToString(7.3, 3));
            AssertLicence(Run<ggSTR7CreateFE>(1, new GH_Point(Point3d.Origin), new GH_Point(new Point3d(1, 0, 0)), new GH_Point(new Point3d(1, 1, 0))));
            Mesh mesh = new Mesh();
            mesh.Vertices.Add(Point3d.Origin); mesh.Vertices.Add(new Point3d(1, 0, 0)); mesh.Vertices.Add(new Point3d(1, 1, 0));
            mesh.Faces.AddFace(new MeshFace(0, 1, 2));
            GH_Struct2dProp plate = new GH_Struct2dProp(new STRAND7Prop2d(1, "Plate", "Steel", 0.01, 0.01, Color.White));
            ggSTR7FEConvMesh conv = Run<ggSTR7FEConvMesh>(plate, null, new GH_Mesh(mesh), null, null, Out(fs, 0)[0], Out(opts, 0)[0]);
            AssertLicence(conv);
            // The component's own check: a property without value stops it before the mesh is read.
            ggSTR7FEConvMesh empty = Run<ggSTR7FEConvMesh>(new GH_Struct2dProp(), null, new GH_Mesh(mesh));
            Assert.Contains("At least one valid property", Errors(empty));
        }

        [Fact]
        public void SectionProperties()
        {
            AssertLicence(Run<ggCreateEIMaterial>("Steel"));
            AssertLicence(Run<ggCreateSectionProperty>("CHS 100 5", "P", Steel(), true));
            AssertLicence(Run<ggCreateTrussProperty>("CHS 100 5", "T", Steel()));
            AssertLicence(Run<ggCreateCutOffProperty>("CHS 100 5", "C", Steel()));
            AssertLicence(Run<ggCreateSectionPropertyExplicit>("E", null, Steel(), null, 0.01));
            // Cable, spring damper, connection and point contact properties allocate without a check.
            ggCreateCableProperty cable = Run<ggCreateCableProperty>("Cable", 20.0, Steel());
            STRAND7Sect c = (STRAND7Sect)((GH_StructPropSec)Out(cable, 0).Single()).Value;
            Assert.Equal(STRAND7Sect.PropType.CableProp, c.mPropType);
            Assert.Single(Out(Run<ggCreateSpringDamperProperty>("Spring", 1.0, 2.0, 3.0), 0));
            Assert.Single(Out(Run<ggSTR7CreateConnectionProperty>("Conn", Steel()), 0));
            // A material given by name is the connection property's material.
            Assert.Equal("Steel", ((GH_StructPropSec)Out(Run<ggSTR7CreateConnectionProperty>("Conn", "Steel"), 0).Single()).Value.Material);
            Assert.Equal("Steel", ((GH_StructPropSec)Out(Run<ggCreateCableProperty>("Cable", 20.0, "Steel"), 0).Single()).Value.Material);
            Assert.Equal("Steel", ((GH_StructPropSec)Out(Run<ggCreateSpringDamperProperty>("Spring", 1.0, 2.0, 3.0, null, null, null, "Steel"), 0).Single()).Value.Material);
            Assert.IsType<STRAND7PointContactProp>(((GH_StructPropSec)Out(Run<ggSTR7CreatePointContactProperty>("Contact"), 0).Single()).Value);
            // Each left at the default Low Prop ID takes the next free id, so the first is still there.
            Assert.Same(c, model.Data.Sections[c.ID]);
            // Seven sections exist: three cables, three connection or spring entries (material
            // given as goo or by name) and one contact. The five refused components added none.
            Assert.Equal(7, model.Data.Sections.Count(x => x != null));
            // The component's own check: text that names no material is refused before anything is made.
            Assert.Contains("Invalid Material", Errors(Run<ggCreateCableProperty>("Cable", 20.0, "")));
            // Clearing the cable either empties its slot or leaves a dummy, depending on whether
            // its id is the highest one in use.
            cable.ClearData();
            Assert.True(model.Data.Sections[c.ID] == null || model.Data.Sections[c.ID].m_dummy);
        }

        [Fact]
        public void PlateProperties_StopAtTheLicence()
        {
            AssertLicence(Run<ggCreateProp2d>("Plate", 10.0, null, "Steel"));
            AssertLicence(Run<ggCreateProp2dSS>("Plate", 10.0, Steel()));
            AssertLicence(Run<ggCreatePropPatch>("Patch"));
        }

        [Fact]
        public void Links()
        {
            StrandNode a = Node(0, 0, 0), b = Node(1, 0, 0);
            AssertLicence(Run<ggSTR7CreateLink>(new GH_Node(a), new GH_Node(b)));
            AssertLicence(Run<ggSTR7CreateLinkMasterSlave>(new GH_Node(a), 2));
            AssertLicence(Run<ggSTR7CreateLinkMasterSlaveMultiPoint>(new GH_Node(a), new object[] { new GH_Node(b), 3 }));
            // A string wired as a node cannot be cast, so the component reports that node A is not
            // recognised.
            Assert.Contains("Unrecognized Node A", Errors(Run<ggSTR7CreateLink>("not a node", new GH_Node(b))));
            // The node at (0.5, 0.1) lies 0.1 from the beam, within the 1000.0 distance given, so
            // links are made without errors.
            ggSTR7CreateAttachmentLinks att = Run<ggSTR7CreateAttachmentLinks>(new GH_Node(Node(0.5, 0.1, 0)), new GH_Beam(Beam()), 1000.0);
            Assert.Empty(Errors(att));
            // Every link in the model came from this one component, so the output count must equal
            // the constraint count.
            Assert.Equal(model.Data.Constraints.Count, Out(att, 0).Count);
        }

        [Fact]
        public void GroupsListsAndStages_StopAtTheLicence()
        {
            AssertLicence(Run<ggSTR7CreateGroup>("G"));
            // The refused group component leaves group slot 1 empty.
            Assert.Null(model.Data.Groups[1]);
            AssertLicence(Run<ggCreateList>(new GH_Node(Node(0, 0, 0)), "L"));
            AssertLicence(Run<ggSTR7CreateStage>("S", 1, new GH_List(new StructList(1, "L", StructListType.ELEMENT, "1"))));
        }

        [Fact]
        public void LoadCases_AreOutputBeforeTheLicenceCheck()
        {
            ggSTR7LoadCase lc = Run<ggSTR7LoadCase>("Dead", 3);
            AssertLicence(lc);
            // The case is output before the check, so id 3 is there even though the component
            // shows the licence error.
            Assert.Equal(3, ((GH_LoadCase)Out(lc, 0).Single()).ID);
            Assert.Equal(StructLoadCase.INERTIATYPE.GRAVITY, ((GH_LoadCase)Out(Run<ggSTR7LoadCaseGravity>("G", 2), 0).Single()).Value.inertiaType);
            Assert.NotNull(((GH_LoadCase)Out(Run<ggSTR7LoadCaseAcceleration>("A", 4, null, new GH_Vector(new Vector3d(1, 0, 0))), 0).Single()).Value.mAcceleration);
            Assert.IsType<STRAND7LoadCaseSeismic>(((GH_LoadCase)Out(Run<ggSTR7LoadCaseSeismic>("S"), 0).Single()).Value);
        }

        [Fact]
        public void FreedomCaseActiveCasesAndSolverData()
        {
            AssertLicence(Run<ggSTR7FreedomCase>("F", 1));
            // The second input, true, and the two case goos give one linear static freedom state.
            // It is made without a check and then wired into the solver data component.
            ggSTR7ActiveLoadCase active = Run<ggSTR7ActiveLoadCase>(new GH_FreedomCase(new FreedomCase(1, "F")), true, new object[] { Case(1), Case(2) });
            GH_FreedomCaseActiveLinearStatic state = (GH_FreedomCaseActiveLinearStatic)Out(active, 0).Single();
            Assert.NotNull(state.Value);
            AssertLicence(Run<ggSTR7SolverDataLinearStatic>(state));
        }

        [Fact]
        public void BeamLoads()
        {
            GH_Beam beam = new GH_Beam(Beam());
            AssertLicence(Run<ggLoadBeamUDL>(Case(1), beam, 2.5));
            AssertLicence(Run<ggLoadBeamUDL_OBSOLETE>(Case(1), beam, 2.5));
            AssertLicence(Run<ggLoadBeamPatch>(Case(1), beam, 0.1, 3.0, 0.2));
            AssertLicence(Run<ggLoadBeamPrestress>(Case(1), beam, 10.0));
            AssertLicence(Run<ggLoadBeamStrain>(Case(1), beam, 0.001));
            AssertLicence(Run<ggSTR7LoadBeamNonStrMass>(Case(1), beam));
            // A node is not an element or element list, so the UDL component refuses the target.
            Assert.Contains("must be of type Element List or Element", Errors(Run<ggLoadBeamUDL>(Case(1), new GH_Node(Node(2, 0, 0)), 2.5)));
            // A patch starting at 0.6 and ending at 0.5 has its positions overlapping, which the
            // component refuses before its check.
            Assert.Contains("Positions overlap", Errors(Run<ggLoadBeamPatch>(Case(1), beam, 0.6, 3.0, 0.5)));
        }

        [Fact]
        public void PlateAndNodeLoads()
        {
            GH_FiniteElem plate = new GH_FiniteElem(Plate());
            AssertLicence(Run<ggLoadFacePoint>(Case(1), plate, new GH_Vector(new Vector3d(0, 0, -1))));
            ggSTR7LoadAreaFace face = Run<ggSTR7LoadAreaFace>(Case(1), plate, new GH_Vector(new Vector3d(0, 0, -1)));
            StructLoad load = ((GH_StructLoad)Out(face, 0).Single()).Value;
            // The face load is output and stored under its own id, and ClearData then takes it
            // back out of the model.
            Assert.Same(load, model.Data.Loads[load.ID]);
            face.ClearData();
            Assert.Null(model.Data.Loads[load.ID]);
            Assert.Single(Out(Run<ggSTR7LoadAreaPressure>(Case(1), plate, 5.0), 0));
            AssertLicence(Run<ggSTR7LoadPlateNonStrMass>(Case(1), plate, 5.0));
            AssertLicence(Run<ggSTR7LoadNodeNonStrMass>(Case(1), new GH_Node(Node(0, 0, 0)), 5.0));
            ggSTR7LoadPatchType patch = Run<ggSTR7LoadPatchType>(plate);
            // The patch type load from the plate is the same object stored in Loads under its id.
            Assert.Same(model.Data.Loads[((GH_StructLoad)Out(patch, 0).Single()).Value.ID], ((GH_StructLoad)Out(patch, 0).Single()).Value);
            Assert.Contains("must contain elements or group", Errors(Run<ggSTR7LoadAreaFace>(Case(1), new GH_Node(Node(0, 0, 0)), new GH_Vector(new Vector3d(0, 0, -1)))));
        }

        [Fact]
        public void SpectralLoadsAndTables()
        {
            // The names are optional: without them each component still reaches its licence check.
            AssertLicence(Run<ggSTR7FunctionTable>(null, 1, null, new object[] { 0.1, 0.2 }, new object[] { 1.0, 2.0 }));
            // Two x values with one y value are refused by the component's own length check.
            Assert.Contains("equal length", Errors(Run<ggSTR7FunctionTable>("T", 1, null, new object[] { 0.1, 0.2 }, new object[] { 1.0 })));
            GH_FunctionTable table = new GH_FunctionTable(new STRAND7Table(1, "T", STRAND7Table.STRAND7TABLETYPE.PeriodTbl, new List<Tuple<double, double>>() { Tuple.Create(0.1, 1.0) }));
            AssertLicence(Run<ggSTR7SpectralDirVector>(null, new GH_Vector(new Vector3d(1, 0, 0)), table));
            AssertLicence(Run<ggSTR7SpectralLoadFactor>(null, Case(1), table));
            // Behind the check: the record counts its case/table pairs before listing them.
            Assert.Equal("LFSCF,0,2,1,1,2,1", new STRAND7SpectralLoadFactor("F", new List<int> { 1, 2 }, new List<STRAND7Table> { table.Value, table.Value }).ToString());
        }

        [Fact]
        public void BakeWritesTheCurrentModelOnceEachTimeButtonOrMenuIsPressed()
        {
            // A unique temporary folder, so the test never finds an old frame.txt. The finally
            // block removes it with its contents.
            string dir = Path.Combine(Path.GetTempPath(), "h9bake" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Node(0, 0, 0);
                Node(3, 0, 0);
                ggBakeModel bake = new ggBakeModel();
                // The document's file path gives the bake its target: frame.ghdef is baked next to
                // itself as frame.txt.
                new GH_Document() { FilePath = Path.Combine(dir, "frame.ghdef") }.AddObject(bake, true);
                string txt = Path.Combine(dir, "frame.txt");
                Assert.False(File.Exists(txt));
                Press(bake);
                // The two nodes made before the press give exactly two NODE lines.
                Assert.Equal(2, File.ReadAllLines(txt).Count(l => l.StartsWith("NODE ")));
                File.Delete(txt);
                // A new solution alone writes nothing; only the button or the menu item bakes.
                bake.ExpireSolution(true);
                Assert.False(File.Exists(txt));
                ToolStripDropDown menu = new ToolStripDropDown();
                bake.AppendAdditionalMenuItems(menu);
                // The component's context menu must hold exactly one item called Bake, and
                // clicking it writes the file again.
                menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Bake").PerformClick();
                Assert.True(File.Exists(txt));
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void StreamBakeAndStrand7TextToIfc_StopAtTheLicence()
        {
            AssertLicence(Run<ggStreamBake>(null, Path.Combine(Path.GetTempPath(), "h9stream"), true));
            AssertLicence(Run<beldaLiaToIfc>(true, Path.Combine(Path.GetTempPath(), "none.txt")));
        }

        [Fact]
        public void QueryBeamForces_OneQueryACase()
        {
            ggQuery1dForce q = Run<ggQuery1dForce>(new GH_Beam(Beam()), new object[] { Case(1), Case(2) }, true);
            // Two wired cases give two result extracts, one per case, each for beam forces.
            Assert.Equal(2, Out(q, 0).Count);
            Assert.All(Out(q, 0), g => Assert.IsType<ZenviNia.Structure.Results.ResultsExtract1dForce>(((GH_ResultsExtract)g).Value));
        }

        [Fact]
        public void MeshSettingsAndMeshBrep_StopAtTheApiCheck()
        {
            // Number inputs left empty keep their defaults.
            GH_SurfaceMesherSettings s = (GH_SurfaceMesherSettings)Out(Run<Strand7MeshSurfaceSettings>(2.0, null, 4.0), 0).Single();
            // The empty second input keeps its default of 10. The fourth value, 0.1, also stays at
            // its default; the values are scaled by 1, so they read as given.
            Assert.Equal(new double[] { 2, 10, 4, 0.1 }, s.Value.settings(1));
            Brep brep = Brep.CreateFromCornerPoints(Point3d.Origin, new Point3d(1, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 1, 0), 0.001);
            Strand7MeshBrep mesh = Run<Strand7MeshBrep>(s, new GH_Brep(brep));
            // Meshing needs the Strand7 API, and its check fails here, so no mesh is output.
            Assert.Contains("Strand7 API not licensed", Errors(mesh));
            Assert.Empty(Out(mesh, 0));
        }

        [Fact]
        public void SolveAndConvertFromIfc_StopAtTheApiCheckWhenPressed()
        {
            beldaLiaSolveAPI solve = Run<beldaLiaSolveAPI>(false);
            // With the first input false, the component shows Disabled. Pressing still reaches the
            // API check and shows its error.
            Assert.Equal("Disabled", solve.Message);
            Press(solve);
            Assert.Contains("Strand7 API not licensed", Errors(solve));
            ggConvertFromIfcAPI convert = Run<ggConvertFromIfcAPI>(false, "none.ifc");
            Assert.Equal("Disabled", convert.Message);
            Press(convert);
            Assert.Contains("Strand7 API not licensed", Errors(convert));
        }

        // ---- the rules the bases and wrappers rest on ----

        [Fact]
        public void ApiInitIsTriedAgainAfterARefusal()
        {
            string error = "";
            // A refused start leaves mIsInitialized false. A second call tries again and reports
            // "not licensed" instead of returning a remembered failure without a message.
            Assert.False(Strand7API.Strand7Init(ref error));
            Assert.False(Strand7API.mIsInitialized);
            error = "";
            Assert.False(Strand7API.Strand7Init(ref error));
            Assert.Contains("not licensed", error);
        }

        [Fact]
        public void GooCastsFromAndToWhatTheirInputsAreWiredWith()
        {
            STRAND7Sect sect = new STRAND7Sect(7, "S", null, new StructPropSec.Parameters());
            Param_Integer prop = new Param_Integer();
            // The integer parameter accepts a section goo as its id, 7.
            prop.SetPersistentData(new GH_StructPropSec(sect));
            Assert.Equal(7, prop.PersistentData.get_FirstItem(true).Value);

            GH_NodeRestraint r = new GH_NodeRestraint();
            Assert.True(r.CastFrom(new GH_String("101011")));
            Assert.True(r.Value.X && !r.Value.Y && r.Value.Z && !r.Value.XX && r.Value.YY && r.Value.ZZ);
            // A restraint string needs six digits, one per freedom; five digits are refused.
            Assert.False(new GH_NodeRestraint().CastFrom(new GH_String("10101")));
            GH_ElemRelease e = new GH_ElemRelease();
            Assert.True(e.CastFrom("000011"));
            // In "000011" the last two digits release zz and xx, and the release writes the same
            // six digits back at the end of its text.
            Assert.True(e.Value.zz && e.Value.xx && !e.Value.yy);
            Assert.EndsWith("000011", e.ToString());

            GH_LoadCase lc = new GH_LoadCase();
            Assert.True(lc.CastFrom(new GH_String("3")));
            Assert.Equal(3, lc.ID);
            StrandNode n = Node(1, 2, 3);
            GH_Node gn = new GH_Node();
            // An integer cast to a node looks it up in the current model and gives back the same
            // object. An id with no node is refused.
            Assert.True(gn.CastFrom(new GH_Integer(n.ID)));
            Assert.Same(n, gn.Value);
            Assert.False(new GH_Node().CastFrom(new GH_Integer(n.ID + 100)));
            int id;
            // The node goo converts back to its id as an integer.
            Assert.True(GH_Convert.ToInt32(gn, out id, GH_Conversion.Both));
            Assert.Equal(n.ID, id);
        }

        [Fact]
        public void EnumGooAndParametersUsePositionsInTheEnumNames()
        {
            // Each name is listed with its position, which is what integer inputs of enum
            // parameters stand for.
            Assert.Equal(" (0 = A, 1 = B)", ggGHBasic.summarizeEnum(new[] { "A", "B" }));
            string[] names = Enum.GetNames(typeof(DIRECTION));
            GH_Direction d = new GH_Direction();
            Assert.True(d.CastFrom(new GH_Integer(0)));
            Assert.Equal(names[0], d.Value.ToString());
            Assert.True(d.CastFrom(new GH_String(names[names.Length - 1])));
            int position;
            Assert.True(d.CastTo(out position));
            Assert.Equal(names.Length - 1, position);
            // Positions run from 0 to Length - 1, so Length itself is refused.
            Assert.False(d.CastFrom(new GH_Integer(names.Length)));
            // A direction goo set as persistent data of the direction parameter becomes its position.
            ParameterDirection p = new ParameterDirection();
            p.SetPersistentData(new GH_Direction(DIRECTION.Z));
            // The parameter holds the position of Z among the enum names, not the enum value
            // itself.
            Assert.Equal(Array.IndexOf(names, "Z"), p.PersistentData.get_FirstItem(true).Value);
        }

        [Fact]
        public void BehindTheChecks_MeshBrepSolveAndBakeFromIfc()
        {
            // Meshing behind the API check (the state a successful St7Init leaves): the Strand7
            // calls run, and the mesh is read back by ggGHUtil.FileToMesh, whose licence check
            // refuses, so no mesh comes back.
            Strand7API.mIsInitialized = true;
            try
            {
                Brep brep = Brep.CreateFromCornerPoints(Point3d.Origin, new Point3d(1000, 0, 0), new Point3d(1000, 1000, 0), new Point3d(0, 1000, 0), 0.001);
                Assert.Null(zenleTor.BrepMesher.Strand7MeshBrep(new List<Brep>() { brep }, new zenleTor.BrepMesher.SurfaceMeshSettings()));
            }
            finally { Strand7API.mIsInitialized = false; }
            // The settings go to St7SurfaceMesh with size and edge length scaled.
            zenleTor.BrepMesher.SurfaceMeshSettings settings = new zenleTor.BrepMesher.SurfaceMeshSettings() { ApplyMeshTransitioning = false };
            // Compared with settings(1) above, the first default (1) and last default (0.1) are
            // multiplied by the factor 1000, while 10 and 3 stay the same.
            Assert.Equal(new double[] { 1000, 10, 3, 100 }, settings.settings(1000));
            Assert.Equal(new int[] { 1, 1, 4, -1, 1, 3, 0, 1, 1 }, settings.configArray());

            string path = Path.Combine(Path.GetTempPath(), "h9solve" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                Node(0, 0, 0);
                string warning = "";
                List<List<object>> results = new List<List<object>>();
                // The solve's model file is expected to use the next file id, so it is worked out
                // before SolveAPI runs.
                int fileId = StructureAnalysisModel.getFileId() + 1;
                Assert.True(ggGHUtil.SolveAPI(new StructureAnalysisModel.BakeOptions() { DocumentPath = path }, new List<ZenviNia.Structure.Results.ResultsExtract>(), results, ref warning));
                Assert.Contains("NODE ", File.ReadAllText(path));
                Assert.False(string.IsNullOrEmpty(warning));
                // The St7 API returns a non-zero code on failure, so closing this id fails because
                // the analysis has already closed it.
                Assert.NotEqual(0, St7API.St7.St7CloseFile(fileId)); // the analysis closed its model file
                // A bake that cannot be written stops the solve.
                Assert.False(ggGHUtil.SolveAPI(new StructureAnalysisModel.BakeOptions() { DocumentPath = Path.Combine(path, "m.txt") }, new List<ZenviNia.Structure.Results.ResultsExtract>(), results, ref warning));
            }
            finally { File.Delete(path); }

            string log = "";
            // Conversion from IFC stops at the licence check and writes the licence message to the
            // log.
            Assert.False(ggGHUtil.BakeFromIFC(null, true, path, new ZenviNia.Ifc.IfcStructuralAnalysisModel.ConvertFromIfcOptions(1), ref log));
            Assert.Contains(ProductInfo.LicenseMessage, log);

            // Its save through the API puts an entity set's nodes in as nodes and its beams as beams.
            string st7 = path + ".st7";
            try
            {
                Beam();
                // Beam() reuses node 1 at the origin and makes node 2 at (1,0,0) and beam 1, so
                // the set names nodes and beams that exist.
                model.Data.EntitySets.Add(new EntitySet(1, "S") { NodeIds = { 2 }, BeamIds = { 1 } });
                new St7Exporter().WriteModelToSt7(st7, model);
                // The saved file must hold the entity set record, with node 2 and beam 1 listed in
                // it.
                Assert.Contains("ENTITYSET 1 \"S\" 0 2 1 1", File.ReadAllText(st7));
            }
            finally { File.Delete(st7); }
        }
    }
}
