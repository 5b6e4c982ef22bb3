/*
 * Holds a scalar temperature load on a beam and exports it as a constant IFC temperature load on
 * the beam's curve member. FromFields returns null for any input, so these loads come only from
 * the public constructor.
 */
using ZenviNia.Ifc;
using System.Collections.Generic;

namespace ZenviNia.Structure.StructLoads
{
    public class StructLoad2DTemp : StructLoad
    {
        public enum TYPE { CONS, Gradient, GEN };
        internal TYPE LoadType;
        internal double ValueOne, ValueTwo, ValueThree, ValueFour, ValueFive, ValueSix = double.NaN, ValueSeven = double.NaN;

        public StructLoad2DTemp(int elem, int caseID, double load) : base(elem, caseID, load)
        {
            LoadType = TYPE.CONS;
        }
        internal static StructLoad2DTemp Parse(string str, StructureModel.ScaleFactors scale) { return FromFields(StructObj.getFields(str), scale); }
        internal static StructLoad2DTemp FromFields(List<string> fields, StructureModel.ScaleFactors scale)
        {
            return null;
        }

        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase lc)
        {
            // Only LoadValue is passed; the other two temperature arguments are 0.
            IfcStructuralLoadTemperature load = new IfcStructuralLoadTemperature(m.mDatabase, LoadValue, 0, 0) { Name = mName };
            lc.insertMemberLoad(mName, GetCurveMembers(), load, true, false, IfcStructuralCurveActivityTypeEnum.CONST, new List<int>());
        }
    }
}
