/*
 * Defines integer parameters that pick an enum member by its position among the enum's names, and
 * a goo type that holds one enum value and converts between that value, its position and its name.
 * It also defines the node restraint parameter and a menu control for one beam end release.
 * ggEnumParam and GH_SSIEnum share one numbering: position i is Enum.GetNames(typeof(T))[i], as in
 * ggGHBasic.setIntParameterWithEnum. BeamReleaseUI shows a GH_ElemRelease in six check boxes
 * through setArgs and builds a new one from them through getArgs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using ZenviNia.Structure;
using ZenviNia.Structure.Elements;

namespace ZenviNia.GH
{
    /// <summary>
    /// Integer parameter whose values name the members of the enum T by position (0 is the first
    /// name), as ggGHBasic.setIntParameterWithEnum sets them.
    /// </summary>
    public abstract class ggEnumParam<T> : Param_Integer where T : struct
    {
        /// <summary>
        /// Name and nickname both default to the enum's type name, e.g. DIRECTION for
        /// ParameterDirection.
        /// </summary>
        protected ggEnumParam() : this(typeof(T).Name, typeof(T).Name) { }
        protected ggEnumParam(string name, string nickname)
        {
            Name = name;
            NickName = nickname;
            // Name i is given the value i whatever the enum's underlying numbers are.
            ggGHBasic.setIntParameterWithEnum(this, Enum.GetNames(typeof(T)));
        }
    }
    /// <summary>
    /// Goo holding one enum value. It casts to and from its position in the enum's names (int or
    /// GH_Integer) and to and from the name (string or GH_String).
    /// </summary>
    public class GH_SSIEnum<T> : GH_Goo<T> where T : struct
    {
        public GH_SSIEnum() { }
        public GH_SSIEnum(T value) : base(value) { }
        /// <summary>
        /// This is -1 when Value has no name of its own, such as an undefined number cast to T.
        /// IsValid is then false, and every CastTo fails.
        /// </summary>
        private int Position { get { return Array.IndexOf(Enum.GetNames(typeof(T)), Value.ToString()); } }
        public override bool IsValid { get { return Position >= 0; } }
        public override string TypeName { get { return typeof(T).Name; } }
        public override string TypeDescription { get { return typeof(T).Name + " value"; } }
        public override string ToString() { return Value.ToString(); }
        public override IGH_Goo Duplicate() { return (IGH_Goo)MemberwiseClone(); }
        public override bool CastFrom(object source)
        {
            // Goo is unwrapped first, so a GH_Integer or GH_String takes the int or string path
            // below.
            IGH_Goo goo = source as IGH_Goo;
            if (goo != null)
                source = goo.ScriptVariable();
            if (source is T)
            {
                Value = (T)source;
                return true;
            }
            string[] names = Enum.GetNames(typeof(T));
            // An int in range becomes the name at that position: 2 with names X, Y, Z becomes "Z".
            // An int out of range stays an int, fails the string test and returns false.
            if (source is int && (int)source >= 0 && (int)source < names.Length)
                source = names[(int)source];
            T value;
            // Names match case-insensitively. Enum.TryParse reads a numeric string as an
            // underlying value, not a position, so the name check keeps it only when that value is
            // named.
            if (source is string && Enum.TryParse((string)source, true, out value) && Array.IndexOf(names, value.ToString()) >= 0)
            {
                Value = value;
                return true;
            }
            return false;
        }
        public override bool CastTo<Q>(out Q target)
        {
            object o = null;
            if (typeof(Q) == typeof(T))
                o = Value;
            else if (typeof(Q) == typeof(int))
                o = Position;
            else if (typeof(Q) == typeof(GH_Integer))
                o = new GH_Integer(Position);
            else if (typeof(Q) == typeof(string))
                o = Value.ToString();
            else if (typeof(Q) == typeof(GH_String))
                o = new GH_String(Value.ToString());
            // A target type outside the five handled leaves o null. An unnamed value fails
            // IsValid. Both cases return false with default(Q).
            if (o is Q && IsValid)
            {
                target = (Q)o;
                return true;
            }
            target = default(Q);
            return false;
        }
    }
    /// <summary>
    /// An instance built without an argument holds DIRECTION.Z.
    /// </summary>
    public class GH_Direction : GH_SSIEnum<DIRECTION> { public GH_Direction() : base(DIRECTION.Z) { } public GH_Direction(DIRECTION a) : base(a) { } }
    public class ParameterDirection : ggEnumParam<DIRECTION>
    {
        public override Guid ComponentGuid { get { return new Guid("4f0088c9-8820-42cd-92b4-500debd95bbf"); } }
    }
    public class ParameterForcePerLength : ggEnumParam<Units.ForcePerLength>
    {
        public override Guid ComponentGuid { get { return new Guid("14eceb7f-c664-4951-912e-2bf246d3d3fd"); } }
    }
    public class ParameterForceUnit : ggEnumParam<Units.Force>
    {
        public override Guid ComponentGuid { get { return new Guid("26655243-dd6d-4039-bbf1-5b413a0cdb52"); } }
    }
}

namespace ZenviNia.GH.Structure
{
    /// <summary>
    /// Persistent parameter for node restraints, set by its persistent data or by wiring.
    /// </summary>
    public class ggParamNodeRestraint : GH_PersistentParam<GH_NodeRestraint>
    {
        public ggParamNodeRestraint() : base(new GH_InstanceDescription("Node Restraint", "NR", "Restraint for Structural Node", ggGH.mGHCat, ggGH.mGHSubCat)) { }
        public override Guid ComponentGuid { get { return new Guid("c5a9d730-c2f3-41e6-aca5-962b607f03b3"); } }
        protected override Bitmap Icon { get { return ggGH.mNodeRestraint; } }
        public override GH_Exposure Exposure { get { return GH_Exposure.hidden; } }
        /// <summary>
        /// Picking several restraints is cancelled; the singular prompt below asks nothing and sets
        /// a new default GH_NodeRestraint.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_NodeRestraint> values) { return GH_GetterResult.cancel; }
        protected override GH_GetterResult Prompt_Singular(ref GH_NodeRestraint value)
        {
            value = new GH_NodeRestraint();
            return GH_GetterResult.success;
        }
    }
    /// <summary>
    /// Menu control editing one end release: six check boxes for the directions 1, 2, 3 and the
    /// rotations 11, 22, 33.
    /// </summary>
    public class BeamReleaseUI : UserControl
    {
        private readonly CheckBox[] mBoxes = new CheckBox[6];
        public BeamReleaseUI()
        {
            string[] labels = { "1", "2", "3", "11", "22", "33" };
            for (int i = 0; i < mBoxes.Length; i++)
            {
                // Boxes are 42 wide and sit 44 apart, so six need a width of 4 + 44 * 6 = 268.
                mBoxes[i] = new CheckBox() { Text = labels[i], Left = 4 + 44 * i, Top = 4, Width = 42 };
                Controls.Add(mBoxes[i]);
            }
            Size = new Size(4 + 44 * mBoxes.Length, 28);
        }
        public void setArgs(GH_ElemRelease release)
        {
            // A release with no value shows as a new StructElementRelease.
            StructElementRelease r = release.Value ?? new StructElementRelease();
            // Box i shows the i-th field, so label 1 is y, 3 is x and 33 is xx.
            bool[] flags = { r.y, r.z, r.x, r.yy, r.zz, r.xx };
            for (int i = 0; i < mBoxes.Length; i++)
                mBoxes[i].Checked = flags[i];
        }
        public GH_ElemRelease getArgs()
        {
            // A new goo is built from the boxes in box order; the release given to setArgs is not
            // changed.
            return new GH_ElemRelease(new StructElementRelease(mBoxes[0].Checked, mBoxes[1].Checked, mBoxes[2].Checked, mBoxes[3].Checked, mBoxes[4].Checked, mBoxes[5].Checked));
        }
    }
}
