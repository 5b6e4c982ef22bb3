// Stand-in for Rhino (RhinoCommon): planes, 4x4 transforms and lines, with real math.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Plane
    {
        private Point3d m_origin;
        private Vector3d m_x, m_y, m_z;
        /// <summary>X along xDirection; Y is yDirection made perpendicular to it.</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            m_origin = origin;
            m_x = xDirection; m_x.Unitize();
            m_y = yDirection - (yDirection * m_x) * m_x; m_y.Unitize();
            m_z = Vector3d.CrossProduct(m_x, m_y); m_z.Unitize();
        }
        public Plane(Point3d origin, Point3d xPoint, Point3d yPoint) : this(origin, xPoint - origin, yPoint - origin) { }
        public Point3d Origin { get => m_origin; set => m_origin = value; }
        public Vector3d XAxis => m_x;
        public Vector3d YAxis => m_y;
        public Vector3d ZAxis => m_z;
        public Vector3d Normal => m_z;
        public double OriginX => m_origin.X;
        public double OriginY => m_origin.Y;
        public double OriginZ => m_origin.Z;
        public static Plane WorldXY => new Plane { m_origin = Point3d.Origin, m_x = Vector3d.XAxis, m_y = Vector3d.YAxis, m_z = Vector3d.ZAxis };
        public static Plane WorldYZ => new Plane { m_origin = Point3d.Origin, m_x = Vector3d.YAxis, m_y = Vector3d.ZAxis, m_z = Vector3d.XAxis };
        public static Plane Unset => new Plane { m_origin = Point3d.Unset, m_x = Vector3d.Unset, m_y = Vector3d.Unset, m_z = Vector3d.Unset };
        /// <summary>Valid when the origin is set and the axes are an orthonormal right-handed frame.</summary>
        public bool IsValid
        {
            get
            {
                if (!m_origin.IsValid || !m_x.IsValid || !m_y.IsValid || !m_z.IsValid) return false;
                const double tol = 1e-8;
                if (Math.Abs(m_x.Length - 1) > tol || Math.Abs(m_y.Length - 1) > tol || Math.Abs(m_z.Length - 1) > tol) return false;
                if (Math.Abs(m_x * m_y) > tol || Math.Abs(m_y * m_z) > tol || Math.Abs(m_z * m_x) > tol) return false;
                return Vector3d.CrossProduct(m_x, m_y) * m_z > 0;
            }
        }
        public Point3d PointAt(double u, double v) => m_origin + u * m_x + v * m_y;
        public bool ClosestParameter(Point3d testPoint, out double s, out double t)
        {
            Vector3d d = testPoint - m_origin;
            s = d * m_x; t = d * m_y;
            return true;
        }
        public Point3d ClosestPoint(Point3d testPoint) { ClosestParameter(testPoint, out double s, out double t); return PointAt(s, t); }
        public double DistanceTo(Point3d testPoint) => (testPoint - m_origin) * m_z;
        public bool Flip() { Vector3d t = m_x; m_x = m_y; m_y = t; m_z = -m_z; return true; }
        public override string ToString() => "Origin=" + m_origin + " XAxis=" + m_x + ", YAxis=" + m_y + ", ZAxis=" + m_z;
    }

    /// <summary>4x4 row-major matrix acting on column vectors (x,y,z,1).</summary>
    [Serializable]
    public struct Transform
    {
        private double[] m;
        private double[] A => m ?? (m = new double[16]);
        public Transform(double diagonalValue) { m = new double[16]; m[0] = m[5] = m[10] = diagonalValue; m[15] = 1; }
        /// <summary>
        /// This indexer is read-only in the stub, while RhinoCommon's Transform indexer can also
        /// set an entry.
        /// </summary>
        public double this[int row, int column] => m == null ? 0 : m[row * 4 + column];
        public double M00 => this[0, 0];
        public double M01 => this[0, 1];
        public double M02 => this[0, 2];
        public double M10 => this[1, 0];
        public double M11 => this[1, 1];
        public double M12 => this[1, 2];
        public double M20 => this[2, 0];
        public double M21 => this[2, 1];
        public double M22 => this[2, 2];
        public static Transform Identity => new Transform(1.0);
        public static Transform Unset { get { var t = new Transform { m = new double[16] }; for (int i = 0; i < 16; i++) t.m[i] = G.Unset; return t; } }
        /// <summary>Valid when every entry is a set number and the bottom row is not all zero.</summary>
        public bool IsValid
        {
            get
            {
                if (m == null) return false;
                for (int i = 0; i < 16; i++) if (!G.Valid(m[i])) return false;
                return m[12] != 0 || m[13] != 0 || m[14] != 0 || m[15] != 0;
            }
        }
        private static Transform FromRows(double a00, double a01, double a02, double a03, double a10, double a11, double a12, double a13, double a20, double a21, double a22, double a23)
            => new Transform { m = new[] { a00, a01, a02, a03, a10, a11, a12, a13, a20, a21, a22, a23, 0, 0, 0, 1.0 } };
        public static Transform Translation(Vector3d motion) => Translation(motion.X, motion.Y, motion.Z);
        public static Transform Translation(double dx, double dy, double dz) => FromRows(1, 0, 0, dx, 0, 1, 0, dy, 0, 0, 1, dz);
        public static Transform Scale(Point3d anchor, double scaleFactor)
            => FromRows(scaleFactor, 0, 0, (1 - scaleFactor) * anchor.X, 0, scaleFactor, 0, (1 - scaleFactor) * anchor.Y, 0, 0, scaleFactor, (1 - scaleFactor) * anchor.Z);
        /// <summary>Non-uniform scale along the plane's axes about its origin.</summary>
        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor)
        {
            Transform toLocal = ChangeBasis(Plane.WorldXY, plane);
            Transform toWorld = ChangeBasis(plane, Plane.WorldXY);
            Transform s = FromRows(xScaleFactor, 0, 0, 0, 0, yScaleFactor, 0, 0, 0, 0, zScaleFactor, 0);
            return toWorld * s * toLocal;
        }
        /// <summary>Right-hand rotation about an axis through a centre point.</summary>
        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter)
        {
            Vector3d a = rotationAxis;
            if (!a.Unitize()) return Identity;
            double c = Math.Cos(angleRadians), s = Math.Sin(angleRadians), t = 1 - c;
            double x = a.X, y = a.Y, z = a.Z;
            Transform r = FromRows(t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0,
                                   t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0,
                                   t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0);
            return Translation((Vector3d)rotationCenter) * r * Translation(-(Vector3d)rotationCenter);
        }
        /// <summary>
        /// Change of basis: the point whose coordinates are (a0,b0,c0) in plane0 gets its
        /// coordinates (a1,b1,c1) in plane1.
        /// </summary>
        public static Transform ChangeBasis(Plane plane0, Plane plane1)
        {
            if (!FromPlane(plane1).TryGetInverse(out Transform to1)) return Unset;
            return to1 * FromPlane(plane0);
        }
        /// <summary>Takes plane coordinates (a,b,c) to the world point they name.</summary>
        private static Transform FromPlane(Plane p)
            => FromRows(p.XAxis.X, p.YAxis.X, p.ZAxis.X, p.Origin.X,
                        p.XAxis.Y, p.YAxis.Y, p.ZAxis.Y, p.Origin.Y,
                        p.XAxis.Z, p.YAxis.Z, p.ZAxis.Z, p.Origin.Z);
        /// <summary>Moves and turns geometry so plane0 lands on plane1.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1) => ChangeBasis(plane1, Plane.WorldXY) * ChangeBasis(Plane.WorldXY, plane0);
        /// <summary>Gauss-Jordan inverse; false when singular.</summary>
        public bool TryGetInverse(out Transform inverseTransform)
        {
            inverseTransform = Unset;
            if (m == null) return false;
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = m[r * 4 + c]; a[r, 4 + r] = 1; }
            for (int col = 0; col < 4; col++)
            {
                int piv = col;
                for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r, col]) > Math.Abs(a[piv, col])) piv = r;
                if (Math.Abs(a[piv, col]) < 1e-300) return false;
                if (piv != col) for (int c = 0; c < 8; c++) { double t = a[col, c]; a[col, c] = a[piv, c]; a[piv, c] = t; }
                double p = a[col, col];
                for (int c = 0; c < 8; c++) a[col, c] /= p;
                for (int r = 0; r < 4; r++)
                {
                    if (r == col || a[r, col] == 0) continue;
                    double f = a[r, col];
                    for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
                }
            }
            var inv = new double[16];
            for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) inv[r * 4 + c] = a[r, 4 + c];
            inverseTransform = new Transform { m = inv };
            return true;
        }
        public static bool operator ==(Transform a, Transform b)
        {
            for (int i = 0; i < 16; i++) if ((a.m == null ? 0 : a.m[i]) != (b.m == null ? 0 : b.m[i])) return false;
            return true;
        }
        public static bool operator !=(Transform a, Transform b) => !(a == b);
        public override bool Equals(object obj) => obj is Transform t && this == t;
        public override int GetHashCode() { int h = 17; if (m != null) foreach (double d in m) h = h * 31 + d.GetHashCode(); return h; }
        public static Transform operator *(Transform a, Transform b)
        {
            var r = new double[16];
            double[] x = a.A, y = b.A;
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + x[i * 4 + 3] * y[12 + j];
            return new Transform { m = r };
        }
        public static Point3d operator *(Transform t, Point3d p)
        {
            double[] x = t.A;
            double px = p.X, py = p.Y, pz = p.Z;
            double w = x[12] * px + x[13] * py + x[14] * pz + x[15];
            if (w == 0) w = 1;
            return new Point3d((x[0] * px + x[1] * py + x[2] * pz + x[3]) / w, (x[4] * px + x[5] * py + x[6] * pz + x[7]) / w, (x[8] * px + x[9] * py + x[10] * pz + x[11]) / w);
        }
        public override string ToString()
        {
            if (m == null) return "0";
            var s = new System.Text.StringBuilder();
            for (int r = 0; r < 4; r++) { if (r > 0) s.Append(";"); for (int c = 0; c < 4; c++) { if (c > 0) s.Append(","); s.Append(G.F(m[r * 4 + c])); } }
            return s.ToString();
        }
    }

    [Serializable]
    public struct Line
    {
        private Point3d m_from, m_to;
        public Line(Point3d from, Point3d to) { m_from = from; m_to = to; }
        public Point3d From { get => m_from; set => m_from = value; }
        public Point3d To { get => m_to; set => m_to = value; }
        public static Line Unset => new Line(Point3d.Unset, Point3d.Unset);
        public bool IsValid => m_from.IsValid && m_to.IsValid && m_from != m_to;
        public double Length => m_from.DistanceTo(m_to);
        public Vector3d Direction => m_to - m_from;
        public Point3d PointAt(double t) => m_from + t * (m_to - m_from);
        public double ClosestParameter(Point3d testPoint)
        {
            Vector3d d = Direction;
            double l2 = d * d;
            return l2 <= 0 ? 0.0 : ((testPoint - m_from) * d) / l2;
        }
        public Point3d ClosestPoint(Point3d testPoint, bool limitToFiniteSegment)
        {
            double t = ClosestParameter(testPoint);
            if (limitToFiniteSegment) t = Math.Max(0, Math.Min(1, t));
            return PointAt(t);
        }
        public double DistanceTo(Point3d testPoint, bool limitToFiniteSegment) => ClosestPoint(testPoint, limitToFiniteSegment).DistanceTo(testPoint);
        public bool Transform(Transform xform) { m_from = xform * m_from; m_to = xform * m_to; return true; }
        public override string ToString() => m_from + "," + m_to;
    }
}
