/*
 * Represents a load case combination as case IDs with matching factors. It reads and writes a
 * one-line LCC record, writes a second per-member form that drops near-zero factors, and builds an
 * IFC load group from the groups of the referenced cases or nested combinations, resolving a
 * nested one first when needed.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Ifc;
using Rhino.Geometry;
using System.Linq;
namespace ZenviNia.Structure.StructLoads
{
    public class StructLoadCaseCombination : StructLoadAggregate, IResultCase
    {
        /// <summary>
        /// Null until ResolveLoadGroup runs; outer combinations reuse it instead of building it
        /// again.
        /// </summary>
        private IfcStructuralLoadGroup mIfcLoadGroup;
        /// <summary>
        /// Record layout, on one line as ParseCombination reads it: LCC, ID, quoted name, then per
        /// member its case ID, 0 and factor. Missing factors are written as 1.
        /// </summary>
        public override string ToString(double version)
        {
            // Newlines and quotes are stripped from the name so it stays one field of the record.
            string stringRes = "LCC," + ID.ToString() + ",\"" + Name.Replace(System.Environment.NewLine,"").Replace("\"", "") + "\"";
            if (CaseIds == null)
                return stringRes;
            for (int i = 0; i < CaseIds.Count; i++)
            {
                stringRes += "," + CaseIds[i].ToString() + ",0,";
                if (Factors == null || Factors.Count <= i)
                    stringRes += "1";
                else
                    stringRes += Factors[i].ToString(ggBasic.niDOT);
            }
            return stringRes;
        }
        public static StructLoadCaseCombination Parse(string str)
        {
            return ParseCombination(getFields(str));
        }
        /// <summary>
        /// Reads ID from field 1 and name from field 2, then triples from field 3: case ID, an
        /// ignored field, factor. Fields LCC, 5, "A", 1, 0, 1.5, 2, 0, 0.8 give cases 1 and 2 with
        /// factors 1.5 and 0.8; a trailing group shorter than three fields throws.
        /// </summary>
        internal static StructLoadCaseCombination ParseCombination(List<string> fields)
        {
            if (fields == null || fields.Count < 1)
                return null;
            if (string.Compare(FieldCleaner.tidy(fields[0]), "LCC", true) != 0)
                return null;
            List<int> loadCases = new List<int>();
            List<double> factors = new List<double>();
            for (int i = 3; i < fields.Count; i += 3)
            {
                loadCases.Add(int.Parse(fields[i]));
                factors.Add(double.Parse(fields[i + 2], ggBasic.niDOT));
            }
            return new StructLoadCaseCombination(int.Parse(fields[1]), fields[2].Replace("\r\n", "").Trim('"'), loadCases, factors);
        }
        internal List<int> CaseIds = new List<int>();
        internal List<double> Factors = new List<double>();
        public StructLoadCaseCombination()
        {
        }
        /// <summary>
        /// The case ID list is kept as passed while the factors are copied; null or empty inputs
        /// leave the empty defaults.
        /// </summary>
        internal StructLoadCaseCombination(int id, string name, List<int> caseIDS, List<double> factors) : base(id, name)
        {
            if (caseIDS != null && caseIDS.Count > 0)
                CaseIds = caseIDS;
            if (factors != null && factors.Count > 0)
                Factors.AddRange(factors);
        }
        /// <summary>
        /// Writes per member a line LCC and a line with ID, case ID and factor; missing factors
        /// count as 1 and factors below 1e-6 in size are skipped, so factors 0 and 2 for cases 3
        /// and 4 give only the block for case 4.
        /// </summary>
        public override string ToString()
        {
            string resString = "";
            for(int i = 0; i < CaseIds.Count; i++)
            {
                double fact = 1;
                if (i < Factors.Count)
                    fact = Factors[i];
                if (!(Math.Abs(fact) < 0.000001))
                    resString += "LCC" +  Environment.NewLine + ID.ToString() + ","+ CaseIds[i].ToString() + "," + fact.ToString(ggBasic.niDOT) + Environment.NewLine;
            }
            return resString;
        }
        /// <summary>
        /// Looks each ID up as a load case first and as a combination second, resolving a nested
        /// combination recursively and only once; IDs found in neither add nothing. mCaseIDs is
        /// only passed along.
        /// </summary>
        internal void ResolveLoadGroup(IfcStructuralAnalysisModel m, List<int> mCaseIDs)
        {
            List<IfcStructuralLoadGroup> items = new List<IfcStructuralLoadGroup>(CaseIds.Count);
            foreach (int i in CaseIds)
            {
                StructLoadCase slc = Model.Data.LoadCases[i];
                if (slc != null)
                    items.Add(slc.ifcLoadCase);
                else
                {
                    StructLoadCaseCombination combination = Model.Data.Combinations[i];
                    if (combination != null)
                    {
                        if (combination.mIfcLoadGroup == null)
                            combination.ResolveLoadGroup(m, mCaseIDs);
                        items.Add(combination.mIfcLoadGroup);
                    }
                }
            }
            mIfcLoadGroup = new IfcStructuralLoadGroup(m, Name, Factors, items, false) { Description = ID.ToString() };
        }
    }
}
