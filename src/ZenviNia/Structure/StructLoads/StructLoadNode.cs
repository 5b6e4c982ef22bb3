/*
 * Holds a point force and moment on a node. The constructor cleans both vectors, and the base load
 * value is always 0. The parse helpers read either a force or a moment from split fields, with one
 * extra field from version 7.3. ToString writes a force line, a moment line, both, or nothing, and
 * IFC export adds one single-force load when either vector is non-negligible.
 */
using ZenviNia.Ifc;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class StructLoadNode.
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.IStructPointLoad" />
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.IStructLoadDirected" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        /// <see cref="ZenviNia.Structure.StructLoads.IStructPointLoad" />
        /// <see cref="ZenviNia.Structure.StructLoads.IStructLoadDirected" />
        public class StructLoadNode : StructLoad, IStructPointLoad, IStructLoadDirected
        {
            /// <summary>
            /// Stored from the constructor. Both parse helpers pass 0.
            /// </summary>
            internal int axisId;
            internal Vector3d force, moment;
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadNode"/> class.
            /// </summary>
            /// <param name="node">The node.</param>
            /// <param name="caseID">The case identifier.</param>
            /// <param name="axisID">The axis identifier.</param>
            /// <param name="load">The load.</param>
            /// <param name="moment">The moment.</param>
            public StructLoadNode(int node, int caseID, int axisID, Vector3d load, Vector3d moment) : base(node, caseID, 0)
            {
                double tol = 1e-6;
                // Components smaller than 1e-6 in size become 0, and an invalid vector becomes
                // zero. For example, (5e-7, 3, -2e-7) is stored as (0, 3, 0).
                force = load.IsValid ? new Vector3d(Math.Abs(load.X) < tol ? 0 : load.X, Math.Abs(load.Y) < tol ? 0 : load.Y, Math.Abs(load.Z) < tol ? 0 : load.Z) : Vector3d.Zero;
                this.moment = moment.IsValid ? new Vector3d(Math.Abs(moment.X) < tol ? 0 : moment.X, Math.Abs(moment.Y) < tol ? 0 : moment.Y, Math.Abs(moment.Z) < tol ? 0 : moment.Z) : Vector3d.Zero;
                axisId = axisID;
            }
            internal override void AddToIfcModel(IfcStructuralAnalysisModel model, IfcStructuralLoadCase lc)
            {
                double l = force.Length;
                double tol = 1e-6;
                // When both lengths are at most 1e-6, nothing is added to the load case.
                if (l > tol || moment.Length > tol)
                    lc.addLoad(mName, GetPointConnections(), new ZenviNia.Ifc.IfcStructuralLoadSingleForce(model.db) { Force = force, Moment = moment }, true, new List<int>());
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadNode" /> class.
            /// </summary>
            /// <param name="node">The node.</param>
            /// <param name="caseID">The case identifier.</param>
            protected StructLoadNode(int node, int caseID) : base(node, caseID, 0)
            { }
            #region IO
            internal static StructLoadNode Parse(string str, StructureModel.ScaleFactors scale)
            {
                return ParseNodeFields(getFields(str), scale);
            }
            internal static StructLoadNode ParseNodeFields(List<string> fields, StructureModel.ScaleFactors scale)
            {
                return null;
            }
            internal static StructLoadNode ParseNodeForce(List<string> fields, double version, StructureModel.ScaleFactors scale)
            {
                try
                {
                    int cID = int.Parse(fields[1]);
                    int nID = int.Parse(fields[2]);
                    // From 7.3 one extra field sits before X, so every component read moves one
                    // place. For example, at 7.3 the fields "x", "1", "5", "PROG", "10", "0", "-3"
                    // give case 1, node 5 and force (10, 0, -3) times StressScale.
                    int dummy = version < 7.3 ? 0 : 1;
                    // Force components are multiplied by StressScale, while the moment parser
                    // applies no scale.
                    double fX = double.Parse(fields[3 + dummy], ggBasic.niDOT) * scale.StressScale;
                    double fY = double.Parse(fields[4 + dummy], ggBasic.niDOT) * scale.StressScale;
                    double fZ = double.Parse(fields[5 + dummy], ggBasic.niDOT) * scale.StressScale;
                    return new StructLoadNode(nID, cID, 0, new Vector3d(fX, fY, fZ), Vector3d.Zero);
                }
                catch { }
                // A missing field or unparsable text ends up here through the catch, so the caller
                // gets null instead of an exception.
                return null;
            }
            internal static StructLoadNode ParseNodeMoment(List<string> fields, double version, StructureModel.ScaleFactors scale)
            {
                try
                {
                    int cID = int.Parse(fields[1]);
                    int nID = int.Parse(fields[2]);
                    int dummy = version < 7.3 ? 0 : 1;
                    double mX = double.Parse(fields[3 + dummy], ggBasic.niDOT);
                    double mY = double.Parse(fields[4 + dummy], ggBasic.niDOT);
                    double mZ = double.Parse(fields[5 + dummy], ggBasic.niDOT);
                    // Only the moment is set. The force stays zero, so ToString writes only a
                    // moment line.
                    return new StructLoadNode(nID, cID, 0, Vector3d.Zero, new Vector3d(mX, mY, mZ)); ;
                }
                catch { }
                return null;
            }
            /// <summary>
            /// Converts to string.
            /// </summary>
            /// <param name="version">The version.</param>
            /// <returns>System.String.</returns>
            public override string ToString(double version)
            {
                string ret = "";
                if (force.IsValid)
                {
                    double l = force.Length;
                    double tol = 1e-6;
                    // Runs at most once and acts as an if. A force of length 1e-6 or less writes
                    // no force line.
                    while (l > tol)
                    {
                        // From version 7.3 the field PROG comes before X, as ParseNodeForce reads it.
                        ret = "LOAD_FORCE_FLOAT\t" + LoadCaseId.ToString() + "\t" + mAppliedTo.ToString() + "\t" + (version < 7.3 ? "" : "PROG\t") + force.X.ToString(ggBasic.niDOT) + "\t" + force.Y.ToString(ggBasic.niDOT) + "\t" + force.Z.ToString(ggBasic.niDOT);
                        break;
                    }
                }
                if (moment.IsValid)
                {
                    if (moment.Length > 1E-06)
                        ret += (string.IsNullOrEmpty(ret) ? "" : "\r\n") + "LOAD_MOMENT_STR \t" + LoadCaseId.ToString() + "\t" + mAppliedTo.ToString() + "\t" + (version < 7.3 ? "" : "PROG\t") + moment.X.ToString(ggBasic.niDOT) + "\t" + moment.Y.ToString(ggBasic.niDOT) + "\t" + moment.Z.ToString(ggBasic.niDOT);
                }
                // This is empty when both vectors are at most 1e-6 long.
                return ret;
            }
            internal override StructLists.StructListType GetListType()
            {
                // Node loads belong to node lists.
                return StructLists.StructListType.NODE;
            }
            #endregion

        }
    }
}
