using Rhino.Geometry;

namespace ZenviNia.Structure.STRAND7
{
    /// <summary>
    /// Attachment link tying a start and end node through a centre node, with stiffness values and
    /// a choice of translational, rotational or both.
    /// </summary>
    public class STRAND7AttachmentLink : StructConstraint
    {
        /// <summary>
        /// Enumeration defining whether link is translational, rotational or both.
        /// </summary>
        public enum Connectivity
        {
            /// <summary>
            /// Link both translations and rotations
            /// </summary>
            Both,
            /// <summary>
            /// Only translations are linked.
            /// </summary>
            Translational,
            /// <summary>
            /// Only rotations are linked.
            /// </summary>
            Rotational
        }
        internal int StartNode;
        internal int EndNode;
        internal int CentreNode;
        internal double Stiffness;
        internal double StiffnessY;
        internal double StiffnessZ;
        internal Connectivity LinkConnectivity;
        /// <summary>Default constructor</summary> 
        public STRAND7AttachmentLink()
        { }
        /// <summary>
        /// Only the first stiffness is set here; StiffnessY, StiffnessZ and CentreNode keep their
        /// defaults and are written as such.
        /// </summary>
        internal STRAND7AttachmentLink(int id, int startNode, int endNode, double stiffness, Connectivity connectivity)
        {
            ID = id;
            StartNode = startNode;
            EndNode = endNode;
            Stiffness = stiffness;
            LinkConnectivity = connectivity;
        }
        /// <summary>
        /// Returns Text Representation of <c>STRAND7AttachmentLink</c> in format compliant with version <paramref name="version"/> of STRAND7
        /// </summary>
        /// <param name="version">STRAND7 version</param>
        /// <returns>Text Representation</returns>
        public override string ToString(double version)
        {
            // Connectivity is written by its enum name, so renaming a member changes the output
            // text.
            return "MASTERNODELINK " + ID + EmbeddedStringTable.LookupString(11359) + mGroupID + " " + StartNode + EmbeddedStringTable.LookupString(11379) + EndNode + " " + CentreNode + " " + Stiffness.ToString(ggBasic.niDOT) + " " + StiffnessY.ToString(ggBasic.niDOT) + " " + StiffnessZ.ToString(ggBasic.niDOT) + " " + LinkConnectivity.ToString();
        }
    }
}
