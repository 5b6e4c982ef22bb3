/*
 * Models structural groups and materials as StructObj records. It reads them from lists of text
 * fields and writes them back as text lines or as IFC materials. Groups take their name from a
 * column that depends on the format version, and from version 7.3 on they are written with three
 * extra flag columns. StructMaterial keeps its mechanical values in internal backing fields
 * exposed through properties, and can be built from a type, a name or explicit values.
 * StructMaterialElasticIso adds parsing of a full isotropic record with yield and hardening data,
 * and ToIfcMaterial shares IFC materials through a cache keyed by resolved name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZenviNia.Structure
{
    public class StructGroup : StructObj
    {
        /// <summary>
        /// Needs at least four fields, or seven when version is above 7.2. Index 1 is the ID, index
        /// 2 is a packed RGB integer, and the name comes from index 3 or 6 with one table string
        /// removed. A null list returns null, and a non-numeric ID or colour throws from int.Parse.
        /// </summary>
        internal static StructGroup ParseGroup(List<string> arr, double version)
        {
            if (arr == null) return null;
            StructGroup group = new StructGroup();
            {
                group.ID = int.Parse(arr[1]);
                group.Color = ggBasic.ColorFromRGB(int.Parse(arr[2]));
                // The test is strictly greater, so version 7.3 reads the name from arr[6] while
                // 7.2 itself still reads arr[3].
                if (version > 7.2)
                    group.Name = arr[6].Replace(EmbeddedStringTable.LookupString(20062), "");
                else
                    group.Name = arr[3].Replace(EmbeddedStringTable.LookupString(20062), "");
            }
            return group;

        }
        /// <summary>
        /// Joins the ID, the RGB string and the name with table separators, and versions below 7.3
        /// leave out the three flag fields.
        /// </summary>
        public override string ToString(double version)
        {
            if (version < 7.3)
                return EmbeddedStringTable.LookupString(20053) + ID + EmbeddedStringTable.LookupString(20092) + ToRGBString() + EmbeddedStringTable.LookupString(20015) + Name + EmbeddedStringTable.LookupString(20425);
            // Selected, Broken and Hidden are constants here, so a written group is always FALSE,
            // FALSE, TRUE in upper case whatever the object's state.
            bool Selected = false;
            {
                bool Broken = false;
                bool Hidden = true;
                return EmbeddedStringTable.LookupString(20053) + ID + EmbeddedStringTable.LookupString(20092) + ToRGBString() + EmbeddedStringTable.LookupString(20092) + Selected.ToString().ToUpper() + EmbeddedStringTable.LookupString(20092) + Broken.ToString().ToUpper() + EmbeddedStringTable.LookupString(20092) + Hidden.ToString().ToUpper() + EmbeddedStringTable.LookupString(20015) + Name + EmbeddedStringTable.LookupString(20425);
            }

        }
    }
    public class StructMaterial : StructObj
    {
        public enum StandardMaterials
        {
            STEEL,
            CONC_SHORT,
            CONC_LONG,
            ALUMINIUM,
            GLASS,
            TIMBER
        }

        /// <summary>
        /// Category of a material; its names are listed by GetMaterialTypeNames and written as the
        /// IFC material category. UNDEF is the value for materials built without a type.
        /// </summary>
        public enum MaterialTypes
        {
            STEEL,
            CONCRETE,
            ALUMINIUM,
            GLASS,
            TIMBER,
            UNDEF,
            FRP,
            REBAR
        }
        /// <summary>
        /// Set to true by the type-based constructor.
        /// </summary>
        public bool IsCatalouge = false;
        /// <summary>Youngs Modulus in Pascal</summary>
        public double ElasticModulus { get { return ElasticModulusValue; } set { ElasticModulusValue = value; } }
        /// <summary>Poisson Ratio</summary>
        public double ν { get { return PoissonValue; } set { PoissonValue = value; } }
        /// <summary>Shear Modulus in Pascal</summary>
        public double ShearModulus { get { return ShearModulusValue; } set { ShearModulusValue = value; } }
        /// <summary>Unit Mass in Kg/cu.m</summary>
        public double ρ { get { return DensityValue; } set { DensityValue = value; } }
        /// <summary>Coefficient of Thermal Expansion</summary>
        public double α { get { return ThermalExpansionValue; } set { ThermalExpansionValue = value; } }
        public double Fy { get { return YieldStrength; } set { YieldStrength = value; } }
        public double DampingRatio { get { return DampingValue; } set { DampingValue = value; } }
        /// <summary>
        /// Starts at 0.3, so constructors that take no ratio still carry one; the value constructor
        /// overwrites it.
        /// </summary>
        internal double PoissonValue = 0.3;
        /// <summary>
        /// Stay zero unless a constructor, parser or property sets them. UltimateStrength,
        /// HardeningStiffness and BetaCoefficient are filled by the twelve-value
        /// StructMaterialElasticIso constructor.
        /// </summary>
        internal double ElasticModulusValue, ShearModulusValue, DensityValue, ThermalExpansionValue, UltimateStrength, HardeningStiffness, BetaCoefficient, DampingValue, YieldStrength;
        internal MaterialTypes MaterialType = MaterialTypes.UNDEF;
        internal string DescriptionText;
        public string Description { get { return DescriptionText; } set { DescriptionText = value; } }
        /// <summary>
        /// Written as TRUE or FALSE in the beam property line and starts as true.
        /// </summary>
        public bool mUsePoisson = true;
        public StructMaterial() : base() { }
        public StructMaterial(int id, string name) : base(id, name) { }
        /// <summary>
        /// Builds a catalogue entry named after the enum value, for example TIMBER gives the Name
        /// "TIMBER". All mechanical values keep their defaults.
        /// </summary>
        public StructMaterial(MaterialTypes type) : base()
        {
            Name = type.ToString();
            IsCatalouge = true;
            MaterialType = type;
        }
        /// <summary>
        /// Stores the elastic values directly, except that a shear modulus of zero or less is
        /// derived from E and ν.
        /// </summary>
        public StructMaterial(int id, string Name, double E, double ν, double G, double ρ, double α, double DampingRatio) : base(id, Name)
        {
            ElasticModulusValue = E;
            PoissonValue = ν;
            // E = 2.05E+11 with ν = 0.3 and G = 0 gives 2.05E+11 / 2.6 ≈ 7.8846E+10, the same G
            // that Default passes explicitly.
            if (G > 0)
                ShearModulusValue = G;
            else ShearModulusValue = E / (2 * (1 + ν));
            DensityValue = ρ;
            ThermalExpansionValue = α;
            DampingValue = DampingRatio;
        }
        /// <summary>
        /// Each call returns a new elastic isotropic material with E 2.05E+11 Pa, ν 0.3, density
        /// 7850 kg/m³ and expansion 1.2E-5. Yield, ultimate, hardening, beta and damping are all
        /// zero.
        /// </summary>
        public static StructMaterial Default() { return new StructMaterialElasticIso(0, EmbeddedStringTable.LookupString(19970), 2.05E+11, 0.3, 7.8846153846E+10, 7850, 0.000012, 0, 0, 0, 0, 0); }
        /// <summary>
        /// Splits the text with the base getFields and hands the resulting field list to
        /// parseFields.
        /// </summary>
        public static StructMaterial Parse(string str)
        {
            List<string> arr = getFields(str);
            return parseFields(arr);

        }
        public static StructMaterial parseFields(List<string> arrText)
        {
            if (arrText == null)
                return null;
            int id = 0;
            FieldCleaner.ReadTrailingNumber(arrText[0], ref id);
            return null;

        }
        /// <summary>
        /// Returns the names in declaration order, STEEL first.
        /// </summary>
        internal static string[] GetMaterialTypeNames() { return Enum.GetNames(typeof(MaterialTypes)); }
        /// <summary>
        /// Compares the name case-insensitively against five table strings, each giving a catalogue
        /// material of STEEL, CONCRETE, ALUMINIUM, UNDEF or TIMBER type. Failing those, a numeric
        /// name becomes a material with that ID and a prefixed name, and any other name gives an
        /// empty default material.
        /// </summary>
        internal static StructMaterial CreateFromName(string name)
        {
            if (string.Compare(EmbeddedStringTable.LookupString(19987), name, true) == 0)
                return new StructMaterial(MaterialTypes.STEEL);
            if (string.Compare(EmbeddedStringTable.LookupString(20026), name, true) == 0)
                return new StructMaterial(MaterialTypes.CONCRETE);
            if (string.Compare(EmbeddedStringTable.LookupString(20019), name, true) == 0)
                return new StructMaterial(MaterialTypes.ALUMINIUM);
            if (string.Compare(EmbeddedStringTable.LookupString(20246), name, true) == 0)
                return new StructMaterial(MaterialTypes.UNDEF);
            if (string.Compare(EmbeddedStringTable.LookupString(20264), name, true) == 0)
                return new StructMaterial(MaterialTypes.TIMBER);
            int id = 0;
            // For example "12" gives ID 12 and keeps "12" after the prefix; TryParse also accepts
            // a sign and surrounding whitespace.
            if (int.TryParse(name, out id))
                return new StructMaterial(id, EmbeddedStringTable.LookupString(20259) + name);
            return new StructMaterial();
        }
        /// <summary>
        /// Each of six pairs of alternative spellings, compared case-insensitively, maps to one
        /// canonical table string. Any other name is returned unchanged.
        /// </summary>
        internal static string NormalizeMaterialName(string name)
        {
            if (string.Compare(EmbeddedStringTable.LookupString(20263), name, true) == 0 || string.Compare(EmbeddedStringTable.LookupString(20276), name, true) == 0)
                return EmbeddedStringTable.LookupString(20683);
            if (string.Compare(EmbeddedStringTable.LookupString(20685), name, true) == 0 || string.Compare(EmbeddedStringTable.LookupString(20679), name, true) == 0)
                return EmbeddedStringTable.LookupString(10476);
            if (string.Compare(EmbeddedStringTable.LookupString(10412), name, true) == 0 || string.Compare(EmbeddedStringTable.LookupString(10400), name, true) == 0)
                return EmbeddedStringTable.LookupString(10407);
            if (string.Compare(EmbeddedStringTable.LookupString(10315), name, true) == 0 || string.Compare(EmbeddedStringTable.LookupString(10319), name, true) == 0)
                return EmbeddedStringTable.LookupString(10306);
            if (string.Compare(EmbeddedStringTable.LookupString(10325), name, true) == 0 || string.Compare(EmbeddedStringTable.LookupString(10345), name, true) == 0)
                return EmbeddedStringTable.LookupString(10348);
            if (string.Compare(EmbeddedStringTable.LookupString(10342), name, true) == 0 || string.Compare(EmbeddedStringTable.LookupString(10362), name, true) == 0)
                return EmbeddedStringTable.LookupString(10361);
            return name;
        }
        /// <summary>
        /// Returns only Name, so materials with equal names print alike.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Builds one beam property line of labelled values formatted with ggBasic.niDOT. The
        /// damping term is appended only when DampingValue is positive, so zero or negative damping
        /// leaves it out.
        /// </summary>
        public string ToStringBeamProp()
        {
            return EmbeddedStringTable.LookupString(10352) + Name + EmbeddedStringTable.LookupString(10283) + ElasticModulusValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10300) + ShearModulusValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10719) + PoissonValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10721) + mUsePoisson.ToString().ToUpper() + EmbeddedStringTable.LookupString(10632) + DensityValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10652) + ThermalExpansionValue.ToString(ggBasic.niDOT) + (DampingValue > 0 ? EmbeddedStringTable.LookupString(10662) + DampingValue.ToString(ggBasic.niDOT) : "");
        }
        /// <summary>
        /// The shell line carries E, ν, density and expansion only, with no shear modulus, damping
        /// or Poisson flag.
        /// </summary>
        public string ToStringShellProp()
        {
            return EmbeddedStringTable.LookupString(10565) + Name + EmbeddedStringTable.LookupString(10605) + ElasticModulusValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10614) + PoissonValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10521) + DensityValue.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(10553) + ThermalExpansionValue.ToString(ggBasic.niDOT);
        }
        /// <summary>
        /// Resolves Name through NameResolver.MaterialNames and returns the cached IfcMaterial for
        /// that name. On a miss it creates one in database m with this material's description,
        /// category and mechanical values, and caches it. Materials whose names resolve alike
        /// therefore share one IFC material carrying the first one's values.
        /// </summary>
        internal Ifc.IfcMaterial ToIfcMaterial(Ifc.DatabaseIfc m, StructureModel.IfcObjectCache dic)
        {
            string name = NameResolver.MaterialNames.Lookup(Name);
            Ifc.IfcMaterial basemat = null;
            if (!dic.Materials.TryGetValue(name, out basemat))
            {
                basemat = new Ifc.IfcMaterial(m, name) { Description = DescriptionText, Category = MaterialType.ToString() };
                basemat.SetMechanical(0, ElasticModulusValue, ShearModulusValue, PoissonValue, ThermalExpansionValue, DensityValue, new List<int>());
                dic.Materials[name] = basemat;
            }
            return basemat;
        }
    }
    /// <summary>
    /// Elastic isotropic material whose constructors chain to the StructMaterial value constructor,
    /// adding a type or yield and hardening data.
    /// </summary>
    public class StructMaterialElasticIso : StructMaterial
    {
        public StructMaterialElasticIso() : base() { }
        internal StructMaterialElasticIso(int id) : base(id, "") { }
        public StructMaterialElasticIso(int id, string Name, double E, double ν, double G, double ρ, double α, double DampingRatio) :
           base(id, Name, E, ν, G, ρ, α, DampingRatio)
        { }
        /// <summary>
        /// This overload takes G after ρ and α, unlike the others, and reorders the arguments when
        /// chaining, so callers must follow this order.
        /// </summary>
        public StructMaterialElasticIso(int id, string name, MaterialTypes type, double E, double ν, double ρ, double α, double G, double DampingRatio) :
           this(id, name, E, ν, G, ρ, α, DampingRatio)
        { MaterialType = type; }
        public StructMaterialElasticIso(int id, string Name, double E, double ν, double G, double ρ, double α, double Yield, double Ultimate, double Eh, double β, double Damp) :
               this(id, Name, E, ν, G, ρ, α, Damp)
        { YieldStrength = Yield; UltimateStrength = Ultimate; HardeningStiffness = Eh; BetaCoefficient = β; }

        internal static StructMaterialElasticIso Parse(string str)
        {
            List<string> arr = getFields(str);
            return ParseIsotropic(arr);
        }
        /// <summary>
        /// Accepts only a record whose tidied first field matches a table keyword
        /// case-insensitively, and any other keyword returns null. Fields 1 to 3 are ID,
        /// description and name, and fields 4 to 13 are E, ν, G, ρ, α, yield, ultimate, hardening,
        /// beta and damping, parsed with ggBasic.ni. Fewer than 14 fields throws, and a G of zero
        /// is derived from E and ν.
        /// </summary>
        internal static StructMaterialElasticIso ParseIsotropic(List<string> arr)
        {
            if (arr == null)
                return null;
            if (string.Compare(FieldCleaner.tidy(arr[0]), EmbeddedStringTable.LookupString(19978), true) == 0)
                return new StructMaterialElasticIso(int.Parse(arr[1]), arr[3], double.Parse(arr[4], ggBasic.ni), double.Parse(arr[5], ggBasic.ni), double.Parse(arr[6], ggBasic.ni), double.Parse(arr[7], ggBasic.ni), double.Parse(arr[8], ggBasic.ni), double.Parse(arr[9], ggBasic.ni), double.Parse(arr[10], ggBasic.ni), double.Parse(arr[11], ggBasic.ni), double.Parse(arr[12], ggBasic.ni), double.Parse(arr[13], ggBasic.ni)) { DescriptionText = arr[2] };
            return null;

        }
    }
    /// <summary>
    /// Material with separate elastic moduli along X and Y and a compression flag; the base
    /// ElasticModulusValue stays zero.
    /// </summary>
    public class StructMaterialFabric : StructMaterial
    {
        internal double ElasticModulusX, ElasticModulusY;
        private bool CompressionAllowed;

        public StructMaterialFabric() : base() { }
        /// <summary>
        /// Runs the parameterless base constructor and sets ID and Name directly. G is stored as
        /// given, with no derivation from E and ν.
        /// </summary>
        public StructMaterialFabric(int id, string Name, double Ex, double Ey, double ν, double G, bool compression)
        {
            ID = id;
            this.Name = Name;
            ElasticModulusX = Ex;
            ElasticModulusY = Ey;
            PoissonValue = ν;
            ShearModulusValue = G;
            CompressionAllowed = compression;
        }


    }
}
