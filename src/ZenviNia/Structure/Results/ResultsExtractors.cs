/*
 * Reads analysis results for a list of element or node IDs (Ids) and one load case or combination
 * (CaseId). Results come either from a text results file or from an open St7 results handle. The
 * file readers scan a header for the included cases and return null if CaseId is not among them.
 * They then parse the data block that follows, keep only rows whose ID is in Ids and whose case
 * label matches CaseId, and pad each requested ID that has no row. The handle readers query one
 * result per ID in Ids order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using St7API;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Structure.Results {
    /// <summary>
    /// Parses beam force results from a text results file. The STAND header lists the included
    /// cases, and each EFOR block becomes one ResultSet1dElementForces holding per-element lists of
    /// stations.
    /// </summary>
    public class ResultsExtract1dForces : ResultsExtract1d {
        public ResultsExtract1dForces() { }
        public ResultsExtract1dForces(List<int> elements, IResultCase resultcase, Results1DOption opt, StructureAnalysisModel model) : base(elements, resultcase, opt, model) { }
        /// <summary>
        /// Returns a list with one ResultSet1dElementForces per EFOR block, or an empty list when
        /// no block is present. Returns null when the file is missing or when a STAND line is
        /// reached and CaseId is not in the collected case list.
        /// </summary>
        internal override object GetResultObject(string bdlPath, string warningsString) {
            string filename = GetCaseName();
            if (!File.Exists(bdlPath))
                return null;
            using StreamReader srbdl = new StreamReader(bdlPath);
            string strBDL = srbdl.ReadToEnd();
            List<string> lstLines = FieldCleaner.SplitLines(strBDL);
            List<string> resultCaseName = new List<string>();
            List<string> caseType = new List<string>();
            List<object> results = [];
            for (int i = 0; i < lstLines.Count; i++) {
                string stringLine = lstLines[i];
                if (string.IsNullOrEmpty(stringLine)) {
                    continue;
                }
                // INCLUDECASE is tested before INCLUDE because every INCLUDECASE line also
                // contains INCLUDE. The multi-line form lists one case:type pair per line until
                // ENDCASE. The single form carries the case and type as the second and third colon
                // fields.
                if (stringLine.StartsWith("STAND")) {
                    if (stringLine.Contains("INCLUDECASE")) {
                        i++;
                        for (; i < lstLines.Count; i++) {
                            stringLine = lstLines[i];
                            if (stringLine.StartsWith("ENDCASE")) {
                                break;
                            }
                            // Each listed line needs at least one colon, otherwise indexing field
                            // [1] throws.
                            resultCaseName.Add(stringLine.Trim().Split(':')[0]);
                            caseType.Add(stringLine.Trim().Split(':')[1]);
                        }
                    } else if (stringLine.Contains("INCLUDE")) {
                        string str = stringLine.Split(':')[1].Trim();
                        resultCaseName.Add(str);
                        caseType.Add(stringLine.Split(':')[2].Trim());
                    }

                    // The check runs after either form, and also on a STAND line with neither
                    // form. The case names must match CaseId's plain decimal text, for example
                    // "3".
                    if (!resultCaseName.Contains(CaseId.ToString())) {
                        warningsString += "\nResults for the required load case are not available\nPlease ensure that it is included in the Analysis Settings in the Fooline Software";
                        return null;
                    }
                }
                // In each series list, the outer index is the element in read order and the inner
                // index is the station along that element. All seven lists grow together, so one
                // index selects the same element in each.
                if (stringLine.StartsWith("EFOR")) {
                    List<List<double>> lstaxial = new List<List<double>>();
                    List<List<double>> lsts1 = new List<List<double>>();
                    List<List<double>> lst_s2 = new List<List<double>>();
                    List<List<double>> lst_s3 = new List<List<double>>();
                    List<List<double>> lsts1s = new List<List<double>>();
                    List<List<double>> lsts1e = new List<List<double>>();
                    List<List<double>> pos = new List<List<double>>();
                    List<int> lstIDs = [];
                    string strID = "";
                    // The rows start on the line after the block's header line.
                    i++;
                    // Blank lines before a row group are skipped. The block ends at the first line
                    // whose first field is not an ID, or at a blank line right after a group.
                    while (i < lstLines.Count) {
                        stringLine = lstLines[i];
                        if (string.IsNullOrEmpty(stringLine)) {
                            i++;
                            continue;
                        }
                        string strT = FieldCleaner.GetFirstDataID(stringLine);
                        if (string.IsNullOrEmpty(strT))
                            break;
                        strID = strT;
                        // Convert.ToInt32 throws if the first field is not integer text.
                        if (!Ids.Contains(Convert.ToInt32(strID))) {
                            i++;
                            continue; // we don't want this beam
                        }
                        lstIDs.Add(Convert.ToInt32(strID));

                        List<double> dblAxialList = [];
                        List<double> dbls1List = [];
                        List<double> dbls2List = [];
                        List<double> dbls3List = [];
                        List<double> dblss1List = [];
                        List<double> dblse1List = [];
                        List<double> dblPosList = [];
                        // Consumes consecutive rows that share one ID. The update step runs after
                        // i has been advanced in the body, so toCheck is the next line's ID, and
                        // the loop stops when that ID differs. The bounds check in the body breaks
                        // first when i passes the end, so the update never reads past the list.
                        for (string toCheck = strID; i < lstLines.Count && strID == toCheck; toCheck = FieldCleaner.GetFirstDataID(lstLines[i])) {
                            stringLine = lstLines[i];
                            char[] charArr = stringLine.ToCharArray();
                            // The label is the text before the first two adjacent whitespace
                            // characters, and the numbers follow it. If no such pair exists, the
                            // index stays 0 and the label is empty.
                            int firstIndexOfDoubleSpace = 0;
                            for (int j = 0; j < charArr.Length - 1; j++)
                                if (char.IsWhiteSpace(charArr[j]) && char.IsWhiteSpace(charArr[j + 1])) {
                                    firstIndexOfDoubleSpace = j;
                                    break;
                                }
                            string label = stringLine.Substring(0, firstIndexOfDoubleSpace);
                            string stringLine_SubString = stringLine.Substring(firstIndexOfDoubleSpace);
                            // The label is colon-separated. Field 1 is the station position. A
                            // third field, when present, is the case number, and the row is kept
                            // only if it equals CaseId. Labels with two or fewer fields are always
                            // kept.
                            string[] splt = label.Split(':');
                            bool useResult = false;
                            if (splt.Length > 2) {
                                if (splt[2].Trim() == CaseId.ToString())
                                    useResult = true;
                            } else
                                useResult = true;

                            if (useResult == true) {
                                // The six numbers are stored in file order as axial, s1, s2, s3,
                                // ss1 and se1. Each is parsed with ggBasic.niDOT, so the decimal
                                // separator does not depend on the current culture.
                                List<string> tstls = FieldCleaner.GetDataParts(stringLine_SubString);
                                dblAxialList.Add(double.Parse(tstls[0], ggBasic.niDOT));
                                dbls1List.Add(double.Parse(tstls[1], ggBasic.niDOT));
                                dbls2List.Add(double.Parse(tstls[2], ggBasic.niDOT));
                                dbls3List.Add(double.Parse(tstls[3], ggBasic.niDOT));
                                dblss1List.Add(double.Parse(tstls[4], ggBasic.niDOT));
                                dblse1List.Add(double.Parse(tstls[5], ggBasic.niDOT));
                                string positionText = splt[1].Trim();
                                // A position starting with "Start" maps to 0.0 when it is exactly
                                // "Start" and to 1.0 for any longer text. Any other position is
                                // parsed up to its first whitespace, so "0.2500 x" gives 0.25.
                                if (positionText.StartsWith("Start") == true) {
                                    if (positionText == "Start")
                                        positionText = "0.0000";
                                    else
                                        positionText = "1.0000";
                                    dblPosList.Add(double.Parse(positionText, ggBasic.niDOT));
                                } else {
                                    char[] chardblPos = positionText.ToCharArray();
                                    string stringdblPos = "";
                                    for (int j = 0; j < chardblPos.Length; j++) {
                                        if (char.IsWhiteSpace(chardblPos[j])) break;
                                        stringdblPos += chardblPos[j].ToString();
                                    }
                                    dblPosList.Add(double.Parse(stringdblPos, ggBasic.niDOT));
                                }
                            }
                            // The same blank-or-end test appears again after the group loop, so
                            // one blank line ends both the group and the whole EFOR block.
                            i++;
                            if (lstLines.Count <= i || string.IsNullOrEmpty(lstLines[i]))
                                break;
                        }
                        lstaxial.Add(dblAxialList);
                        lsts1.Add(dbls1List);
                        lst_s2.Add(dbls2List);
                        lst_s3.Add(dbls3List);
                        lsts1s.Add(dblss1List);
                        lsts1e.Add(dblse1List);
                        pos.Add(dblPosList);
                        if (lstLines.Count <= i || string.IsNullOrEmpty(lstLines[i]))
                            break;
                    }
                    // Every requested ID that produced no rows is turned back into its position in
                    // Ids. The ID and empty lists are inserted at that position, so lstIDs stays
                    // paired with each series. For example, with Ids = [4, 7, 9] and 7 missing,
                    // index 1 gets an empty entry. Inserting in ascending order keeps earlier
                    // indices valid.
                    List<int> difference = [.. Ids.Except(lstIDs).Select(IndexOf)];
                    foreach (int toFIll in difference) {
                        warningsString += $"\nNo results are avalible for the element ID {Ids[toFIll]}";
                        lstIDs.Insert(toFIll, Ids[toFIll]);
                        pos.Insert(toFIll, []);
                        lstaxial.Insert(toFIll, []);
                        lsts1.Insert(toFIll, []);
                        lst_s2.Insert(toFIll, []);
                        lst_s3.Insert(toFIll, []);
                        lsts1s.Insert(toFIll, []);
                        lsts1e.Insert(toFIll, []);
                    }
                    // The constructor takes the series in the order axial, s2, ss1, se1, s3, s1,
                    // which differs from the order they were parsed in.
                    results.Add(new ResultSet1dElementForces(lstIDs, filename, ResultSetResults.ForceAxial, ResultSetResults.UnitForce, pos, lstaxial, lst_s2, lsts1s, lsts1e, lst_s3, lsts1));
                }
                if (lstLines.Count < i)
                    break;
            }
            return results;
        }
        /// <summary>
        /// Maps an ID to its index in Ids, or -1 if absent. Duplicate IDs resolve to their first
        /// index.
        /// </summary>
        private int IndexOf(int id) => Ids.IndexOf(id);
    }
    /// <summary>
    /// Base for the 2D plate extractors. It adds only the Results2DOption given to its constructor.
    /// </summary>
    public class ResultsExtract2d : ResultsExtract {
        internal Results2DOption Options;
        public ResultsExtract2d() { }
        public ResultsExtract2d(List<int> elements, IResultCase resultcase, Results2DOption opt, StructureAnalysisModel model) : base(elements, resultcase, model) => Options = opt;
    }
    /// <summary>
    /// Reads node displacements, either from an open St7 handle or from a text results file.
    /// </summary>
    public class ResultsExtractNodeDisplacement : ResultsExtract {
        public ResultsExtractNodeDisplacement(List<int> ids, IResultCase resultcase, StructureAnalysisModel model) : base(ids, resultcase, model) { }
        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        internal List<object> EmptyDisplacementResults()
        {
            return [];
        }
        /// <summary>
        /// Queries one displacement per ID in Ids order. For a combination, the result index is
        /// offset by bufferSize: bufferSize 10 and CaseId 2 give 12. A load case uses CaseId
        /// directly.
        /// </summary>
        internal override List<object> GetResultsByIndex(int handleSTAND, int bufferSize) {
            List<int> lstNodeIDs = [];
            List<Vector3d> lstPostive = new List<Vector3d>();
            Vector3d vecMax = new Vector3d();
            Vector3d vecMin = new Vector3d();
            // The returned set is labelled with the model's name for the case or combination, not
            // with GetCaseName.
            string identifier = IsCombination ? Model.Data.Combinations[CaseId].Name : Model.Data.LoadCases[CaseId].Name;
            int mode = (IsCombination ? bufferSize : 0) + CaseId;
            foreach (int node in Ids) {
                _ = Model.Data.Nodes[node];
                double[] results = new double[6];
                St7.St7GetNodeResult(handleSTAND, St7.rtNodeDisp, node, mode, results);
                // Only the first three of the six returned values, the translations, form the
                // vector.
                Vector3d pntResult = new Vector3d(results[0], results[1], results[2]);
                // vecMax keeps the longest vector seen, starting from a zero vector.
                if (pntResult.Length > vecMax.Length)
                    vecMax = pntResult;
                if (pntResult.Length < vecMin.Length)
                    vecMin = pntResult;
                lstNodeIDs.Add(node);
                lstPostive.Add(pntResult);
            }
            // Always returns exactly one ResultSetNode, with IDs in the same order as Ids.
            return [new ResultSetNode(lstNodeIDs, identifier, ResultSetResults.Displacement, ResultSetResults.UnitLength, lstPostive, vecMax, vecMin)];
        }
        /// <summary>
        /// Returns one ResultSetNode per NODE. block, or an empty list when no block is found.
        /// Returns null when the file is missing or the NODER case check fails.
        /// </summary>
        internal override List<object> GetResultObjects(string bdlPath, string warningsString) {
            string filename = GetCaseName();
            if (!File.Exists(bdlPath))
                return null;
            //Read Results
            using StreamReader srbdl = new StreamReader(bdlPath);
            string strBDL = srbdl.ReadToEnd();
            List<string> lstLines = FieldCleaner.SplitLines(strBDL);

            //To check if the Case is present
            List<string> resultCaseName = [];
            List<string> caseType = [];

            List<object> results = [];
            for (int i = 0; i < lstLines.Count; i++) {
                string stringLine = lstLines[i];
                if (string.IsNullOrEmpty(stringLine)) {
                    continue;
                }
                // The STAND line's second colon field must equal GetCaseName. If it does not,
                // reading stops with an empty list, which differs from the null returned by the
                // case check below.
                if (stringLine.StartsWith("STAND") && stringLine.Split(':')[1].Trim() != filename)
                    return new List<object>();
                // The NODER header supplies the included cases. Its two INCLUDE forms are parsed
                // as in the beam reader, and the same CaseId check follows.
                if (stringLine.StartsWith("NODER")) {
                    if (stringLine.Contains("INCLUDECASE")) {
                        i++;
                        for (; i < lstLines.Count; i++) {
                            stringLine = lstLines[i];
                            if (stringLine.StartsWith("ENDCASE")) {
                                break;
                            }
                            resultCaseName.Add(stringLine.Trim().Split(':')[0]);
                            caseType.Add(stringLine.Trim().Split(':')[1]);
                        }
                    } else if (stringLine.Contains("INCLUDE")) {
                        string str = stringLine.Split(':')[1].Trim();
                        resultCaseName.Add(str);
                        caseType.Add(stringLine.Split(':')[2].Trim());
                    }

                    if (!resultCaseName.Contains(CaseId.ToString())) {
                        warningsString += "\nResults for the required load case are not available\nPlease ensure that it is included in the Analysis Settings in the Fooline Software";
                        return null;
                    }
                }
                // NODE. opens the data block. The first data row is on the next line.
                if (stringLine.StartsWith("NODE.")) {
                    List<int> lstIDs = [];
                    List<Vector3d> jaggedTranslations = [];

                    //  These are used to find the min/max
                    Vector3d vecMax = new Vector3d();
                    Vector3d vecMin = new Vector3d();

                    i++;
                    while (i < lstLines.Count) {
                        stringLine = lstLines[i];
                        if (string.IsNullOrEmpty(stringLine)) {
                            i++;
                            continue;
                        }


                        // Rows come in two layouts. In the whitespace layout, the ID is the first
                        // data field and the label ends at the first double whitespace. In the tab
                        // layout, the label is the text before the first tab.
                        int indexOfTab = stringLine.IndexOf('\t');
                        int id = 0;
                        //If Id is not enclosed by Tab
                        if (indexOfTab < 0) {
                            // An empty ID field ends the block, as in the beam reader.
                            string idStr = FieldCleaner.GetFirstDataID(stringLine);
                            if (string.IsNullOrEmpty(idStr))
                                break;
                            else {
                                // If the ID text does not parse, id stays 0.
                                int.TryParse(idStr, out id);
                            }

                            char[] charArr = stringLine.ToCharArray();
                            for (int j = 0; j < charArr.Length - 1; j++)
                                if (char.IsWhiteSpace(charArr[j]) && char.IsWhiteSpace(charArr[j + 1])) {
                                    indexOfTab = j;
                                    break;
                                }
                        }
                        //If Id id enclosed by Tab
                        //Example (Location Tab Id Tab locx Tab Locy Tab Locz Tab RCNum Tab UX Tab UY Tab UZ)
                        else {
                            string shortStr = stringLine.Substring(0, indexOfTab);
                            if (shortStr.ToLower().StartsWith("nd")) {
                                // The "nd" prefix is dropped before parsing the ID. If parsing
                                // fails, id stays 0 and the row is skipped unless 0 was requested.
                                shortStr = shortStr.Substring(2).Trim();
                            }
                            int.TryParse(shortStr, out id);
                        }

                        // Rows for IDs that were not requested are skipped without being parsed.
                        if (!Ids.Contains(id)) {
                            i++;
                            continue;
                        }

                        string idStrRT = stringLine.Substring(0, indexOfTab);
                        string stringLine_SubString = stringLine.Substring(indexOfTab);
                        // Here the case number is the second colon field of the label. Labels
                        // without a colon are always kept.
                        string[] strRT = idStrRT.Split(':');

                        bool useResult = false;
                        if (strRT.Length > 1) {
                            if (strRT[1].Trim() == CaseId.ToString()) {
                                useResult = true;
                            }
                        } else
                            useResult = true;

                        if (useResult) {
                            lstIDs.Add(id);
                            List<string> tst = FieldCleaner.GetDataParts(stringLine_SubString);
                            // The first three data fields after the label are the X, Y and Z
                            // translations.
                            jaggedTranslations.Add(new Vector3d(double.Parse(tst[0], ggBasic.niDOT), double.Parse(tst[1], ggBasic.niDOT), double.Parse(tst[2], ggBasic.niDOT)));
                        }
                        i++;
                        if (lstLines.Count <= i || string.IsNullOrEmpty(lstLines[i]))
                            break;
                    }
                    // A requested node without a row gets a zero vector, and its ID goes into lstIDs
                    // at the same place, so lstIDs and jaggedTranslations stay paired.
                    List<int> difference = [.. Ids.Except(lstIDs).Select(IndexOf)];
                    foreach (int toFIll in difference) {
                        warningsString += $"\nNo results are avalible for the node ID {Ids[toFIll]}";
                        lstIDs.Insert(toFIll, Ids[toFIll]);
                        jaggedTranslations.Insert(toFIll, new Vector3d());
                    }
                    // Min and max are seeded from the first vector. When Ids is non-empty there is
                    // always an entry at [0], because every requested ID is padded in. For lengths
                    // 3, 5 and 1, vecMax has length 5 and vecMin has length 1.
                    vecMax = jaggedTranslations[0];
                    vecMin = jaggedTranslations[0];

                    for (int j = 1; j < jaggedTranslations.Count; j++) {
                        Vector3d pntResult = jaggedTranslations[j];
                        if (pntResult.Length > vecMax.Length)
                            vecMax = pntResult;
                        if (pntResult.Length < vecMin.Length)
                            vecMin = pntResult;
                    }
                    results.Add(new ResultSetNode(lstIDs, filename, ResultSetResults.Displacement, ResultSetResults.UnitLength, jaggedTranslations, vecMax, vecMin));
                }
                // Ends the outer scan once the block has consumed the rest of the file.
                if (i >= lstLines.Count)
                    break;
            }
            return results;
        }
        /// <summary>
        /// Maps an ID to its first index in Ids. It is used only on IDs taken from Ids, so the
        /// result is never -1.
        /// </summary>
        private int IndexOf(int id) => Ids.IndexOf(id);
    }
    /// <summary>
    /// Adds only constructors that forward to ResultsExtract2d.
    /// </summary>
    public class ResultsExtract2dPrincipalStress : ResultsExtract2d {
        public ResultsExtract2dPrincipalStress() { }
        public ResultsExtract2dPrincipalStress(List<int> elements, IResultCase resultcase, Results2DOption opt, StructureAnalysisModel model) : base(elements, resultcase, opt, model) { }
    }
    public class ResultsExtract2dProjectStress : ResultsExtract2d {
        /// <summary>
        /// Flags that select projected stress outputs. Only a parameterless constructor is
        /// declared, so the flags and Options are set after construction.
        /// </summary>
        internal bool ProjectStressX, ProjectStressY, ProjectStressXY, ProjectStressAngle, ProjectStressPrincipal;
        public ResultsExtract2dProjectStress() { }
    }
    public class ResultsExtract2dDerivedStress : ResultsExtract2d {
        /// <summary>
        /// Flags that select derived stress outputs. They are set after the parameterless
        /// constructor.
        /// </summary>
        internal bool DerivedStressVonMises, DerivedStressMajor, DerivedStressMinor, DerivedStressShear, DerivedStressAngle;
        public ResultsExtract2dDerivedStress() { }
    }
    public class ResultsExtract2dDerivedForces : ResultsExtract2d {
        /// <summary>
        /// Flags that select derived force and moment outputs. They are set after the parameterless
        /// constructor.
        /// </summary>
        internal bool DerivedForceX, DerivedForceY, DerivedForceXY, DerivedMomentX, DerivedMomentY, DerivedMomentXY;
        public ResultsExtract2dDerivedForces() { }
    }
    public class ResultsExtract2dProjectStrain : ResultsExtract2d {
        /// <summary>
        /// Flags that select projected strain outputs. They are set after the parameterless
        /// constructor.
        /// </summary>
        internal bool ProjectStrainX, ProjectStrainY, ProjectStrainXY, ProjectStrainAngle, ProjectStrainPrincipal;
        public ResultsExtract2dProjectStrain() { }
    }
    public class ResultsExtract2dDerivedStrain : ResultsExtract2d {
        /// <summary>
        /// Flags that select derived strain outputs. They are set after the parameterless
        /// constructor.
        /// </summary>
        internal bool DerivedStrainVonMises, DerivedStrainMajor, DerivedStrainMinor, DerivedStrainShear, DerivedStrainAngle;
        public ResultsExtract2dDerivedStrain() { }
    }
    /// <summary>
    /// Reads node reaction forces, from an St7 handle or a text results file, in the same shape as
    /// the displacement reader.
    /// </summary>
    public class ResultsExtractNodeReactionF : ResultsExtract {
        public ResultsExtractNodeReactionF(List<int> ids, IResultCase resultcase, StructureAnalysisModel model) : base(ids, resultcase, model) { }
        public ResultsExtractNodeReactionF(int id, IResultCase resultcase, StructureAnalysisModel model) : base(id, resultcase, model) { }
        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        internal List<object> EmptyReactionResults() {
            return [];
        }
        /// <summary>
        /// Same query pattern and bufferSize offset as the displacement reader, but it reads
        /// reaction results and labels them as external forces in force units.
        /// </summary>
        internal override List<object> GetResultsByIndex(int handleSTAND, int bufferSize) {
            List<int> lstNodeIDs = [];
            List<Vector3d> lstPostive = new List<Vector3d>();
            Vector3d vecMax = new Vector3d();
            Vector3d vecMin = new Vector3d();
            string identifier = IsCombination ? Model.Data.Combinations[CaseId].Name : Model.Data.LoadCases[CaseId].Name;
            int mode = (IsCombination ? bufferSize : 0) + CaseId;
            foreach (int node in Ids) {
                _ = Model.Data.Nodes[node];
                double[] results = new double[6];
                St7.St7GetNodeResult(handleSTAND, St7.rtNodeReact, node, mode, results);
                Vector3d pntResult = new Vector3d(results[0], results[1], results[2]);
                if (pntResult.Length > vecMax.Length)
                    vecMax = pntResult;
                if (pntResult.Length < vecMin.Length)
                    vecMin = pntResult;
                lstNodeIDs.Add(node);
                lstPostive.Add(pntResult);
            }
            return [new ResultSetNode(lstNodeIDs, identifier, ResultSetResults.ExternalForces, ResultSetResults.UnitForce, lstPostive, vecMax, vecMin)];
        }

        /// <summary>
        /// Returns a single ResultSetNode rather than a list, and null when no NODE. block is
        /// found. A STAND case-name mismatch returns an empty List&lt;object&gt; as the object.
        /// </summary>
        internal override object GetResultObject(string bdlPath, string warningsString) {
            string filename = GetCaseName();
            if (!File.Exists(bdlPath))
                return null;
            object result = null;

            //Read Results
            using StreamReader srbdl = new StreamReader(bdlPath);
            string strBDL = srbdl.ReadToEnd();
            List<string> lstLines = FieldCleaner.SplitLines(strBDL);

            //To check if the Case is present
            List<string> resultCaseName = []; ;
            List<string> caseType = [];


            for (int i = 0; i < lstLines.Count; i++) {
                string stringLine = lstLines[i];
                if (string.IsNullOrEmpty(stringLine)) {
                    continue;
                }
                // As in the displacement reader, a STAND line whose second colon field differs
                // from GetCaseName stops reading.
                if (stringLine.StartsWith("STAND") && stringLine.Split(':')[1].Trim() != filename)
                    return new List<object>();
                if (stringLine.StartsWith("NODER")) {
                    if (stringLine.Contains("INCLUDECASE")) {
                        i++;
                        for (; i < lstLines.Count; i++) {
                            stringLine = lstLines[i];
                            if (stringLine.StartsWith("ENDCASE"))
                                break;
                            resultCaseName.Add(stringLine.Trim().Split(':')[0]);
                            caseType.Add(stringLine.Trim().Split(':')[1]);
                        }
                    } else if (stringLine.Contains("INCLUDE")) {
                        string stringLXine = stringLine.Split(':')[1].Trim();
                        resultCaseName.Add(stringLXine);
                        caseType.Add(stringLine.Split(':')[2].Trim());
                    }

                    if (!resultCaseName.Contains(CaseId.ToString())) {
                        warningsString += "\nResults for the required load case are not available\nPlease ensure that it is included in the Analysis Settings in the Fooline Software";
                        return null;
                    }
                }
                if (stringLine.StartsWith("NODE.")) {
                    List<int> lstIDs = [];
                    List<Vector3d> lstPostive = new List<Vector3d>();

                    //  These are used to find the min/max
                    Vector3d vecMax = new Vector3d();
                    Vector3d vecMin = new Vector3d();

                    i++;
                    while (i < lstLines.Count) {
                        stringLine = lstLines[i];
                        if (string.IsNullOrEmpty(stringLine)) {
                            i++;
                            continue;
                        }


                        int indexOfTab = stringLine.IndexOf('\t');
                        int id = 0;
                        //If Id is not enclosed by Tab
                        if (indexOfTab < 0) {
                            string idStr = FieldCleaner.GetFirstDataID(stringLine);
                            if (string.IsNullOrEmpty(idStr))
                                break;
                            else {
                                int.TryParse(idStr, out id);
                            }

                            char[] charArr = stringLine.ToCharArray();
                            for (int j = 0; j < charArr.Length - 1; j++)
                                if (char.IsWhiteSpace(charArr[j]) && char.IsWhiteSpace(charArr[j + 1])) {
                                    indexOfTab = j;
                                    break;
                                }
                        }
                        //If Id is enclosed by Tab
                        //Example (Location Tab Id Tab locx Tab Locy Tab Locz Tab RCNum Tab UX Tab UY Tab UZ)
                        else {
                            string shortStr = stringLine.Substring(0, indexOfTab);
                            // In the tab layout, a leading "location" word, eight characters long,
                            // is removed before the ID is parsed. If parsing fails, id is 0.
                            if (shortStr.ToLower().StartsWith("location")) {
                                shortStr = shortStr.Substring(8).Trim();
                            }
                            int.TryParse(shortStr, out id);
                        }

                        if (!Ids.Contains(id)) {
                            i++;
                            continue;
                        }

                        string idStrRT = stringLine.Substring(0, indexOfTab);
                        string stringLine_SubString = stringLine.Substring(indexOfTab);
                        string[] strRT = idStrRT.Split(':');

                        bool useResult = false;
                        // The case number is the second colon field of the label, and rows for
                        // other cases are dropped.
                        if (strRT.Length > 1) {
                            if (strRT[1].Trim() == CaseId.ToString())
                                useResult = true;
                        } else
                            useResult = true;
                        if (useResult) {
                            lstIDs.Add(id);
                            List<string> tst = FieldCleaner.GetDataParts(stringLine_SubString);
                            // The first three data fields form the reaction force vector.
                            lstPostive.Add(new Vector3d(double.Parse(tst[0], ggBasic.niDOT), double.Parse(tst[1], ggBasic.niDOT), double.Parse(tst[2], ggBasic.niDOT)));
                        }
                        i++;
                        if (lstLines.Count <= i || string.IsNullOrEmpty(lstLines[i]))
                            break;
                    }

                    // Each requested node with no row gets a zero vector at its index in Ids, so
                    // lstIDs and lstPostive stay paired.
                    List<int> difference = [.. Ids.Except(lstIDs).Select(IndexOf)];
                    foreach (int toFIll in difference) {
                        warningsString += $"\nNo results are avalible for the node ID {Ids[toFIll]}";
                        lstIDs.Insert(toFIll, Ids[toFIll]);
                        lstPostive.Insert(toFIll, new Vector3d());
                    }
                    // Seeding from [0] means vecMin and vecMax are both actual entries.
                    vecMax = lstPostive[0];
                    vecMin = lstPostive[0];

                    for (int j = 1; j < lstPostive.Count; j++) {
                        Vector3d pntResult = lstPostive[j];
                        if (pntResult.Length > vecMax.Length)
                            vecMax = pntResult;
                        if (pntResult.Length < vecMin.Length)
                            vecMin = pntResult;
                    }
                    // Only the last NODE block read is returned.
                    result = new ResultSetNode(lstIDs, filename, ResultSetResults.ExternalForces, ResultSetResults.UnitForce, lstPostive, vecMax, vecMin);
                }
                if (lstLines.Count < i)
                    break;
            }
            return result;
        }
        /// <summary>
        /// Maps an ID to its first index in Ids. It is used only on IDs taken from Ids.
        /// </summary>
        private int IndexOf(int id) => Ids.IndexOf(id);
    }
}
