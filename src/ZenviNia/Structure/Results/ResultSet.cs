/*
 * Groups results for many ids under one case name, result label and unit. Each derived set adds
 * its own data (lists of vectors, nested lists of values, or named ratios), often with a max and a
 * min. The constructors store the list references they receive, so later changes the caller makes
 * to those lists show up in the set. The reaction extractor builds a ResultSetNode from either
 * solver calls or a text report.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace ZenviNia.Structure.Results
{
    /// <summary>
    /// mIDs starts as an empty list and the three strings start as null. ToString joins the result
    /// label, case and unit with " - ". For example, "Node Reactions", "LC1" and "kN" give "Node
    /// Reactions - LC1 - kN". A null part becomes an empty string in that output.
    /// </summary>
    public class ResultSet
    {
        public List<int> mIDs = new List<int>();
        public string mCase = null;
        public string mResult = null;
        public string mUnit = null;
        public ResultSet()
        {
        }
        /// <summary>
        /// This constructor keeps the default empty id list and leaves mCase null.
        /// </summary>
        public ResultSet(string result, string unit)
        {
            mResult = result;
            mUnit = unit;
        }
        public ResultSet(List<int> ids,string result,string unit)
        {
            // Keeps the caller's list itself rather than a copy.
            mIDs = ids;
            mResult = result;
            mUnit = unit;
        }
        public ResultSet(List<int> ids, string caseID, string result, string unit)
        {
            mIDs = ids;
            mCase = caseID;
            mResult = result;
            mUnit = unit;
        }
        public override string ToString()
        {
            return mResult + " - " + mCase + " - " + mUnit;
        }
    }
    /// <summary>
    /// Holds six totals and a point. This constructor gives the base a new empty id list, so mIDs
    /// is always empty here.
    /// </summary>
    public class ResultBaseReaction : ResultSet
    {
        public double RX = 0, RY = 0, RZ = 0, MX = 0, MY = 0, MZ = 0;
        /// <summary>
        /// Point3d is a struct, so after the default constructor it holds the origin.
        /// </summary>
        public Point3d Centre;
        public ResultBaseReaction()
        {
        }
        public ResultBaseReaction(string caseID, string result, string unit, double rx, double ry, double rz, double mx, double my, double mz, Point3d g)
            : base(new List<int>(), caseID, result, unit)
        {
            RX = rx;
            RY = ry;
            RZ = rz;
            MX = mx;
            MY = my;
            MZ = mz;
            Centre = g;
        }
    }
    /// <summary>
    /// Holds buckling data in separate lists that are linked only by position. Nothing here checks
    /// that the lists have the same length.
    /// </summary>
    public class ResultSetBucklingFactors : ResultSet
    {
        public List<ZenviNia.Structure.StructLoads.StructLoadAggregate> mCases = new List<StructLoads.StructLoadAggregate>();
        public List<int> mModes = new List<int>();
        public List<double> mLoadFactor = new List<double>();
        public List<double> mTolerance = new List<double>();
        /// <summary>
        /// The field name is used as it stands by anything that reads it.
        /// </summary>
        public List<int> mInterations = new List<int>();
        public List<StructNode> mNodeMaxTrans = new List<StructNode>();
        public List<AXIS> mTransAxis = new List<AXIS>();
        public List<StructNode> mNodeMaxRot = new List<StructNode>();
        public List<AXIS> mRotAxis = new List<AXIS>();
        public ResultSetBucklingFactors()
        {
            // Only the default constructor sets the label to "Critical Loads". The full
            // constructor takes the label from its argument.
            mResult = "Critical Loads";
        }
        /// <summary>
        /// This constructor passes nothing to the base, so mIDs stays empty and mCase and mUnit
        /// stay null.
        /// </summary>
        public ResultSetBucklingFactors(string result, List<StructLoads.StructLoadAggregate> loadcases, List<int> modes, List<double> loadfactor, List<double> tolerance, List<int> iterations, List<StructNode> maxtrans, List<AXIS> transaxis, List<StructNode> maxrot, List<AXIS> rotaxis)
        {
            mResult = result;
            mCases = loadcases;
            mModes = modes;
            mLoadFactor = loadfactor;
            mTolerance = tolerance;
            mInterations = iterations;
            mNodeMaxTrans = maxtrans;
            mNodeMaxRot = maxrot;
            mRotAxis = rotaxis;
            mTransAxis = transaxis;
        }
    }
    /// <summary>
    /// The three lists start empty, and no constructor here fills them. The caller adds modes,
    /// periods and frequencies afterward.
    /// </summary>
    public class ResultSetModalFreq : ResultSet
    {
        public List<int> mModes = new List<int>();
        public List<double> mPeriods = new List<double>();
        public List<double> mFreqs = new List<double>();
        public ResultSetModalFreq()
        {
        }
    }
    /// <summary>
    /// Unlike most of the other sets, the three factor lists here are null after the default
    /// constructor, not empty. mMax and mMin start at 0.
    /// </summary>
    public class ResultSetFootfallSummary : ResultSet
    {
        public List<double> mResultsResonantResponseFactor;
        public List<double> mResultsTransientResponseFactor;
        public List<double> mResultsMaxResponseFactor;
        public double mMax = 0;
        public double mMin = 0;
        public ResultSetFootfallSummary()
        {
        }
        public ResultSetFootfallSummary(List<int> ids, string caseID, string result, string unit, List<double> resonantresponsefactors, List<double> transientresponsefactors, List<double> maxresponsefactors, double max, double min)
            : base(ids, caseID, result, unit)
        {
            mResultsResonantResponseFactor = resonantresponsefactors;
            mResultsTransientResponseFactor = transientresponsefactors;
            mResultsMaxResponseFactor = maxresponsefactors;
            mMax = max;
            mMin = min;
        }
    }
    /// <summary>
    /// Holds one vector per id in mResults. When the reaction extractor builds this set, max and
    /// min are whole vectors picked by length, not by component. For example, (3,4,0), with length
    /// 5, beats (0,0,4.5) as the max even though its Z component is smaller.
    /// </summary>
    public class ResultSetNode : ResultSet
    {
        /// <summary>
        /// This list is null after the default constructor.
        /// </summary>
        public List<Vector3d> mResults;
        public Vector3d mMax;
        public Vector3d mMin;
        public ResultSetNode()
        {
        }
        public ResultSetNode(List<int> ids, string caseID, string result, string unit, List<Vector3d> disps, Vector3d max, Vector3d min)
            : base(ids, caseID, result, unit)
        {
            mResults = disps;
            mMax = max;
            mMin = min;
        }
    }
    public class ResultSetUtilisationSummary : ResultSet
    {
        /// <summary>
        /// Both nested lists are stored as given. Nothing here relates their outer or inner sizes.
        /// </summary>
        public List<List<double>> mPos = new List<List<double>>();
        public List<List<double>> mResults = new List<List<double>>();
        public double mMax = 0;
        public double mMin = 0;
        public ResultSetUtilisationSummary()
        {
        }
        public ResultSetUtilisationSummary(List<int> ids, string caseID, string result, string unit, List<List<double>> pos, List<List<double>> results, double max, double min)
            : base(ids, caseID, result, unit)
        {
            mMax = max;
            mMin = min;
            mPos = pos;
            mResults = results;
        }
    }
    public class ResultSet1dElements : ResultSet
    {
        /// <summary>
        /// These lists start empty. The constructor that takes only ids leaves them empty, and it
        /// also leaves mMax and mMin at 0.
        /// </summary>
        public List<List<double>> mPos = new List<List<double>>();
        public List<List<double>> mResults = new List<List<double>>();
        public double mMax = 0;
        public double mMin = 0;
        public ResultSet1dElements()
        {
        }
        public ResultSet1dElements(List<int> ids, string caseID, string result, string unit)
            : base(ids, caseID, result, unit)
        {
        }
        public ResultSet1dElements(List<int> ids, string caseID, string result, string unit, List<List<double>> pos, List<List<double>> results, double max, double min)
            : base(ids, caseID, result, unit)
        {
            mMax = max;
            mMin = min;
            mPos = pos;
            mResults = results;
        }
    }
    public class ResultSet1dElementForces : ResultSet
    {
        /// <summary>
        /// The six force and moment component lists are separate nested lists. The constructor that
        /// takes only ids leaves all of them, and mPos, empty.
        /// </summary>
        public List<List<double>> mPos = new List<List<double>>();
        public List<List<double>> mResultFx = new List<List<double>>();
        public List<List<double>> mResultFy = new List<List<double>>();
        public List<List<double>> mResultFz = new List<List<double>>();
        public List<List<double>> mResultMxx = new List<List<double>>();
        public List<List<double>> mResultMyy = new List<List<double>>();
        public List<List<double>> mResultMzz = new List<List<double>>();
        public ResultSet1dElementForces()
        {
        }
        public ResultSet1dElementForces(List<int> ids, string caseID, string result, string unit)
            : base(ids, caseID, result, unit)
        {
        }
        public ResultSet1dElementForces(List<int> ids, string caseID, string result, string unit, List<List<double>> pos, List<List<double>> resultFx, List<List<double>> resultFy, List<List<double>> resultFz, List<List<double>> resultMx, List<List<double>> resultMy, List<List<double>> resultMz)
            : base(ids, caseID, result, unit)
        {
            mPos = pos;
            mResultFx = resultFx;
            mResultFy = resultFy;
            mResultFz = resultFz;
            mResultMxx = resultMx;
            mResultMyy = resultMy;
            mResultMzz = resultMz;
        }
    }
    public class ResultSet2dElementsBase : ResultSet
    {
        /// <summary>
        /// Starting at Double.MinValue and Double.MaxValue means that in a running comparison, the
        /// first real value checked replaces both. The 1D sets start at 0 instead. The constructor
        /// that takes max and min overwrites both.
        /// </summary>
        public double mMax = Double.MinValue;
        public double mMin = Double.MaxValue;
        public ResultSet2dElementsBase()
        {
        }
        public ResultSet2dElementsBase(List<int> ids, string caseID, string result, string unit)
            : base(ids, caseID, result, unit)
        {
        }
        public ResultSet2dElementsBase(List<int> ids, string caseID, string result, string unit, double max, double min)
            : base(ids, caseID, result, unit)
        {
            mMax = max;
            mMin = min;
        }
    }
    public class ResultSet2dElements : ResultSet2dElementsBase
    {
        /// <summary>
        /// mNodes and mResults are nested lists, stored as given.
        /// </summary>
        public List<List<int>> mNodes = new List<List<int>>();
        public List<List<double>> mResults = new List<List<double>>();
        public ResultSet2dElements()
        {
        }
        public ResultSet2dElements(List<int> ids, string caseID, string result, string unit)
            : base(ids, caseID, result, unit)
        {
        }
        public ResultSet2dElements(List<int> ids, string caseID, string result, string unit, List<List<int>> nodes, List<List<double>> results, double max, double min)
            : base(ids, caseID, result, unit, max, min)
        {
            mNodes = nodes;
            mResults = results;
        }
    }

    public class ResultSet2dElementsPrincipalStress : ResultSet2dElementsBase
    {
        public List<Point3d> mLocations;
        public List<Vector3d> mDirMax;
        public List<Vector3d> mDirMin;
        public List<double> mStressMax;
        public List<double> mStressMin;
        public ResultSet2dElementsPrincipalStress()
        {
        }
        /// <summary>
        /// The label is always "Principal Stresses" and the unit is empty. Max and min are passed
        /// as 0, which replaces the starting values from the base.
        /// </summary>
        public ResultSet2dElementsPrincipalStress(List<int> ids, string caseID, List<Point3d> locations, List<Vector3d> dirMax, List<Vector3d> dirMin, List<double> maxStresses, List<double> minStresses)
            : base(ids, caseID, "Principal Stresses", "", 0, 0)
        {
            mLocations = locations;
            mDirMax = dirMax;
            mDirMin = dirMin;
            mStressMax = maxStresses;
            mStressMin = minStresses;
        }
    }
    public class ResultSetUtilization : ResultSet
    {
        /// <summary>
        /// Each public property below simply reads and writes one of these private fields. All of
        /// them start at 0 until they are set.
        /// </summary>
        private double ratio, localacs, bucklingc, localrxc, localsxc, localsyc, localtc, localmxc, localmyc, bucklingmmaxc, bucklingfmaxc, bucklinglmaxc;
        public double OverAll { get { return ratio; } set { ratio = value; } }
        public double LocalCombined { get { return localacs; } set { localacs = value; } }
        public double BucklingCombined { get { return bucklingc; } set { bucklingc = value; } }
        public double LocalAxial { get { return localrxc; } set { localrxc = value; } }
        public double LocalShearMajor { get { return localsxc; } set { localsxc = value; } }
        public double LocalShearMinor { get { return localsyc; } set { localsyc = value; } }
        public double LocalTorsion { get { return localtc; } set { localtc = value; } }
        public double LocalMomMajor { get { return localmxc; } set { localmxc = value; } }
        public double LocalMomMinor { get { return localmyc; } set { localmyc = value; } }
        public double BucklingAxialMajor { get { return bucklingmmaxc; } set { bucklingmmaxc = value; } }
        public double BucklingAxialMinor { get { return bucklingfmaxc; } set { bucklingfmaxc = value; } }
        public double BucklingLateralTorsion { get { return bucklinglmaxc; } set { bucklinglmaxc = value; } }
        private double bucklingacsc;
        public double BucklingAxialTorsion { get { return bucklingacsc; } set { bucklingacsc = value; } }
        private double bucklingsctc;
        public double BucklingAxialFlexuralTorsion { get { return bucklingsctc; } set { bucklingsctc = value; } }

        public ResultSetUtilization() 
        {
        }
        /// <summary>
        /// Wraps the single id in a new one-item list and fixes the label to "Utilisation" with an
        /// empty unit.
        /// </summary>
        public ResultSetUtilization(int id, string caseID) : base(new List<int>() { id }, caseID, "Utilisation", "") { }
    }
    public class ResultSetStorey : ResultSet
    {
        /// <summary>
        /// mResults and mLocations are nested lists, stored as given. Both are null after the
        /// default constructor.
        /// </summary>
        public List<List<Vector3d>> mResults;
        public Vector3d mMax;
        public Vector3d mMin;
        public List<List<string>> mLocations;
        public string mStepID;
        public string mStepType;
        public ResultSetStorey()
        {
        }
        public ResultSetStorey(List<int> ids, string caseID, string result, string unit, string stepid, string steptype, List<List<string>> locations, List<List<Vector3d>> ForcesR, Vector3d max, Vector3d min)
            : base(ids, caseID, result, unit)
        {
            mStepID = stepid;
            mStepType = steptype;
            mResults = ForcesR;
            mLocations = locations;
            mMax = max;
            mMin = min;
        }
        public override string ToString()
        {
            // Adds step type and step id and uses "-" with no spaces. For example, "Drift", "C1",
            // "Mode" and "3" with unit "mm" give "Drift-C1-Mode-3-mm".
            return mResult + "-" + mCase + "-" + mStepType + "-" + mStepID + "-" + mUnit;
        }
    }
    public class ResultSetDiaphragm : ResultSet
    {
        public List<List<string>> mStories;
        public List<List<Vector3d>> mResults;
        /// <summary>
        /// Holds points, where ResultSetStorey holds text locations. mStories is a separate nested
        /// list of strings.
        /// </summary>
        public List<List<Point3d>> mLocations;
        public string mStepID;
        public string mStepType;
        public Vector3d mMax;
        public Vector3d mMin;
        public ResultSetDiaphragm()
        {
        }
        public ResultSetDiaphragm(List<int> ids, string caseID, string result, string unit, List<List<string>> stories, string stepid, string steptype, List<List<Point3d>> locations, List<List<Vector3d>> ForcesR, Vector3d max, Vector3d min)
            : base(ids, caseID, result, unit)
        {
            mStories = stories;
            mStepID = stepid;
            mStepType = steptype;
            mResults = ForcesR;
            mLocations = locations;
            mMax = max;
            mMin = min;
        }
        public override string ToString()
        {
            // Builds the same format as ResultSetStorey.ToString. The story names are not
            // included.
            return mResult + "-" + mCase + "-" + mStepType + "-" + mStepID + "-" + mUnit;
        }
    }
}
