using System;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;

/// <summary>
/// Class Strand7SolidElement.
/// Implements the <see cref="ZenviNia.Structure.Elements.StructElem" />
/// </summary>
/// <see cref="ZenviNia.Structure.Elements.StructElem" />
internal class Strand7SolidElement : StructElem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Strand7SolidElement"/> class.
    /// </summary>
    public Strand7SolidElement() : base()
    { }
    /// <summary>
    /// The solid shape keyword
    /// </summary>
    internal string solidShape = StructConstants.STRAND7_TOPOLOGY_BEAM3;
    internal Strand7SolidElement(int iID, int propID, int[] nodes) : base(iID, propID, nodes)
    {
        // The node count picks the solid shape. Any other count keeps the default keyword set
        // above.
        if (nodes.Length == 4)
            solidShape = StructConstants.STRAND7_TOPOLOGY_TET4;
        else if (nodes.Length == 6)
            solidShape = (StructConstants.STRAND7_TOPOLOGY_WEDGE6);
        else if (nodes.Length == 8)
            solidShape = (StructConstants.STRAND7_TOPOLOGY_HEXA8);
        else if (nodes.Length == 10)
            solidShape = (StructConstants.STRAND7_TOPOLOGY_TET10);
        else if (nodes.Length == 15)
            solidShape = (StructConstants.STRAND7_TOPOLOGY_WEDGE15);
        else if (nodes.Length == 20)
            solidShape = (StructConstants.STRAND7_TOPOLOGY_HEXA20);
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns>System.String.</returns>
    public override string ToString()
    {
        // A null or empty name is written as a space, so the columns still line up.
        string ret = " " + solidShape + " " + mID.ToString() + EmbeddedStringTable.LookupString(15167) + (string.IsNullOrEmpty(mName) ? " " : mName) + " " + mGroupID.ToString() + " " + PropertyNumber.ToString() + " ";
        int iNN = NodeIds.Length;
        for (int iN = 0; iN < iNN; iN++)
            ret += NodeIds[iN].ToString() + " ";
        return ret;
    }
    /// <summary>
    /// The solid's own record at any version, not the beam record of the base class.
    /// </summary>
    public override string ToString(double version)
    {
        return ToString();
    }
}
