using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.Results;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;
using ZenviNia.Structure.STRAND7;

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Casting rules shared by the structural goo. From: a value of the wrapped type, a goo holding
    /// one, a whole number (an id, where the wrapper can look one up) or text (where it can parse or
    /// find one). To: the wrapped value, its id as int or GH_Integer where it has one, and text
    /// (string or GH_String) where the goo gives one.
    /// </summary>
    internal static class ggGooCast
    {
        internal static T From<T>(object source, Func<int, T> fromID, Func<string, T> fromText) where T : class
        {
            if (source is T)
                return (T)source;
            IGH_Goo goo = source as IGH_Goo;
            object plain = goo == null ? source : goo.ScriptVariable();
            if (plain is T)
                return (T)plain;
            if (plain is double && (double)plain == Math.Floor((double)plain) && Math.Abs((double)plain) < int.MaxValue)
                plain = (int)(double)plain;
            if (plain is int)
                return fromID((int)plain);
            int id;
            if (plain is string)
                return fromText((string)plain) ?? (int.TryParse((string)plain, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out id) ? fromID(id) : null);
            return null;
        }
        /// <summary>The id of a model object; -1 for a value that has none.</summary>
        internal static int ID(object value) { IStructObj o = value as IStructObj; return o == null ? -1 : o.ID; }
        internal static string Text(object value, string typeName) { return value == null ? "Null " + typeName : typeName + (ID(value) >= 0 ? " " + ID(value).ToString() : ""); }
        internal static bool To<T, Q>(T value, string text, out Q target)
        {
            object o = null;
            int id = ID(value);
            if (value is Q)
                o = value;
            else if (id >= 0 && typeof(Q) == typeof(int))
                o = id;
            else if (id >= 0 && typeof(Q) == typeof(GH_Integer))
                o = new GH_Integer(id);
            else if (text != null && typeof(Q) == typeof(string))
                o = text;
            else if (text != null && typeof(Q) == typeof(GH_String))
                o = new GH_String(text);
            if (o == null)
            {
                target = default(Q);
                return false;
            }
            target = (Q)o;
            return true;
        }
        /// <summary>
        /// Six 0/1 characters, one a freedom, e.g. "111000" fixes the three translations.
        /// </summary>
        internal static bool[] Flags(string text)
        {
            text = text.Trim();
            if (text.Length != 6)
                return null;
            bool[] flags = new bool[6];
            for (int i = 0; i < 6; i++)
            {
                if (text[i] != '0' && text[i] != '1')
                    return null;
                flags[i] = text[i] == '1';
            }
            return flags;
        }
        internal static string Flags(params bool[] flags)
        {
            char[] c = new char[flags.Length];
            for (int i = 0; i < flags.Length; i++)
                c[i] = flags[i] ? '1' : '0';
            return new string(c);
        }
    }
    /// <summary>
    /// Goo over a structural model object. Duplicate shares the wrapped object, as the model holds
    /// it by id.
    /// </summary>
    public abstract class GH_StructGoo<T> : GH_Goo<T> where T : class
    {
        protected GH_StructGoo() { }
        protected GH_StructGoo(T value) : base(value) { }
        internal int ValueID { get { return ggGooCast.ID(Value); } }
        protected virtual T FromID(int id) { return null; }
        protected virtual T FromText(string text) { return null; }
        /// <summary>Text the goo casts to string; none unless a goo gives one.</summary>
        protected virtual string CastText { get { return null; } }
        public override bool IsValid { get { return Value != null; } }
        public override string TypeName { get { return GetType().Name.Substring(3); } }
        public override string TypeDescription { get { return "Structural " + TypeName; } }
        public override string ToString() { return ggGooCast.Text(Value, TypeName); }
        public override IGH_Goo Duplicate() { return (IGH_Goo)MemberwiseClone(); }
        public override bool CastFrom(object source)
        {
            T value = ggGooCast.From<T>(source, FromID, FromText);
            if (value != null)
                Value = value;
            return value != null;
        }
        public override bool CastTo<Q>(out Q target) { return ggGooCast.To(Value, Value == null ? null : CastText, out target); }
    }
    /// <summary>
    /// Goo over a model element. It passes through geometry parameters, but carries no geometry of
    /// its own: its bounding box is empty and transforms leave the model element as it is.
    /// </summary>
    public abstract class GH_StructGeometricGoo<T> : GH_GeometricGoo<T> where T : class
    {
        protected GH_StructGeometricGoo() { }
        protected GH_StructGeometricGoo(T value) : base(value) { }
        protected virtual T FromID(int id) { return null; }
        public override bool IsValid { get { return Value != null; } }
        public override string TypeName { get { return GetType().Name.Substring(3); } }
        public override string TypeDescription { get { return "Structural " + TypeName; } }
        public override string ToString() { return ggGooCast.Text(Value, TypeName); }
        public override BoundingBox Boundingbox { get { return BoundingBox.Empty; } }
        public override BoundingBox GetBoundingBox(Transform xform) { return BoundingBox.Empty; }
        public override IGH_GeometricGoo DuplicateGeometry() { return (IGH_GeometricGoo)MemberwiseClone(); }
        public override IGH_Goo Duplicate() { return DuplicateGeometry(); }
        public override IGH_GeometricGoo Transform(Transform xform) { return DuplicateGeometry(); }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) { return DuplicateGeometry(); }
        public override bool CastFrom(object source)
        {
            T value = ggGooCast.From<T>(source, FromID, s => null);
            if (value != null)
                Value = value;
            return value != null;
        }
        public override bool CastTo<Q>(out Q target) { return ggGooCast.To(Value, null, out target); }
    }

    public class GH_Node : GH_StructGeometricGoo<StructNode>
    {
        public GH_Node() { }
        public GH_Node(StructNode node) : base(node) { }
        protected override StructNode FromID(int id) { return ggGHUtil.RetrieveNode(id); }
    }
    public class GH_Beam : GH_StructGeometricGoo<IStructBeam>
    {
        public GH_Beam() { }
        public GH_Beam(IStructBeam beam) : base(beam) { }
    }
    public class GH_FiniteElem : GH_StructGeometricGoo<IStructFiniteElement>
    {
        public GH_FiniteElem() { }
        public GH_FiniteElem(IStructFiniteElement elem) : base(elem) { }
        protected override IStructFiniteElement FromID(int id) { return ggGHUtil.FE(id); }
    }
    /// <summary>
    /// Text form: six 0/1 characters for X, Y, Z, XX, YY, ZZ, e.g. "111000" pins a node.
    /// </summary>
    public class GH_NodeRestraint : GH_StructGoo<StructNodeRestraint>
    {
        public GH_NodeRestraint() : base(new StructNodeRestraint()) { }
        public GH_NodeRestraint(StructNodeRestraint restraint) : base(restraint) { }
        protected override StructNodeRestraint FromText(string text)
        {
            bool[] f = ggGooCast.Flags(text);
            return f == null ? null : new StructNodeRestraint() { X = f[0], Y = f[1], Z = f[2], XX = f[3], YY = f[4], ZZ = f[5] };
        }
        public override string ToString() { return Value == null ? base.ToString() : TypeName + " " + ggGooCast.Flags(Value.X, Value.Y, Value.Z, Value.XX, Value.YY, Value.ZZ); }
    }
    public class GH_NodeSupport : GH_StructGoo<StructNodeSupport>
    {
        public GH_NodeSupport() : base(new StructNodeSupport()) { }
        public GH_NodeSupport(StructNodeSupport support) : base(support) { }
    }
    /// <summary>
    /// Text form: six 0/1 characters for 1, 2, 3, 11, 22, 33, e.g. "000011" releases both bending
    /// rotations.
    /// </summary>
    public class GH_ElemRelease : GH_StructGoo<StructElementRelease>
    {
        public GH_ElemRelease() : base(new StructElementRelease()) { }
        public GH_ElemRelease(StructElementRelease release) : base(release) { }
        public GH_ElemRelease DuplicateElemRelease() { return new GH_ElemRelease(Value == null ? null : Value.Duplicate()); }
        protected override StructElementRelease FromText(string text)
        {
            bool[] f = ggGooCast.Flags(text);
            return f == null ? null : new StructElementRelease(f[0], f[1], f[2], f[3], f[4], f[5]);
        }
        public override string ToString() { return Value == null ? base.ToString() : TypeName + " " + ggGooCast.Flags(Value.y, Value.z, Value.x, Value.yy, Value.zz, Value.xx); }
    }
    public class GH_BeamAtts : GH_StructGoo<StructElem.StructCurveElemAtts>
    {
        public GH_BeamAtts() : base(new StructElem.StructCurveElemAtts()) { }
        public GH_BeamAtts(StructElem.StructCurveElemAtts atts) : base(atts) { }
    }
    public class GH_BeamSupport : GH_StructGoo<ZenviNia.Structure.Elements.Strand7BeamSupport>
    {
        public GH_BeamSupport() { }
        public GH_BeamSupport(ZenviNia.Structure.Elements.Strand7BeamSupport support) : base(support) { }
    }
    public class GH_FaceSupport : GH_StructGoo<ZenviNia.Structure.STRAND7.Strand7FaceSupport>
    {
        public GH_FaceSupport() { }
        public GH_FaceSupport(ZenviNia.Structure.STRAND7.Strand7FaceSupport support) : base(support) { }
    }
    public class GH_FiniteElemOptions : GH_StructGoo<FiniteElementOptions>
    {
        public GH_FiniteElemOptions() : base(new FiniteElementOptions()) { }
        public GH_FiniteElemOptions(FiniteElementOptions options) : base(options) { }
    }
    public class GH_StructObj : GH_StructGoo<StructObj>
    {
        public GH_StructObj() { }
        public GH_StructObj(StructObj obj) : base(obj) { }
    }
    /// <summary>
    /// Text casts to the model's material of that name; the material casts to its name.
    /// </summary>
    public class GH_StructMaterial : GH_StructGoo<StructMaterial>, IGH_StructMaterial
    {
        public GH_StructMaterial() { }
        public GH_StructMaterial(StructMaterial material) : base(material) { }
        public string Name { get { return Value == null ? "" : Value.Name; } }
        protected override StructMaterial FromText(string text) { return ggGHUtil.findMaterial(text); }
        protected override string CastText { get { return Name; } }
    }
    /// <summary>
    /// Text casts to the model's section of that name; the section casts to its id, so it can feed
    /// an integer property input.
    /// </summary>
    public class GH_StructPropSec : GH_StructGoo<StructPropSec>
    {
        public GH_StructPropSec() { }
        public GH_StructPropSec(StructPropSec prop) : base(prop) { }
        protected override StructPropSec FromText(string text) { return ggGHUtil.findSection(text); }
    }
    public class GH_Struct2dProp : GH_StructGoo<Struct2DProp>
    {
        public GH_Struct2dProp() { }
        public GH_Struct2dProp(Struct2DProp prop) : base(prop) { }
    }
    /// <summary>
    /// A section profile; its text is the profile's text, which section inputs parse.
    /// </summary>
    public class GH_StructProfileShape : GH_StructGoo<StructBaseProperties>
    {
        public GH_StructProfileShape() { }
        public GH_StructProfileShape(StructBaseProperties profile) : base(profile) { }
        protected override StructBaseProperties FromText(string text) { return StructBaseProperties.Parse(text); }
        public override string ToString() { return Value == null ? base.ToString() : Value.ToString(); }
        protected override string CastText { get { return ToString(); } }
    }
    public class GH_StructAxis : GH_StructGoo<IStructAxis>
    {
        public GH_StructAxis() { }
    }
    public class GH_StructStage : GH_StructGoo<StructStage>
    {
        public GH_StructStage() { }
        public GH_StructStage(StructStage stage) : base(stage) { }
    }
    public class GH_Group : GH_StructGoo<StructGroup>
    {
        public GH_Group() { }
        public GH_Group(StructGroup group) : base(group) { }
    }
    /// <summary>
    /// A model list of one type; setList allocates it in the current model.
    /// </summary>
    public class GH_List : GH_StructGoo<StructList>
    {
        private readonly StructListType mType;
        public GH_List() { }
        public GH_List(StructListType type) { mType = type; }
        public GH_List(StructList list) : base(list) { }
        public void setList(string name, int lowID, List<string> ids, System.Drawing.Color colour)
        {
            Value = ggGHUtil.allocateList(mType, lowID, name, ids, colour);
        }
    }
    /// <summary>
    /// A whole number casts to a reference to the load case of that id.
    /// </summary>
    public class GH_LoadCase : GH_StructGoo<StructLoadCase>, IGH_ResultCaseCandidate, IGH_ComboCandidate
    {
        public GH_LoadCase() { }
        public GH_LoadCase(StructLoadCase loadCase) : base(loadCase) { }
        public int ID { get { return ValueID; } }
        public IResultCase ResultCase { get { return Value; } }
        protected override StructLoadCase FromID(int id) { return id > 0 ? new StructLoadCase(id, "", StructLoadCase.INERTIATYPE.NONE) : null; }
    }
    public class GH_StructLoad : GH_StructGoo<StructLoad>
    {
        public GH_StructLoad() { }
        public GH_StructLoad(StructLoad load) : base(load) { }
        public GH_StructLoad(GH_StructLoad load) : base(load.Value) { }
    }
    public class GH_StructPrestressLoad : GH_StructLoad
    {
        public GH_StructPrestressLoad() { }
        public GH_StructPrestressLoad(StructLoadBeamPrestress load) : base(load) { }
    }
    public class GH_FreedomCase : GH_StructGoo<FreedomCase>
    {
        public GH_FreedomCase() { }
        public GH_FreedomCase(FreedomCase freedomCase) : base(freedomCase) { }
    }
    public class GH_FreedomCaseActiveLinearStatic : GH_StructGoo<ZenviNia.STRAND7.FreedomStateLinearStatic>
    {
        public GH_FreedomCaseActiveLinearStatic() { }
        public GH_FreedomCaseActiveLinearStatic(ZenviNia.STRAND7.FreedomStateLinearStatic state) : base(state) { }
    }
    public class GH_FunctionTable : GH_StructGoo<STRAND7Table>
    {
        public GH_FunctionTable() { }
        public GH_FunctionTable(STRAND7Table table) : base(table) { }
    }
    /// <summary>
    /// A result query; convert turns the rows of results into a tree with one branch a query.
    /// </summary>
    public class GH_ResultsExtract : GH_StructGoo<ResultsExtract>
    {
        public GH_ResultsExtract() { }
        public GH_ResultsExtract(ResultsExtract extract) : base(extract) { }
        public static GH_Structure<IGH_Goo> convert(List<List<object>> results)
        {
            GH_Structure<IGH_Goo> tree = new GH_Structure<IGH_Goo>();
            for (int i = 0; i < results.Count; i++)
            {
                GH_Path path = new GH_Path(i);
                tree.EnsurePath(path);
                foreach (object o in results[i])
                    tree.Append(o as IGH_Goo ?? new GH_ObjectWrapper(o), path);
            }
            return tree;
        }
    }
    /// <summary>
    /// Options of the mesh to finite element components. A negative tolerance means the Rhino
    /// document's tolerance; mCorrection splits warped or stretched quads into triangles.
    /// </summary>
    public class FiniteElementOptions
    {
        internal bool mCorrection = true;
        internal double mToleranceMetre = -1;
        internal int mLowNode = 1, mLowElem = 1;
        public FiniteElementOptions() { }
        public FiniteElementOptions(bool correction, double toleranceMetre, int lowNode, int lowElem)
        {
            mCorrection = correction;
            mToleranceMetre = toleranceMetre;
            mLowNode = lowNode;
            mLowElem = lowElem;
        }
    }
}

namespace ZenviNia.GH.Types
{
    public class GH_ConvertFromIfcOptions : ZenviNia.GH.Structure.GH_StructGoo<ZenviNia.Ifc.IfcStructuralAnalysisModel.ConvertFromIfcOptions>
    {
        public GH_ConvertFromIfcOptions() { }
    }
}
