using System;
using System.Collections.Generic;
using System.Linq;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Structure.StructLoads
{
    /// <summary>Settings of one solver run of the model; each solver writes its own record.</summary>
    [Serializable]
    public abstract class SolverData : StructObj
    {
    }
}
namespace ZenviNia.STRAND7
{
    /// <summary>
    /// A freedom case of a linear static solve, whether it is included, and the load cases
    /// solved with it.
    /// </summary>
    [Serializable]
    public class FreedomStateLinearStatic
    {
        internal FreedomCase mFreedomCase;
        internal bool mIncluded = true;
        internal List<StructLoadCase> mLoadCases = new List<StructLoadCase>();
        public FreedomStateLinearStatic(FreedomCase freedomCase, bool included, List<StructLoadCase> loadCases)
        {
            mFreedomCase = freedomCase;
            mIncluded = included;
            if (loadCases != null)
                mLoadCases = loadCases.Where(c => c != null).ToList();
        }
    }

    /// <summary>Linear static solver settings: the freedom states to solve and whether a combination file is made.</summary>
    [Serializable]
    public class SolverDataLinearStatic : SolverData
    {
        internal List<FreedomStateLinearStatic> mStates = new List<FreedomStateLinearStatic>();
        internal bool mCombinationFile = true;
        public SolverDataLinearStatic(List<FreedomStateLinearStatic> states, bool combinationFile)
        {
            if (states != null)
                mStates = states.Where(s => s != null).ToList();
            mCombinationFile = combinationFile;
        }
        /// <summary>
        /// One line for the solver and one per freedom state: keyword, id, combination flag; then
        /// for each state its freedom case, inclusion flag and the ids of its load cases.
        /// </summary>
        public override string ToString(double version)
        {
            string s = "SOLVER_LINEAR_STATIC " + ID.ToString() + " " + mCombinationFile.ToString().ToUpper();
            foreach (FreedomStateLinearStatic st in mStates)
                s += Environment.NewLine + "SOLVER_FREEDOM_STATE " + ID.ToString() + " " + (st.mFreedomCase == null ? 0 : st.mFreedomCase.ID).ToString() + " " + st.mIncluded.ToString().ToUpper() + (st.mLoadCases.Count > 0 ? " " + string.Join(" ", st.mLoadCases.Select(c => c.ID)) : "");
            return s;
        }
    }
}
