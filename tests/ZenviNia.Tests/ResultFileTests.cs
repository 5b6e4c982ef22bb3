/*
 * Runs the Strand7 result-text readers through ggGHUtil.query on small temp files and checks which
 * ids and values each extractor returns. The constructor gives each test a fresh current model
 * holding load case 1 "Dead", and any case or combination an extractor names is added to that
 * model before the query runs. Query writes the lines, runs one extractor under a comma-decimal
 * culture and returns that extractor's list; At looks up a node vector by id. Sharing the
 * CurrentModel collection keeps these tests from running alongside others that replace the static
 * model.
 */
using System.Collections.Generic;
using System.IO;
using Rhino.Geometry;
using Xunit;
using ZenviNia.Structure;
using ZenviNia.Structure.Results;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Tests
{
    /// <summary>
    /// The Strand7 result text readers, called through ggGHUtil.query as the program calls them,
    /// on small result files of the shape the readers parse.
    /// </summary>
    [Collection("CurrentModel")]
    public class ResultFileTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own case object and
        /// its own current model from the constructor.
        /// </summary>
        private readonly StructLoadCase dead = new StructLoadCase(1, "Dead", StructLoadCase.INERTIATYPE.NONE);

        public ResultFileTests()
        {
            ggGHUtil.CurrentModel = new StructureAnalysisModel();
            ggGHUtil.CurrentModel.Data.LoadCases.Add(dead);
        }

        /// <summary>What query gives for one extractor, read under a comma-decimal culture.</summary>
        private static List<object> Query(ResultsExtract extract, params string[] lines)
        {
            // GetTempFileName creates an empty file; it is overwritten with the lines and deleted
            // in finally even if the query throws.
            string path = Path.GetTempFileName();
            List<List<object>> results = new List<List<object>>();
            try
            {
                File.WriteAllLines(path, lines);
                string log = "";
                // query adds one list per extractor to results in the order given, so results[0]
                // belongs to the only extractor passed.
                ModelRoundTripTests.InCommaDecimalCulture(() => ggGHUtil.query(path, new List<ResultsExtract>() { extract }, results, ref log));
                return results[0];
            }
            finally { File.Delete(path); }
        }
        /// <summary>
        /// IndexOf returns -1 for an id that is not in the set, which would make the indexer throw,
        /// so callers only ask for ids they requested.
        /// </summary>
        private static Vector3d At(ResultSetNode set, int id) { return set.mResults[set.mIDs.IndexOf(id)]; }

        [Fact]
        public void NodeDisplacementsPairEachIdWithItsRow()
        {
            // Three ids are requested but only 12 and 3 have rows, in the opposite order; the "ND"
            // on the first row must be dropped to get id 12.
            List<object> res = Query(ggGHUtil.createResultNodeDisp(new List<int>() { 3, 7, 12 }, dead),
                "STAND: Dead", "NODER INCLUDE: 1: Linear Static", "", "NODE. Displacements",
                "ND12\t1.5\t0\t0", "3\t0\t2.5\t0");
            ResultSetNode set = Assert.IsType<ResultSetNode>(Assert.Single(res));
            Assert.Equal(3, set.mIDs.Count);
            Assert.Equal(new Vector3d(1.5, 0, 0), At(set, 12));
            Assert.Equal(new Vector3d(0, 2.5, 0), At(set, 3));
            // Node 7 has no row but is still kept in mIDs, with a zero vector.
            Assert.Equal(new Vector3d(), At(set, 7));
        }

        [Fact]
        public void NodeReactionsOfACombinationCarryItsName()
        {
            // The combination has the id of load case "Dead".
            StructLoadCaseCombination uls = new StructLoadCaseCombination(1, "ULS", new List<int>() { 1 }, new List<double>() { 1.35 });
            // The combination is registered on the current model before the query, since it is
            // looked up there.
            ggGHUtil.CurrentModel.Data.Combinations.Add(uls);
            // Ids are requested as 6, 5; the only row gives its id after a "Location" label, and
            // the set takes the combination's name rather than that of case "Dead".
            List<object> res = Query(ggGHUtil.createResultNodeReactionF(new List<int>() { 6, 5 }, uls),
                "STAND: ULS", "NODER INCLUDE: 1: Combination", "", "NODE. Reactions", "Location 5\t10\t0\t-20.5");
            ResultSetNode set = Assert.IsType<ResultSetNode>(Assert.Single(res));
            Assert.Equal("ULS", set.mCase);
            Assert.Equal(new Vector3d(10, 0, -20.5), At(set, 5));
            Assert.Equal(new Vector3d(), At(set, 6));
        }

        [Fact]
        public void BeamForcesReadOnlyTheIncludedCase()
        {
            // Each force row is id:position:case followed by values, and the first value is Fx;
            // spaces before the colon and extra zeros in the position are accepted, and the header
            // includes only case 1.
            string[] file = { "STAND INCLUDE: 1: Linear Static", "", "EFOR", "12:0.0000:1  7  0  0  0  0  0",
                "40000 :0.25:1  1.5  2  3  4  5  6", "40000 :0.2500:2  9  9  9  9  9  9" };
            // For this extractor, the query entry is itself a list that wraps one
            // ResultSet1dElementForces.
            List<object> res = Assert.IsType<List<object>>(Assert.Single(Query(ggGHUtil.createResultForces1d(new List<int>() { 40000, 12 }, dead, new Results1DOption()), file)));
            ResultSet1dElementForces set = Assert.IsType<ResultSet1dElementForces>(Assert.Single(res));
            int at = set.mIDs.IndexOf(40000);
            // Member 40000 keeps only position 0.25 and Fx 1.5 from its case 1 row; the row of 9s
            // for case 2 is skipped.
            Assert.Equal(new List<double>() { 0.25 }, set.mPos[at]);
            Assert.Equal(new List<double>() { 1.5 }, set.mResultFx[at]);
            Assert.Equal(new List<double>() { 7 }, set.mResultFx[set.mIDs.IndexOf(12)]);
            // A case that the header does not include gives no result.
            StructLoadCase live = new StructLoadCase(2, "Live", StructLoadCase.INERTIATYPE.NONE);
            ggGHUtil.CurrentModel.Data.LoadCases.Add(live);
            // For case 2, which the header does not list, the extractor's single entry is null
            // rather than an empty set.
            Assert.Null(Assert.Single(Query(ggGHUtil.createResultForces1d(new List<int>() { 40000 }, live, new Results1DOption()), file)));
        }

        [Fact]
        public void NodeReactionMoments_LineAfterABlankLineIsRead()
        {
            ResultsExtractNodeReactionM m = ggGHUtil.createResultNodeReactionM(new List<int>() { 1 }, dead);
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "", "Options: Exclude Loads from SRSS", "" });
            // A file holding only an options line between blank lines must give an empty list, so
            // the line read after a blank one must neither throw nor yield a result.
            try { Assert.Empty(Assert.IsType<List<object>>(m.GetResultObject(path, ""))); }
            finally { File.Delete(path); }
        }
    }
}
