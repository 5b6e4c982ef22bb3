/*
 * Represents a beam load kept as a plain StructLoad. FromFields returns null for any input, so
 * Parse never produces one from a record.
 */
using Rhino.Geometry;
using System.Collections.Generic;
using ZenviNia.Ifc;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia.Structure.Elements;

internal class UnparsedStructLoad : StructLoad
{
    internal UnparsedStructLoad(int beam, int caseID, double load) : base(beam, caseID, load) { }
    internal static UnparsedStructLoad Parse(string str, StructureModel.ScaleFactors scale) { return FromFields(StructObj.getFields(str), scale); }
    internal static UnparsedStructLoad FromFields(List<string> fields, StructureModel.ScaleFactors scale)
    {
        return null;
    }
}
