using Rhino.Geometry;
using Rhino;
using ZenviNia.Ifc;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class StructLoadNodeDisp.
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        public class StructLoadNodeDisp : StructLoad
        {
            /// <summary>
            /// Index of the axis system the displacement is given in.
            /// </summary>
            internal int axisId;
            internal DIRECTION direction;
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadNodeDisp" /> class.
            /// </summary>
            /// <param name="node">The node.</param>
            /// <param name="caseID">The case identifier.</param>
            /// <param name="axisID">The axis identifier.</param>
            /// <param name="dir">The dir.</param>
            /// <param name="load">The load.</param>
            public StructLoadNodeDisp(int node, int caseID, int axisID, DIRECTION dir, double load) : base(node, caseID, load)
            {
                axisId = axisID;
                direction = dir;
            }
            /// <summary>
            /// Node displacement loads are applied to nodes, so they go in node lists.
            /// </summary>
            internal override StructLists.StructListType GetListType()
            {
                return StructLists.StructListType.NODE;
            }
        }
    }
}
