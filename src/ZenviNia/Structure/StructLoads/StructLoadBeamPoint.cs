/*
 * Represents a concentrated force on a beam at a position along it, read from a record, written
 * back as text and exported to IFC as a discrete curve action. FromFields always builds the load
 * in the global frame. ToString writes the case, the beam, the three force components and the
 * position. AddToIfcModel turns PositionRatio into a distance along the member and uses the axis
 * length only when the ratio is negative.
 */
using System.Collections.Generic;
using Rhino.Geometry;
using Rhino;
using ZenviNia.Ifc;
using ZenviNia.Structure.Elements;

namespace ZenviNia.Structure.StructLoads
{
    public class StructLoadBeamPoint : StructLoadDist
    {
        public double Position { get { return PositionRatio; } set { PositionRatio = value; } }
        /// <summary>
        /// Defaults to 0.5. A non-negative value is passed to IFC unchanged as the distance, while
        /// a negative value is read as a fraction of the axis length.
        /// </summary>
        internal double PositionRatio = 0.5;
        internal StructLoadBeamPoint(int beam, int caseID, bool local, double position, Vector3d force) : base(beam, caseID, local, false, force) { PositionRatio = position; }

        internal static StructLoadBeamPoint FromFields(List<string> fields, StructureModel.ScaleFactors scale)
        {
            try
            {
                int caseID = int.Parse(fields[1]), beamID = int.Parse(fields[2]);
                // The forces are multiplied by the stress factor, the position is read as written.
                // The record's axis value is ignored and the load is always built as global.
                double load1 = double.Parse(fields[3], ggBasic.niDOT) * scale.StressScale, load2 = double.Parse(fields[4], ggBasic.niDOT) * scale.StressScale, load3 = double.Parse(fields[5], ggBasic.niDOT) * scale.StressScale, pos = double.Parse(fields[6], ggBasic.niDOT);
                return new StructLoadBeamPoint(beamID, caseID, false, pos, new Vector3d(load1, load2, load3));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The local and global forms differ only in their leading table string, and this override
        /// takes no version argument.
        /// </summary>
        public override string ToString()
        {
            if (mAxisRef == AxisReference.LOCAL)
                return EmbeddedStringTable.LookupString(10689) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(10723) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(10723) + LoadVector.X.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10723) + LoadVector.Y.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10723) + LoadVector.Z.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10723) + PositionRatio.ToString(ggBasic.niDOT);
            return EmbeddedStringTable.LookupString(10575) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(10723) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(10723) + LoadVector.X.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10723) + LoadVector.Y.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10723) + LoadVector.Z.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10723) + PositionRatio.ToString(ggBasic.niDOT);
        }
        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase lc)
        {
            List<int> myBeams = new List<int>();
            myBeams.Add(mAppliedTo);
            bool isLocal = mAxisRef == AxisReference.LOCAL;
            Vector3d v = LoadVector;
            // The name joins two table strings with the case id and mName, and the moment is
            // always zero.
            IfcStructuralLoadSingleForce lsf = new IfcStructuralLoadSingleForce(m.mDatabase) { Name = EmbeddedStringTable.LookupString(10522) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(10541) + mName, Force = v, Moment = Vector3d.Zero };
            double l = PositionRatio;
            IfcStructuralLoadConfiguration config = null;
            // For a non-negative ratio, the configuration is built once and used as the distance
            // directly; for example, 0.3 stays 0.3.
            if (PositionRatio >= 0)
                config = new IfcStructuralLoadConfiguration(lsf, l);
            List<IfcStructuralAction> actions = new List<IfcStructuralAction>();
            for (int i = 0; i < myBeams.Count; i++)
            {
                IfcStructuralLoadConfiguration local = config;
                StructElem elem = NameResolver.Data.Beams[myBeams[i]];
                IfcStructuralCurveMember member = elem.IfcStructMember as IfcStructuralCurveMember;
                // A beam whose IFC member is not a curve member gets no action.
                if (member != null)
                {
                    // A negative ratio is scaled by the axis length: -0.25 on a beam of length 8
                    // gives a distance of 2.
                    if (PositionRatio < 0)
                    {
                        Line length = elem.GetAxisLine();
                        l = length.Length * -PositionRatio;
                        local = new IfcStructuralLoadConfiguration(lsf, l);
                    }
                    actions.Add(new IfcStructuralCurveAction(lc, member, local, isLocal, false, IfcStructuralCurveActivityTypeEnum.DISCRETE));
                }
            }
        }
    }
}
