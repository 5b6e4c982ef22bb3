/*
 * Turns beam end forces and moments into ResultSet1dElements objects, one per selected component,
 * either from an open analysis model or from a text results file. Six flags set by the constructor
 * choose the components, and both paths add the sets in the order Fx, Mx, Fy, My, axial, torque,
 * whatever order their values are gathered in. GetResultsByIndex asks the solver API about each
 * member in Ids and stores two samples per member, with the member's two node ids as positions.
 * GetResultObjects scans the file for a case listing and a result block, groups the lines by
 * member, aligns them with Ids and computes the extremes. Both paths honour
 * Options.AbsoluteValues, and every set they build keeps its per-member lists in Ids order.
 */
using ZenviNia.Structure.StructLoads;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#pragma warning disable CA1708, IDE1006

namespace ZenviNia.Structure.Results
{
    /// <summary>
    /// Adds the six component switches to the base extractor; the base supplies Ids, CaseId,
    /// IsCombination, Model and Options, which both extraction paths read.
    /// </summary>
    public class ResultsExtract1dForce : ResultsExtract1d
    {
        /// <summary>
        /// Each flag decides whether its component gets a result set; a cleared flag means that set
        /// is neither created nor filled, so the returned list shrinks rather than holding
        /// placeholders.
        /// </summary>
        internal bool ExtractFx;
        internal bool ExtractFy;
        internal bool ExtractAxial;
        internal bool ExtractMx;
        internal bool ExtractMy;
        internal bool ExtractTorque;
        /// <summary>
        /// Leaves all six flags false, so until they are set both extraction methods add no
        /// component sets.
        /// </summary>
        public ResultsExtract1dForce()
            : base()
        {
        }
        /// <summary>
        /// The element list, case, options and model go to the base; the six booleans are copied
        /// unchanged, one per component flag.
        /// </summary>
        public ResultsExtract1dForce(List<int> elements, IResultCase resultcase, bool fx, bool fy, bool axial, bool mx, bool my, bool torque, Results1DOption opt, StructureAnalysisModel model)
            : base(elements, resultcase, opt, model)
        {
            this.ExtractFx = fx;
            this.ExtractFy = fy;
            this.ExtractAxial = axial;
            this.ExtractMx = mx;
            this.ExtractMy = my;
            this.ExtractTorque = torque;
        }
        /// <summary>
        /// Builds the enabled sets first, then fills them member by member from the solver's end
        /// results, updating each set's running min and max as samples arrive.
        /// </summary>
        internal override List<object> GetResultsByIndex(int modelId, int combinationOffset)
        {
            List<object> results = new List<object>();
            // The title comes from the combination table or the load case table depending on
            // IsCombination; CaseId indexes whichever one is chosen.
            string title = IsCombination ? Model.Data.Combinations[CaseId].Name : Model.Data.LoadCases[CaseId].Name;
            // Every member contributes exactly two samples, one per end, so two is used as each
            // sample list's initial capacity.
            int nbSample = 2;
            ResultSet1dElements fxresult = null;
            ResultSet1dElements fyresult = null;
            ResultSet1dElements fzresult = null;
            ResultSet1dElements mxresult = null;
            ResultSet1dElements myresult = null;
            ResultSet1dElements mzresult = null;
            // Moment sets get the force units with the second unit string appended, while force
            // sets use the force units alone.
            string units = EmbeddedStringTable.LookupString(21036);
            string componentUnits = EmbeddedStringTable.LookupString(21049);
            // The creation order here fixes the order of the returned list (Fx, Mx, Fy, My, axial,
            // torque), even though the loop below fills the sets in a different order.
            if (ExtractFx)
            {
                fxresult = new ResultSet1dElements(Ids, title, EmbeddedStringTable.LookupString(21055), units);
                results.Add(fxresult);
            }
            if (ExtractMx)
            {
                mxresult = new ResultSet1dElements(Ids, title, EmbeddedStringTable.LookupString(21443), units + componentUnits);
                results.Add(mxresult);
            }
            if (ExtractFy)
            {
                fyresult = new ResultSet1dElements(Ids, title, EmbeddedStringTable.LookupString(21456), units);
                results.Add(fyresult);
            }
            if (ExtractMy)
            {
                myresult = new ResultSet1dElements(Ids, title, EmbeddedStringTable.LookupString(21476), units + componentUnits);
                results.Add(myresult);
            }
            if (ExtractAxial)
            {
                fzresult = new ResultSet1dElements(Ids, title, EmbeddedStringTable.LookupString(21493), units);
                results.Add(fzresult);
            }
            if (ExtractTorque)
            {
                mzresult = new ResultSet1dElements(Ids, title, EmbeddedStringTable.LookupString(21377), units + componentUnits);
                results.Add(mzresult);
            }
            // Combinations are addressed after an offset, load cases directly: with CaseId 2 a
            // combination with offset 10 gives 12, while a load case gives 2.
            int lc = (IsCombination ? combinationOffset : 0) + CaseId;
            for (int i = 0; i < Ids.Count; i++)
            {
                int member = Ids[i];
                // Ids values serve both as keys into Model.Data.Beams and as the member number
                // passed to the solver, so each id must exist in both.
                Structure.Elements.StructElem lmem = Model.Data.Beams[member];
                int type = 0;
                double[] forces = new double[4096];
                // The solver writes this member's results into forces; the blocks below read index
                // k and k+6 as the two samples of one component, for k from 0 to 5.
                St7API.St7.St7GetBeamResultEndPos(modelId, 1, 0, member, lc, ref type, forces);
                // The positions are the member's first two node ids stored as doubles, and the
                // same list instance is added to every enabled set for this member.
                List<double> pos = new List<double>(2);
                pos.Add(lmem.NodeIds[0]);
                pos.Add(lmem.NodeIds[1]);
                // Fx uses indices 0 and 6. The running extremes start from the set's current mMin
                // and mMax, so after the loop they cover all members, not just this one.
                if (ExtractFx)
                {
                    double fmax = fxresult.mMax;
                    double fmin = fxresult.mMin;
                    List<double> fres = new List<double>(nbSample);
                    // With absolute values both samples and the extremes use magnitudes: forces[0]
                    // = -5 and forces[6] = 3 store 5 and 3, and the minimum can fall no higher
                    // than 3.
                    if (Options.AbsoluteValues)
                    {
                        double f = Math.Abs(forces[0]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = Math.Abs(forces[6]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    else
                    {
                        double f = forces[0];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = forces[6];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    // Samples, extremes and positions are appended together, which keeps mResults
                    // and mPos index-aligned with Ids.
                    fxresult.mResults.Add(fres);
                    fxresult.mMax = fmax;
                    fxresult.mMin = fmin;
                    fxresult.mPos.Add(pos);
                }
                // Fy pairs indices 2 and 8, in the same pattern as Fx.
                if (ExtractFy)
                {
                    double fmax = fyresult.mMax;
                    double fmin = fyresult.mMin;
                    List<double> fres = new List<double>(nbSample);
                    if (Options.AbsoluteValues)
                    {
                        double f = Math.Abs(forces[2]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = Math.Abs(forces[8]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    else
                    {
                        double f = forces[2];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = forces[8];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    fyresult.mResults.Add(fres);
                    fyresult.mMax = fmax;
                    fyresult.mMin = fmin;
                    fyresult.mPos.Add(pos);
                }
                // The axial set is filled from indices 4 and 10.
                if (ExtractAxial)
                {
                    double fmax = fzresult.mMax;
                    double fmin = fzresult.mMin;
                    List<double> fres = new List<double>(nbSample);
                    if (Options.AbsoluteValues)
                    {
                        double f = Math.Abs(forces[4]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = Math.Abs(forces[10]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    else
                    {
                        double f = forces[4];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = forces[10];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    fzresult.mResults.Add(fres);
                    fzresult.mMax = fmax;
                    fzresult.mMin = fmin;
                    fzresult.mPos.Add(pos);
                }
                // Mx reads indices 1 and 7.
                if (ExtractMx)
                {
                    double fmax = mxresult.mMax;
                    double fmin = mxresult.mMin;
                    List<double> fres = new List<double>(nbSample);
                    if (Options.AbsoluteValues)
                    {
                        double f = Math.Abs(forces[1]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = Math.Abs(forces[7]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    else
                    {
                        double f = forces[1];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = forces[7];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    mxresult.mResults.Add(fres);
                    mxresult.mMax = fmax;
                    mxresult.mMin = fmin;
                    mxresult.mPos.Add(pos);
                }
                // Torque reads indices 5 and 11.
                if (ExtractTorque)
                {
                    double fmax = mzresult.mMax;
                    double fmin = mzresult.mMin;
                    List<double> fres = new List<double>(nbSample);
                    if (Options.AbsoluteValues)
                    {
                        double f = Math.Abs(forces[5]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = Math.Abs(forces[11]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    else
                    {
                        double f = forces[5];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = forces[11];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    mzresult.mResults.Add(fres);
                    mzresult.mMax = fmax;
                    mzresult.mMin = fmin;
                    mzresult.mPos.Add(pos);
                }
                // My reads indices 3 and 9. It is filled last here but sits fourth in the returned
                // list.
                if (ExtractMy)
                {
                    double fmax = myresult.mMax;
                    double fmin = myresult.mMin;
                    List<double> fres = new List<double>(nbSample);
                    if (Options.AbsoluteValues)
                    {
                        double f = Math.Abs(forces[3]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = Math.Abs(forces[9]);
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    else
                    {
                        double f = forces[3];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                        f = forces[9];
                        fmin = Math.Min(fmin, f);
                        fmax = Math.Max(fmax, f);
                        fres.Add(f);
                    }
                    myresult.mResults.Add(fres);
                    myresult.mMax = fmax;
                    myresult.mMin = fmin;
                    myresult.mPos.Add(pos);
                }
            }
            return results;
        }
        /// <summary>
        /// Parses a saved text results file for the current case and returns null when the file is
        /// missing or the case is not listed in it; otherwise it returns the sets built from the
        /// result block, which is an empty list if no block header is found.
        /// </summary>
        internal override List<object> GetResultObjects(string filename, string multiple)
        {
            // The case name from GetCaseName becomes the title of every set this path builds, in
            // place of the model table lookup used by GetResultsByIndex.
            string specifiedLoadName = GetCaseName();
            if (File.Exists(filename))
            {
                List<object> results = new List<object>();
                StreamReader sr = new StreamReader(filename);

                List<string> lines = FieldCleaner.SplitLines(sr.ReadToEnd());
                List<string> loadcasetypes = new List<string>();
                List<string> names = new List<string>();
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i];
                    if (string.IsNullOrEmpty(line))
                        continue;

                    // A case-listing line either opens a multi-line list of key:name entries that
                    // ends at a closing marker, or carries one entry in its second and third ':'
                    // fields.
                    if (line.StartsWith(EmbeddedStringTable.LookupString(21704), System.StringComparison.Ordinal))
                    {
                        if (line.StartsWith(EmbeddedStringTable.LookupString(21718), System.StringComparison.Ordinal))
                        {
                            i++;
                            for (; i < lines.Count; i++)
                            {
                                line = lines[i];
                                if (line.StartsWith(EmbeddedStringTable.LookupString(21728), System.StringComparison.Ordinal))
                                    break;
                                else
                                {
                                    // Each listed line is split on ':'; the part before the first
                                    // colon is the case key compared with CaseId below, and the
                                    // second part is kept as the name.
                                    loadcasetypes.Add(line.Trim().Split(':')[0]);
                                    names.Add(line.Trim().Split(':')[1]);
                                }
                            }
                        }
                        else if (line.StartsWith(EmbeddedStringTable.LookupString(21755), System.StringComparison.Ordinal))
                        {
                            // Here the key is the second ':' field and the name the third, both
                            // trimmed.
                            string num = line.Split(':')[1].Trim();
                            loadcasetypes.Add(num);
                            names.Add(line.Split(':')[2].Trim());
                        }
                        // This check follows any line with the listing prefix, including one that
                        // matched neither sub-form; if the keys gathered so far do not include
                        // CaseId, the whole parse returns null.
                        if (!loadcasetypes.Contains(CaseId.ToString()))
                        {
                            multiple += EmbeddedStringTable.LookupString(21633);
                            return null;
                        }
                    }

                    // A result block header starts the member data. One list of per-member sample
                    // lists is kept per column, plus a max and min per column for later.
                    if (line.StartsWith(EmbeddedStringTable.LookupString(21668), System.StringComparison.Ordinal))
                    {
                        List<List<double>> axials = new List<List<double>>();
                        List<List<double>>  momx1 = new List<List<double>>();
                        List<List<double>>  momx2 = new List<List<double>>();
                        List<List<double>> momx3 = new List<List<double>>();
                        List<List<double>> momx4 = new List<List<double>>();
                        List<List<double>> shearx2 = new List<List<double>>();
                        List<List<double>> sheary3 = new List<List<double>>();
                        double largestMax = 0.0;
                        double largestMax2 = 0.0;
                        double largestMax3 = 0.0;
                        double largestMax4 = 0.0;
                        double largestMax5 = 0.0;
                        double largestMax6 = 0.0;
                        double minMaxX = 0.0;
                        double minMaxX2 = 0.0;
                        double minMaxX3 = 0.0;
                        double minMaxX4 = 0.0;
                        double minMaxX5 = 0.0;
                        double minMaxX6 = 0.0;
                        // members records the selected ids in file order, giving the index each
                        // sample list has before it is reordered into Ids order.
                        List<int> members = new List<int>();
                        string mem = "";
                        // The member lines begin on the line after the header.
                        i++;
                        // Blank lines are skipped, and the first non-blank line without a leading
                        // data id ends the block.
                        while (i < lines.Count)
                        {
                            line = lines[i];
                            if (string.IsNullOrEmpty(line))
                                i++;
                            else
                            {
                                string numMem = FieldCleaner.GetFirstDataID(line);
                                if (string.IsNullOrEmpty(numMem))
                                    break;
                                mem = numMem;
                                // Lines for members outside Ids are consumed one at a time without
                                // parsing.
                                if (!Ids.Contains(Convert.ToInt32(mem)))
                                    i++;
                                else
                                {
                                    members.Add(Convert.ToInt32(mem));
                                    List<double> newAxials = new List<double>();
                                    List<double> newMomx1 = new List<double>();
                                    List<double> newMomx2 = new List<double>();
                                    List<double> newMomx3 = new List<double>();
                                    List<double> newMomx4 = new List<double>();
                                    List<double> newShearx2 = new List<double>();
                                    List<double> newSheary3 = new List<double>();
                                    // Consumes every consecutive line whose leading id matches
                                    // mem. The update expression reads the id of the line after
                                    // the body's i++, so a change of id ends this member's group.
                                    for (string newmem = mem; i < lines.Count && mem == newmem; newmem = FieldCleaner.GetFirstDataID(lines[i]))
                                    {
                                        line = lines[i];
                                        char[] ch = line.ToCharArray();
                                        // The header part runs up to the first tab. Without a tab,
                                        // it runs up to the first pair of whitespace characters, and
                                        // without such a pair up to the whitespace that ends the
                                        // field after the last ':'.
                                        int length = line.IndexOf('\t');
                                        if (length < 0)
                                        {
                                            for (int j = 0; j < ch.Length - 1; j++)
                                            {
                                                if (char.IsWhiteSpace(ch[j]) && char.IsWhiteSpace(ch[j + 1]))
                                                {
                                                    length = j;
                                                    break;
                                                }
                                            }
                                            if (length < 0)
                                                length = FieldCleaner.EndOfLastColonField(line);
                                        }
                                        string headers = line.Substring(0, length);
                                        string content = line.Substring(length);
                                        // The ':' fields of the header part give the position in
                                        // field 1 and an optional case key in field 2; for example
                                        // "7:0.25:3" yields "0.25" and "3".
                                        string[] subHeaders = headers.Split(':');
                                        bool lc = false;
                                        // A line with a case key is kept only when the key equals
                                        // CaseId; a line with no key is always kept.
                                        if (subHeaders.Length > 2)
                                        {
                                            if (subHeaders[2].Trim() == CaseId.ToString())
                                                lc = true;
                                        }
                                        else
                                            lc = true;
                                        if (lc)
                                        {
                                            // The six leading numeric fields of the content go to
                                            // the six columns, in file order, and are parsed with
                                            // ggBasic.niDOT as the format provider.
                                            List<string> strs = FieldCleaner.SplitFields(content);

                                            newAxials.Add(double.Parse(strs[0], ggBasic.niDOT));
                                            newMomx1.Add(double.Parse(strs[1], ggBasic.niDOT));
                                            newMomx2.Add(double.Parse(strs[2], ggBasic.niDOT));
                                            newMomx3.Add(double.Parse(strs[3], ggBasic.niDOT));
                                            newMomx4.Add(double.Parse(strs[4], ggBasic.niDOT));
                                            newSheary3.Add(double.Parse(strs[5], ggBasic.niDOT));
                                            string Endat = subHeaders[1].Trim();
                                            // A position with the given prefix is replaced by one
                                            // of two fixed strings before parsing; any other
                                            // position is parsed from its characters up to the
                                            // first whitespace.
                                            if (Endat.StartsWith(EmbeddedStringTable.LookupString(21689), System.StringComparison.Ordinal))
                                            {
                                                if (Endat == EmbeddedStringTable.LookupString(21693))
                                                    Endat = EmbeddedStringTable.LookupString(21687);
                                                else
                                                    Endat = EmbeddedStringTable.LookupString(21685);
                                                newShearx2.Add(double.Parse(Endat, ggBasic.niDOT));
                                            }
                                            else
                                            {
                                                char[] characters = Endat.ToCharArray();
                                                string endY = "";
                                                for (int j = 0; j < characters.Length; j++)
                                                {
                                                    if (char.IsWhiteSpace(characters[j]))
                                                        break;
                                                    else
                                                        endY += characters[j].ToString();
                                                }
                                                newShearx2.Add(double.Parse(endY, ggBasic.niDOT));
                                            }
                                        }
                                        i++;
                                        // A blank line or the end of the file ends this member
                                        // and, through the matching check after the loop, the
                                        // whole block.
                                        if (lines.Count <= i || string.IsNullOrEmpty(lines[i]))
                                            break;
                                    }
                                    axials.Add(newAxials);
                                    momx1.Add(newMomx1);
                                    momx2.Add(newMomx2);
                                    momx3.Add(newMomx3);
                                    momx4.Add(newMomx4);
                                    // The lists are stored crosswise: shearx2 receives the
                                    // sixth-column samples and sheary3 the positions, which is why
                                    // sheary3 is passed as the position argument of every set
                                    // below.
                                    shearx2.Add(newSheary3);
                                    sheary3.Add(newShearx2);
                                    if (lines.Count <= i || string.IsNullOrEmpty(lines[i]))
                                        break;
                                }
                            }
                        }
                        // The sample lists, read in file order, are put in Ids order, with empty
                        // lists for members that have no lines in the file, so every list stays
                        // aligned with Ids. Each missing id is also appended to the message text.
                        foreach (int missedResults in Ids.Except(members).ToList().Select(fx=>Ids.IndexOf(fx)))
                            multiple += EmbeddedStringTable.LookupString(21579) + Ids[missedResults].ToString();
                        // Reorders each list to follow Ids: with Ids [4, 9, 2] and members [2, 4],
                        // the result is [l[1], empty, l[0]]. If an id occurs twice in members,
                        // IndexOf takes its first entry.
                        Func<List<List<double>>, List<List<double>>> inIds = l => Ids.Select(n => members.Contains(n) ? l[members.IndexOf(n)] : new List<double>()).ToList();
                        sheary3 = inIds(sheary3);
                        axials = inIds(axials);
                        momx1 = inIds(momx1);
                        momx2 = inIds(momx2);
                        momx3 = inIds(momx3);
                        momx4 = inIds(momx4);
                        shearx2 = inIds(shearx2);
                        // Extremes are taken over the samples of all members together; they stay 0
                        // when no selected member has a sample.
                        largestMax = axials.SelectMany(fx => fx).DefaultIfEmpty().Max();
                        minMaxX = axials.SelectMany(fx => fx).DefaultIfEmpty().Min();
                        largestMax2 = momx1.SelectMany(fx => fx).DefaultIfEmpty().Max();
                        minMaxX2 = momx1.SelectMany(fx => fx).DefaultIfEmpty().Min();
                        largestMax3 = momx2.SelectMany(fx => fx).DefaultIfEmpty().Max();
                        minMaxX3 = momx2.SelectMany(fx => fx).DefaultIfEmpty().Min();
                        largestMax4 = momx3.SelectMany(fx => fx).DefaultIfEmpty().Max();
                        minMaxX4 = momx3.SelectMany(fx => fx).DefaultIfEmpty().Min();
                        largestMax5 = momx4.SelectMany(fx => fx).DefaultIfEmpty().Max();
                        minMaxX5 = momx4.SelectMany(fx => fx).DefaultIfEmpty().Min();
                        largestMax6 = shearx2.SelectMany(fx => fx).DefaultIfEmpty().Max();
                        minMaxX6 = shearx2.SelectMany(fx => fx).DefaultIfEmpty().Min();
                        // Each pair becomes the larger and smaller of the two endpoint magnitudes:
                        // a max of 4 and a min of -10 become 10 and 4.
                        if (Options.AbsoluteValues)
                        {
                            (largestMax, minMaxX) = (Math.Max(Math.Abs(largestMax), Math.Abs(minMaxX)), Math.Min(Math.Abs(largestMax), Math.Abs(minMaxX)));
                            (largestMax2, minMaxX2) = (Math.Max(Math.Abs(largestMax2), Math.Abs(minMaxX2)), Math.Min(Math.Abs(largestMax2), Math.Abs(minMaxX2)));
                            (largestMax3, minMaxX3) = (Math.Max(Math.Abs(largestMax3), Math.Abs(minMaxX3)), Math.Min(Math.Abs(largestMax3), Math.Abs(minMaxX3)));
                            (largestMax4, minMaxX4) = (Math.Max(Math.Abs(largestMax4), Math.Abs(minMaxX4)), Math.Min(Math.Abs(largestMax4), Math.Abs(minMaxX4)));
                            (largestMax5, minMaxX5) = (Math.Max(Math.Abs(largestMax5), Math.Abs(minMaxX5)), Math.Min(Math.Abs(largestMax5), Math.Abs(minMaxX5)));
                            (largestMax6, minMaxX6) = (Math.Max(Math.Abs(largestMax6), Math.Abs(minMaxX6)), Math.Min(Math.Abs(largestMax6), Math.Abs(minMaxX6)));
                        }
                        // All six sets share the same position lists, and each takes one column:
                        // Fx gets column 1, Mx column 2, Fy column 3, My column 4, axial column 5
                        // and torque column 6.
                        if (ExtractFx)
                            results.Add(new ResultSet1dElements(Ids, specifiedLoadName, EmbeddedStringTable.LookupString(21587), EmbeddedStringTable.LookupString(21986), sheary3, axials, largestMax, minMaxX));
                        if (ExtractMx)
                            results.Add(new ResultSet1dElements(Ids, specifiedLoadName, EmbeddedStringTable.LookupString(22000), EmbeddedStringTable.LookupString(21895), sheary3, momx1, largestMax2, minMaxX2));
                        if (ExtractFy)
                            results.Add(new ResultSet1dElements(Ids, specifiedLoadName, EmbeddedStringTable.LookupString(21907), EmbeddedStringTable.LookupString(21986), sheary3, momx2, largestMax3, minMaxX3));
                        if (ExtractMy)
                            results.Add(new ResultSet1dElements(Ids, specifiedLoadName, EmbeddedStringTable.LookupString(8489), EmbeddedStringTable.LookupString(21895), sheary3, momx3, largestMax4, minMaxX4));
                        if (ExtractAxial)
                            results.Add(new ResultSet1dElements(Ids, specifiedLoadName, EmbeddedStringTable.LookupString(8896), EmbeddedStringTable.LookupString(21986), sheary3, momx4, largestMax5, minMaxX5));
                        if (ExtractTorque)
                            results.Add(new ResultSet1dElements(Ids, specifiedLoadName, EmbeddedStringTable.LookupString(8924), EmbeddedStringTable.LookupString(21895), sheary3, shearx2, largestMax6, minMaxX6));
                    }
                    // Leaves the scan once the index has passed the last line; otherwise the outer
                    // loop resumes from the line where the block stopped.
                    if (lines.Count < i)
                        break;
                }
                // Only sets from a result block are returned, so a file with no block header
                // produces an empty list rather than null.
                return results;
            }
            return null;
        }
    }
}
