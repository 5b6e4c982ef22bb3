/*
 * Writes link records between two nodes. The base link picks pinned or rigid from the plane it is
 * given and writes a tab-separated record whose id field depends on version. The abstract subclass
 * adds six fixity values, and the master-slave link writes them as letter codes after the node
 * pair.
 */
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.STRAND7;

/// <summary>
/// Link between two nodes, pinned or rigid in a plane.
/// </summary>
internal class Strand7LinkConstraint : StructConstraint
{
    /// <summary>
    /// Only the four-argument constructor changes this. A parameterless instance stays pinned with
    /// the default plane.
    /// </summary>
    internal STRAND7LinkType linkType = STRAND7LinkType.PinnedLink;
    private STRAND7LinkPlane linkPlane;
    public Strand7LinkConstraint() : base()
    { }
    internal int secondNode;
    internal int firstNode;
    internal Strand7LinkConstraint(int nodeA, int nodeB, STRAND7LinkPlane linkPlane, int group)
    {
        // Any plane other than PIN makes this a rigid link; otherwise it stays a pinned link.
        if (linkPlane != STRAND7LinkPlane.PIN)
            linkType = STRAND7LinkType.RigidLink;
        this.linkPlane = linkPlane;
        firstNode = nodeA;
        secondNode = nodeB;
        mGroupID = group;
    }
    public override string ToString(double version)
    {
        // Below 7.3 only a tab follows the type. From 7.3 it is "Sup:" plus the id. A PIN plane
        // writes an empty last field. For example, at 7.0 a pinned link in group 2 between nodes 5
        // and 6 gives "PinnedLink\t2\t5\t6\t".
        return linkType.ToString() + (version < 7.3 ? "\t" : "\tSup:" + mID.ToString() + "\t") + mGroupID.ToString() + "\t" + firstNode.ToString() + "\t" + secondNode.ToString() + "\t" + (linkPlane == STRAND7LinkPlane.PIN ? "" : linkPlane.ToString());
    }
}
/// <summary>
/// Base of links that carry fixities per freedom.
/// </summary>
internal abstract class Strand7LinkBase : Strand7LinkConstraint
{
    /// <summary>
    /// Each of the six is read in three ways: Free writes nothing, Fix writes one letter, and any
    /// other value writes a comma pair.
    /// </summary>
    internal STRAND7FixType fixDX;
    internal STRAND7FixType fixDY;
    internal STRAND7FixType fixDZ;
    internal STRAND7FixType fixRX;
    internal STRAND7FixType fixRY;
    internal STRAND7FixType fixRZ;
    protected Strand7LinkBase()
    { }
}
/// <summary>
/// Class Strand7MasterSlaveLink.
/// Implements the <see cref="Strand7LinkBase" />
/// </summary>
/// <see cref="Strand7LinkBase" />
internal class Strand7MasterSlaveLink : Strand7LinkBase
{
    public Strand7MasterSlaveLink() : base()
    { }
    internal Strand7MasterSlaveLink(int master, int slave, STRAND7FixType fx, STRAND7FixType fy, STRAND7FixType fz, STRAND7FixType rx, STRAND7FixType ry, STRAND7FixType rz, int group)
    {
        // The link plane is left at its default value.
        linkType = STRAND7LinkType.MasterSlaveLink;
        firstNode = master;
        secondNode = slave;
        mGroupID = group;
        fixDX = fx;
        fixDY = fy;
        fixDZ = fz;
        fixRX = rx;
        fixRY = ry;
        fixRZ = rz;
    }
    public override string ToString(double version)
    {
        // The id is written from 6.3, and the ",Fixities:" prefix from 7.3 in place of a tab.
        // Letters are joined with no separator, so DX and DZ at Fix with the rest Free give "XZ".
        return linkType.ToString() + "\t" + (version < 6.3 ? "" : mID.ToString() + "\t") + mGroupID.ToString() + "\t" + firstNode.ToString() +"\t" + secondNode.ToString() + (version < 7.3 ? "\t" : ",Fixities:") + 
            (fixDX == STRAND7FixType.Free ? "" : fixDX == STRAND7FixType.Fix ? "X" : "X,Y") + 
            (fixDY == STRAND7FixType.Free ? "" : fixDY == STRAND7FixType.Fix ? "Y" : "Y,Z") +
            (fixDZ == STRAND7FixType.Free ? "" : fixDZ == STRAND7FixType.Fix ? "Z" : "X,Z") +
            (fixRX == STRAND7FixType.Free ? "" : fixRX == STRAND7FixType.Fix ? "U" : "U,V") +
            (fixRY == STRAND7FixType.Free ? "" : fixRY == STRAND7FixType.Fix ? "V" : "V,W") +
            (fixRZ == STRAND7FixType.Free ? "" : fixRZ == STRAND7FixType.Fix ? "W" : "U,W");
    }
}
