/*
 * Reads and writes Strand7 section property records. Parse splits a text line into fields and
 * hands them to ParseSection. ParseSection accepts the record only if field 0 contains a key
 * fragment and also parses as a PropType name. It then builds a section from the ID, colour and
 * name fields and registers a new material in the model. The remaining fields are walked as
 * keyword/value pairs: material keys go to TryParseMaterialField, section constants collect
 * unscaled into a StructBaseProperties, and shape keywords build a concrete shape whose dimensions
 * are multiplied by LengthScale. ToString writes the reverse order: header, material,
 * type-specific data, positive constants, shape text, cutoff data.
 */
using ZenviNia.Structure.Props;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ZenviNia.Structure.STRAND7
{   /// <summary>
    /// Section Class record for Strand7
    /// </summary>
    public class STRAND7Sect : StructPropSec
    {
        /// <summary>
        /// Section type class
        /// </summary>
        public enum PropType
        {
            /// <summary>
            /// ParseSection matches these names case-insensitively through Enum.TryParse, and
            /// ToString writes mPropType by its name, so renaming a member changes the text format
            /// in both directions.
            /// </summary>
            BeamProp = 0,
            TrussProp,
            CutOffProp,
            CableProp,
            PipeProp,
            SpringProp
        }
        /// <summary>
        /// Cutoff propertyType class
        /// </summary>
        public enum CutOffType
        {
            /// <summary>
            /// ToString writes this value by its enum name.
            /// </summary>
            Brittle = 0,
            Ductile
        }
        /// <summary>
        /// CableFlag and CableLength are written only for CableProp records; ParseSection never
        /// sets them, so a parsed section keeps false and NaN.
        /// </summary>
        internal bool CableFlag = false;
        internal double CableLength = double.NaN;
        /// <summary>
        /// Prestress in tension that will cause cut-off. Only Relevant for Cutoff Propert Type
        /// </summary>
        public double CutoffMaxTension = double.NaN;
        /// <summary>
        /// Prestress in compression that will cause cut-off. Only Relevant for Cutoff Propert Type
        /// </summary>
        public double CutoffMaxComp = double.NaN;
        /// <summary>
        /// Keep cutoff mass
        /// </summary>
        public bool CutOffKeepMass = true;
        /// <summary>
        /// Cutoff type class
        /// </summary> 
        public CutOffType CutOff = CutOffType.Brittle;
        /// <summary>
        /// Propert type
        /// </summary>
        public PropType mPropType = PropType.BeamProp;
        /// <summary>
        /// Axial stiffness. Only Relevant for Spring Propert Type
        /// </summary>
        public double AxialStiffness = double.NaN;
        /// <summary>
        /// Lateral stiffness. Only Relevant for Spring Propert Type
        /// </summary>
        public double LateralStiffness = double.NaN;
        /// <summary>
        /// Torsion stiffness. Only Relevant for Spring Propert Type
        /// </summary>
        public double TorsionStiffness = double.NaN;
        /// <summary>
        /// Axial damper. Only Relevant for Spring Propert Type
        /// </summary>
        public double AxialDamper = double.NaN;
        /// <summary>
        /// Lateral damper. Only Relevant for Spring Propert Type
        /// </summary>
        public double LateralDamper = double.NaN;
        /// <summary>
        /// Torsion damper. Only Relevant for Spring Propert Type
        /// </summary>
        public double TorsionDamper = double.NaN;
        /// <summary>
        /// Initialise class without data
        /// </summary>
        public STRAND7Sect()
            : base() { }
        /// <summary>
        /// Copies only what the base copy constructor copies; the fields declared in this class
        /// keep their initial values in the new object.
        /// </summary>
        internal STRAND7Sect(STRAND7Sect other)
            : base(other) { }
        internal STRAND7Sect(int id) : base(id) { }
        internal STRAND7Sect(int id, string name) : base(id, name) { }
        internal STRAND7Sect(int id, string name, StructMaterial material, Parameters parameters) : base(id, name, material, parameters) { }
        /// <summary>
        /// Returns whatever ParseSection returns for the fields that StructObj.getFields extracts,
        /// including null.
        /// </summary>
        internal static STRAND7Sect Parse(StructureAnalysisModel m, string str)
        {
            return ParseSection(m, StructObj.getFields(str));
        }
        internal static STRAND7Sect ParseSection(StructureAnalysisModel m, List<string> list)
        {
            // A null or empty list gives null. Once field 0 passes the type checks, fields 1, 2
            // and 3 are read without a count check, so a recognised record needs at least four
            // fields or indexing throws.
            if (list == null)
                return null;
            if (list.Count < 1)
                return null;
            // LengthScale converts the shape dimensions read below. The section constants (A, Iyy,
            // Izz, It, Asy, Asz) are stored unscaled.
            double uscale = m.Scales.LengthScale;
            // Both tests must pass for a section to be built: the lower-cased type must contain
            // the key fragment, and the tidied text must parse as a PropType ignoring case.
            // Otherwise control falls through to the final return null.
            string type = FieldCleaner.tidy(list[0]);
            PropType pt = PropType.BeamProp;
            if (type.ToLower().Contains(EmbeddedStringTable.LookupString(11990)))
            {
                if (Enum.TryParse<PropType>(type, true, out pt))
                {
                    // int.Parse throws on a non-numeric ID field. The name is field 3 with every
                    // occurrence of one looked-up substring removed.
                    STRAND7Sect sect = new STRAND7Sect(int.Parse(list[1]), list[3].Replace(EmbeddedStringTable.LookupString(12031), "")) { mPropType = pt };
                    sect.Model = m;
                    sect.Color = ggBasic.ColorFromRGB(int.Parse(list[2]));
                    // A material ID is reserved and the material is added before any material
                    // fields are read. Every accepted record therefore creates a new model
                    // material, even one with no material keys, and mMatIndex ties it to the
                    // section so that ToString can write it back.
                    int matIndex = m.Data.Materials.reserveID(1);
                    StructMaterial mat = new StructMaterial(matIndex, "");
                    m.Data.Materials.Add(mat);
                    sect.mMatIndex = matIndex;
                    // Set to false for names with the checked prefix. Those sections get a text
                    // definition, and the shape-keyword branch in the field loop is disabled for
                    // them, while the CHS diameter and thickness keys still apply.
                    bool rectangularOrSteel = true;
                    if (sect.Name.StartsWith(EmbeddedStringTable.LookupString(12029), System.StringComparison.OrdinalIgnoreCase))
                    {
                        // Drops the first 11 characters, so a matching name shorter than that
                        // throws. The scan stops at the first digit: a remainder of "XY200" gives
                        // i = 2 and shape type "XY". A remainder with no digit makes the whole
                        // remainder the shape type.
                        string str = sect.Name.Substring(11);
                        int i = 0, l = str.Length;
                        for (; i < l; i++)
                            if (char.IsDigit(str[i]))
                                break;
                        string strShapeType = str.Substring(0, i);
                        // Def is built from two fragments around the shape type, followed by the
                        // whole remainder including its digits.
                        sect.Def = EmbeddedStringTable.LookupString(11912) + strShapeType + EmbeddedStringTable.LookupString(11917) + str;
                        sect.FromDefinition = true;
                        rectangularOrSteel = false;
                    }
                    {
                        // Constants are collected here unscaled and attached to the section only
                        // after the loop, so their position in the record relative to a shape
                        // block matters only for whether they are reached at all.
                        StructBaseProperties constants = new StructBaseProperties();
                        int count = list.Count;
                        // The loop starts at the name field, so the name is also tested as a
                        // keyword. Each handler consumes its value with ++j, and the loop's own
                        // j++ then moves to the next key. Unrecognised fields are skipped one at a
                        // time.
                        for (int j = 3; j < count; j++)
                        {
                            // Material keys are tried first. On a match TryParseMaterialField has
                            // already advanced j past the value through the ref parameter.
                            if (TryParseMaterialField(mat, m.Scales, list, ref j))
                                continue;
                            string str = list[j];
                            // All key comparisons ignore case. A key in the last field has no
                            // value after it, and list[++j] then throws.
                            if (string.Compare(str, EmbeddedStringTable.LookupString(11907), true) == 0)
                                constants.A = double.Parse(list[++j], ggBasic.ni);
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11908), true) == 0)
                                constants.Iyy = double.Parse(list[++j], ggBasic.ni);
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11922), true) == 0)
                                constants.Izz = double.Parse(list[++j], ggBasic.ni);
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11944), true) == 0)
                                constants.It = double.Parse(list[++j], ggBasic.ni);
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11936), true) == 0)
                                constants.Asz = double.Parse(list[++j], ggBasic.ni);
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11967), true) == 0)
                                constants.Asy = double.Parse(list[++j], ggBasic.ni);
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11850), true) == 0)
                            {
                                // Diameter and thickness can arrive in either order. The first one
                                // creates a CHS property with the other dimension set to 0, and
                                // the second updates that same object. If StructProperty holds any
                                // other shape, it is replaced.
                                StructCHSProperties chs = sect.StructProperty as StructCHSProperties;
                                if (chs == null)
                                    sect.StructProperty = new StructCHSProperties(sect.Name, double.Parse(list[++j], ggBasic.ni) * uscale, 0);
                                else
                                    chs.d = double.Parse(list[++j], ggBasic.ni) * uscale;
                            }
                            else if (string.Compare(str, EmbeddedStringTable.LookupString(11847), true) == 0)
                            {
                                StructCHSProperties chs = sect.StructProperty as StructCHSProperties;
                                if (chs == null)
                                    sect.StructProperty = new StructCHSProperties(sect.Name, 0, double.Parse(list[++j], ggBasic.ni) * uscale);
                                else
                                    chs.t = double.Parse(list[++j], ggBasic.ni) * uscale;
                            }
                            else if (rectangularOrSteel && string.Compare(str, EmbeddedStringTable.LookupString(11857), true) == 0)
                            {
                                str = list[++j];
                                if (string.Compare(str, EmbeddedStringTable.LookupString(11885), true) == 0)
                                {
                                    // Dimensions that never appear stay 0. Each value is
                                    // multiplied by the length scale, and fields that match no key
                                    // are skipped.
                                    double webThickness = 0, flangeWidthTop = 0, baseThickness = 0, tf2 = 0, wf2 = 0, tf1 = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11879), true) == 0)
                                            webThickness = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11898), true) == 0)
                                            flangeWidthTop = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            baseThickness = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11903), true) == 0)
                                            wf2 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11888), true) == 0)
                                            tf2 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11895), true) == 0)
                                            tf1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    if (webThickness == flangeWidthTop && wf2 == tf2)
                                        sect.StructProperty = new StructIProperties(sect.Name, baseThickness, webThickness, tf1, tf2, 0);
                                    else
                                        sect.StructProperty = new StructTapIProperties(sect.Name, baseThickness, webThickness, flangeWidthTop, tf1, tf1, wf2, tf2);
                                    // Each shape branch clears FromDefinition and calls
                                    // initSection(false) after assigning the new property.
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(11786), true) == 0)
                                {
                                    // The same looked-up keys map to different constructor
                                    // arguments in each shape branch, so the meaning of a key
                                    // depends on which shape keyword came before it.
                                    double wf = 0, D = 0, tf1 = 0, twl1 = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11777), true) == 0)
                                            D = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            wf = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11903), true) == 0)
                                            tf1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11888), true) == 0)
                                            twl1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // Arguments are passed in the order wf, D, twl1, tf1.
                                    sect.StructProperty = new StructChannelProperties(sect.Name, wf, D, twl1, tf1);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(11783), true) == 0)
                                {
                                    // Reads the same four keys as the channel branch, but the
                                    // first key fills hw instead of D.
                                    double wf = 0, hw = 0, tf1 = 0, twl1 = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11777), true) == 0)
                                            hw = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            wf = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11903), true) == 0)
                                            tf1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11888), true) == 0)
                                            twl1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // Arguments are passed in the order wf, hw, twl1, tf1.
                                    sect.StructProperty = new StructAngleProperties(sect.Name, wf, hw, twl1, tf1);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(11801), true) == 0)
                                {
                                    // This shape block takes only two keys; any other field up to
                                    // the end of the record is ignored.
                                    double d = 0, t = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            d = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11797), true) == 0)
                                            t = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // Replaces any CHS property created earlier by the standalone
                                    // diameter and thickness keys.
                                    sect.StructProperty = new StructCHSProperties(sect.Name, d, t);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(11819), true) == 0)
                                {
                                    // Four keys are read, and the constructor receives them in the
                                    // order d, b, ttop, th.
                                    double d = 0, b = 0, th = 0, ttop = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11777), true) == 0)
                                            b = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            d = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11903), true) == 0)
                                            th = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11888), true) == 0)
                                            ttop = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // The property is built from whatever values were found, with
                                    // missing ones left at 0.
                                    sect.StructProperty = new StructRHSProperties(sect.Name, d, b, ttop, th);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(11834), true) == 0)
                                {
                                    // Only two keys are read. The first fills td (depth) and the
                                    // second fills wf (width).
                                    double td = 0, wf = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            td = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11777), true) == 0)
                                            wf = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // Arguments are passed in the order td, wf.
                                    sect.StructProperty = new StructRectProperties(sect.Name, td, wf);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(11830), true) == 0)
                                {
                                    // Only one key is read. A record without it gives a circle
                                    // with d = 0.
                                    double d = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            d = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // The property is built from d alone.
                                    sect.StructProperty = new StructCircProperties(sect.Name, d);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                                else if (string.Compare(str, EmbeddedStringTable.LookupString(12252), true) == 0)
                                {
                                    // Four keys are read and passed to the tee constructor in the
                                    // order shown on the next statement.
                                    double d1 = 0, t = 0, tf1 = 0, tf2 = 0;
                                    while (++j < count)
                                    {
                                        if (string.Compare(list[j], EmbeddedStringTable.LookupString(11777), true) == 0)
                                            t = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11897), true) == 0)
                                            d1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11903), true) == 0)
                                            tf1 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                        else if (string.Compare(list[j], EmbeddedStringTable.LookupString(11888), true) == 0)
                                            tf2 = double.Parse(list[++j], ggBasic.ni) * uscale;
                                    }
                                    // Builds the tee shape from the values read above.
                                    sect.StructProperty = new StructTapTeeProperties(sect.Name, d1, t, tf2, tf2, tf1);
                                    sect.FromDefinition = false;
                                    sect.initSection(false);
                                }
                            }
                        }
                        // With no shape found, the bare constants become the property. Otherwise
                        // they are passed to the shape's TakeConstants, so explicit constants are
                        // handed to a shape built in the same record.
                        if (sect.StructProperty == null)
                            sect.StructProperty = constants;
                        else
                            sect.StructProperty.TakeConstants(constants);

                        // Reached only when both type checks passed; every accepted record returns
                        // a section, even one with no constants or shape.
                        return sect;
                    }
                }
            }
            // The result when field 0 lacks the key fragment or does not name a PropType.
            return null;
        }
        /// <summary>
        /// Compares list[index] against five material keys, ignoring case. On a match it reads the
        /// next field, advances index past it and returns true. With no match it returns false and
        /// leaves index unchanged. Only the elastic modulus is scaled, using MomentScale; the name
        /// is copied as it stands.
        /// </summary>
        internal static bool TryParseMaterialField(StructMaterial mat, StructureModel.ScaleFactors sf, List<string> list, ref int index)
        {
            string str = list[index];
            if (string.Compare(str, EmbeddedStringTable.LookupString(14379), true) == 0)
            {
                mat.Name = list[++index];
                return true;
            }
            if (string.Compare(str, EmbeddedStringTable.LookupString(14799), true) == 0)
            {
                // Multiplies the parsed value by MomentScale, so with a scale of 1000 a field of
                // 2.1 is stored as 2100.
                mat.ElasticModulusValue = double.Parse(list[++index], ggBasic.ni) * sf.MomentScale;
                return true;
            }
            if (string.Compare(str, EmbeddedStringTable.LookupString(14791), true) == 0)
            {
                mat.PoissonValue = double.Parse(list[++index], ggBasic.ni);
                return true;
            }
            if (string.Compare(str, EmbeddedStringTable.LookupString(14813), true) == 0)
            {
                mat.DensityValue = double.Parse(list[++index], ggBasic.ni);
                return true;
            }
            if (string.Compare(str, EmbeddedStringTable.LookupString(14805), true) == 0)
            {
                mat.ThermalExpansionValue = double.Parse(list[++index], ggBasic.ni);
                return true;
            }
            return false;
        }
        /// <summary>
        /// output object as string
        /// </summary>
        public override string ToString()
        {
            // Packs the colour as ggBasic.ToRGB does, the same integer form that Parse reads back
            // through ColorFromRGB.
            int rgb = ggBasic.ToRGB(Color);
            // The header holds the type name, ID, packed colour and name. It adds one extra
            // fragment only for SpringProp and ends with the common separator.
            string str = EmbeddedStringTable.LookupString(14819) + mPropType.ToString() + EmbeddedStringTable.LookupString(14817) + ID.ToString() + EmbeddedStringTable.LookupString(14819) + rgb.ToString() + EmbeddedStringTable.LookupString(14820) + Name + EmbeddedStringTable.LookupString(14841) + (mPropType == PropType.SpringProp ? EmbeddedStringTable.LookupString(14845) : "") + EmbeddedStringTable.LookupString(14728);
            // A material index above zero wins over the material name, and Model must be set to
            // resolve it. Unlike the connection record, a null name is treated the same as an
            // empty one.
            if (mMatIndex > 0)
                str += Model.Data.Materials[mMatIndex].ToStringBeamProp() + EmbeddedStringTable.LookupString(14728);
            else if (!string.IsNullOrEmpty(mStrMaterial))
                str += EmbeddedStringTable.LookupString(14735) + mStrMaterial + EmbeddedStringTable.LookupString(5511);
            // Each of the six spring values is written only when it is not NaN, so NaN means unset
            // and such values are left out of the record.
            if (mPropType == PropType.SpringProp)
            {
                if (!double.IsNaN(AxialStiffness))
                    str += EmbeddedStringTable.LookupString(5528) + AxialStiffness.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(LateralStiffness))
                    str += EmbeddedStringTable.LookupString(5544) + LateralStiffness.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(TorsionStiffness))
                    str += EmbeddedStringTable.LookupString(5567) + TorsionStiffness.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(AxialDamper))
                    str += EmbeddedStringTable.LookupString(5453) + AxialDamper.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(LateralDamper))
                    str += EmbeddedStringTable.LookupString(5469) + LateralDamper.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(TorsionDamper))
                    str += EmbeddedStringTable.LookupString(5474) + TorsionDamper.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
            }
            else if (mPropType == PropType.CableProp)
            {
                // Both cable fields are always written for CableProp, and the flag is written in
                // upper case.
                str += EmbeddedStringTable.LookupString(5491) + CableLength.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                str += EmbeddedStringTable.LookupString(5376) + CableFlag.ToString().ToUpper() + EmbeddedStringTable.LookupString(14728);
            }
            // Each constant is written only when it is greater than zero; zero, negative and NaN
            // values (NaN > 0 is false) are left out.
            if (StructProperty != null)
            {
                if (StructProperty.A > 0)
                    str += EmbeddedStringTable.LookupString(5421) + StructProperty.A.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.Izz > 0)
                    str += EmbeddedStringTable.LookupString(5439) + StructProperty.Iyy.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.Iyy > 0)
                    str += EmbeddedStringTable.LookupString(6450) + StructProperty.Izz.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.It > 0)
                    str += EmbeddedStringTable.LookupString(8103) + StructProperty.It.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.ShearLength_y > 0)
                    str += EmbeddedStringTable.LookupString(8000) + StructProperty.ShearLength_y.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.ShearLength_z > 0)
                    str += EmbeddedStringTable.LookupString(8034) + StructProperty.ShearLength_z.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.Asy > 0)
                    str += EmbeddedStringTable.LookupString(7980) + StructProperty.Asy.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                if (StructProperty.Asz > 0)
                    str += EmbeddedStringTable.LookupString(7996) + StructProperty.Asz.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(14728);
                // The shape contributes its own text, which is appended only when it is non-empty.
                string ok = StructProperty.RecordShapeText();
                if (ok != "")
                {
                    str += ok;
                }
            }
            // The cutoff type and the keep-mass flag are always written for CutOffProp. Each limit
            // is written only when it is not NaN and its magnitude exceeds 1e-05: 0.000001 is
            // dropped and 5 is written.
            if(mPropType == PropType.CutOffProp)
            {
                str += EmbeddedStringTable.LookupString(57550) + CutOff.ToString() + EmbeddedStringTable.LookupString(14728);
                str += EmbeddedStringTable.LookupString(57560) + CutOffKeepMass.ToString().ToUpper() + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(CutoffMaxTension) && Math.Abs(CutoffMaxTension)>1e-05)
                    str += EmbeddedStringTable.LookupString(57570) + CutoffMaxTension.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
                if (!double.IsNaN(CutoffMaxComp) && Math.Abs(CutoffMaxComp)>1e-05)
                    str += EmbeddedStringTable.LookupString(57472) + CutoffMaxComp.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(14728);
            }
            // One final separator closes the record after the last field.
            return str + EmbeddedStringTable.LookupString(14728);
        }
    }
}
