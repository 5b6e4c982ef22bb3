/*
 * Checks that a structure analysis model survives a trip through the text format. A model is baked
 * to a temp file, imported into a new model and compared field by field, then baked again, and the
 * two files must match exactly. Other tests pass lines straight to ParseLines through Read. They
 * cover the version-dependent RESTRAINT syntax, culture-independent numbers, per-line error
 * reports with and without stop-on-error, and refusal by the licence checks. The CurrentModel
 * collection keeps xUnit from running these tests in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using Xunit;
using ZenviNia.SolviFen;
using ZenviNia.Structure;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Tests
{
    [Collection("CurrentModel")]
    public class ModelRoundTripTests
    {
        /// <summary>
        /// Builds a path in the temp directory without creating the file; the GUID in N format (32
        /// hex digits, no dashes) keeps repeated or concurrent runs from colliding, and callers
        /// delete the file in finally.
        /// </summary>
        private static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "h5-" + Guid.NewGuid().ToString("N") + ".txt");
        }

        /// <summary>Runs a test under a culture that writes a comma decimal separator, then restores the culture.</summary>
        internal static void InCommaDecimalCulture(Action test)
        {
            // The culture is captured before switching so the finally block can restore it even
            // when an assertion inside test throws, which keeps later tests on the original
            // culture.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                test();
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        /// <summary>
        /// Parses in INITIALIZE status without stopping at the first bad line; if ParseLines
        /// reports failure, the assertion message joins every error so the broken line is visible.
        /// </summary>
        private static StructureAnalysisModel Read(params string[] lines)
        {
            StructureAnalysisModel model = new StructureAnalysisModel();
            List<string> errors = new List<string>();
            Assert.True(model.ParseLines(lines.ToList(), StructObj.STATUS.INITIALIZE, false, ref errors), string.Join("\n", errors));
            return model;
        }

        [Fact]
        public void BakedModelReadsBackAndBakesToTheSameText()
        {
            StructureAnalysisModel model = new StructureAnalysisModel();
            // The restraint flags follow the order the read-back check uses (X, Y, Z, XX, YY, ZZ),
            // so node 1 fixes X, Y, Z and ZZ; node 2 carries six spring values and a negative Z
            // coordinate.
            model.Data.AddNode(new StrandNode(1, new Point3d(0, 0, 0)) { m_restraint = new StructNodeRestraint(true, true, true, false, false, true) });
            model.Data.AddNode(new StrandNode(2, new Point3d(2.5, 0, -1.25)) { m_support = new StructNodeSupport(1000, 1500, 2500, 20, 30, 40) });
            // Number 3 is skipped on purpose, so the gap in node numbering must survive the round
            // trip.
            model.Data.AddNode(new StrandNode(4, new Point3d(2.5, 3, 0)));
            model.Data.Props2d.Add(new STRAND7Prop2d(1, "Slab 200", "", 0.2, 0.15, Color.FromArgb(10, 20, 30)));
            // One node load on node 4 for case 1 with both a force and a moment; after reading
            // back, each is looked for on exactly one load.
            model.Data.Loads.Add(new StructLoadNode(4, 1, 0, new Vector3d(0, 0, -5), new Vector3d(1, 0, 0)));

            string first = TempFile(), second = TempFile();
            try
            {
                // Bake first, then import into a fresh model, so everything checked below comes
                // only from the file text.
                Assert.True(model.BakeDocument(first, Strand7Version.latest));
                StructureAnalysisModel read = new StructureAnalysisModel();
                Assert.True(read.ImportFile(first));

                StrandNode n2 = read.Data.Nodes[2];
                Assert.Equal(new Point3d(2.5, 0, -1.25), n2.Point);
                // The rotational spring line keeps what the translational one set.
                Assert.Equal(new double[] { 1000, 1500, 2500, 20, 30, 40 }, new double[] { n2.m_support.X, n2.m_support.Y, n2.m_support.Z, n2.m_support.XX, n2.m_support.YY, n2.m_support.ZZ });
                StructNodeRestraint r = read.Data.Nodes[1].m_restraint;
                Assert.True(r.X && r.Y && r.Z && r.ZZ && !r.XX && !r.YY);
                // Node 3 was never added, so the read model has nothing at that number and the
                // indexer gives null.
                Assert.Null(read.Data.Nodes[3]);
                STRAND7Prop2d plate = read.Data.Props2d[1];
                Assert.Equal("Slab 200", plate.Name);
                Assert.Equal(0.2, plate.mThickness);
                Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), plate.Color.ToArgb());
                List<StructLoadNode> loads = read.Data.Loads.OfType<StructLoadNode>().ToList();
                Assert.Equal(new Vector3d(0, 0, -5), loads.Single(l => l.force.Length > 0).force);
                Assert.Equal(new Vector3d(1, 0, 0), loads.Single(l => l.moment.Length > 0).moment);

                // A second bake of the read model must match the first file character for
                // character, which catches any value that is read but then written differently or
                // dropped.
                Assert.True(read.BakeDocument(second, Strand7Version.latest));
                Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void RestraintIsReadWithAndWithoutTheLoadCaseLabel()
        {
            // Each RESTRAINT follows the VERSION line whose syntax it uses: under 7.2 the load
            // case number comes straight after the node id, and under 7.3 it comes after LC.
            StructureAnalysisModel model = Read("NODE 7 0 1 2 3", "NODE 8 0 4 5 6",
                "VERSION 7.2", "RESTRAINT 7 1 FIX X FIX YY",
                "VERSION 7.3", "RESTRAINT 8 LC 1 FIX Z FIX XX FIX ZZ");
            StructNodeRestraint a = model.Data.Nodes[7].m_restraint, b = model.Data.Nodes[8].m_restraint;
            // Only the named freedoms are set; every other flag stays false, so a parser that set
            // extra flags would fail here.
            Assert.True(a.X && a.YY && !a.Y && !a.XX);
            Assert.True(b.Z && b.XX && b.ZZ && !b.X && !b.YY);
        }

        [Fact]
        public void PlateThicknessIsReadWithADotUnderADecimalCommaCulture()
        {
            // Under the comma-decimal culture, a culture-sensitive parse would misread "0.2", so
            // getting exactly 0.2 shows that the reader parses numbers independently of the
            // current culture.
            InCommaDecimalCulture(() => Assert.Equal(0.2, Read("PLATEPROPERTY = 1 0 \"P\" THICK 0.2 STRAND7BENDTHICK 0.2").Data.Props2d[1].mThickness));
        }

        [Fact]
        public void BadLinesAreReportedByNumberAndTheRestIsRead()
        {
            StructureAnalysisModel model = new StructureAnalysisModel();
            // errors starts as null, so ParseLines has to create the list itself through the ref
            // parameter.
            List<string> errors = null;
            bool ok = model.ParseLines(new List<string>() { "NODE 1 0 0 0 0", "GARBAGE 1 2", "RESTRAINT 9 1 FIX X", "NODE 2 0 x 0 0", "NODE 3 0 1 1 1" },
                StructObj.STATUS.INITIALIZE, false, ref errors);
            Assert.False(ok);
            // Three lines fail: an unknown keyword, a restraint for node 9, which was never
            // defined, and a node with a non-numeric coordinate; the prefixes show that numbering
            // starts at 1.
            Assert.Equal(3, errors.Count);
            Assert.StartsWith("Line 2:", errors[0]);
            Assert.StartsWith("Line 3:", errors[1]);
            Assert.StartsWith("Line 4:", errors[2]);
            // Node 2's line failed, so that node is absent, while node 3 after all the errors is
            // still read.
            Assert.NotNull(model.Data.Nodes[1]);
            Assert.Null(model.Data.Nodes[2]);
            Assert.NotNull(model.Data.Nodes[3]);

            StructureAnalysisModel stopped = new StructureAnalysisModel();
            errors = new List<string>();
            // With stop-on-error set, parsing ends at GARBAGE, so exactly one error is reported
            // and node 3 is never read.
            stopped.ParseLines(new List<string>() { "NODE 1 0 0 0 0", "GARBAGE", "NODE 3 0 1 1 1" }, StructObj.STATUS.INITIALIZE, true, ref errors);
            Assert.Single(errors);
            Assert.Null(stopped.Data.Nodes[3]);
        }

        [Fact]
        public void VersionIsWrittenAsStrand7VersionSays()
        {
            StructureAnalysisModel model = new StructureAnalysisModel();
            model.Data.AddNode(new StrandNode(1, new Point3d(1, 2, 3)) { m_restraint = new StructNodeRestraint(true, false, false, false, false, false) });
            string path = TempFile();
            try
            {
                // The same path is baked twice and each bake overwrites it, so old and latest hold
                // the output of one version each.
                Assert.True(model.BakeDocument(path, Strand7Version.V2449));
                string[] old = File.ReadAllLines(path);
                Assert.True(model.BakeDocument(path, Strand7Version.latest));
                string[] latest = File.ReadAllLines(path);
                // V2449 writes the 7.2 header and RESTRAINT with the case number directly after
                // the node id; latest writes 7.3 and "LC 1".
                Assert.Equal(new[] { "VERSION 7.2", "NODE 1 0 1 2 3", "RESTRAINT 1 1 FIX X" }, old);
                Assert.Equal(new[] { "VERSION 7.3", "NODE 1 0 1 2 3", "RESTRAINT 1 LC 1 FIX X" }, latest);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LicensingRefusesAndModelReadingStopsAtIt()
        {
            string error = "";
            // Every validation level must refuse; ValidateFree also puts the licence message into
            // error.
            Assert.NotEqual(Licensing.VALIDATE.FREE, Licensing.Current.ValidateFree(ref error));
            Assert.Contains(ProductInfo.LicenseMessage, error);
            Assert.NotEqual(Licensing.VALIDATE.FREE, Licensing.Current.ValidatePartial(ref error));
            Assert.NotEqual(Licensing.VALIDATE.FREE, Licensing.Current.ValidateBasic());
            Assert.NotEqual(Licensing.VALIDATE.FREE, Licensing.Current.ValidateFallback());

            // Even with LicenseSuppression on, extractModel reaches the licence check and throws a
            // plain Exception whose message holds the licence text, so no model comes back.
            ggGHUtil.LicenseSuppression = true;
            List<string> errors = new List<string>();
            Exception e = Assert.Throws<Exception>(() => ggGHUtil.extractModel(new List<string>() { "NODE 1 0 0 0 0" }, false, null, null, null, null, null, null, null, null, null, ref errors));
            Assert.Contains(ProductInfo.LicenseMessage, e.Message);
        }
    }
}
