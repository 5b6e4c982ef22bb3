// Stand-in for Rhino (RhinoCommon): geometry base, curves (line, polyline, NURBS, poly-curve) and
// polylines. Evaluation, length, closest point, division and planarity are computed for real.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Runtime
{
    /// <summary>Base of every RhinoCommon object that wraps native data.</summary>
    [Serializable]
    public abstract class CommonObject
    {
        public virtual bool IsValid => true;
    }
}

namespace Rhino.Geometry
{
    public enum CurveEnd { None = 0, Start = 1, End = 2, Both = 3 }
    public enum CurveExtensionStyle { Smooth = 2 }

    [Serializable]
    public abstract class GeometryBase : Rhino.Runtime.CommonObject
    {
        public abstract bool Transform(Transform xform);
        public bool Scale(double scaleFactor) => Transform(Geometry.Transform.Scale(Point3d.Origin, scaleFactor));
        /// <summary>Deep copy.</summary>
        public virtual GeometryBase Duplicate() => DuplicateShallowCore();
        internal abstract GeometryBase DuplicateShallowCore();
        internal abstract IEnumerable<Point3d> BoxPoints();
        /// <summary>
        /// The accurate flag is ignored in this stub. The box always comes from the points that
        /// BoxPoints gives, which for curves are the ToPoints samples. A bent NURBS curve can bulge
        /// past its samples, so this box may be slightly smaller than the tight box RhinoCommon
        /// returns when accurate is true.
        /// </summary>
        public BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(BoxPoints());
        public BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(BoxPoints().Select(p => xform * p));
    }

    /// <summary>Curve over the native interval each kind evaluates on.</summary>
    [Serializable]
    public abstract class Curve : GeometryBase
    {
        internal abstract Interval NativeDomain { get; }
        internal abstract Point3d EvalNative(double s);
        internal virtual Vector3d DerivNative(double s)
        {
            Interval d = NativeDomain;
            double h = Math.Max(1e-9, Math.Abs(d.Length) * 1e-7);
            double a = Math.Max(d.Min, s - h), b = Math.Min(d.Max, s + h);
            if (b <= a) return Vector3d.Zero;
            return (EvalNative(b) - EvalNative(a)) / (b - a);
        }
        /// <summary>Parameters where the curve may have kinks, in native parameters, ends included.</summary>
        internal virtual double[] NativeBreaks => new[] { NativeDomain.T0, NativeDomain.T1 };
        internal virtual int SamplesPerSpan => 48;
        public Interval Domain => NativeDomain;
        public Point3d PointAt(double t) => EvalNative(t);
        public Point3d PointAtStart => EvalNative(NativeDomain.T0);
        public Point3d PointAtEnd => EvalNative(NativeDomain.T1);
        public Vector3d TangentAt(double t)
        {
            Vector3d v = DerivNative(t);
            v.Unitize();
            return v;
        }
        public Vector3d TangentAtStart => TangentAt(Domain.T0);
        public Vector3d TangentAtEnd => TangentAt(Domain.T1);
        public virtual bool IsClosed => PointAtStart.DistanceTo(PointAtEnd) <= G.Zero * 100;
        public Curve DuplicateCurve() => (Curve)Duplicate();

        /// <summary>Native sample parameters: every break plus SamplesPerSpan points in each span.</summary>
        internal List<double> SampleParams()
        {
            var r = new List<double>();
            double[] b = NativeBreaks;
            int n = SamplesPerSpan;
            for (int i = 0; i + 1 < b.Length; i++)
                for (int k = 0; k < n; k++)
                    r.Add(b[i] + (b[i + 1] - b[i]) * k / n);
            r.Add(b[b.Length - 1]);
            return r;
        }
        /// <summary>Polyline through the samples; exact for lines and polylines.</summary>
        internal virtual List<Point3d> ToPoints() => SampleParams().Select(EvalNative).ToList();

