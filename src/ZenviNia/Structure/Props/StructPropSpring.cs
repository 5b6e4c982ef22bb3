using System;
using System.Drawing;
using System.Linq;

namespace ZenviNia.Structure.Props
{
    /// <summary>Coupled stiffness of a spring: 6 x 6 terms over the freedoms DX, DY, DZ, RX, RY, RZ.</summary>
    [Serializable]
    public class StructSpringMatrix
    {
        internal double[,] Values = new double[6, 6];
    }

    /// <summary>
    /// Spring property of point springs, in the axis system mAxis: uncoupled translational or
    /// rotational stiffnesses, an axial spring acting in tension, compression or both, a lock-up
    /// spring, a general spring with a stiffness and a table per freedom, or a coupled matrix.
    /// Stiffness and Extra hold per freedom (DX, DY, DZ, RX, RY, RZ) the stiffness and its second
    /// value (the table of a general spring, the gap of an uncoupled one).
    /// </summary>
    [Serializable]
    public class StructPropSpring : StructProp
    {
        public enum TYPE { TRANSLATIONAL, ROTATIONAL, TENSION_COMPRESSION, TENSION_ONLY, COMPRESSION_ONLY, LOCKUP, GENERAL, MATRIX }
        /// <summary>Which way an axial spring acts.</summary>
        public enum AXIALTYPE { TENSION_COMPRESSION, TENSION, COMPRESSION }

        internal TYPE mType = TYPE.TRANSLATIONAL;
        internal int mAxis;
        internal double[] Stiffness = new double[6];
        internal double[] Extra = new double[6];
        internal double PositiveLockUp, NegativeLockUp;
        internal double Damping;
        internal StructSpringMatrix Matrix;

        private StructPropSpring(int id, string name, Color col, int axis, TYPE type, double damping) : base(id, name)
        {
            mColor = col;
            mAxis = axis;
            mType = type;
            Damping = damping;
        }
        /// <summary>Coupled spring given by its matrix.</summary>
        public StructPropSpring(int id, string name, Color col, int axis, StructSpringMatrix matrix, double damping) : this(id, name, col, axis, TYPE.MATRIX, damping)
        {
            Matrix = matrix ?? new StructSpringMatrix();
            for (int i = 0; i < 6; i++)
                Stiffness[i] = Matrix.Values[i, i];
        }
        /// <summary>Lock-up spring: the stiffness acts until the displacement reaches a lock-up value.</summary>
        public StructPropSpring(int id, string name, Color col, int axis, TYPE type, double posLockUp, double negLockUp, double stiffness, double damping) : this(id, name, col, axis, type, damping)
        {
            PositiveLockUp = posLockUp;
            NegativeLockUp = negLockUp;
            Stiffness[0] = stiffness;
        }
        /// <summary>Axial spring of the given type.</summary>
        public StructPropSpring(int id, string name, Color col, int axis, TYPE type, double stiffness, double damping) : this(id, name, col, axis, type, damping)
        {
            Stiffness[0] = stiffness;
        }
        /// <summary>Uncoupled spring: gap and stiffness along (or about) x, y and z.</summary>
        public StructPropSpring(int id, string name, Color col, int axis, bool translational, double gapX, double x, double gapY, double y, double gapZ, double z, double damping)
            : this(id, name, col, axis, translational ? TYPE.TRANSLATIONAL : TYPE.ROTATIONAL, damping)
        {
            int o = translational ? 0 : 3;
            Stiffness[o] = x; Stiffness[o + 1] = y; Stiffness[o + 2] = z;
            Extra[o] = gapX; Extra[o + 1] = gapY; Extra[o + 2] = gapZ;
        }
        /// <summary>General spring: a stiffness and a table number for each of the six freedoms.</summary>
        public StructPropSpring(int id, string name, Color col, int axis, TYPE type, double x, double tx, double y, double ty, double z, double tz, double xx, double txx, double yy, double tyy, double zz, double tzz, double damping)
            : this(id, name, col, axis, type, damping)
        {
            Stiffness = new double[] { x, y, z, xx, yy, zz };
            Extra = new double[] { tx, ty, tz, txx, tyy, tzz };
        }

        /// <summary>
        /// One record: keyword, id, colour, quoted name, type, axis, the six stiffnesses, the six
        /// second values, lock-up values, damping, and for a matrix spring its 36 terms.
        /// </summary>
        public override string ToString(double version)
        {
            string s = "SPRING_PROPERTY " + ID.ToString() + " " + ToRGBString() + " \"" + Name + "\" " + mType.ToString() + " " + mAxis.ToString();
            s += " " + string.Join(" ", Stiffness.Select(v => v.ToString(ggBasic.niDOT)));
            s += " " + string.Join(" ", Extra.Select(v => v.ToString(ggBasic.niDOT)));
            s += " " + PositiveLockUp.ToString(ggBasic.niDOT) + " " + NegativeLockUp.ToString(ggBasic.niDOT) + " " + Damping.ToString(ggBasic.niDOT);
            if (mType == TYPE.MATRIX && Matrix != null)
                s += " " + string.Join(" ", Matrix.Values.Cast<double>().Select(v => v.ToString(ggBasic.niDOT)));
            return s;
        }
    }
}
