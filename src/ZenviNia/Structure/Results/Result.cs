/*
 * Holds single result records, each for one node and one load case, such as a displacement, a
 * rotation, a reaction force, a reaction moment, or mass and inertia values. Every record inherits
 * the node id and integer case from Result. Each record turns its values into one line of text,
 * with the parts joined by " : ".
 */
using Rhino.Geometry;

namespace ZenviNia.Structure.Results
{
    /// <summary>
    /// The node id and case number are set only through this protected constructor, so only derived
    /// records can create them. Both are public fields, so callers can still change them after
    /// construction.
    /// </summary>
    public abstract class Result
    {
        public int mID;
        public int mCase;
        protected Result(int id, int loadCase)
        {
            mID = id;
            mCase = loadCase;
        }
    }
    public class ResultNodeDisplacement : Result
    {
        /// <summary>
        /// Built once in the constructor from the x, y and z components passed in.
        /// </summary>
        internal Vector3d Displacement;
        public ResultNodeDisplacement(int node, int loadCase, double x, double y, double z) : base(node, loadCase)
        {
            Displacement = new Vector3d(x, y, z);
        }
        public override string ToString()
        {
            // Puts no space between "Node" and the id. For example, node 5 in case 2 gives "Node5
            // : 2 : " followed by the X, Y and Z values, each formatted with ggBasic.ni.
            return "Node" + mID.ToString() + " : " + mCase.ToString() + " : " + Displacement.X.ToString(ggBasic.ni) + " : " + Displacement.Y.ToString(ggBasic.ni) + " : " + Displacement.Z.ToString(ggBasic.ni);
        }
    }
    
    public class ResultNodeMass : Result
    {
        public string mCaseStr = "";
        /// <summary>
        /// All seven values stay 0 until the caller sets them after construction. ToString prints
        /// them in declared order: mass, then IXX, IYY, IZZ, IXY, IYZ, IZX.
        /// </summary>
        public double mMass, mIXX, mIYY, mIZZ, mIXY, mIYZ, mIZX;
        /// <summary>
        /// The integer case passed to the base is always 0. The case is kept as text in mCaseStr,
        /// and ToString prints mCaseStr in its place.
        /// </summary>
        public ResultNodeMass(int node, string loadCase) : base(node, 0)
        {
            mCaseStr = loadCase;
        }
        public override string ToString()
        {
            return "Node" + mID.ToString() + " : " + mCaseStr + " : " + mMass.ToString(ggBasic.ni) + " : " + mIXX.ToString(ggBasic.ni) + " : " + mIYY.ToString(ggBasic.ni) + " : " + mIZZ.ToString(ggBasic.ni) +
                " : " + mIXY.ToString(ggBasic.ni) + " : " + mIYZ.ToString(ggBasic.ni) + " : " + mIZX.ToString(ggBasic.ni);
        }
    }
    public class ResultNodeRotation : Result
    {
        /// <summary>
        /// Holds the three rotation components in x, y, z order, as given to the constructor.
        /// </summary>
        internal Vector3d Rotation;
        public ResultNodeRotation(int node, int loadCase, double x, double y, double z) : base(node, loadCase)
        {
            Rotation = new Vector3d(x, y, z);
        }
        public override string ToString()
        {
            return "Node" + mID.ToString() + " : " + mCase.ToString() + " : " + Rotation.X.ToString(ggBasic.ni) + " : " + Rotation.Y.ToString(ggBasic.ni) + " : " + Rotation.Z.ToString(ggBasic.ni);
        }
    }
    public class ResultNodeReactionForce : Result
    {
        /// <summary>
        /// Holds the reaction force components, stored the same way as Displacement.
        /// </summary>
        internal Vector3d Force;
        public ResultNodeReactionForce(int node, int loadCase, double x, double y, double z) : base(node, loadCase)
        {
            Force = new Vector3d(x, y, z);
        }
        public override string ToString()
        {
            return "Node" + mID.ToString() + " : " + mCase.ToString() + " : " + Force.X.ToString(ggBasic.ni) + " : " + Force.Y.ToString(ggBasic.ni) + " : " + Force.Z.ToString(ggBasic.ni);
        }
    }
    public class ResultNodeReactionMoment : Result
    {
        /// <summary>
        /// Holds the reaction moment components, stored the same way as Displacement.
        /// </summary>
        internal Vector3d Moment;
        public ResultNodeReactionMoment(int node, int loadCase, double x, double y, double z) : base(node, loadCase)
        {
            Moment = new Vector3d(x, y, z);
        }
        public override string ToString()
        {
            return "Node" + mID.ToString() + " : " + mCase.ToString() + " : " + Moment.X.ToString(ggBasic.ni) + " : " + Moment.Y.ToString(ggBasic.ni) + " : " + Moment.Z.ToString(ggBasic.ni);
        }
    }
}