        /// <summary>
        /// This stub measures length as the sum of chords between sample points. A curved NURBS
        /// curve therefore comes out slightly short, while RhinoCommon integrates the true arc
        /// length. Lines and polylines are still exact, because their samples are their own
        /// vertices.
        /// </summary>
        public double GetLength()
        {
            List<Point3d> p = ToPoints();
            double l = 0;
            for (int i = 1; i < p.Count; i++) l += p[i - 1].DistanceTo(p[i]);
            return l;
        }
        public bool ClosestPoint(Point3d testPoint, out double t) => ClosestPoint(testPoint, out t, 0.0);
        /// <summary>Closest parameter; with maximumDistance &gt; 0 it fails when the curve is farther.</summary>
        public bool ClosestPoint(Point3d testPoint, out double t, double maximumDistance)
        {
            List<double> s = SampleParams();
            int best = 0;
            double bd = double.MaxValue;
            for (int i = 0; i < s.Count; i++)
            {
                double d = EvalNative(s[i]).DistanceToSquared(testPoint);
                if (d < bd) { bd = d; best = i; }
            }
            double a = s[Math.Max(0, best - 1)], b = s[Math.Min(s.Count - 1, best + 1)];
            for (int it = 0; it < 100 && b - a > 1e-14 * Math.Max(1, Math.Abs(a)); it++)
            {
                double m1 = a + (b - a) / 3, m2 = b - (b - a) / 3;
                if (EvalNative(m1).DistanceToSquared(testPoint) <= EvalNative(m2).DistanceToSquared(testPoint)) b = m2; else a = m1;
            }
            double sn = 0.5 * (a + b);
            for (int it = 0; it < 4; it++)
            {
                // Newton steps on (C(s) - P) . C'(s) = 0 sharpen the flat minimum the search leaves
                Vector3d d1 = DerivNative(sn);
                double l2 = d1 * d1;
                if (l2 <= 0) break;
                double next = Math.Max(s[Math.Max(0, best - 1)], Math.Min(s[Math.Min(s.Count - 1, best + 1)], sn + ((testPoint - EvalNative(sn)) * d1) / l2));
                if (EvalNative(next).DistanceToSquared(testPoint) > EvalNative(sn).DistanceToSquared(testPoint)) break;
                sn = next;
            }
            t = sn;
            if (maximumDistance > 0 && EvalNative(sn).DistanceTo(testPoint) > maximumDistance) return false;
            return true;
        }
        /// <summary>Parameters dividing the curve into segmentCount pieces of equal length.</summary>
        public double[] DivideByCount(int segmentCount, bool includeEnds)
        {
            // Equal length here means equal along the sampled chord polyline, as in GetLength. For
            // a curved NURBS curve the pieces are therefore only nearly equal in true arc length,
            // which RhinoCommon divides by.
            if (segmentCount < 1) return null;
            List<double> s = SampleParams();
            var cum = new double[s.Count];
            for (int i = 1; i < s.Count; i++) cum[i] = cum[i - 1] + EvalNative(s[i - 1]).DistanceTo(EvalNative(s[i]));
            double total = cum[s.Count - 1];
            var r = new List<double>();
            int first = includeEnds ? 0 : 1, last = includeEnds ? segmentCount : segmentCount - 1;
            if (IsClosed && includeEnds) last = segmentCount - 1;
            for (int k = first; k <= last; k++)
            {
                double target = total * k / segmentCount;
                int j = Array.BinarySearch(cum, target);
                double sn;
                if (j >= 0) sn = s[j];
                else
                {
                    j = ~j;
                    if (j >= s.Count) sn = s[s.Count - 1];
                    else { double f = (target - cum[j - 1]) / (cum[j] - cum[j - 1]); sn = s[j - 1] + f * (s[j] - s[j - 1]); }
                }
                r.Add(sn);
            }
            return r.ToArray();
        }
        public double[] DivideByCount(int segmentCount, bool includeEnds, out Point3d[] points)
        {
            double[] t = DivideByCount(segmentCount, includeEnds);
            points = t?.Select(PointAt).ToArray();
            return t;
        }
        public bool IsLinear() => IsLinear(G.Zero);
        public bool IsLinear(double tolerance)
        {
            Line l = new Line(PointAtStart, PointAtEnd);
            if (!l.IsValid) return false;
            return ToPoints().All(p => l.DistanceTo(p, false) <= tolerance);
        }
        /// <summary>Plane through the curve; a straight curve gets a plane that holds it.</summary>
        public bool TryGetPlane(out Plane plane, double tolerance) => PolyGeom.TryFitPlane(ToPoints(), tolerance, out plane);
        public virtual bool TryGetPolyline(out Polyline polyline) { polyline = null; return false; }
        /// <summary>New curve lengthened at one or both ends along the end tangent; null on failure.</summary>
        public Curve Extend(CurveEnd side, double length, CurveExtensionStyle style)
        {
            // The style argument is ignored in this stub. Every extension is a straight segment
            // along the end tangent, joined as a PolyCurve, except a LineCurve, which stays a
            // LineCurve. RhinoCommon's Smooth style instead continues the curve smoothly rather
            // than in a straight line.
            if (length <= 0 || side == CurveEnd.None) return null;
            var pc = new PolyCurve();
            if (side == CurveEnd.Start || side == CurveEnd.Both)
                pc.Append(new LineCurve(PointAtStart - TangentAtStart * length, PointAtStart));
            pc.Append(DuplicateCurve());
            if (side == CurveEnd.End || side == CurveEnd.Both)
                pc.Append(new LineCurve(PointAtEnd, PointAtEnd + TangentAtEnd * length));
            if (this is LineCurve)
                return new LineCurve(pc.PointAtStart, pc.PointAtEnd);
            return pc;
        }
        internal override IEnumerable<Point3d> BoxPoints() => ToPoints();
    }

