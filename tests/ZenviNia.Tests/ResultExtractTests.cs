using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZenviNia.Structure;
using ZenviNia.Structure.Results;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Tests
{
    /// <summary>
    /// The result readers parse a Strand7 result text report. Their block headers are hidden
    /// strings (EmbeddedStringTable answers U+FFFD), so real text reaches only the lines read
    /// before a block: the option and combination lines of the reaction report.
    /// </summary>
    [Collection("CurrentModel")]
    public class ResultExtractTests
    {
        private static readonly StructLoadCase Case1 = new StructLoadCase(1, "C1", StructLoadCase.INERTIATYPE.NONE);

        private static string Report(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "h-res-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void BeamForcesExtraction_RealTextReachesNoResultBlock()
        {
            ggGHUtil.CurrentModel = new StructureAnalysisModel();
            string path = Report("", "Beam Forces", "1:0.5:1  1.0  2.0  3.0  4.0  5.0  6.0");
            try
            {
                List<List<object>> results = new List<List<object>>();
                string log = "";
                ggGHUtil.query(path, new List<ResultsExtract> { ggGHUtil.createResultForce1d(new List<int> { 1 }, Case1, true, true, true, true, true, true, new Results1DOption(true)) }, results, ref log);
                Assert.Empty(Assert.Single(results));
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void NodeReactionMoments_LineAfterABlankLineIsRead()
        {
            ggGHUtil.CurrentModel = new StructureAnalysisModel();
            ResultsExtractNodeReactionM m = ggGHUtil.createResultNodeReactionM(new List<int> { 1 }, Case1);
            string path = Report("", "Options: Exclude Loads from SRSS", "");
            try { Assert.Empty(Assert.IsType<List<object>>(m.GetResultObject(path, ""))); }
            finally { File.Delete(path); }
        }
    }
}
