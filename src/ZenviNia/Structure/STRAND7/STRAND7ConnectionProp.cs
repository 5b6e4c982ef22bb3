/*
 * Holds a Strand7 connection property: a section record (from STRAND7Sect) plus a rigid flag and
 * two direction vectors, each kept as three separate doubles. The constructors either copy all of
 * these from another instance or unpack two Vector3d values into components. ToString writes the
 * record in one pass from looked-up text fragments: the ID, the packed colour, the name, the
 * material, the rigid flag and then the six vector components.
 */
using ZenviNia.Structure.Props;
using Rhino.Geometry;
using System;
namespace ZenviNia.Structure.STRAND7
{   /// <summary>
    /// Connection property class of Strand7
    /// </summary>
    public class STRAND7ConnectionProp : STRAND7Sect
    {
        /// <summary>
        /// Written by ToString as upper-case text, so false becomes FALSE and true becomes TRUE.
        /// </summary>
        internal bool IsRigid = false;
        /// <summary>
        /// The two vectors are stored as six scalar components rather than as Vector3d values; all
        /// default to zero when no vectors are supplied.
        /// </summary>
        internal double FirstVectorX = 0;
        internal double FirstVectorY = 0;
        internal double FirstVectorZ = 0;
        internal double SecondVectorX = 0;
        internal double SecondVectorY = 0;
        internal double SecondVectorZ = 0;
        /// <summary>
        /// Default constructor
        /// </summary>
        public STRAND7ConnectionProp() : base() { }
        /// <summary>
        /// The base copy constructor handles the section data, and the seven connection fields are
        /// then copied one by one; a field added later must be added here too or copies will lose
        /// it.
        /// </summary>
        internal STRAND7ConnectionProp(STRAND7ConnectionProp other) : base(other) { IsRigid = other.IsRigid; FirstVectorX = other.FirstVectorX; FirstVectorY = other.FirstVectorY; FirstVectorZ = other.FirstVectorZ; SecondVectorX = other.SecondVectorX; SecondVectorY = other.SecondVectorY; SecondVectorZ = other.SecondVectorZ; }
        internal STRAND7ConnectionProp(int id) : base(id) { }
        internal STRAND7ConnectionProp(int id, string name) : base(id, name) { }
        /// <summary>
        /// The base receives default(Parameters), so only the material and the two vectors carry
        /// data; each vector is split into its X, Y and Z components.
        /// </summary>
        internal STRAND7ConnectionProp(int id, string name, StructMaterial material, Vector3d firstVector, Vector3d secondVector) : base(id, name, material, default(Parameters)) { FirstVectorX = firstVector.X; FirstVectorY = firstVector.Y; FirstVectorZ = firstVector.Z; SecondVectorX = secondVector.X; SecondVectorY = secondVector.Y; SecondVectorZ = secondVector.Z; }
        /// <summary>
        /// output object as string
        /// </summary>
        public override string ToString()
        {
            // Uses the same packing as the section record.
            int rgb = ggBasic.ToRGB(Color);
            string str = EmbeddedStringTable.LookupString(12116) + ID.ToString() + EmbeddedStringTable.LookupString(12154) + rgb.ToString() + EmbeddedStringTable.LookupString(12152) + Name + EmbeddedStringTable.LookupString(12159);
            // A material index above zero takes precedence over the material name. The index is
            // looked up through Model, so Model must be set whenever mMatIndex is positive. With
            // index 0 and an empty name no material text is written.
            if (mMatIndex > 0)
                str += Model.Data.Materials[mMatIndex].ToStringBeamProp() + EmbeddedStringTable.LookupString(12147);
            else if(mStrMaterial!="")
                str += EmbeddedStringTable.LookupString(12150) + mStrMaterial + EmbeddedStringTable.LookupString(12039);
            str += EmbeddedStringTable.LookupString(12056) + IsRigid.ToString().ToUpper() + EmbeddedStringTable.LookupString(12147);
            str += EmbeddedStringTable.LookupString(12066);
            str += EmbeddedStringTable.LookupString(12495);
            str += EmbeddedStringTable.LookupString(12515);
            // Each component is formatted with ggBasic.niDOT and followed by the same separator
            // fragment used after every field.
            str += EmbeddedStringTable.LookupString(12418) + FirstVectorX.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12147);
            str += EmbeddedStringTable.LookupString(12458) + FirstVectorY.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12147);
            str += EmbeddedStringTable.LookupString(12466) + FirstVectorZ.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12147);
            str += EmbeddedStringTable.LookupString(12378) + SecondVectorX.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12147);
            str += EmbeddedStringTable.LookupString(12386) + SecondVectorY.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12147);
            str += EmbeddedStringTable.LookupString(12298) + SecondVectorZ.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(12147);
            // One more separator fragment is appended after the separator that already ends the
            // last component.
            return str + EmbeddedStringTable.LookupString(12147);
        }
    }
}
