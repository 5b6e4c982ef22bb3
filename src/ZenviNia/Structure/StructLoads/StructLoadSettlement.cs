using System.Collections.Generic;

using Rhino.Geometry;
using Rhino;
using ZenviNia.Ifc;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class StructLoadSettlement.
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        public class StructLoadSettlement : StructLoad
        {
            /// <summary>
            /// Axis of the settlement; the value is the base load value.
            /// </summary>
            internal DIRECTION direction;
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadSettlement" /> class.
            /// </summary>
            /// <param name="node">The node.</param>
            /// <param name="caseID">The case identifier.</param>
            /// <param name="dir">The dir.</param>
            /// <param name="load">The load.</param>
            public StructLoadSettlement(int node, int caseID, DIRECTION dir, double load) : base(node, caseID, load)
            {
                direction = dir;
            }
            /// <summary>
            /// Splits the line and defers to ParseSettlementFields, which returns null.
            /// </summary>
            internal static StructLoadSettlement Parse(string str, StructureModel.ScaleFactors scale)
            {
                return ParseSettlementFields(getFields(str), scale);
            }
            /// <summary>
            /// Settlements are applied to nodes, so they go in node lists.
            /// </summary>
            internal override StructLists.StructListType GetListType()
            {
                return StructLists.StructListType.NODE;
            }
            internal static StructLoadSettlement ParseSettlementFields(List<string> fields, StructureModel.ScaleFactors scale)
            {
                // Always returns null.
                return null;
            }
        }
    }
}
