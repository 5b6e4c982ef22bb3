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
    /// The reaction reader parses a Strand7 result text report. Its block header is a hidden
    /// string (EmbeddedStringTable answers U+FFFD), so real text reaches only the lines read
    /// before the block: the option and combination lines.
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
