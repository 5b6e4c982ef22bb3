/*
 * Exercises the model-building side of ggGHUtil and the structure classes on a fresh
 * StructureAnalysisModel per test. Nodes, beams, plates, sections, properties, links, lists, loads
 * and load cases are created, checked for the ids they take and the records they write, then
 * released. The Node and Beam helpers register what they make in model.Data, so later lookups such
 * as Nodes[id] or Sections[id] see it. The constructor also puts the model into
 * ggGHUtil.CurrentModel and NameResolver.Data, which are static and shared, so the CurrentModel
 * collection keeps these tests from running alongside other tests that use the same state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using Xunit;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;
using ZenviNia.SolviFen;

namespace ZenviNia.Tests
{
    /// <summary>
    /// The allocate/release jobs of ggGHUtil on the current model. Functions that check the
    /// licence refuse (the check stays in force), so for those the model code after the check is
    /// exercised directly.
    /// </summary>
    [Collection("CurrentModel")]
    public class AllocationTests
    {
        /// <summary>
        /// A new model for every test, because xUnit builds a new instance of the class for each
        /// Fact; ids therefore start from 1 in each test.
        /// </summary>
        private readonly StructureAnalysisModel model;

        public AllocationTests()
        {
            // The static settings are written before any test code runs, so every ggGHUtil call
            // and name lookup in the test acts on this test's model and not on one left behind by
            // another test.
            ggGHUtil.LicenseSuppression = true;
            model = new StructureAnalysisModel();
            ggGHUtil.CurrentModel = model;
            NameResolver.Data = model.Data;
        }

        /// <summary>
        /// Finds a node within 0.0005 of the point or makes one. The search is passed id 1, and the
        /// merge test shows a new node taking the next free id. For example, 0.0004 from an
        /// existing node returns that node, while 0.0006 makes a second node with id 2.
        /// </summary>
        private StrandNode Node(double x, double y, double z)
        {
            int id = 1;
            bool isNew;
            return model.Data.NodeSearch(new Point3d(x, y, z), ref id, 0.0005, out isNew);
        }
        /// <summary>
        /// Reserves the lowest free beam id and adds the element through AddCurve, so its node
        /// connections and its slot in Beams are set up the same way as for model-built beams.
        /// </summary>
        private StructElem Beam(StrandNode a, StrandNode b, int prop)
        {
            StructElem e = new StructElem(model.Data.Beams.reserveID(1), prop, a.ID, b.ID);
            model.Data.AddCurve(e);
            return e;
        }

        [Fact]
        public void NodesMergeWithinTolerance()
        {
            // The distances sit either side of the 0.0005 tolerance passed by Node: 0.0004 merges
            // and 0.0006 does not.
            StrandNode a = Node(0, 0, 0);
            StrandNode b = Node(0.0004, 0, 0);
            StrandNode c = Node(0.0006, 0, 0);
            Assert.Same(a, b);
            Assert.NotSame(a, c);
            Assert.Equal(2, c.ID);
        }

        [Fact]
        public void IdsAreReservedFromTheLowestFree()
        {
            StrandNode a = Node(0, 0, 0), b = Node(1, 0, 0), c = Node(2, 0, 0);
            // With nodes 1 to 3 taken, a request from 1 gives 4, and a request from 7 gives 7
            // itself, since 7 is free. The gaps 4 to 6 stay unused.
            Assert.Equal(4, model.Data.Nodes.reserveID(1));
            Assert.Equal(7, model.Data.Nodes.reserveID(7));
            // Releasing node 2 empties its slot, and the next request from 1 takes that hole
            // before any id above 3.
            ggGHUtil.releaseNode(b.ID);
            Assert.Null(model.Data.Nodes[2]);
            Assert.Equal(2, model.Data.Nodes.reserveID(1));
            // A user property id is the lowest free one at or above the id given.
            model.Data.Sections.Add(new STRAND7PointContactProp(1, "P"));
            // Section id 1 is taken by the contact property, so a request from 1 moves up to 2. A
            // request from 9 is free and comes back unchanged.
            Assert.Equal(2, model.Data.Sections.reserveProID(1));
            Assert.Equal(9, model.Data.Sections.reserveProID(9));
        }

        [Fact]
        public void BeamTakesAttributesReleasesAndOrientation()
        {
            StrandNode a = Node(0, 0, 0), b = Node(4, 0, 0);
            StructElem e = Beam(a, b, 1);
            // Release 2 (local z) at end A, release 11 (torsion x) at end B.
            var atts = new StructElem.StructCurveElemAtts(1, "B1", Color.Blue, false, 1,
                new StructElementRelease(false, true, false, false, false, false),
                new StructElementRelease(false, false, false, true, false, false),
                new Vector3d(0.1, 0, 0), Vector3d.Zero, 0.001);
            e.setAtts(atts);
            Assert.Equal("B1", e.Name);
            Assert.True(e.Releases[0].z);
            Assert.False(e.Releases[0].x || e.Releases[0].y);
            Assert.True(e.Releases[1].yy);
            // The end A axis vector is stored as given in the attributes; the later ToString check
            // shows it is written in local axes.
            Assert.Equal(0.1, e.AxisVectors[0].X, 9);
            // Orientation towards a point on +Y turns the section's z axis onto +Y.
            double angle = e.RotateToPoint(new Point3d(0, 1, 0), 0);
            // A point on +Y seen from a beam along +X needs a -90 degree turn of the section. The
            // plane then keeps X along the member and has Z on +Y.
            Assert.Equal(-90, angle, 6);
            Plane p = e.OrientationPlane();
            Assert.Equal(1, p.XAxis.X, 6);
            Assert.Equal(1, p.ZAxis.Y, 6);
            // An end A offset is written in the member's local axes (0.2 across it).
            e.AxisVectors[0] = new Vector3d(0.1, 0.2, 0);
            // The offset's Y component 0.2 has to show up in the record, which proves the vector
            // is written and not dropped.
            Assert.Contains("0.2", e.ToString(7.3));
            // ... with a point in any culture, and the analysis section's factors each on their own.
            ModelRoundTripTests.InCommaDecimalCulture(() => Assert.Contains("0.2", e.ToString(7.3)));
            e.AnalysisSection = new StructPropSec.Section_Analysis { TorsionFactor = 0.25, MassFactor = 0.75 };
            // The regex needs 0.25 and 0.75 as separate numbers with non-digits between them, so
            // the two factors are written as distinct fields in this order.
            Assert.Matches(@"0\.25\D+0\.75", e.ToString(7.3));
            // An axis set in CAD units reads back the same; an orientation node joined by an angle becomes one angle.
            e.Curve = new LineCurve(new Point3d(0, 0, 0), new Point3d(1000, 0, 0));
            Assert.Equal(1000, e.Curve.PointAtEnd.X, 6);
            StructElem f = Beam(a, b, 1);
            // The orientation node is set first. Setting the rotation angle afterwards clears it
            // to 0 and keeps 30 degrees as the only orientation.
            f.OrientNode = Node(0, 0, 5).ID;
            f.RotationAngle = 30;
            Assert.Equal(0, f.OrientNode);
            Assert.Equal(30, f.RotationAngle, 6);
        }

        [Fact]
        public void ReleaseElementFreesItsNodes()
        {
            StrandNode a = Node(0, 0, 0), b = Node(4, 0, 0);
            StructElem e = Beam(a, b, 1);
            // Releasing the beam also frees both end nodes, since nothing else is connected to
            // them; all three slots end up null.
            ggGHUtil.releaseElement(e.ID);
            Assert.Null(model.Data.Beams[e.ID]);
            Assert.Null(model.Data.Nodes[a.ID]);
            Assert.Null(model.Data.Nodes[b.ID]);
        }

        [Fact]
        public void PlateFromPointsDrawsItsFace()
        {
            StrandNode a = Node(0, 0, 0), b = Node(2, 0, 0), c = Node(2, 1, 0), d = Node(0, 1, 0);
            // Plate ids come from Plates.reserveID the same way beam ids do. AddArea registers the
            // plate with its nodes, as the m_connectedPlates check below shows.
            Strand7AreaElement quad = new Strand7AreaElement(model.Data.Plates.reserveID(1), 1, new int[] { a.ID, b.ID, c.ID, d.ID });
            model.Data.AddArea(quad);
            Strand7AreaElement tri = new Strand7AreaElement(model.Data.Plates.reserveID(1), 1, new int[] { a.ID, b.ID, c.ID });
            model.Data.AddArea(tri);
            // The face has one vertex per node given: four for the quad and three for the
            // triangle. The quad's shapeName is the text "4".
            Assert.Equal(4, quad.Face.Vertices.Count);
            Assert.Equal(3, tri.Face.Vertices.Count);
            Assert.Equal("4", quad.shapeName);
            Assert.Contains(quad.ID, a.m_connectedPlates);
            // The plate's axes follow its first edge, turned by the given angle about its normal.
            quad.InternalRotationAngle = 90;
            Plane p = quad.OrientationPlane();
            Assert.Equal(1, p.XAxis.Y, 6);
            Assert.Equal(1, p.ZAxis.Z, 6);
        }

        [Fact]
        public void MeshedBrepGivesPlatesOfTheEdgeLength()
        {
            Brep brep = Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 1, 0), new Point3d(0, 1, 0), 1e-6);
            string err = "";
            // Remeshes the 2 x 1 face with a 0.5 target edge length and no extra points. err is
            // passed by ref so the mesher can report a problem, and a null mesh would fail the
            // next assert.
            Mesh m = BrepMesher.GenerateRemesh(brep, new List<Point3d>(), 0.5, new BrepMesher.BrepMesherOptions(1e-6) { Remesh = true }, ref err);
            Assert.NotNull(m);
            double area = 0;
            foreach (MeshFace f in m.Faces)
            {
                // Quad faces use all four corners and triangles use A, B and C, so each face's
                // edges can be walked as a closed loop.
                int[] ids = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                for (int k = 0; k < ids.Length; k++)
                {
                    Point3d p = m.Vertices[ids[k]], q = m.Vertices[ids[(k + 1) % ids.Length]];
                    // Every edge must be at most the 0.5 target, with 1e-9 of slack for rounding.
                    Assert.True(p.DistanceTo(q) <= 0.5 + 1e-9);
                    // The shoelace sum over all face edges adds up each face's signed area. The
                    // faces tile the 2 x 1 rectangle, so the absolute total is 2 whatever the
                    // winding.
                    area += (p.X * q.Y - q.X * p.Y) / 2;
                }
            }
            Assert.Equal(2, Math.Abs(area), 9);
        }

        [Fact]
        public void SectionFromProfileAndFromDrawnOutline()
        {
            StructBaseProperties i = StructBaseProperties.Parse("I 0.3 0.15 0.01 0.006");
            Assert.IsType<StructIProperties>(i);
            Assert.Equal(2 * 0.15 * 0.01 + 0.28 * 0.006, i.A, 9);
            StructMaterial mat = StructMaterial.Default();
            mat.ID = 1;
            model.Data.Materials.Add(mat);
            // reserveProID(0) gives the first free section id. The material was added with id 1
            // first, so the section's mMatIndex resolves to 1.
            STRAND7Sect s = new STRAND7Sect(model.Data.Sections.reserveProID(0), "S", mat, new StructPropSec.Parameters());
            s.StructProperty = i;
            model.Data.Sections.Add(s);
            Assert.Equal(1, s.mMatIndex);
            Assert.True(s.GetOuterProfile().IsClosed);
            // A 0.2 x 0.1 rectangle (in metres, drawn in CAD units) integrates to its area and second moments.
            STRAND7Sect drawn = new STRAND7Sect(2, "R", mat, new StructPropSec.Parameters());
            // The rectangle is drawn with its metre sizes multiplied by the CAD scale, so the
            // computed properties must come back in metres.
            double c = GGRhino.GGRhino.mScaleToCAD;
            Curve rect = new PolylineCurve(new List<Point3d>() { new Point3d(0, 0, 0), new Point3d(0.2 * c, 0, 0), new Point3d(0.2 * c, 0.1 * c, 0), new Point3d(0, 0.1 * c, 0), new Point3d(0, 0, 0) });
            // For a 0.2 wide by 0.1 deep rectangle, area is 0.02. Iyy = b h^3 / 12 = 0.2 x 0.001 /
            // 12 and Izz = h b^3 / 12 = 0.1 x 0.008 / 12.
            Assert.True(drawn.setSectionPropertiesUsingRhino(rect, 1e-6, 0.01));
            Assert.Equal(0.02, drawn.StructProperty.A, 9);
            Assert.Equal(0.2 * 0.001 / 12, drawn.StructProperty.Iyy, 12);
            Assert.Equal(0.1 * 0.008 / 12, drawn.StructProperty.Izz, 12);
        }

        [Fact]
        public void CableConnectionAndContactPropertiesAreAllocated()
        {
            // The value 0.02 is treated as a diameter: the area pi x 0.0001 is pi r^2 with r =
            // 0.01.
            STRAND7Sect cable = ggGHUtil.allocatePropCable("C", null, 0.02, true, new StructPropSec.Parameters());
            Assert.Equal(STRAND7Sect.PropType.CableProp, cable.mPropType);
            Assert.Equal(Math.PI * 0.0001, cable.StructProperty.A, 12);
            // The id given, 5, is kept as the property id instead of being moved to the lowest
            // free one.
            STRAND7Sect conn = ggGHUtil.allocateConnectionProp("K", null, 5, new Vector3d(1, 2, 3), new Vector3d(4, 5, 6));
            Assert.Equal(5, conn.ID);
            STRAND7Sect contact = ggGHUtil.allocatePointContactProp("P", 0);
            Assert.IsType<STRAND7PointContactProp>(contact);
            Assert.Same(contact, model.Data.Sections[contact.ID]);
            Assert.Same(cable, ggGHUtil.findSection("C"));
            // Releasing the highest id removes it; a lower id leaves a dummy in its place.
            ggGHUtil.releaseSectionProperty(conn.ID);
            Assert.Null(model.Data.Sections[5]);
            ggGHUtil.releaseSectionProperty(cable.ID);
            Assert.True(model.Data.Sections[cable.ID].m_dummy);
        }

        [Fact]
        public void PlateAndSpringPropertiesWriteTheirRecords()
        {
            STRAND7Prop2d plate = new STRAND7Prop2d(1, "Slab", "Concrete", 0.2, 0.25, Color.Gray);
            model.Data.Props2d.Add(plate);
            // The plate record puts the membrane thickness after THICK and the bending thickness
            // after STRAND7BENDTHICK, in that order.
            Assert.Contains(" THICK 0.2 STRAND7BENDTHICK 0.25", plate.ToString());
            StructPropSpring spring = new StructPropSpring(1, "Sp", Color.Empty, 0, true, 0, 10, 0, 20, 0, 30, 0.5);
            model.Data.Springs.Add(spring);
            // The record lists the translational stiffness values 10, 20 and 30, and zeros follow
            // for the parts left at 0.
            Assert.StartsWith("SPRING_PROPERTY 1 0 \"Sp\" TRANSLATIONAL 0 10 20 30 0 0 0", spring.ToString(7.3));
        }

        [Fact]
        public void LinksAttachNodesNearBeams()
        {
            StrandNode a = Node(0, 0, 0), b = Node(10, 0, 0), near = Node(2.5, 0.1, 0), far = Node(5, 3, 0);
            StructElem e = Beam(a, b, 1);
            // Only the node 0.1 from the beam lies within the 0.2 distance. The far node is 3
            // away, and the end node a is already on the beam, so exactly one link is made.
            List<STRAND7AttachmentLink> links = ggGHUtil.generateAttachmentLinkBeams(new List<IStructBeam>() { e }, new List<StructNode>() { a, near, far }, STRAND7AttachmentLink.Connectivity.Both, 0.2);
            Assert.Single(links);
            Assert.Equal(-0.5, links[0].Stiffness, 6);
            Assert.Same(links[0], model.Data.Constraints[links[0].ID]);
            // The PIN plane gives a pinned link and a plane such as XY gives a rigid one; the type
            // comes from the plane alone.
            Strand7LinkConstraint pinned = new Strand7LinkConstraint(1, 2, STRAND7LinkPlane.PIN, 0);
            Strand7LinkConstraint rigid = new Strand7LinkConstraint(1, 2, STRAND7LinkPlane.XY, 0);
            Assert.Equal(STRAND7LinkType.PinnedLink, pinned.linkType);
            Assert.Equal(STRAND7LinkType.RigidLink, rigid.linkType);
            // The links are released by id, and each one's constraint slot is cleared.
            ggGHUtil.releaseAttachmentLinks(links.Select(l => l.ID).ToList());
            Assert.Null(model.Data.Constraints[links[0].ID]);
        }

        [Fact]
        public void ListsExpandRangesReferencesAndLoops()
        {
            // List A expands "1 to 5 step 2" to 1, 3, 5 and adds 8 after the bar separator.
            model.Data.Lists.Add(new StructList(1, "A", StructListType.NODE, "1 to 5 step 2|8", model));
            // List B takes all of list 1 through "#1", the range 10-12, and list C by its quoted
            // name. List C refers back to list 2, so expanding B meets a loop.
            model.Data.Lists.Add(new StructList(2, "B", StructListType.NODE, "#1 10-12 \"C\"", model));
            model.Data.Lists.Add(new StructList(3, "C", StructListType.NODE, "#2 20", model));
            // Expanding B gives A's 1, 3, 5, 8, then 10 to 12, then C's own 20. The loop back to B
            // is not followed a second time, so the result is finite with no repeats.
            Assert.Equal(new List<int>() { 1, 3, 5, 8, 10, 11, 12, 20 }, model.Data.Lists[2].expandList(model.Data.Lists));
            StrandNode n1 = Node(0, 0, 0), n2 = Node(1, 0, 0), n3 = Node(2, 0, 0);
            // List 1 names ids 1, 3, 5 and 8, but only nodes 1 to 3 exist, so just the objects
            // with ids 1 and 3 come back.
            List<StructObj> objs = ggGHUtil.GetListElements(1);
            Assert.Equal(new List<int>() { 1, 3 }, objs.Select(o => o.ID).ToList());
            Assert.Empty(ggGHUtil.GetListElements(9));
            // With no names, every list id is reported, each after a newline. Naming A and C
            // leaves only list 2, which is B.
            Assert.Equal("\n1\n2\n3", ggGHUtil.ListDiff(null));
            Assert.Equal("\n2", ggGHUtil.ListDiff(new List<string>() { "A", "C" }));
        }

        [Fact]
        public void FaceLoadsAreAllocatedForEveryListedPlate()
        {
            StructLoadCase lc = new StructLoadCase(1, "Live", StructLoadCase.INERTIATYPE.NONE);
            model.Data.LoadCases.Add(lc);
            StructList plates = new StructList(0, "", StructListType.ELEMENT, "1 to 3");
            // The three plate ids in "1 to 3" each get their own load. Those plates are never
            // built here, so the loads only record the id they apply to.
            List<StructLoad> loads = ggGHUtil.allocateLoad2dFace(plates, lc, new Vector3d(0, 0, -2), true);
            Assert.Equal(new List<int>() { 1, 2, 3 }, loads.Select(l => l.mAppliedTo).ToList());
            Assert.Equal(3, loads.Select(l => l.ID).Distinct().Count());
            Assert.All(loads, l => Assert.Same(l, model.Data.Loads[l.ID]));
            ggGHUtil.clearLoads(loads.Select(l => l.ID).ToList());
            // Once every load is cleared, Last drops back to 0, so no trailing slots remain.
            Assert.Equal(0, model.Data.Loads.Last);
        }

        [Fact]
        public void NodeLoadDropsRoundingNoise()
        {
            // The 1e-9 force component is cut to 0, and the NaN in the moment leaves the whole
            // moment as zero. The record then carries only the -5 force.
            StructLoadNode l = new StructLoadNode(3, 1, 0, new Vector3d(1e-9, 0, -5), new Vector3d(double.NaN, 0, 0));
            Assert.Equal(0, l.force.X);
            Assert.Equal(Vector3d.Zero, l.moment);
            Assert.Equal("LOAD_FORCE_FLOAT\t1\t3\tPROG\t0\t0\t-5", l.ToString(7.3));
        }

        [Fact]
        public void TributaryAreasShareOutAPanelLoad()
        {
            // Two 1 x 1 panels side by side: the corner nodes take a quarter of a panel each,
            // the two middle nodes a quarter of each panel.
            StrandNode[] n = { Node(0, 0, 0), Node(1, 0, 0), Node(2, 0, 0), Node(0, 1, 0), Node(1, 1, 0), Node(2, 1, 0) };
            // Seven edges around two 1 x 1 panels: two bottom, two top and three verticals, with
            // the middle vertical shared.
            int[][] edges = { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 3, 4 }, new[] { 4, 5 }, new[] { 0, 3 }, new[] { 1, 4 }, new[] { 2, 5 } };
            List<IStructBeam> beams = edges.Select(e => (IStructBeam)Beam(n[e[0]], n[e[1]], 1)).ToList();
            StructLoadCase lc = new StructLoadCase(1, "Live", StructLoadCase.INERTIATYPE.NONE);
            // The last argument caps how many edges a face may have. int.MaxValue leaves any size
            // allowed here.
            FE_Topo topo = new FE_Topo(beams, model, false, true, true, int.MaxValue);
            Assert.Equal(2, topo.Faces.Count);
            List<double> areas = new List<double>();
            List<Curve> perims = new List<Curve>();
            // A -4 load per unit area on each 1 m^2 panel gives 4 per panel and 8 in all. Corner
            // nodes take a quarter of one panel (1); the two middle nodes take a quarter of each
            // panel (2). The areas and perimeters are returned through the lists passed in.
            List<StructLoadNode> loads = topo.tribAreaLoads(new List<TribLoadDefinition>() { new TribLoadDefinition(-4) }, new List<StructLoadCase>() { lc }, -Vector3d.ZAxis, true, 1, perims, areas, 1e-6);
            Assert.Equal(new List<double>() { 1, 1 }, areas);
            Assert.Equal(6, loads.Count);
            Assert.Equal(8, loads.Sum(l => l.force.Z), 9);
            Assert.Equal(2, loads.Single(l => l.mAppliedTo == n[1].ID).force.Z, 9);
            Assert.Equal(1, loads.Single(l => l.mAppliedTo == n[0].ID).force.Z, 9);
            // A member across a panel splits it.
            beams.Add(Beam(n[0], n[4], 1));
            // The diagonal from node 0 to node 4 splits the left panel in two. That gives three
            // faces with the edge cap at 4.
            Assert.Equal(3, new FE_Topo(beams, model, false, true, true, 4).Faces.Count);
        }

        [Fact]
        public void CaseAndCombinationRecordsReadBack()
        {
            StructLoadCase lc = new StructLoadCase(2, "Dead load", StructLoadCase.INERTIATYPE.GRAVITY, StructLoadCase.LCInclude.StructuralMass, AXIS.Z, -9.81);
            // The record written by ToString is read back by Parse, and every field, including the
            // gravity axis, magnitude and mass option, must survive.
            StructLoadCase back = StructLoadCase.Parse(lc.ToString());
            Assert.Equal(2, back.ID);
            Assert.Equal("Dead load", back.Name);
            Assert.Equal(AXIS.Z, back.gravityDirection);
            Assert.Equal(-9.81, back.gravityMagnitude, 9);
            Assert.Equal(StructLoadCase.LCInclude.StructuralMass, back.includeMass);
            StructLoadCaseCombination combo = new StructLoadCaseCombination(3, "ULS 1", new List<int>() { 1, 2 }, new List<double>() { 1.35, 1.5 });
            StructLoadCaseCombination comboBack = StructLoadCaseCombination.Parse(combo.ToString(7.3));
            Assert.Equal("ULS 1", comboBack.Name);
            Assert.Equal(new List<int>() { 1, 2 }, comboBack.CaseIds);
            Assert.Equal(new List<double>() { 1.35, 1.5 }, comboBack.Factors);
            // A comma decimal culture changes neither the written nor the read numbers.
            ModelRoundTripTests.InCommaDecimalCulture(() =>
            {
                Assert.Equal(-9.81, StructLoadCase.Parse(lc.ToString()).gravityMagnitude, 9);
                Assert.Equal(combo.Factors, StructLoadCaseCombination.Parse(combo.ToString(7.3)).Factors);
                // Under a comma-decimal culture the seismic case still writes its numbers with
                // points, and commas stay field separators, as ",3,-9.81," shows.
                Assert.Contains(",3,-9.81,", new STRAND7LoadCaseSeismic(4, "EQ", AXIS.Z, -9.81, 1, 1, 0, 1, 1, 1, 1, new List<int>() { 1 }).ToString());
                Assert.EndsWith(",0.5,1.5", new STRAND7Table(1, "T", STRAND7Table.STRAND7TABLETYPE.AccTimeTbl, new List<Tuple<double, double>>() { Tuple.Create(0.5, 1.5) }).ToString());
                // getFields splits the record into fields. ParseNodeForce reads the force from
                // them with point decimals whatever the culture.
                Assert.Equal(new Vector3d(0.5, 0, -5), StructLoadNode.ParseNodeForce(StructObj.getFields("LOAD_FORCE_FLOAT 1 3 PROG 0.5 0 -5"), 7.3, new StructureModel.ScaleFactors()).force);
            });
        }

        [Fact]
        public void BakeWritesStagesListsSpringsCasesAndSolverData()
        {
            // Only DX and RZ are restrained, so the freedom case record ends with the flag string
            // 100001.
            FreedomCase fc = new FreedomCase(1, "Fixed") { RestrainDX = true, RestrainRZ = true };
            model.Data.FreedomCases.Add(fc);
            StructLoadCase lc = new StructLoadCase(1, "Live", StructLoadCase.INERTIATYPE.NONE);
            model.Data.LoadCases.Add(lc);
            model.Data.Lists.Add(new StructList(1, "L", StructListType.NODE, "1 2", model));
            model.Data.Stages.Add(new StructStage(1, "S1", true, false, "\n1"));
            model.Data.Springs.Add(new StructPropSpring(1, "K", Color.Empty, 0, StructPropSpring.TYPE.TENSION_ONLY, 100, 0));
            model.Data.Tables.Add(new STRAND7Table(1, "T", STRAND7Table.STRAND7TABLETYPE.AccTimeTbl, new List<Tuple<double, double>>() { Tuple.Create(0.0, 1.0) }));
            model.Data.SolverDataSets.Add(new ZenviNia.STRAND7.SolverDataLinearStatic(new List<ZenviNia.STRAND7.FreedomStateLinearStatic>() { new ZenviNia.STRAND7.FreedomStateLinearStatic(fc, true, new List<StructLoadCase>() { lc }) }, false));
            // A local UDL takes the numeric axis form, a projected global one the direction name and Proj.
            model.Data.Loads.Add(new StructLoadBeamUDL(1, lc, true, false, DIRECTION.Y, 2) { ID = 1 });
            model.Data.Loads.Add(new StructLoadBeamUDL(1, lc, false, true, DIRECTION.Z, 3) { ID = 2 });
            model.Data.AddSolid(new Strand7SolidElement(1, 1, new int[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
            // BakeLines returns the model text as lines without writing a file. DocumentPath is
            // given as "x.txt" alone.
            List<string> lines = model.BakeLines(new StructureAnalysisModel.BakeOptions() { DocumentPath = "x.txt" });
            Assert.Contains("LIST 1 NODE \"L\" 1 2", lines);
            Assert.Contains("STAGE 1 \"S1\" TRUE FALSE 1", lines);
            Assert.Contains(lines, l => l.StartsWith("SPRING_PROPERTY 1 0 \"K\" TENSION_ONLY 0 100"));
            Assert.Contains(lines, l => l.StartsWith("FREEDOM_CASE,1,") && l.EndsWith(",0,100001"));
            Assert.Contains(lines, l => l.StartsWith("LOAD_CASE,1,0,\"Live\""));
            Assert.Contains("SOLVER_FREEDOM_STATE 1 1 TRUE 1", lines);
            Assert.Contains("BEAM\t1\t1\tRef:2\t2\t2\t2\t2\t", lines);
            Assert.Contains(lines, l => l.EndsWith("1\t1\tRef:Z\t3\t3\t3\t3\tProj"));
            // The eight-node solid is written as a Hexa8 record with id 1.
            Assert.Contains(lines, l => l.StartsWith(" Hexa8 1"));
        }
    }
}
