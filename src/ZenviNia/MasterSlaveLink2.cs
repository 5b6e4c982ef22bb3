/*
 * Builds the text record for a master-slave link between one master node and a set of slave nodes,
 * with a fix type for each of the six freedoms and a load case. The constructor stores these
 * values, and ToString(double) assembles the record from table strings. The STRAND7 version passed
 * in changes which parts are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Commands;
using Rhino.Geometry.Intersect;

using ZenviNia.Structure;
using ZenviNia.Structure.STRAND7;


class MasterSlaveLink2 : Strand7LinkBase
{
    /// <summary>
    /// Held as a set, so a slave id passed more than once in the constructor's list appears only
    /// once in the record.
    /// </summary>
    internal HashSet<int> SlaveNodes = new HashSet<int>();

    internal MasterSlaveLink2(int master, List<int> slaves, STRAND7FixType fixX, STRAND7FixType fixY, STRAND7FixType fixZ, STRAND7FixType fixXX, STRAND7FixType fixYY, STRAND7FixType fixZZ, int loadcase)
    {
        linkType = STRAND7LinkType.MasterSlaveLink;
        firstNode = master;
        foreach (int i in slaves)
            SlaveNodes.Add(i);
        // The load case number is kept in mGroupID and written after the optional id part of the
        // record.
        mGroupID = loadcase;
        fixDX = fixX;
        fixDY = fixY;
        fixDZ = fixZ;
        fixRX = fixXX;
        fixRY = fixYY;
        fixRZ = fixZZ;
    }
    public override string ToString(double version)
    {
        // Versions below 6.3 leave out the ID and the string after it. The version 7.3 threshold
        // picks one of two table strings. For each of the six freedoms, a fix type equal to zero
        // adds nothing, Fix adds one string, and any other value adds a different string. Master
        // and slaves come last, with the slave ids joined by one table separator.
        return EmbeddedStringTable.LookupString(11275) + (version < 6.3 ? "" : ID.ToString() + EmbeddedStringTable.LookupString(11291)) + mGroupID + EmbeddedStringTable.LookupString(11310) + (version < 7.3 ? EmbeddedStringTable.LookupString(11724) : EmbeddedStringTable.LookupString(11720)) + EmbeddedStringTable.LookupString(11714) + (fixDX == 0 ? "" : (fixDX == STRAND7FixType.Fix ? EmbeddedStringTable.LookupString(11740) : EmbeddedStringTable.LookupString(11718))) + (fixDY == 0 ? "" : (fixDY == STRAND7FixType.Fix ? EmbeddedStringTable.LookupString(11744) : EmbeddedStringTable.LookupString(11729))) + (fixDZ == 0 ? "" : (fixDZ == STRAND7FixType.Fix ? EmbeddedStringTable.LookupString(11658) : EmbeddedStringTable.LookupString(11761))) + (fixRX == 0 ? "" : (fixRX == STRAND7FixType.Fix ? EmbeddedStringTable.LookupString(11648) : EmbeddedStringTable.LookupString(11663))) + (fixRY == 0 ? "" : (fixRY == STRAND7FixType.Fix ? EmbeddedStringTable.LookupString(11693) : EmbeddedStringTable.LookupString(11688))) + (fixRZ == 0 ? "" : (fixRZ == STRAND7FixType.Fix ? EmbeddedStringTable.LookupString(11707) : EmbeddedStringTable.LookupString(11686))) + EmbeddedStringTable.LookupString(11714) + firstNode + EmbeddedStringTable.LookupString(11724) + String.Join(EmbeddedStringTable.LookupString(11708), SlaveNodes);
    }
}
