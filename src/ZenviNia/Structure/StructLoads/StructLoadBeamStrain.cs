using System;
using System.Collections.Generic;
using Rhino.Geometry;
using ZenviNia.Ifc;

namespace ZenviNia.Structure
{
    namespace StructLoads
    {
        /// <summary>
        /// Class StructLoadBeamStrain.
        /// Implements the <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.StructLoads.StructLoad" />
        public class StructLoadBeamStrain : StructLoad
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="StructLoadBeamStrain" /> class.
            /// </summary>
            /// <param name="beam">The beam.</param>
            /// <param name="caseID">The case identifier.</param>
            /// <param name="load">The load.</param>
            public StructLoadBeamStrain(int beam, int caseID, double load)
                : base(beam, caseID, load)
            {

            }
            /// <summary>
            /// Splits the line into fields and hands them to ParseStrainFields, so whatever that
            /// method returns, including null, is passed straight back.
            /// </summary>
            internal static StructLoadBeamStrain Parse(string str, StructureModel.ScaleFactors scale)
            {
                return ParseStrainFields(getFields(str), scale);
            }
            internal static StructLoadBeamStrain ParseStrainFields(List<string> fields, StructureModel.ScaleFactors scale)
            {
                // Always returns null, so Parse never yields a strain load from a field list.
                return null;
            }
            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
            public override string ToString()
            {
                // Writes the beam strain record as tab-separated fields: case id, beam id, the
                // word Uniform and the value formatted with ggBasic.niDOT, ending in a tab.
                return "BEAM\t" + LoadCaseId.ToString() + "\t"  + mAppliedTo.ToString() + "\tUniform\t" + LoadValue.ToString(ggBasic.niDOT) + "\t";
            }
            internal override void AddToIfcModel(IfcStructuralAnalysisModel model, IfcStructuralLoadCase lc)
            {
                // Only the magnitude is tested, so negative strains are exported just as positive
                // ones are.
                double a = Math.Abs(LoadValue);
                const double tol = 1e-8;
                // Runs at most once because of the break: a value within 1e-8 of zero adds nothing
                // to the load case.
                while (a > tol)
                {
                    // The strain value goes into the X component of a single displacement and the
                    // name is the fixed text NAME, not mName.
                    IfcStructuralLoadSingleDisplacement ssd = new ZenviNia.Ifc.IfcStructuralLoadSingleDisplacement(model.db) { Name = "NAME", Displacement = new Vector3d(LoadValue, 0, 0) };
                    lc.addLoad(mName, GetCurveMembers(), ssd, true, false, IfcStructuralCurveActivityTypeEnum.CONST, new List<int>());
                    break;
                }
            }
        }
    }
}
