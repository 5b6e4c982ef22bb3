using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Rhino.Geometry;
using St7 = St7API.St7;

namespace ZenviNia.Structure.Results
{
    public class ResultsExtractNodeReactionM : ResultsExtract
    {
        public ResultsExtractNodeReactionM(List<int> ids, StructLoads.IResultCase resultcase, StructureAnalysisModel model)
            : base(ids, resultcase, model)
        {}
        internal List<object> NewResultList()
        {
            return new List<object>();
        }
        internal override List<object> GetResultsByIndex(int modelId, int combinationOffset)
        {
            List<int> nids = new List<int>();
            List<Vector3d> forces = new List<Vector3d>();
            Vector3d max = new Vector3d(), min = new Vector3d();
            Vector3d v;
            // For a combination the solver case number is CaseId offset by combinationOffset; for a plain load
            // case combinationOffset is ignored and CaseId is used as is.
            int caseNo = (IsCombination ? combinationOffset : 0) + CaseId;
            string caseName = IsCombination ? Model.Data.Combinations[CaseId].Name : Model.Data.LoadCases[CaseId].Name;
            foreach (int id in Ids)
            {
                StructNode sn = Model.Data.Nodes[id];
                double[] results = new double[6];
                // Node reactions are read; the reaction moments are taken from slots
                // 3 to 5 of the six-value buffer, so slots 0 to 2 are not used here.
                St7.St7GetNodeResult(modelId, St7.rtNodeReact, id, caseNo, results);
                v = new Vector3d(results[3], results[4], results[5]);
                // Max and min compare vector lengths, not components. Min starts at the first
                // node's vector.
                if (v.Length > max.Length)
                    max = v;
                if (nids.Count == 0 || v.Length < min.Length)
                    min = v;
                nids.Add(id);
                forces.Add(v);
            }
            // A single result set for all requested nodes, with nids and forces kept in the same
            // order as Ids.
            return new List<object>() { new ResultSetNode(nids, caseName, EmbeddedStringTable.LookupString(21814), EmbeddedStringTable.LookupString(22712), forces, max, min) };
        }
        /// <summary>
        /// Parses an exported text report instead of asking the solver. It returns null when the
        /// file is missing, an empty list when the SRSS option line differs, and otherwise the last
        /// reaction block parsed or null.
        /// </summary>
        internal override object GetResultObject(string file, string key)
        {
            if (System.IO.File.Exists(file))
            {
                ResultSet ri = null;
                List<string> s = FieldCleaner.SplitLines(new StreamReader(file).ReadToEnd());
                List<string> load_ids = new List<string>(), load_factors = new List<string>();
                for (int i = 0; i < s.Count; i++)
                {
                    string line = s[i];
                    if(string.IsNullOrEmpty(line))
                        continue;
                    // Any other Options value stops parsing and returns an empty list, not null.
                    if (line.StartsWith("Options") && line.Split(':')[1].Trim() != "Include Loads in SRSS")
                        return new List<object>();
                    if (line.StartsWith("Combination"))
                    {
                        if (line.StartsWith("Combination Factors"))
                        {
                            i++;
                            // Every line up to "Combination Results" is read as "id:factor". A
                            // line with no colon throws.
                            for (; i<s.Count; i++)
                            {
                                line = s[i];
                                if (line.StartsWith("Combination Results"))
                                    break;
                                load_ids.Add(line.Trim().Split(':')[0]);
                                load_factors.Add(line.Trim().Split(':')[1]);
                            }
                        }
                        else if(line.StartsWith("Combination Case"))
                        {
                            string[] arr = line.Split(':');
                            string cid = arr[1].Trim();
                            load_ids.Add(cid);
                            load_factors.Add(line.Split(':')[2].Trim());
                        }
                        // When CaseId is not among the listed case ids, parsing stops with null.
                        // Appending to key only changes the local copy, so the caller never sees
                        // that text.
                        if (!load_ids.Contains(CaseId.ToString()))
                        {
                            key += "RESULT-STRAND7-COMBINATION_FACTORS_NOT_FOUND";
                            return null;
                        }
                    }
                    if (line.StartsWith(EmbeddedStringTable.LookupString(24142), System.StringComparison.Ordinal))
                    {
                        List<int> nids = new List<int>();
                        List < Vector3d > forces = new List<Vector3d>();
                        Vector3d max = new Vector3d(), min = new Vector3d(), f;
                        string id = "";
                        // Reads consecutive node rows, from the line after the header, until a row
                        // with no node id, a blank row or the end of the file.
                        i++;
                        while (i < s.Count)
                        {
                            line = s[i];
                            if(string.IsNullOrEmpty(line))
                            {
                                i++;
                                continue;
                            }
                            string s2 = FieldCleaner.GetFirstDataID(line);
                            if (string.IsNullOrEmpty(s2))
                                break;
                            id = s2;
                            // Nodes that were not requested are skipped.
                            if (!Ids.Contains(Convert.ToInt32(id))) { i++; continue; }
                            line = s[i];
                            char[] chars = line.ToCharArray();
                            int ind = 0;
                            // Finds the first run of two whitespace characters, which splits the
                            // "node:case" prefix from the value columns. If no such run exists,
                            // the whitespace that ends the field after the last ':' splits them.
                            for (int j = 0; j < chars.Length - 1; j++)
                                if (char.IsWhiteSpace(chars[j]) && char.IsWhiteSpace(chars[j + 1]))
                                {
                                    ind = j;
                                    break;
                                }
                            if (ind == 0)
                                ind = FieldCleaner.EndOfLastColonField(line);
                            string[] left = line.Substring(0, ind).Split(':');
                            string right = line.Substring(ind);
                            bool find = false;
                            // Only rows whose case field matches CaseId exactly as text are kept.
                            if (left[1].Trim() == CaseId.ToString())
                                find = true;
                            if (find)
                            {
                                nids.Add(Convert.ToInt32(id));
                                List<string> ss = FieldCleaner.GetDataParts(right);
                                // Values 3 to 5 of the row are the moments, matching the solver
                                // path.
                                forces.Add(new Vector3d(double.Parse(ss[3]), double.Parse(ss[4]), double.Parse(ss[5]) ));
                            }
                            i++;
                            if (s.Count <= i || string.IsNullOrEmpty(s[i]))
                                break;
                        }
                        // forces is put in Ids order, with a zero vector for each requested node
                        // that has no row, so it lines up with Ids as in the solver path.
                        foreach (int nid in Ids.Except(nids).Select(a => Ids.IndexOf(a)).ToList())
                            key = key + "No Result Found For Node" + Ids[nid].ToString();
                        forces = Ids.Select(n => nids.Contains(n) ? forces[nids.IndexOf(n)] : new Vector3d()).ToList();
                        // Needs at least one requested id, or forces[0] throws.
                        max = forces[0];
                        min = forces[0];
                        for (int j = 1; j < Ids.Count; j++)
                        {
                            f = forces[j];
                            if (f.Length > max.Length)
                                max = f;
                            if (f.Length < min.Length)
                                min = f;
                        }
                        ri = new ResultSetNode(Ids, GetCaseName(), "Node Reactions", "N,Nm,gRot", forces, max, min);
                    }
                    if (s.Count < i)
                        break;
                }
                return ri;
            }
            return null;
        }
    }

    public class ResultsExtractModalFreq : ResultsExtract
    {
        public ResultsExtractModalFreq()
        {
        }
    }
}
