/*
 * Declares a distributed load with a Magnitude field but no parsing. FromFields returns null
 * whether the list is null, empty or filled, after passing the first field to FieldCleaner.tidy
 * and discarding the result.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ZenviNia.Ifc;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia.Structure.Elements;

internal class UnsupportedDistLoad : StructLoadDist, IStructDistributedLoad
{
    internal double Magnitude;
    public UnsupportedDistLoad() : base() { }
    internal static UnsupportedDistLoad FromFields(List<string> fields, StructureModel.ScaleFactors scale)
    {
        if (fields == null)
            return null;
        if (fields.Count < 1)
            return null;
        FieldCleaner.tidy(fields[0]);
        return null;
    }
}
