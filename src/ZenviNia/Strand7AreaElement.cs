/*
 * Models a plate element as a text record. It is built either from a node list, which sets the
 * shape name from the node count, or by parsing split fields, which set shape, label, ids and node
 * ids from the leading keyword. ToString writes the record back as space-separated fields and
 * appends the face support record on a new line when one is attached.
 */
using System;
using System.Collections.Generic;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Ifc;

/// <summary>
/// Class Strand7AreaElement.
/// Implements the <see cref="ZenviNia.Structure.Elements.StructElem" />
/// Implements the <see cref="ZenviNia.Structure.Elements.IStructFiniteElement" />
/// Implements the <see cref="System.Runtime.Serialization.ISerializable" />
/// Implements the <see cref="System.IDisposable" />
/// </summary>
/// <seealso cref="ZenviNia.Structure.Elements.StructElem" />
/// <seealso cref="ZenviNia.Structure.Elements.IStructFiniteElement" />
/// <seealso cref="System.Runtime.Serialization.ISerializable" />
/// <seealso cref="System.IDisposable" />
internal class Strand7AreaElement : StructElem, IStructFiniteElement, IStructElement, IStructObj, System.Runtime.Serialization.ISerializable, IDisposable
{
    #region Properties
    /// <summary>
    /// Gets the node c.
    /// </summary>
    /// <value>The node c.</value>
    public int NodeC
    {
        get { return NodeIds[2]; }
    }
    /// <summary>
    /// Gets the node d.
    /// </summary>
    /// <value>The node d.</value>
    public int NodeD
    {
        // Elements with three node ids have no fourth slot, so NodeD reads as 0 instead of
        // throwing.
        get { return NodeIds.Length > 3 ? NodeIds[3] : 0; }
    }
    /// <summary>
    /// Optional. When it is set, ToString appends its record and passes along this element's id.
    /// </summary>
    private Strand7FaceSupport mStr7Support = null;
    /// <summary>
    /// Gets or sets the face support.
    /// </summary>
    /// <value>The face support.</value>
    public Strand7FaceSupport FaceSupport
    {
        get { return mStr7Support; }
        set { mStr7Support = value; }
    }
    #endregion
    /// <summary>
    /// ToString writes this first. Both constructors that take an id reset it to empty before any
    /// shape is chosen.
    /// </summary>
    internal string shapeName = "";
    internal string elementLabel = StructConstants.STRAND7_PLATE_DRILL_DOFF;
    /// <summary>
    /// Initializes a new instance of the <see cref="Strand7AreaElement"/> class.
    /// </summary>
    public Strand7AreaElement() : base()
    {
        ElemKind = ELEMTYPE.AREA;
        // Four slots are allocated, so NodeD reads 0 until the ids are filled in.
        NodeIds = new int[4];
    }
    internal Strand7AreaElement(IStructFiniteElement e) : base(e)
    {
        shapeName = "";
        elementLabel = StructConstants.STRAND7_PLATE_DRILL_DOFF;
    }
    internal Strand7AreaElement(int iID) : base(iID)
    {
        shapeName = "";
        elementLabel = StructConstants.STRAND7_PLATE_DRILL_DOFF;
        ElemKind = ELEMTYPE.AREA;
    }
    internal Strand7AreaElement(int iID, int propGroupID, int[] nodeIDs) : base(iID, propGroupID, nodeIDs)
    {
        shapeName = "";
        elementLabel = StructConstants.STRAND7_PLATE_DRILL_DOFF;
        // GetUpperBound(0) is the length minus one. Three ids give "3", and any other count, such
        // as 4 or 8, gives "4".
        if (nodeIDs.GetUpperBound(0) == 2)
        {
            shapeName = "3";
        }
        else
        {
            shapeName = "4";
        }
        ElemKind = ELEMTYPE.AREA;
    }
    internal static Strand7AreaElement Parse(string strDef, StructureAnalysisModel m, double scale)
    {
        List<string> fields = FieldCleaner.SplitFields(strDef);
        return ParseElement(fields, m, scale);
    }
    internal static Strand7AreaElement ParseElement(List<string> fields, StructureAnalysisModel m, double scale)
    {
        // Both prefix checks ignore case. A first field matching neither prefix skips the loop and
        // returns null.
        bool isPlateElem = fields[0].StartsWith(EmbeddedStringTable.LookupString(11069), System.StringComparison.OrdinalIgnoreCase);
        bool isBEAMELEM = fields[0].StartsWith(EmbeddedStringTable.LookupString(11057), System.StringComparison.OrdinalIgnoreCase);
        // The body always ends in return, so it runs at most once and acts as an if.
        while (isPlateElem || isBEAMELEM)
        {
            int iID = int.Parse(fields[1]);
            // This is the number of node ids read after the fifth field. It stays 3 unless a shape
            // keyword raises it.
            int iNumFields = 3;
            Strand7AreaElement plate = new Strand7AreaElement(iID);
            // The label keeps the raw third field, and the same field is also parsed as an integer
            // id, so it must be numeric.
            plate.elementLabel = fields[2];
            if (string.Compare(fields[0], EmbeddedStringTable.LookupString(11466), true) == 0)
            {
                plate.shapeName = EmbeddedStringTable.LookupString(11466);
                plate.NodeCount = 3;
                plate.NodeIds = new int[3];
            }
            else
            {
                if (string.Compare(fields[0], EmbeddedStringTable.LookupString(11471), true) == 0)
                {
                    plate.shapeName = EmbeddedStringTable.LookupString(11471);
                    plate.NodeCount = 3;
                    iNumFields = 6;
                }
                else if (string.Compare(fields[0], EmbeddedStringTable.LookupString(11456), true) == 0)
                {
                    plate.shapeName = EmbeddedStringTable.LookupString(11456);
                    plate.NodeCount = 4;
                    // For example, a record matching this keyword reads four ids from fields[5] to
                    // fields[8], so the list needs at least nine entries.
                    iNumFields = 4;
                }
                else if (string.Compare(fields[0], EmbeddedStringTable.LookupString(11482), true) == 0)
                {
                    plate.shapeName = EmbeddedStringTable.LookupString(11482);
                    plate.NodeCount = 4;
                    iNumFields = 8;
                }
                else if (string.Compare(fields[0], EmbeddedStringTable.LookupString(11484), true) == 0)
                {
                    plate.shapeName = EmbeddedStringTable.LookupString(11484);
                    plate.NodeCount = 4;
                    iNumFields = 9;
                }
            }
            // int.Parse throws on non-numeric text, and nothing here catches it, so bad fields
            // reach the caller as exceptions.
            plate.mStr7ID = int.Parse(fields[2]);
            plate.mGroupID = int.Parse(fields[3]);
            plate.PropertyNumber = int.Parse(fields[4]);
            // This replaces any array set in the shape branch, so the length always equals
            // iNumFields.
            plate.NodeIds = new int[iNumFields];
            for (int iN = 0; iN < plate.NodeIds.Length; iN++)
                plate.NodeIds[iN] = int.Parse(fields[iN + 5]);
            return plate;
        }
        return null;
    }
    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <returns>System.String.</returns>
    public override string ToString(double version)
    {
        string ret = shapeName + " " + mID.ToString() + " ";
        {
            // An empty or null label is written as a single space.
            ret += (string.IsNullOrEmpty(elementLabel) ? " " : elementLabel) + " ";
        }
        ret += mGroupID.ToString() + " " + PropertyNumber.ToString() + " " + string.Join(" ", NodeIds);
        if (FaceSupport != null)
            ret += "\r\n" + FaceSupport.ToString(version, mID);
        return ret;
    }
}
