/*
 * Defines option holders for 1D and 2D result extraction, an in-memory table of named result
 * entries that hold sampled values per element, and an abstract base for extractors tied to one
 * load case or combination. ResultTable.AddResult sends an ElementResult to the entry with the
 * given name and creates that entry if none matches. ResultEntry.AddOrReplaceResult places each
 * result by element id and replaces a result whose id is already present. ResultsExtract stores
 * the case id, whether the case is a combination, the element ids and the model. Its virtual
 * accessors return null unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Structure.Results
{
#pragma warning disable CS1591, CS8632,CS8618,CS1570

    /// <summary>
    /// Option holder for 1D extraction, with absolute values off and a range of 0 to 1 unless the
    /// fields are changed.
    /// </summary>
    public class Results1DOption
    {
        internal bool AbsoluteValues = false;
        internal double Floor = 0;
        internal double Ceiling = 1;
        public Results1DOption()
        {
        }
        public Results1DOption(bool absoluteVals)
        {
            AbsoluteValues = absoluteVals;
        }
    }
    public class Results2DOption
    {
        /// <summary>
        /// Defaults to true when the parameterless constructor is used.
        /// </summary>
        internal bool Top = true;
        internal bool AbsoluteValues = false;
        internal double Floor = 0;
        internal double Ceiling = 1;
        public Results2DOption()
        {
        }
        public Results2DOption(bool top, bool absoluteVals, double floor, double ceiling)
        {
            this.Top = top;
            this.AbsoluteValues = absoluteVals;
            // Clamps the range to at most 0..1, so a floor of -0.2 becomes 0 and a ceiling of 1.5
            // becomes 1.
            this.Floor = Math.Max(0, floor);
            this.Ceiling = Math.Min(ceiling, 1);
        }
    }
#pragma warning restore CS1591, CS8632,CS8618,CS1570
}

internal class ResultTable
{
    internal List<ResultEntry> Entries = new List<ResultEntry>();
    internal List<string> Keys = new List<string>();
    internal List<string> Labels = new List<string>();
    /// <summary>
    /// AddResult compares the requested name against LastName and uses LastIndex to pick a cached
    /// entry.
    /// </summary>
    internal string LastName = "";
    internal int LastIndex = -1;

    internal ResultTable()
    {

    }
    /// <summary>
    /// Returns the names in the same order as Entries, which is insertion order.
    /// </summary>
    internal List<string> GetNames()
    {
        List<string> ret = new List<string>();
        foreach (ResultEntry elemTab in Entries)
            ret.Add(elemTab.Name);
        return ret;
    }
    internal List<string> GetNamesWithDescriptions()
    {
        List<string> ret = new List<string>();
        foreach (ResultEntry elemTab in Entries)
            ret.Add(elemTab.Name + "," + elemTab.Description);
        return ret;
    }
    internal bool AddResult(ElementResult result, string res)
    {
        ResultEntry elemTab = null;
        // The entry at LastIndex is used as-is only when res equals LastName under a
        // case-sensitive compare; any other name goes through FindEntry.
        if (LastIndex > -1)
            elemTab = Entries[LastIndex];
        if (string.Compare(LastName, res) != 0)
        {
            elemTab = FindEntry(res);
            if (elemTab == null)
            {
                // The description of a new entry is "ENV_RESULT," followed by its name.
                elemTab = new ResultEntry(res, "ENV_RESULT," + res);
                Entries.Add(elemTab);
            }
        }
        elemTab.AddOrReplaceResult(result);
        return true;
    }
    internal ResultEntry GetOrAddEntry(string tableName, string description)
    {
        // An existing entry is returned unchanged, and the supplied description is ignored.
        ResultEntry ret = FindEntry(tableName);
        if (ret != null)
            return ret;
        ret = new ResultEntry(tableName, description);
        Entries.Add(ret);
        return ret;
    }
    internal ResultEntry FindEntry(string tableName)
    {
        int n = Entries.Count;
        for (int i = 0; i < n; i++)
        {
            // The third argument makes the match case-insensitive, so "forces" finds an entry
            // named "Forces"; the first match in insertion order wins.
            if (string.Compare(Entries[i].Name, tableName, true) == 0)
                return Entries[i];
        }
        return null;
    }
}
internal class ResultEntry
{
    internal List<ElementResult> Results;
    internal string Description = "";
    internal string Name = "";
    internal List<string> Tags = new List<string>();
    internal List<string> Keywords = new List<string>();
    internal ResultEntry(string name, string description)
    {
        Name = name;
        Description = description;
        Results = new List<ElementResult>();
    }
    internal bool AddOrReplaceResult(ElementResult ggResultValue)
    {
        // Scans backward from the end while existing ids are larger than the new id. With ids
        // [2,5,9] and new id 6, 9 is skipped, 5 stops the scan, and the insert at index 2 gives
        // [2,5,6,9]; a new id of 5 replaces the existing result instead. An id larger than every
        // present id costs one comparison.
        int n = Results.Count - 1;
        while (n >= 0)
        {
            if (Results[n].ElementId == ggResultValue.ElementId)
            {
                Results[n] = ggResultValue;
                return true;
            }
            if (Results[n].ElementId > ggResultValue.ElementId)
                n--;
            else
                break;
        }
        Results.Insert(n + 1, ggResultValue);
        return true;
    }
}
internal class ElementResult
{
    internal int ElementId;
    internal List<ResultSample> Samples;
    internal ElementResult(int elementId)
    {
        ElementId = elementId;
        Samples = new List<ResultSample>();
    }
}
internal class ResultSample
{
    /// <summary>
    /// Location of the sample along the element, paired with its list of values.
    /// </summary>
    internal double Position;
    internal List<double> Values;
    internal ResultSample(double position, List<double> values)
    {
        Position = position;
        Values = values;
    }
}

namespace ZenviNia.Structure.Results
{
#pragma warning disable CS1591
    public abstract class ResultsExtract
    {
        internal bool IsCombination = false;
        internal List<int> Ids = new List<int>();
        public List<int> getIDs()
        {
            return Ids;
        }
        internal StructureAnalysisModel Model;
        internal int CaseId = -1;
        public ResultsExtract()
        { }
        public ResultsExtract(List<int> ids, IResultCase resultCase, StructureAnalysisModel model)
        {
            CaseId = resultCase.ID;
            // A combination is recognised only by its runtime type; any other IResultCase is
            // treated as a load case.
            IsCombination = resultCase is StructLoads.StructLoadCaseCombination;
            this.Ids = ids;
            this.Model = model;
        }
        protected ResultsExtract(int id, IResultCase resultCase, StructureAnalysisModel model)
        {
            CaseId = resultCase.ID;
            IsCombination = resultCase is StructLoads.StructLoadCaseCombination;
            // Wraps the single element id into the otherwise empty Ids list.
            this.Ids.Add(id);
            this.Model = model;
        }
        /// <summary>
        /// The base implementations return null, so callers get null unless a subclass overrides
        /// these methods.
        /// </summary>
        internal virtual List<object> GetResultsByIndex(int modelId, int combinationOffset)
        {
            return null;
        }
        internal virtual object GetResultObject(string tableName, string columnName)
        {
            return null;
        }
        internal virtual List<object> GetResultObjects(string tableName, string columnName)
        {
            return null;
        }
        /// <summary>
        /// Looks the id up among the combinations for a combination, else among the load cases.
        /// Returns an empty string when that collection holds no entry for it.
        /// </summary>
        internal string GetCaseName()
        {
            // Only one lookup runs, chosen by IsCombination, so a combination id is never searched
            // among the load cases.
            StructLoads.StructLoadCase lc = IsCombination ? null : Model.Data.LoadCases[CaseId];
            if (lc != null)
                return lc.Name;
            StructLoads.StructLoadCaseCombination co = IsCombination ? Model.Data.Combinations[CaseId] : null;
            if (co != null)
                return co.Name;
            return "";
        }
    }
    public abstract class ResultsExtract1d : ResultsExtract
    {
        internal Results1DOption Options;
        /// <summary>
        /// This constructor leaves Options null and Ids empty.
        /// </summary>
        public ResultsExtract1d()
        { }
        public ResultsExtract1d(List<int> elements, IResultCase resultcase, Results1DOption opt, StructureAnalysisModel model) : base(elements, resultcase, model)
        {
            this.Options = opt;
        }
    }
#pragma warning restore CS1591
}
