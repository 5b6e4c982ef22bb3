// Stand-in for Rhino (RhinoCommon): points, vectors, intervals and bounding boxes, with real math.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rhino.Geometry
{
    internal static class G
    {
        internal const double Unset = -1.23432101234321e+308;
        internal const double Zero = 2.3283064365386963e-10;
        internal static bool Valid(double v) => v != Unset && !double.IsNaN(v) && !double.IsInfinity(v);
        internal static string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);
    }

    [Serializable]
    public struct Point3d
    {
        private double m_x, m_y, m_z;
        public Point3d(double x, double y, double z) { m_x = x; m_y = y; m_z = z; }
        public Point3d(Vector3d v) { m_x = v.X; m_y = v.Y; m_z = v.Z; }
        public double X => m_x;
        public double Y => m_y;
        public double Z => m_z;
        public static Point3d Origin => new Point3d(0, 0, 0);
        public static Point3d Unset => new Point3d(G.Unset, G.Unset, G.Unset);
        public bool IsValid => G.Valid(m_x) && G.Valid(m_y) && G.Valid(m_z);
        public double DistanceTo(Point3d other) => Math.Sqrt(DistanceToSquared(other));
        public double DistanceToSquared(Point3d other) { double dx = other.m_x - m_x, dy = other.m_y - m_y, dz = other.m_z - m_z; return dx * dx + dy * dy + dz * dz; }
        public void Transform(Transform xform) { this = xform * this; }
        public static Point3d operator +(Point3d a, Vector3d b) => new Point3d(a.m_x + b.X, a.m_y + b.Y, a.m_z + b.Z);
        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
        public static Point3d operator -(Point3d a, Vector3d b) => new Point3d(a.m_x - b.X, a.m_y - b.Y, a.m_z - b.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
        public static Point3d operator *(Point3d a, double t) => new Point3d(a.m_x * t, a.m_y * t, a.m_z * t);
        public static Point3d operator *(double t, Point3d a) => a * t;
        public static bool operator ==(Point3d a, Point3d b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public static explicit operator Vector3d(Point3d p) => new Vector3d(p.m_x, p.m_y, p.m_z);
        public static explicit operator Point3d(Vector3d v) => new Point3d(v.X, v.Y, v.Z);
        public static implicit operator Point3d(Point3f p) => new Point3d(p.X, p.Y, p.Z);
        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);
        public override string ToString() => G.F(m_x) + "," + G.F(m_y) + "," + G.F(m_z);
    }

    [Serializable]
    public struct Point3f
    {
        private float m_x, m_y, m_z;
        public Point3f(float x, float y, float z) { m_x = x; m_y = y; m_z = z; }
        public float X => m_x;
        public float Y => m_y;
        public float Z => m_z;
        public void Transform(Transform xform) { Point3d p = xform * (Point3d)this; m_x = (float)p.X; m_y = (float)p.Y; m_z = (float)p.Z; }
        public override string ToString() => ((Point3d)this).ToString();
    }

    [Serializable]
    public struct Point2d
    {
        private double m_x, m_y;
        public Point2d(double x, double y) { m_x = x; m_y = y; }
        public double X => m_x;
        public double Y => m_y;
        public override string ToString() => G.F(m_x) + "," + G.F(m_y);
    }

    [Serializable]
    public struct Vector3d
    {
        private double m_x, m_y, m_z;
        public Vector3d(double x, double y, double z) { m_x = x; m_y = y; m_z = z; }
        public Vector3d(Point3d p) { m_x = p.X; m_y = p.Y; m_z = p.Z; }
        public Vector3d(Vector3d v) { m_x = v.m_x; m_y = v.m_y; m_z = v.m_z; }
        public double X { get => m_x; set => m_x = value; }
        public double Y { get => m_y; set => m_y = value; }
        public double Z { get => m_z; set => m_z = value; }
        public static Vector3d Zero => new Vector3d(0, 0, 0);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public static Vector3d Unset => new Vector3d(G.Unset, G.Unset, G.Unset);
        public bool IsValid => G.Valid(m_x) && G.Valid(m_y) && G.Valid(m_z);
        public double Length => IsValid ? Math.Sqrt(m_x * m_x + m_y * m_y + m_z * m_z) : 0.0;
        public bool IsZero => m_x == 0 && m_y == 0 && m_z == 0;
        /// <summary>
        /// With no argument the tolerance here is 1e-12, while RhinoCommon uses
        /// RhinoMath.ZeroTolerance (2.3283064365386963e-10). A component of 1e-11 therefore counts
        /// as tiny in Rhino but not in this stub, which also changes when PerpendicularTo gives up.
        /// </summary>
        public bool IsTiny() => IsTiny(1e-12);
        public bool IsTiny(double tolerance) => Math.Abs(m_x) <= tolerance && Math.Abs(m_y) <= tolerance && Math.Abs(m_z) <= tolerance;
        /// <summary>Scales to length 1; a zero or invalid vector is left as it is and gives false.</summary>
        public bool Unitize()
        {
            if (!IsValid) return false;
            double l = Length;
            if (l <= double.Epsilon) return false;
            m_x /= l; m_y /= l; m_z /= l;
            return true;
        }
        public void Transform(Transform xform)
        {
            double x = xform.M00 * m_x + xform.M01 * m_y + xform.M02 * m_z;
            double y = xform.M10 * m_x + xform.M11 * m_y + xform.M12 * m_z;
            double z = xform.M20 * m_x + xform.M21 * m_y + xform.M22 * m_z;
            m_x = x; m_y = y; m_z = z;
        }
        /// <summary>1 when parallel, -1 when anti-parallel, 0 otherwise.</summary>
        public int IsParallelTo(Vector3d other, double angleTolerance)
        {
            double ll = Length * other.Length;
            if (ll <= 0) return 0;
            double cos = (this * other) / ll;
            double c = Math.Cos(angleTolerance);
            if (cos >= c) return 1;
            if (cos <= -c) return -1;
            return 0;
        }
        public bool IsPerpendicularTo(Vector3d other, double angleTolerance)
        {
            double ll = Length * other.Length;
            if (ll <= 0) return false;
            return Math.Abs((this * other) / ll) <= Math.Sin(angleTolerance);
        }
        /// <summary>Sets this to a vector perpendicular to other.</summary>
        public bool PerpendicularTo(Vector3d other)
        {
            Vector3d a = Math.Abs(other.m_x) <= Math.Abs(other.m_y) && Math.Abs(other.m_x) <= Math.Abs(other.m_z) ? XAxis
                : Math.Abs(other.m_y) <= Math.Abs(other.m_z) ? YAxis : ZAxis;
            Vector3d p = CrossProduct(other, a);
            if (p.IsTiny()) return false;
            this = p;
            return true;
        }
        public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.m_y * b.m_z - a.m_z * b.m_y, a.m_z * b.m_x - a.m_x * b.m_z, a.m_x * b.m_y - a.m_y * b.m_x);
        public static double Multiply(Vector3d a, Vector3d b) => a * b;
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.m_x + b.m_x, a.m_y + b.m_y, a.m_z + b.m_z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.m_x - b.m_x, a.m_y - b.m_y, a.m_z - b.m_z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.m_x, -a.m_y, -a.m_z);
        public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.m_x * t, a.m_y * t, a.m_z * t);
        public static Vector3d operator *(double t, Vector3d a) => a * t;
        public static double operator *(Vector3d a, Vector3d b) => a.m_x * b.m_x + a.m_y * b.m_y + a.m_z * b.m_z;
        public static Vector3d operator /(Vector3d a, double t) => new Vector3d(a.m_x / t, a.m_y / t, a.m_z / t);
        public static bool operator ==(Vector3d a, Vector3d b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_z == b.m_z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => m_x.GetHashCode() ^ (m_y.GetHashCode() * 397) ^ (m_z.GetHashCode() * 7919);
        public override string ToString() => G.F(m_x) + "," + G.F(m_y) + "," + G.F(m_z);
    }

    /// <summary>A single precision vector, as mesh normals are stored.</summary>
    [Serializable]
    public struct Vector3f
    {
        private float m_x, m_y, m_z;
        public Vector3f(float x, float y, float z) { m_x = x; m_y = y; m_z = z; }
        public override string ToString() => G.F(m_x) + "," + G.F(m_y) + "," + G.F(m_z);
    }

    [Serializable]
    public struct Interval
    {
        private double m_t0, m_t1;
        public Interval(double t0, double t1) { m_t0 = t0; m_t1 = t1; }
        public double T0 => m_t0;
        public double T1 => m_t1;
        public double Min => Math.Min(m_t0, m_t1);
        public double Max => Math.Max(m_t0, m_t1);
        public double Mid => 0.5 * (m_t0 + m_t1);
        public double Length => m_t1 - m_t0;
        public double ParameterAt(double normalizedParameter) => m_t0 + normalizedParameter * (m_t1 - m_t0);
        public override string ToString() => G.F(m_t0) + "," + G.F(m_t1);
    }

    [Serializable]
    public struct BoundingBox
    {
        private Point3d m_min, m_max;
        public BoundingBox(Point3d min, Point3d max) { m_min = min; m_max = max; }
        public BoundingBox(IEnumerable<Point3d> points) : this(new Point3d(1, 0, 0), new Point3d(-1, 0, 0)) { foreach (Point3d p in points) Union(p); }
        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));
        public Point3d Min => m_min;
        public Point3d Max => m_max;
        public bool IsValid => m_min.IsValid && m_max.IsValid && m_min.X <= m_max.X && m_min.Y <= m_max.Y && m_min.Z <= m_max.Z;
        public void Union(Point3d p)
        {
            if (!p.IsValid) return;
            if (!IsValid) { m_min = p; m_max = p; return; }
            m_min = new Point3d(Math.Min(m_min.X, p.X), Math.Min(m_min.Y, p.Y), Math.Min(m_min.Z, p.Z));
            m_max = new Point3d(Math.Max(m_max.X, p.X), Math.Max(m_max.Y, p.Y), Math.Max(m_max.Z, p.Z));
        }
        /// <summary>
        /// Corner i takes Max on X, Y or Z when bit 0, 1 or 2 of i is set, so index 2 is (Min.X,
        /// Max.Y, Min.Z) and index 3 is (Max.X, Max.Y, Min.Z). RhinoCommon instead goes round the
        /// bottom face and then the top face, with index 2 at (Max.X, Max.Y, Min.Z) and index 3 at
        /// (Min.X, Max.Y, Min.Z). Code that relies on the corner order gets different points here.
        /// </summary>
        public Point3d[] GetCorners()
        {
            if (!IsValid) return null;
            var r = new Point3d[8];
            for (int i = 0; i < 8; i++)
                r[i] = new Point3d((i & 1) == 0 ? m_min.X : m_max.X, (i & 2) == 0 ? m_min.Y : m_max.Y, (i & 4) == 0 ? m_min.Z : m_max.Z);
            return r;
        }
        public override string ToString() => m_min + " - " + m_max;
    }
}
