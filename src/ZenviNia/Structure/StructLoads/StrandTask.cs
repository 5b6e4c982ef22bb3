/*
 * Holds the settings for an analysis task: StructTask keeps a Result of output flags and a list of
 * analysis cases, and builds solver names from a fixed prefix. Result turns its flags into a
 * dot-separated suffix string in a set order. StructAnalysisCase adds a description and an integer
 * task ID on top of StructLoadAggregate, which only forwards its constructors to StructObj.
 * StructLoadDirection is a small value pair of an axis reference and a direction.
 */
using System.Collections.Generic;
namespace ZenviNia.Structure.StructLoads
{
    /// <summary>
    /// Analysis task holding its result selection and analysis cases.
    /// </summary>
    public class StructTask : StructObj
    {
        /// <summary>
        /// Each task starts with its own Result holding the default flags; assigning another Result
        /// replaces them all at once.
        /// </summary>
        public Result mResult = new Result();
        internal int TaskId;
        /// <summary>
        /// Starts as an empty list rather than null, so cases can be added straight after
        /// construction.
        /// </summary>
        internal List<StructAnalysisCase> AnalysisCases = new List<StructAnalysisCase>();
        public StructTask() : base()
        { }
        /// <summary>
        /// The id and name go to the base constructor, while TaskId stores the taskType argument.
        /// </summary>
        internal StructTask(int id, string name, int taskType) : base(id, name)
        {
            TaskId = taskType;
        }
        internal static StructTask Parse(string str)
        {
            return ParseFields(getFields(str));
        }
        /// <summary>
        /// Always returns null, so Parse never yields a task.
        /// </summary>
        internal static StructTask ParseFields(List<string> fields)
        {
            return null;
        }
        /// <summary>
        /// Four partial-data types have fixed names. Every other SOLUTION is named by its enum text
        /// after the prefix.
        /// </summary>
        internal string GetSolutionName(SOLUTION type)
        {
            string Solution = "STRAND7DynamicSolver.";
            string typeString = "";
            switch (type)
            {
                case SOLUTION.MODAL_PD:
                    typeString = "PSDAnalysisTask"; break;
                case SOLUTION.STATIC_PD:
                    typeString = "PStaticAnalysisTask"; break;
                case SOLUTION.STATIC_NL_PD:
                    typeString = "PNLStaticAnalysisTask"; break;
                case SOLUTION.RITZ_PD:
                    typeString = "RitzAnalysisTask"; break;
                default:
                    typeString = type.ToString(); break;
            }
            // Example: MODAL_PD gives "STRAND7DynamicSolver.PSDAnalysisTask", and any value
            // outside the four cases gives the prefix followed by that enum member's text.
            return Solution + typeString;
        }
    }
    /// <summary>
    /// Output flags for a task. The default turns on displacements, reactions, constraints, element
    /// displacements, forces, nodal forces, plate stresses and strain energy.
    /// </summary>
    public class Result
    {
        internal bool Displacements, Velocities, Accelerations, Reactions, Constraints, Mass, ElementDisplacements, ForcesAndMoments, NdForcesNqAndMoments, S2dStresses, Q2dStressesGlobal, B3dStresses, H3dStressesGlobal, UStrainEnergy;
        public Result()
        {
            this.Displacements = true;
            this.Velocities = false;
            this.Accelerations = false;
            this.Reactions = true;
            this.Constraints = true;
            this.Mass = false;
            this.ElementDisplacements = true;
            this.ForcesAndMoments = true;
            this.NdForcesNqAndMoments = true;
            this.S2dStresses = true;
            this.Q2dStressesGlobal = true;
            this.B3dStresses = false;
            this.H3dStressesGlobal = false;
            this.UStrainEnergy = true;
        }
        /// <summary>
        /// Arguments are assigned by position in the same order ToString writes its suffixes, so a
        /// caller must pass them in that order.
        /// </summary>
        public Result(bool displacements, bool Velocities, bool Accelerations, bool Reactions, bool Constraints, bool Mass, bool ElementDisplacements, bool ForcesAndMoments, bool NDforcesNQAndMoments, bool S2DStresses, bool Q2DStressesGlobal, bool B3DStresses, bool H3DStressesGlobal, bool UStrainEnergy)
        {
            this.Displacements = displacements;
            this.Velocities = Velocities;
            this.Accelerations = Accelerations;
            this.Reactions = Reactions;
            this.Constraints = Constraints;
            this.Mass = Mass;
            this.ElementDisplacements = ElementDisplacements;
            this.ForcesAndMoments = ForcesAndMoments;
            this.NdForcesNqAndMoments = NDforcesNQAndMoments;
            this.S2dStresses = S2DStresses;
            this.Q2dStressesGlobal = Q2DStressesGlobal;
            this.B3dStresses = B3DStresses;
            this.H3dStressesGlobal = H3DStressesGlobal;
            this.UStrainEnergy = UStrainEnergy;
        }
        /// <summary>
        /// Builds a dot-prefixed suffix for each enabled output, in a fixed order, for example
        /// ".DISP.REACT".
        /// </summary>
        public override string ToString()
        {
            // Example: the default flags give
            // ".DISP.REACT.CONSTRAINT.EDISP.FORCE.NDFORCE.STRESS.QSTRESS.UED". With every flag
            // false the result is an empty string, not null.
            return (this.Displacements ? ".DISP" : "") + (this.Velocities ? ".VELOC" : "") + (this.Accelerations ? ".ACCEL" : "") + (this.Reactions ? ".REACT" : "") + (this.Constraints ? ".CONSTRAINT" : "") + (this.Mass ? ".MASS" : "")
                + (this.ElementDisplacements ? ".EDISP" : "") + (this.ForcesAndMoments ? ".FORCE" : "") + (this.NdForcesNqAndMoments ? ".NDFORCE" : "") + (this.S2dStresses ? ".STRESS" : "") + (this.Q2dStressesGlobal ? ".QSTRESS" : "")
                + (this.B3dStresses ? ".BSTRESS" : "") + (this.H3dStressesGlobal ? ".HSTRESS" : "") + (this.UStrainEnergy ? ".UED" : "");
        }
    }
    public class StructAnalysisCase : StructLoadAggregate
    {
        internal string Description = "";
        internal int TaskId;
        public StructAnalysisCase() : base() { }
        /// <summary>
        /// Copies only the two fields this class adds; the inherited part is handled by passing c
        /// to the base constructor.
        /// </summary>
        public StructAnalysisCase(StructAnalysisCase c) : base(c)
        {
            Description = c.Description;
            TaskId = c.TaskId;
        }
        /// <summary>
        /// Here the taskID argument does go into TaskId, and desc becomes Description.
        /// </summary>
        public StructAnalysisCase(int id, string name, int taskID, string desc) : base(id, name)
        {
            TaskId = taskID;
            Description = desc;
        }
    }
    /// <summary>
    /// As a struct it is copied on assignment, so changing mDir or mDefinedBy on a copy leaves the
    /// original unchanged.
    /// </summary>
    public struct StructLoadDirection
    {
        public AxisReference mDefinedBy;
        public DIRECTION mDir;
        public StructLoadDirection(AxisReference reference, DIRECTION axis)
        {
            mDefinedBy = reference;
            mDir = axis;
        }
    }
    /// <summary>
    /// Adds no members of its own; each of its three constructors only forwards its arguments to
    /// StructObj.
    /// </summary>
    public class StructLoadAggregate : StructObj
    {
        public StructLoadAggregate() : base()
        {
        }
        public StructLoadAggregate(StructLoadAggregate other) : base(other)
        {
        }
        public StructLoadAggregate(int id, string name) : base(id, name)
        {
        }
    }
}