    [Serializable]
    public class LineCurve : Curve
    {
        private Line m_line;
        public LineCurve(Line line) { m_line = line; }
        public LineCurve(Point3d from, Point3d to) { m_line = new Line(from, to); }
        internal override Interval NativeDomain => new Interval(0, m_line.Length > 0 ? m_line.Length : 1);
        internal override Point3d EvalNative(double s) => m_line.PointAt(s / NativeDomain.T1);
        internal override Vector3d DerivNative(double s) => m_line.Direction / NativeDomain.T1;
        internal override int SamplesPerSpan => 1;
        internal override List<Point3d> ToPoints() => new List<Point3d> { m_line.From, m_line.To };
        public override bool IsValid => m_line.IsValid;
        public override bool IsClosed => false;
        public override bool Transform(Transform xform) => m_line.Transform(xform);
        public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline(new[] { m_line.From, m_line.To }); return true; }
        internal override GeometryBase DuplicateShallowCore() => new LineCurve(m_line);
    }

    [Serializable]
    public class PolylineCurve : Curve
    {
        private List<Point3d> m_pts;
        public PolylineCurve(IEnumerable<Point3d> points) { m_pts = new List<Point3d>(points); }
        internal override Interval NativeDomain => new Interval(0, Math.Max(1, m_pts.Count - 1));
        internal override Point3d EvalNative(double s)
        {
            if (m_pts.Count == 0) return Point3d.Unset;
            if (m_pts.Count == 1) return m_pts[0];
            int i = (int)Math.Floor(s);
            i = Math.Max(0, Math.Min(m_pts.Count - 2, i));
            double f = s - i;
            return m_pts[i] + f * (m_pts[i + 1] - m_pts[i]);
        }
        internal override Vector3d DerivNative(double s)
        {
            if (m_pts.Count < 2) return Vector3d.Zero;
            int i = (int)Math.Floor(s);
            if (i >= m_pts.Count - 1) i = m_pts.Count - 2;
            i = Math.Max(0, i);
            return m_pts[i + 1] - m_pts[i];
        }
        internal override double[] NativeBreaks => m_pts.Count < 2 ? new double[] { 0, 1 } : Enumerable.Range(0, m_pts.Count).Select(i => (double)i).ToArray();
        internal override int SamplesPerSpan => 1;
        internal override List<Point3d> ToPoints() => new List<Point3d>(m_pts);
        public override bool IsValid => m_pts.Count >= 2 && m_pts.All(p => p.IsValid);
        public override bool Transform(Transform xform) { for (int i = 0; i < m_pts.Count; i++) m_pts[i] = xform * m_pts[i]; return true; }
        public override bool TryGetPolyline(out Polyline polyline) { polyline = new Polyline(m_pts); return true; }
        internal override GeometryBase DuplicateShallowCore() => new PolylineCurve(m_pts);
    }

    /// <summary>Non-rational B-spline with clamped knots.</summary>
    [Serializable]
    public class NurbsCurve : Curve
    {
        private readonly List<Point3d> m_cv;
        private readonly double[] m_knots; // full knot vector (degree+1 repeats at the ends)
        private readonly int m_degree;
        private NurbsCurve(List<Point3d> cv, int degree, double[] knots) { m_cv = cv; m_degree = degree; m_knots = knots; }
        /// <summary>Curve with the points as control points and uniform clamped knots (spacing 1).</summary>
        public static NurbsCurve Create(bool periodic, int degree, IEnumerable<Point3d> points)
        {
            var cv = new List<Point3d>(points);
            if (degree < 1 || cv.Count < 2) return null;
            if (periodic)
            {
                if (cv.Count > 1 && cv[0].DistanceTo(cv[cv.Count - 1]) <= G.Zero) cv.RemoveAt(cv.Count - 1);
                for (int i = 0; i < degree; i++) cv.Add(cv[i]);
                int m = cv.Count + degree + 1;
                var k = new double[m];
                for (int i = 0; i < m; i++) k[i] = i - degree;
                return new NurbsCurve(cv, degree, k);
            }
            if (degree > cv.Count - 1) degree = cv.Count - 1;
            int n = cv.Count, count = n + degree + 1;
            var knots = new double[count];
            for (int i = 0; i < count; i++)
                knots[i] = i <= degree ? 0 : i >= n ? n - degree : i - degree;
            return new NurbsCurve(cv, degree, knots);
        }
        internal override Interval NativeDomain => new Interval(m_knots[m_degree], m_knots[m_cv.Count]);
        internal override double[] NativeBreaks
        {
            get
            {
                var r = new List<double>();
                for (int i = m_degree; i <= m_cv.Count; i++) if (r.Count == 0 || m_knots[i] > r[r.Count - 1]) r.Add(m_knots[i]);
                return r.ToArray();
            }
        }
        internal override int SamplesPerSpan => m_degree == 1 ? 1 : 32;
        /// <summary>de Boor evaluation.</summary>
        internal override Point3d EvalNative(double t)
        {
            int p = m_degree;
            Interval d = NativeDomain;
            t = Math.Max(d.T0, Math.Min(d.T1, t));
            int k = p;
            while (k < m_cv.Count - 1 && t >= m_knots[k + 1]) k++;
            var dd = new Point3d[p + 1];
            for (int j = 0; j <= p; j++) dd[j] = m_cv[j + k - p];
            for (int r = 1; r <= p; r++)
                for (int j = p; j >= r; j--)
                {
                    double den = m_knots[j + 1 + k - r] - m_knots[j + k - p];
                    double a = den == 0 ? 0 : (t - m_knots[j + k - p]) / den;
                    dd[j] = (1 - a) * dd[j - 1] + a * dd[j];
                }
            return dd[p];
        }
        public override bool IsValid => m_cv.Count > m_degree && m_cv.All(p => p.IsValid);
        public override bool Transform(Transform xform) { for (int i = 0; i < m_cv.Count; i++) m_cv[i] = xform * m_cv[i]; return true; }
        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = m_degree == 1 ? new Polyline(m_cv) : null;
            return polyline != null;
        }
        internal override GeometryBase DuplicateShallowCore() => new NurbsCurve(new List<Point3d>(m_cv), m_degree, (double[])m_knots.Clone());
    }

    /// <summary>Curves joined end to end; segment i covers its own native interval, laid one after another.</summary>
    [Serializable]
    public class PolyCurve : Curve
    {
        private readonly List<Curve> m_seg = new List<Curve>();
        public PolyCurve() { }
        public bool Append(Curve curve) { if (curve == null) return false; m_seg.Add(curve.DuplicateCurve()); return true; }
        private IEnumerable<(Curve c, double a, double b)> Spans()
        {
            double a = 0;
            foreach (Curve c in m_seg) { double l = c.Domain.Length; yield return (c, a, a + l); a += l; }
        }
        internal override Interval NativeDomain => new Interval(0, m_seg.Count == 0 ? 1 : m_seg.Sum(c => c.Domain.Length));
        internal override Point3d EvalNative(double s)
        {
            (Curve c, double a, double b) last = default;
            foreach (var sp in Spans()) { last = sp; if (s <= sp.b) break; }
            return last.c == null ? Point3d.Unset : last.c.PointAt(last.c.Domain.T0 + Math.Max(0, Math.Min(last.b - last.a, s - last.a)));
        }
        internal override double[] NativeBreaks => new[] { 0.0 }.Concat(Spans().Select(x => x.b)).ToArray();
        internal override List<Point3d> ToPoints()
        {
            var r = new List<Point3d>();
            foreach (Curve c in m_seg) { var p = c.ToPoints(); if (r.Count > 0) p.RemoveAt(0); r.AddRange(p); }
            return r;
        }
        public override bool IsValid => m_seg.Count > 0 && m_seg.All(c => c.IsValid);
        public override bool Transform(Transform xform) { foreach (Curve c in m_seg) c.Transform(xform); return true; }
        internal override GeometryBase DuplicateShallowCore() { var c = new PolyCurve(); foreach (Curve s in m_seg) c.Append(s); return c; }
    }

    /// <summary>
    /// Here Polyline is only a List of Point3d with two constructors. RhinoCommon's Polyline
    /// derives from Point3dList and adds members such as Length and IsClosed, which do not exist in
    /// this stub.
    /// </summary>
    [Serializable]
    public class Polyline : List<Point3d>
    {
        public Polyline() { }
        public Polyline(IEnumerable<Point3d> collection) : base(collection) { }
    }

    /// <summary>Polygon helpers shared by curves, breps, meshes and area properties.</summary>
    internal static class PolyGeom
    {
        /// <summary>Newell normal (length = twice the area for a planar loop).</summary>
        internal static Vector3d Newell(IList<Point3d> p)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < p.Count; i++)
            {
                Point3d a = p[i], b = p[(i + 1) % p.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z); y += (a.Z - b.Z) * (a.X + b.X); z += (a.X - b.X) * (a.Y + b.Y);
            }
            return new Vector3d(x, y, z);
        }
        /// <summary>Plane through the points within tolerance. Straight runs get a plane that holds them.</summary>
        internal static bool TryFitPlane(IList<Point3d> pts, double tolerance, out Plane plane)
        {
            plane = Plane.Unset;
            var p = pts.Where(q => q.IsValid).ToList();
            if (p.Count < 2) return false;
            Point3d c = new Point3d(p.Average(q => q.X), p.Average(q => q.Y), p.Average(q => q.Z));
            // the widest direction from the first point
            Vector3d x = Vector3d.Zero;
            foreach (Point3d q in p) if ((q - p[0]).Length > x.Length) x = q - p[0];
            Vector3d n = Newell(p);
            if (n.Length <= 1e-14)
            {
                // straight or degenerate: any normal to the widest direction
                if (x.Length <= 1e-14) return false;
                Vector3d nn = Vector3d.Zero; nn.PerpendicularTo(x);
                plane = new Plane(p[0], x, Vector3d.CrossProduct(nn, x));
                return true;
            }
            n.Unitize();
            x = x - (x * n) * n;
            if (!x.Unitize()) x.PerpendicularTo(n);
            plane = new Plane(p[0], x, Vector3d.CrossProduct(n, x));
            foreach (Point3d q in p) if (Math.Abs(plane.DistanceTo(q)) > Math.Max(tolerance, 1e-12)) { plane = Plane.Unset; return false; }
            plane.Origin = c;
            return true;
        }
        /// <summary>Signed area (along n) and area centroid of a loop by a fan of triangles.</summary>
        internal static void AreaCentroid(IList<Point3d> p, Vector3d n, out double area, out Point3d centroid)
        {
            area = 0; double cx = 0, cy = 0, cz = 0;
            for (int i = 1; i + 1 < p.Count; i++)
            {
                double a = 0.5 * (Vector3d.CrossProduct(p[i] - p[0], p[i + 1] - p[0]) * n);
                area += a;
                cx += a * (p[0].X + p[i].X + p[i + 1].X) / 3; cy += a * (p[0].Y + p[i].Y + p[i + 1].Y) / 3; cz += a * (p[0].Z + p[i].Z + p[i + 1].Z) / 3;
            }
            centroid = area != 0 ? new Point3d(cx / area, cy / area, cz / area) : (p.Count > 0 ? p[0] : Point3d.Unset);
        }
        /// <summary>Point-in-polygon test in the plane of the loop.</summary>
        internal static bool Inside(IList<Point3d> loop, Plane pl, Point3d q)
        {
            pl.ClosestParameter(q, out double qx, out double qy);
            bool inside = false;
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
            {
                pl.ClosestParameter(loop[i], out double xi, out double yi);
                pl.ClosestParameter(loop[j], out double xj, out double yj);
                if ((yi > qy) != (yj > qy) && qx < (xj - xi) * (qy - yi) / (yj - yi) + xi) inside = !inside;
            }
            return inside;
        }
        /// <summary>Closed loop of a curve, without the repeated end point.</summary>
        internal static List<Point3d> Loop(Curve c)
        {
            List<Point3d> p = c.ToPoints();
            if (p.Count > 1 && p[0].DistanceTo(p[p.Count - 1]) <= 1e-9 * Math.Max(1, p[0].DistanceTo(Point3d.Origin))) p.RemoveAt(p.Count - 1);
            return p;
        }
    }
}

namespace Rhino.Collections
{
    [Serializable]
    public class CurveList : List<Rhino.Geometry.Curve>
    {
        public CurveList(IEnumerable<Rhino.Geometry.Curve> collection) : base(collection) { }
    }
}

namespace Rhino.Geometry.Intersect
{
    /// <summary>Intersection routines (the project names the namespace only).</summary>
    public static class Intersection { }
}
