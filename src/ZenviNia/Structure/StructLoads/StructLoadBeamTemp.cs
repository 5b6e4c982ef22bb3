/*
 * Holds a temperature load on a beam, given as one value or as two positions with a value at each.
 * The first value goes to the base load value, and only that value is written by ToString and sent
 * to IFC. For export, the value becomes a temperature load attached to the beam's curve members as
 * a constant activity.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using ZenviNia.Ifc;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class StructLoadBeamTemp.
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        public class StructLoadBeamTemp : StructLoad
        {
            internal TYPE temperatureType;
            /// <summary>
            /// Set only by the two-position constructor. They stay 0 with the single-value
            /// constructor.
            /// </summary>
            internal double startPosition;
            internal double endPosition;
            internal double endLoad;
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadBeamTemp" /> class.
            /// </summary>
            /// <param name="beam">The beam.</param>
            /// <param name="caseID">The case identifier.</param>
            /// <param name="type">The type.</param>
            /// <param name="load">The load.</param>
            public StructLoadBeamTemp(int beam, int caseID, TYPE type, double load)
               : base(beam, caseID, load)
            {
                temperatureType = type;
            }
            /// <summary>
            /// load is passed to the base as the load value, and load2 is kept as endLoad.
            /// </summary>
            public StructLoadBeamTemp(int beam, int caseID, TYPE type, double pos_1, double load, double pos_2, double load2) : base(beam, caseID, load)
            {
                temperatureType = type;
                startPosition = pos_1;
                endPosition = pos_2;
                endLoad = load2;
            }
            internal static StructLoadBeamTemp Parse(string str, StructureModel.ScaleFactors scale)
            {
                return ParseTemperatureFields(getFields(str), scale);
            }
            internal static StructLoadBeamTemp ParseTemperatureFields(List<string> fields, StructureModel.ScaleFactors scale)
            {
                return null;
            }
            /// <summary>
            /// Converts to string.
            /// </summary>
            /// <param name="version">The version.</param>
            /// <returns>System.String.</returns>
            public override string ToString(double version)
            {
                // From 7.3 an extra tab leaves an empty field before the value. For example, case
                // 1, beam 12 and value 20 at 7.3 give "BEAM\t1\t12\t\tValue:20\t".
                return "BEAM\t" + LoadCaseId.ToString() + "\t" + mAppliedTo.ToString() + (version < 7.3 ? "" : "\t") + "\tValue:" + LoadValue.ToString(ggBasic.niDOT) + "\t";
            }
            internal override void AddToIfcModel(IfcStructuralAnalysisModel model, IfcStructuralLoadCase lc)
            {
                // The other two temperature arguments are 0, so only LoadValue is carried into the
                // IFC load.
                IfcStructuralLoadTemperature ssd = new ZenviNia.Ifc.IfcStructuralLoadTemperature(model.db, LoadValue, 0, 0) { Name = mName };
                if (ssd != null)
                    lc.addLoad(mName, GetCurveMembers(), ssd, true, false, IfcStructuralCurveActivityTypeEnum.CONST, new List<int>());
            }
            /// <summary>
            /// Enum TYPE
            /// </summary>
            public enum TYPE { CONS, DeltaY, DeltaZ };
        }
    }
}
