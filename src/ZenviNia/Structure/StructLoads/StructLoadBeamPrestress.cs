/*
 * Represents a prestress load on a beam, holding one value and a tensile flag. It is read from a
 * record, written back as text and exported to IFC as a constant single force along X. One
 * comparison of the fifth field with a table string sets the flag and also decides whether the
 * value is scaled by StressScale.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ZenviNia.Ifc;
using ZenviNia.Structure.Elements;

namespace ZenviNia.Structure.StructLoads
{
    public class StructLoadBeamPrestress : StructLoad
    {
        internal bool IsTensile = true;
        public StructLoadBeamPrestress(int beam, int caseID, double load) : base(beam, caseID, load) { }
        internal static StructLoadBeamPrestress Parse(string str, StructureModel.ScaleFactors scale) { return FromFields(StructObj.getFields(str), scale); }
        internal static StructLoadBeamPrestress FromFields(List<string> fields, StructureModel.ScaleFactors scale)
        {
            if (fields == null)
                return null;
            if (fields.Count < 1)
                return null;
            if (string.Compare(FieldCleaner.tidy(fields[0]), EmbeddedStringTable.LookupString(10531), true) == 0)
            {
                // fields[4] is read without a count check, so a short record throws here instead
                // of returning null.
                bool isForce = string.Compare(fields[4], EmbeddedStringTable.LookupString(10947), true) == 0;
                // fields[2] is the beam and fields[1] the case id. IsTensile copies isForce, and a
                // value that is not a force is kept unscaled.
                return new StructLoadBeamPrestress(int.Parse(fields[2]), int.Parse(fields[1]), double.Parse(fields[3], ggBasic.ni) * (isForce ? scale.StressScale : 1)) { IsTensile = isForce };
            }
            return null;
        }
        override public string ToString(double version)
        {
            return EmbeddedStringTable.LookupString(10964) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(10994) + mAppliedTo.ToString() + (version < 7.3 ? "" : EmbeddedStringTable.LookupString(10894))
                    + EmbeddedStringTable.LookupString(10906) + LoadValue.ToString(ggBasic.niDOT) + (IsTensile ? EmbeddedStringTable.LookupString(10916) : EmbeddedStringTable.LookupString(10924));
        }
        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase lc)
        {
            // A magnitude at or below 1e-8 exports nothing; otherwise the whole value goes into
            // ForceX only.
            double a = Math.Abs(LoadValue), tol = 1e-8;
            if (a > tol)
            {
                IfcStructuralLoadSingleForce lsf = new IfcStructuralLoadSingleForce(m.mDatabase) { Name = EmbeddedStringTable.LookupString(10828), ForceX = LoadValue };
                lc.insertMemberLoad(mName, GetCurveMembers(), lsf, true, false, IfcStructuralCurveActivityTypeEnum.CONST, new List<int>());
            }
        }
    }
}
