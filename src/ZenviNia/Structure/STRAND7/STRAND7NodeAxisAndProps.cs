/*
 * Reads and writes the text records of a STRAND7 model: nodes with their restraint and spring
 * records, a Cartesian axis, and plate, wall, stiffener and patch properties. Reading splits a
 * line into fields and acts on the keyword in the first field. Lengths, forces and moments are
 * multiplied by the model's Scales as they are read. Restraint and spring records change a node
 * already stored in m.Data.Nodes, so they must be read after the node records they name. Each
 * ToString override writes one record, except that a node may add up to two more lines, and
 * version checks decide whether the LC label is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;
using Rhino.Commands;

using ZenviNia;
using ZenviNia.Structure;
using ZenviNia.Structure.Props;

/// <summary>
/// Adds nothing to Strand7LinkConstraint beyond a public parameterless constructor.
/// </summary>
class DefaultStructEntity : Strand7LinkConstraint
{
    public DefaultStructEntity()
    { }
}
class CartesianAxis : StructAxis
{
    public CartesianAxis()
    { }
    internal CartesianAxis(int STRAND7Number, string name, Plane p)
        : base(STRAND7Number, name, STRUCTAXISTYPE.CART, p)
    { }
    /// <summary>
    /// Writes the origin, then the points origin + XAxis and origin + YAxis. For the world XY plane
    /// at the origin, these are (1,0,0) and (0,1,0).
    /// </summary>
    public override string ToString()
    {
        Point3d corner1 = mPlane.Origin + mPlane.XAxis;
        Point3d corner2 = mPlane.Origin + mPlane.YAxis;
        return "AXIS" + " " + ID.ToString() + " " + Name + " 0 " + mPlane.OriginX.ToString(ggBasic.ni) + " " + mPlane.OriginY.ToString(ggBasic.ni) + " " + mPlane.OriginZ.ToString(ggBasic.ni) + " " + corner1.X.ToString(ggBasic.ni) + " " + corner1.Y.ToString(ggBasic.ni) + " " + corner1.Z.ToString(ggBasic.ni) + " " + corner2.X.ToString(ggBasic.ni) + " " + corner2.Y.ToString(ggBasic.ni) + " " + corner2.Z.ToString(ggBasic.ni);
    }
}
/// <summary>
/// Node record with optional restraint and spring records; m_freedomCase is always set to 1 by every
/// constructor and is written as the load case of those records.
/// </summary>
class StrandNode : StructNode
{
    /// <summary>
    /// Read from the third field of a node record and written back right after the ID.
    /// </summary>
    internal int SequenceNumber;
    public StrandNode()
    {
        m_freedomCase = 1;
    }
    internal StrandNode(int id)
        : base(id)
    {
        m_freedomCase = 1;
    }
    internal StrandNode(StructNode node)
        : base(node)
    {
        m_freedomCase = 1;
    }
    internal StrandNode(IStructNode node)
        : base(node)
    {
        m_freedomCase = 1;
    }
    internal StrandNode(StrandNode node)
        : base(node)
    {
        m_freedomCase = 1;
    }
    internal StrandNode(int id, Point3d p)
        : base(id, p)
    {
        m_freedomCase = 1;
    }

    internal static StrandNode Parse(StructureAnalysisModel m, string strDef)
    {
        return ParseFields(m, FieldCleaner.SplitFields(strDef));
    }
    /// <summary>
    /// Fields are keyword, id, sequence number and three coordinates, and the coordinates are
    /// multiplied by LengthScale. For example, "NODE 5 2 1.5 0 0" with LengthScale 1000 gives id 5,
    /// sequence 2 and point (1500,0,0). An empty field list returns null, and a keyword that does
    /// not start with "Node" also returns null.
    /// </summary>
    internal static StrandNode ParseFields(StructureAnalysisModel m, List<string> strs)
    {
        int len = strs.Count;
        if (len < 1)
            return null;
        if (strs[0].StartsWith("Node", true, System.Globalization.CultureInfo.CurrentCulture))
        {
            StrandNode node = new StrandNode(int.Parse(strs[1]));
            node.Point = new Point3d(double.Parse(strs[3], ggBasic.ni), double.Parse(strs[4], ggBasic.ni), double.Parse(strs[5], ggBasic.ni)) * m.Scales.LengthScale;
            node.SequenceNumber = int.Parse(strs[2]);
            return node;
        }
        return null;
    }

    /// <summary>
    /// Reads a restraint or spring record and applies it to a node already in the model, looked up
    /// by the field after the keyword.
    /// </summary>
    internal static StrandNode ParseRestraintOrSupport(StructureAnalysisModel m, List<string> strs)
    {
        // Versions above 7.2 label the load case number with LC; the label is skipped.
        strs = strs.FindAll(f => string.Compare(f, "LC", true) != 0);
        int len = strs.Count;
        // After the LC labels are removed, fewer than three fields cannot hold a keyword, node id
        // and load case, so the record is ignored.
        if (len < 3)
            return null;
        if (strs[0].StartsWith("Restraint", true, System.Globalization.CultureInfo.CurrentCulture))
        {
            // Field 1 is the node id and field 2 the load case, which is not stored; fix tokens
            // start at field 3.
            int index = int.Parse(strs[1]);
            StrandNode node = m.Data.Nodes[index];
            if (node == null)
                return null;
            // The restraint is replaced rather than merged, so a second restraint record for the
            // same node drops the flags of the first.
            node.m_restraint = new StructNodeRestraint();
            // Each field is paired with the next one. For example, "RESTRAINT 4 1 FIX X FIX ZZ"
            // tests "FIX X", "X FIX", "FIX ZZ" and "ZZ", which sets X and ZZ.
            for (int j = 3; j < strs.Count; j++)
            {
                // A field and the one after it must equal a whole "Fix ..." token; "Fix X" does not
                // match "Fix XX" because the comparison is on the full string.
                string str = strs[j] + (j + 1 < strs.Count ? " " + strs[j + 1] : "");
                if (string.Compare(str, "Fix X", true) == 0)
                    node.m_restraint.X = true;
                if (string.Compare(str, "Fix Y", true) == 0)
                    node.m_restraint.Y = true;
                if (string.Compare(str, "Fix Z", true) == 0)
                    node.m_restraint.Z = true;
                if (string.Compare(str, "Fix XX", true) == 0)
                    node.m_restraint.XX = true;
                if (string.Compare(str, "Fix YY", true) == 0)
                    node.m_restraint.YY = true;
                if (string.Compare(str, "Fix ZZ", true) == 0)
                    node.m_restraint.ZZ = true;
            }
            return node;
        }
        if (strs[0].StartsWith("Spring", true, System.Globalization.CultureInfo.CurrentCulture))
        {
            // For springs, field 1 is the kind, field 2 the node id and field 3 the load case,
            // which is not stored; the three stiffness values are in fields 4 to 6.
            int index = int.Parse(strs[2]);
            StrandNode node = m.Data.Nodes[index];
            if (node == null)
                return null;
            // An existing support is kept, so only the values of the record's kind are overwritten.
            if (node.m_support == null)
                node.m_support = new StructNodeSupport();
            // Any kind other than ROTATION is handled as a translational spring.
            if (string.Compare(strs[1], "ROTATION", true) == 0)
            {
                // Rotational stiffness is moment per radian.
                node.m_support.XX = double.Parse(strs[4], ggBasic.ni) * m.Scales.MomentScale;
                node.m_support.YY = double.Parse(strs[5], ggBasic.ni) * m.Scales.MomentScale;
                node.m_support.ZZ = double.Parse(strs[6], ggBasic.ni) * m.Scales.MomentScale;
                return node;
            }
            // Translational stiffness is force per length, so it is scaled by ForceScale /
            // LengthScale. For example, with both scales at 1000 the factor is 1.
            double d = m.Scales.ForceScale / m.Scales.LengthScale;
            node.m_support.X = double.Parse(strs[4], ggBasic.ni) * d;
            node.m_support.Y = double.Parse(strs[5], ggBasic.ni) * d;
            node.m_support.Z = double.Parse(strs[6], ggBasic.ni) * d;
            return node;
        }
        return null;
    }
    /// <summary>
    /// Coordinates are rounded to five decimals. A restraint line is added only when at least one
    /// flag is set. The "LC " label is written above version 7.2, matching the label the parser
    /// removes.
    /// </summary>
    public override string ToString(double version)
    {
        Point3d p = Point;
        string s = "NODE " + ID.ToString() + " " + SequenceNumber.ToString() + " " + Math.Round(p.X, 5).ToString(ggBasic.niDOT) + " " + Math.Round(p.Y, 5).ToString(ggBasic.niDOT) + " " + Math.Round(p.Z, 5).ToString(ggBasic.niDOT);
        StructNodeRestraint r = m_restraint;
        if (r != null)
        {
            if (m_restraint.X || m_restraint.Y || m_restraint.Z || m_restraint.XX || m_restraint.YY || m_restraint.ZZ)
                s += Environment.NewLine + "RESTRAINT " + ID.ToString() + " " + (version > 7.2 ? "LC " : "") + m_freedomCase.ToString() + (m_restraint.X ? " FIX X" : "") + (m_restraint.Y ? " FIX Y" : "") + (m_restraint.Z ? " FIX Z" : "") + (m_restraint.XX ? " FIX XX" : "") + (m_restraint.YY ? " FIX YY" : "") + (m_restraint.ZZ ? " FIX ZZ" : "");
        }
        if (m_support != null)
        {
            // A spring line is written only when at least one of its three components exceeds this
            // magnitude, so a support holding only zeros writes no spring line.
            double eps = 1.0e-12;
            if (Math.Abs(m_support.X) > eps || Math.Abs(m_support.Y) > eps || Math.Abs(m_support.Z) > eps)
                s += Environment.NewLine + "SPRING TRANSLATION " + ID.ToString() + " " + (version > 7.2 ? "LC " : "") + m_freedomCase.ToString() + " " + m_support.X.ToString(ggBasic.niDOT) + " " + m_support.Y.ToString(ggBasic.niDOT) + " " + m_support.Z.ToString(ggBasic.niDOT);
            if (Math.Abs(m_support.XX) > eps || Math.Abs(m_support.YY) > eps || Math.Abs(m_support.ZZ) > eps)
                s += Environment.NewLine + "SPRING ROTATION " + ID.ToString() + " " + (version > 7.2 ? "LC " : "") + m_freedomCase.ToString() + " " + m_support.XX.ToString(ggBasic.niDOT) + " " + m_support.YY.ToString(ggBasic.niDOT) + " " + m_support.ZZ.ToString(ggBasic.niDOT);
        }
        return s;
    }
}

namespace ZenviNia.Structure.STRAND7
{
    public class STRAND7Prop2d : Struct2DProp  //Plate, Wall AND Floor properties
    {
        internal string mStrand7ID = "PLATE";
        /// <summary>
        /// Default Constructor
        /// </summary>
        public STRAND7Prop2d()
        { }
        internal STRAND7Prop2d(int id)
            : base(id)
        {
            mStrand7ID = "PLATE";
        }
        internal STRAND7Prop2d(int id, string name)
            : base(id, name)
        {
            mStrand7ID =  "PLATE";
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="STRAND7Prop2d"/> class.
        /// </summary>
        /// <param name="id">Unique ID of this element.</param>
        /// <param name="name">Name of property. Can be blank by passing an empty string.</param>
        /// <param name="material">Material for this property.</param>
        /// <param name="memThick">Membrane thickness.</param>
        /// <param name="bendThick">Bending thickness</param>
        /// <param name="col">Colour associated with this properties representation in the GUI</param>
        public STRAND7Prop2d(int id, string name, string material, double memThick, double bendThick, Color col) : base(id, name)
        {
            mStrMaterial = material;
            mThickness = memThick;
            mBendThickness = bendThick;
            Color = col;
        }

        internal static STRAND7Prop2d Parse(StructureAnalysisModel m, string str)
        {
            return parseFields(m, StructObj.getFields(str));
        }
        /// <summary>
        /// A PLATEPROPERTY record holds the id in field 1, a packed RGB colour in field 2 and the
        /// quoted name in field 3. Each such record reserves a new id, adds an unnamed material to
        /// the model and links it through mMatIndex.
        /// </summary>
        internal static STRAND7Prop2d parseFields(StructureAnalysisModel m, List<string> arrText)
        {
            if (arrText is null)
                return null;
            int len = arrText.Count;
            if (len < 1)
                return null;
            string s = FieldCleaner.tidy(arrText[0]);
            if (string.Compare(s, "PLATEPROPERTY", true) == 0)
            {
                STRAND7Prop2d prop = new STRAND7Prop2d(int.Parse(arrText[1]), arrText[3].Replace("\"", ""));
                prop.Color = ggBasic.ColorFromRGB(int.Parse(arrText[2]));
                int materialID = m.Data.Materials.reserveID(1);
                StructMaterial mat = new StructMaterial(materialID, "");
                m.Data.Materials.Add(mat);
                prop.mMatIndex = materialID;
                // TryParseMaterialField may consume several fields by moving i through the ref
                // argument. Fields it does not take are checked for THICK and STRAND7BENDTHICK.
                for (int i = 3; i < arrText.Count; i++)
                {
                    if (!STRAND7Sect.TryParseMaterialField(mat, m.Scales, arrText, ref i))
                    {
                        string str = arrText[i];
                        if (string.Compare(str, "THICK", true) == 0)
                        {
                            string thick = arrText[++i];
                            // An empty value leaves mThickness unchanged. A value that fails to
                            // parse sets mThickness to 0 through the out argument and steps i
                            // back, so that field is examined again on the next pass.
                            // mThicknessRead is set only on success.
                            if (!string.IsNullOrEmpty(thick) && double.TryParse(thick, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, ggBasic.ni, out prop.mThickness))
                                prop.mThicknessRead = prop.mThickness;
                            else
                                i--;
                        }
                        else if (string.Compare(str, "STRAND7BENDTHICK", true) == 0)
                        {
                            // Unlike THICK, a value that cannot be parsed here throws.
                            prop.mBendThickness = double.Parse(arrText[++i], ggBasic.ni);
                        }
                    }
                }
                return prop;
            }
            else if (string.Compare(s, "WALLPROPERTY", true) == 0)
            {
                // A WALLPROPERTY record yields only id, colour and name, with no material or
                // thickness.
                return new STRAND7Prop2d(int.Parse(arrText[1]), arrText[3].Replace("\"", ""))
                {
                    Color = ggBasic.ColorFromRGB(int.Parse(arrText[2]))
                };
            }
            else
                return null;
        }

        /// <summary>
        /// Returns String Representation of this instance.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            // Model must be set before this is called. The material is found by the name in
            // mStrMaterial, and the material part is left out when no material has that name.
            string strDef = "PLATEPROPERTY = " + ID.ToString() + " " + ggBasic.ToRGB(Color).ToString() + " \"" + Name + "\"";
            StructMaterial sm = Model.Data.Materials.getByName(mStrMaterial);
            if (sm != null)
                strDef += sm.ToStringShellProp() + EmbeddedStringTable.LookupString(12176);
            return strDef + " THICK " + mThickness.ToString(ggBasic.niDOT) + " STRAND7BENDTHICK "+ mBendThickness.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12208);
        }
    }
}

class ColouredProp2d : Struct2DProp //Plate, Wall AND Floor properties
{        
    internal ColouredProp2d(int id, string name, System.Drawing.Color col)
        : base(id, name)
    {
        Color = col;
    }
    /// <summary>
    /// Returns String Representation of this instance.
    /// </summary>
    /// <returns>The string.</returns>
    public override string ToString()
    {
        // The name is written without quotes, and the parser's quote stripping leaves such a name
        // unchanged.
        return "WALLPROPERTY = " + ID.ToString() + EmbeddedStringTable.LookupString(11633) + ggBasic.ToRGB(Color).ToString() + EmbeddedStringTable.LookupString(11633) + Name;
    }
}
class ColouredStructProp : StructProp
{
    public ColouredStructProp()
    { }
    internal ColouredStructProp(int id, string name, StructMaterial mat, System.Drawing.Color col)
        : base(id, name, mat)
    {
        Color = col;
    }        
    public override string ToString()
    {
        // Writes id, packed colour and quoted name as a STIFFENER record.
        return "STIFFENER = " + ID.ToString() + " " + ggBasic.ToRGB(Color).ToString() + " \"" + Name + "\"";
    }
}

namespace ZenviNia.Structure.STRAND7
{
    public class STRAND7PatchProp : STRAND7Prop2d
    {
        /// <summary>Patch element node identification tolerance</summary>
        public double mPatchTol = .001;
        public STRAND7PatchProp()
        { }
        public STRAND7PatchProp(int id, string name, double tol, Color color) : base(id, name)
        {
            mPatchTol = tol;
            Color = color;
        }
        public override string ToString()
        {
            // Only id, colour, name and tolerance are written; none of the thickness or material
            // fields of the base class appear.
            string strDef = "PATCH = " + ID.ToString() + " " + ggBasic.ToRGB(Color).ToString() + " \"" + Name + "\"";
            strDef += " TOLERANCE " + mPatchTol.ToString(ggBasic.ni);
            return strDef;
        }
    }
}
