// Stand-in for Rhino (RhinoCommon): boundary representations made of polygonal faces (outer loop
// plus holes) and their loops, the called constructors (planar breps, lofts, joins,
// corner points), split by a plane, capping, closest point, orientation, surfaces, extrusions
// and area mass properties. Planar regions are exact; curved input is faceted from its samples.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;
using Face = System.Collections.Generic.List<System.Collections.Generic.List<Rhino.Geometry.Point3d>>;

namespace Rhino.Geometry
{
    public enum LoftType { Normal = 0 }
    public enum BrepSolidOrientation { Unknown = 0, Outward = 1, Inward = -1, None = 2 }
    /// <summary>Which part of a geometry a closest point lies on (the project does not read it).</summary>
    [Serializable]
    public struct ComponentIndex { }

    [Serializable]
    public class Brep : GeometryBase
    {
        /// <summary>Faces: loop 0 is the outer boundary (counter-clockwise about the face normal), the rest are holes.</summary>
        internal readonly List<Face> m_faces = new List<Face>();
        private List<EdgeRec> m_edges;
        internal sealed class EdgeRec { internal Point3d A, B; internal List<(int face, int loop)> Uses = new List<(int, int)>(); }

        internal Brep(IEnumerable<Face> faces) { foreach (Face f in faces) m_faces.Add(f.Select(l => new List<Point3d>(l)).ToList()); }
        public BrepFaceList Faces => new BrepFaceList(this);
        public override bool IsValid => m_faces.Count > 0 && m_faces.All(f => f.Count > 0 && f[0].Count >= 3);
        public bool IsSolid => m_faces.Count > 0 && Edge().All(e => e.Uses.Count == 2);
        internal override GeometryBase DuplicateShallowCore() => new Brep(m_faces);
        internal override IEnumerable<Point3d> BoxPoints() => m_faces.SelectMany(f => f.SelectMany(l => l));
        public Brep DuplicateBrep() => (Brep)Duplicate();
        public override bool Transform(Transform xform)
        {
            foreach (Face f in m_faces) foreach (var l in f) for (int i = 0; i < l.Count; i++) l[i] = xform * l[i];
            m_edges = null;
            return true;
        }
        /// <summary>Reverses every face, so normals and orientation turn over.</summary>
        public void Flip() { foreach (Face f in m_faces) foreach (var l in f) l.Reverse(); m_edges = null; }

        internal static double Tol(double tol) => Math.Max(tol, 1e-9);
        private static bool Same(Point3d a, Point3d b, double tol) => a.DistanceTo(b) <= tol;
        /// <summary>The edge runs between a and b, in either direction.</summary>
        private static bool SameSegment(EdgeRec e, Point3d a, Point3d b, double tol) => (Same(e.A, a, tol) && Same(e.B, b, tol)) || (Same(e.A, b, tol) && Same(e.B, a, tol));
        /// <summary>Edges: loop segments merged where two faces run along the same two end points.</summary>
        internal List<EdgeRec> Edge(double tol = 1e-6)
        {
            if (m_edges != null) return m_edges;
            var r = new List<EdgeRec>();
            for (int fi = 0; fi < m_faces.Count; fi++)
                for (int li = 0; li < m_faces[fi].Count; li++)
                {
                    var l = m_faces[fi][li];
                    for (int i = 0; i < l.Count; i++)
                    {
                        Point3d a = l[i], b = l[(i + 1) % l.Count];
                        if (Same(a, b, tol)) continue;
                        EdgeRec e = r.FirstOrDefault(x => SameSegment(x, a, b, tol));
                        if (e == null) { e = new EdgeRec { A = a, B = b }; r.Add(e); }
                        e.Uses.Add((fi, li));
                    }
                }
            return m_edges = r;
        }
        internal static Vector3d FaceNormal(Face f) { Vector3d n = PolyGeom.Newell(f[0]); n.Unitize(); return n; }
        internal static void FaceAreaCentroid(Face f, out double area, out Point3d c)
        {
            Vector3d n = FaceNormal(f);
            area = 0; Vector3d s = Vector3d.Zero;
            foreach (var l in f)
            {
                PolyGeom.AreaCentroid(l, n, out double a, out Point3d lc);
                area += a; s += a * (Vector3d)lc;
            }
            c = area != 0 ? (Point3d)(s / area) : f[0][0];
        }

        public BrepSolidOrientation SolidOrientation
        {
            get
            {
                if (!IsSolid) return BrepSolidOrientation.None;
                double v = 0;
                foreach (Face f in m_faces)
                    foreach (var l in f)
                        for (int i = 1; i + 1 < l.Count; i++)
                            v += (Vector3d)l[0] * Vector3d.CrossProduct(l[i] - l[0], l[i + 1] - l[0]) / 6.0;
                return v > 0 ? BrepSolidOrientation.Outward : v < 0 ? BrepSolidOrientation.Inward : BrepSolidOrientation.Unknown;
            }
        }

        /// <summary>Turns faces so that each shared edge is run in opposite directions by its two faces.</summary>
        internal void OrientConsistently(double tol)
        {
            m_edges = null;
            var edges = Edge(tol);
            var done = new bool[m_faces.Count];
            for (int seed = 0; seed < m_faces.Count; seed++)
            {
                if (done[seed]) continue;
                done[seed] = true;
                var queue = new Queue<int>(); queue.Enqueue(seed);
                while (queue.Count > 0)
                {
                    int f = queue.Dequeue();
                    foreach (EdgeRec e in edges.Where(x => x.Uses.Count == 2 && x.Uses.Any(u => u.face == f)))
                    {
                        var other = e.Uses.First(u => u.face != f || e.Uses[0].face == e.Uses[1].face);
                        if (other.face == f || done[other.face]) continue;
                        if (RunsForward(m_faces[f], e, tol) == RunsForward(m_faces[other.face], e, tol))
                            foreach (var l in m_faces[other.face]) l.Reverse();
                        done[other.face] = true;
                        queue.Enqueue(other.face);
                    }
                }
            }
            m_edges = null;
        }
        private static bool RunsForward(Face f, EdgeRec e, double tol)
        {
            foreach (var l in f)
                for (int i = 0; i < l.Count; i++)
                {
                    Point3d a = l[i], b = l[(i + 1) % l.Count];
                    if (Same(a, e.A, tol) && Same(b, e.B, tol)) return true;
                    if (Same(a, e.B, tol) && Same(b, e.A, tol)) return false;
                }
            return true;
        }

        /// <summary>
        /// Faces from closed planar loops: loops on one plane nest, even depth giving a face and odd
        /// depth a hole of the face around it. Loops already oriented (holes opposite to their face)
        /// keep their direction when keepDirection is set.
        /// </summary>
        internal static List<Face> FacesFromLoops(IEnumerable<List<Point3d>> loops, double tol, bool keepDirection)
        {
            var items = new List<(List<Point3d> pts, Plane pl, double area)>();
            foreach (var l in loops)
            {
                if (l.Count < 3) continue;
                if (!PolyGeom.TryFitPlane(l, tol, out Plane pl)) continue;
                double a = 0.5 * PolyGeom.Newell(l).Length;
                if (a <= tol * tol) continue;
                items.Add((l, pl, a));
            }
            items = items.OrderByDescending(x => x.area).ToList();
            var faces = new List<Face>();
            var owner = new int[items.Count];
            var depth = new int[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                owner[i] = -1;
                for (int j = i - 1; j >= 0; j--)
                {
                    var o = items[j];
                    if (Math.Abs(o.pl.ZAxis * items[i].pl.ZAxis) < 1 - 1e-6 || Math.Abs(o.pl.DistanceTo(items[i].pl.Origin)) > tol) continue;
                    if (!PolyGeom.Inside(o.pts, o.pl, items[i].pts[0])) continue;
                    owner[i] = j; break;
                }
                depth[i] = owner[i] < 0 ? 0 : depth[owner[i]] + 1;
            }
            var faceOf = new int[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                var pts = new List<Point3d>(items[i].pts);
                if (depth[i] % 2 == 0)
                {
                    faceOf[i] = faces.Count;
                    faces.Add(new Face { pts });
                }
                else
                {
                    Face f = faces[faceOf[owner[i]]];
                    if (!keepDirection && PolyGeom.Newell(pts) * PolyGeom.Newell(f[0]) > 0) pts.Reverse();
                    f.Add(pts);
                }
            }
            return faces;
        }

        public static Brep[] CreatePlanarBreps(IEnumerable<Curve> inputLoops) => CreatePlanarBreps(inputLoops, 1e-6);
        public static Brep[] CreatePlanarBreps(Curve inputLoop, double tolerance) => CreatePlanarBreps(new[] { inputLoop }, tolerance);
        /// <summary>One brep per planar region bounded by the closed curves; null when none is found.</summary>
        public static Brep[] CreatePlanarBreps(IEnumerable<Curve> inputLoops, double tolerance)
        {
            if (inputLoops == null) return null;
            var loops = inputLoops.Where(c => c != null && c.IsClosed).Select(PolyGeom.Loop);
            var faces = FacesFromLoops(loops, Tol(tolerance), false);
            if (faces.Count == 0) return null;
            return faces.Select(f => new Brep(new[] { f })).ToArray();
        }
        /// <summary>
        /// Four corners that are not coplanar still give a single polygon face here, with its
        /// normal taken as a Newell average, whereas RhinoCommon builds a bilinear surface that
        /// twists through all four corners.
        /// </summary>
        public static Brep CreateFromCornerPoints(Point3d corner1, Point3d corner2, Point3d corner3, Point3d corner4, double tolerance)
            => CornerFace(new List<Point3d> { corner1, corner2, corner3, corner4 }, tolerance);
        private static Brep CornerFace(List<Point3d> p, double tol)
        {
            if (p.Any(q => !q.IsValid)) return null;
            for (int i = p.Count - 1; i > 0 && p.Count > 3; i--) if (Same(p[i], p[i - 1], Tol(tol)) || (i == p.Count - 1 && Same(p[i], p[0], Tol(tol)))) p.RemoveAt(i);
            if (0.5 * PolyGeom.Newell(p).Length <= Tol(tol) * Tol(tol)) return null;
            return new Brep(new[] { new Face { p } });
        }
        /// <summary>Joins breps that share edges; each connected group becomes one brep with its faces turned to agree.</summary>
        public static Brep[] JoinBreps(IEnumerable<Brep> brepsToJoin, double tolerance)
        {
            if (brepsToJoin == null) return null;
            var parts = brepsToJoin.Where(b => b != null && b.m_faces.Count > 0).Select(b => new Brep(b.m_faces)).ToList();
            if (parts.Count == 0) return null;
            double tol = Tol(tolerance);
            var group = Enumerable.Range(0, parts.Count).ToArray();
            int Root(int i) { while (group[i] != i) i = group[i] = group[group[i]]; return i; }
            var segs = parts.Select(b => b.Edge(tol)).ToList();
            for (int i = 0; i < parts.Count; i++)
                for (int j = i + 1; j < parts.Count; j++)
                    if (Root(i) != Root(j) && segs[i].Any(a => segs[j].Any(b => SameSegment(a, b.A, b.B, tol))))
                        group[Root(j)] = Root(i);
            var r = new List<Brep>();
            foreach (var g in Enumerable.Range(0, parts.Count).GroupBy(Root))
            {
                var b = new Brep(g.SelectMany(i => parts[i].m_faces));
                b.OrientConsistently(tol);
                r.Add(b);
            }
            return r.ToArray();
        }
        /// <summary>
        /// Ruled loft through the section curves: sections with equal vertex counts are joined
        /// vertex to vertex, others are divided into equal lengths first.
        /// </summary>
        public static Brep[] CreateFromLoft(IEnumerable<Curve> curves, Point3d start, Point3d end, LoftType loftType, bool closed)
        {
            // Here loftType is ignored, and neighbouring sections are joined by flat quads, which
            // is a straight, ruled loft, whereas RhinoCommon's Normal loft fits smooth surfaces
            // through the sections.
            var cs = curves?.Where(c => c != null).ToList();
            if (cs == null || cs.Count + (start.IsValid ? 1 : 0) + (end.IsValid ? 1 : 0) < 2) return null;
            bool closedSections = cs.All(c => c.IsClosed);
            var secs = cs.Select(c => c.ToPoints()).ToList();
            if (secs.Select(s => s.Count).Distinct().Count() > 1 || cs.Any(c => !c.TryGetPolyline(out Polyline _)))
            {
                int n = Math.Max(8, secs.Max(s => s.Count));
                secs = cs.Select(c => { c.DivideByCount(n, true, out Point3d[] p); var l = p.ToList(); if (closedSections) l.Add(l[0]); return l; }).ToList();
            }
            if (closedSections) foreach (var s in secs) s.RemoveAt(s.Count - 1);
            int m = secs[0].Count;
            if (start.IsValid) secs.Insert(0, Enumerable.Repeat(start, m).ToList());
            if (end.IsValid) secs.Add(Enumerable.Repeat(end, m).ToList());
            var faces = new List<Face>();
            int rows = closed ? secs.Count : secs.Count - 1;
            int cols = closedSections ? m : m - 1;
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                {
                    var a = secs[i]; var b = secs[(i + 1) % secs.Count];
                    var q = new List<Point3d> { a[j], a[(j + 1) % m], b[(j + 1) % m], b[j] };
                    for (int k = q.Count - 1; k > 0; k--) if (Same(q[k], q[k - 1], 1e-12)) q.RemoveAt(k);
                    if (q.Count > 3 && Same(q[q.Count - 1], q[0], 1e-12)) q.RemoveAt(q.Count - 1);
                    if (q.Count >= 3 && PolyGeom.Newell(q).Length > 1e-14) faces.Add(new Face { q });
                }
            if (faces.Count == 0) return null;
            return new[] { new Brep(faces) };
        }
        /// <summary>Closes naked edge loops that lie flat with new faces; null when nothing could be capped.</summary>
        public Brep CapPlanarHoles(double tolerance)
        {
            double tol = Tol(tolerance);
            var naked = new List<(Point3d a, Point3d b)>();
            foreach (EdgeRec e in Edge())
                if (e.Uses.Count == 1)
                    naked.Add(RunsForward(m_faces[e.Uses[0].face], e, 1e-6) ? (e.B, e.A) : (e.A, e.B));
            var loops = new List<List<Point3d>>();
            var used = new bool[naked.Count];
            for (int s = 0; s < naked.Count; s++)
            {
                if (used[s]) continue;
                used[s] = true;
                var loop = new List<Point3d> { naked[s].a };
                Point3d cur = naked[s].b;
                bool closedLoop = false;
                while (true)
                {
                    if (Same(cur, loop[0], 1e-6)) { closedLoop = true; break; }
                    int k = -1;
                    for (int i = 0; i < naked.Count; i++) if (!used[i] && Same(naked[i].a, cur, 1e-6)) { k = i; break; }
                    if (k < 0) break;
                    used[k] = true;
                    loop.Add(cur);
                    cur = naked[k].b;
                }
                if (closedLoop && loop.Count >= 3) loops.Add(loop);
            }
            var caps = FacesFromLoops(loops, tol, true);
            if (caps.Count == 0) return null;
            var b = new Brep(m_faces.Concat(caps));
            return b;
        }
        /// <summary>Splits by a planar cutter: the part behind the cutter's plane first, then the part in front; empty when the plane misses.</summary>
        public Brep[] Split(Brep cutter, double intersectionTolerance)
        {
            // Only the cutter's first face is used, and only as an unbounded plane, so a curved
            // cutter gives no pieces and faces are cut even beyond the cutter's edges. Each side
            // also comes back as one brep even when it falls apart into separate pieces, whereas
            // RhinoCommon splits along the actual intersection with the whole cutter and returns
            // each piece.
            if (cutter == null || cutter.m_faces.Count == 0 || !cutter.Faces[0].TryGetPlane(out Plane pl, Tol(intersectionTolerance))) return new Brep[0];
            double tol = Tol(intersectionTolerance);
            var neg = new List<Face>(); var pos = new List<Face>();
            bool crossed = false;
            foreach (Face f in m_faces)
            {
                var d = f.SelectMany(l => l).Select(p => pl.DistanceTo(p)).ToList();
                if (d.All(x => x >= -tol)) { pos.Add(f); continue; }
                if (d.All(x => x <= tol)) { neg.Add(f); continue; }
                crossed = true;
                Face a = ClipFace(f, pl, -1, tol), b = ClipFace(f, pl, 1, tol);
                if (a != null) neg.Add(a);
                if (b != null) pos.Add(b);
            }
            if (!crossed) return new Brep[0];
            var r = new List<Brep>();
            if (neg.Count > 0) r.Add(new Brep(neg));
            if (pos.Count > 0) r.Add(new Brep(pos));
            return r.ToArray();
        }
        private static Face ClipFace(Face f, Plane pl, int side, double tol)
        {
            var outer = Clip(f[0], pl, side);
            if (outer.Count < 3 || PolyGeom.Newell(outer).Length <= tol * tol) return null;
            var r = new Face { outer };
            for (int i = 1; i < f.Count; i++) { var h = Clip(f[i], pl, side); if (h.Count >= 3 && PolyGeom.Newell(h).Length > tol * tol) r.Add(h); }
            return r;
        }
        /// <summary>Sutherland-Hodgman clip of a loop to one side of a plane.</summary>
        private static List<Point3d> Clip(List<Point3d> loop, Plane pl, int side)
        {
            var r = new List<Point3d>();
            for (int i = 0; i < loop.Count; i++)
            {
                Point3d a = loop[i], b = loop[(i + 1) % loop.Count];
                double da = side * pl.DistanceTo(a), db = side * pl.DistanceTo(b);
                if (da >= 0) r.Add(a);
                if ((da >= 0) != (db >= 0)) r.Add(a + (b - a) * (da / (da - db)));
            }
            for (int k = r.Count - 1; k > 0; k--) if (Same(r[k], r[k - 1], 1e-12)) r.RemoveAt(k);
            return r;
        }
        /// <summary>Closest point on the faces, with the plane parameters and face normal there.</summary>
        public bool ClosestPoint(Point3d testPoint, out Point3d closestPoint, out ComponentIndex ci, out double s, out double t, double maximumDistance, out Vector3d normal)
        {
            // Here ci is always an empty ComponentIndex. Also, s and t are parameters in a plane
            // built from the face's first edge and its normal, not the face's own surface
            // parameters as in RhinoCommon.
            closestPoint = Point3d.Unset; ci = default(ComponentIndex); s = t = G.Unset; normal = Vector3d.Unset;
            double best = double.MaxValue;
            for (int fi = 0; fi < m_faces.Count; fi++)
            {
                Face f = m_faces[fi];
                Vector3d n = FaceNormal(f);
                Vector3d x = f[0][1] - f[0][0]; x = x - (x * n) * n; if (!x.Unitize()) x.PerpendicularTo(n);
                Plane pl = new Plane(f[0][0], x, Vector3d.CrossProduct(n, x));
                Point3d q = pl.ClosestPoint(testPoint);
                bool inside = PolyGeom.Inside(f[0], pl, q) && !f.Skip(1).Any(h => PolyGeom.Inside(h, pl, q));
                if (!inside)
                {
                    double bd = double.MaxValue; Point3d bq = q;
                    foreach (var l in f)
                        for (int i = 0; i < l.Count; i++)
                        {
                            Point3d e = new Line(l[i], l[(i + 1) % l.Count]).ClosestPoint(testPoint, true);
                            double d = e.DistanceTo(testPoint);
                            if (d < bd) { bd = d; bq = e; }
                        }
                    q = bq;
                }
                double dist = q.DistanceTo(testPoint);
                if (dist < best)
                {
                    best = dist; closestPoint = q; normal = n;
                    pl.ClosestParameter(q, out s, out t);
                }
            }
            if (best == double.MaxValue) return false;
            return maximumDistance <= 0 || best <= maximumDistance;
        }
    }

    public abstract class Surface : GeometryBase
    {
        public abstract Brep ToBrep();
        /// <summary>Plane through every point of the surface within tolerance, facing along its normal.</summary>
        public virtual bool TryGetPlane(out Plane plane, double tolerance)
        {
            Brep b = ToBrep();
            plane = Plane.Unset;
            if (b == null || b.m_faces.Count == 0) return false;
            if (!PolyGeom.TryFitPlane(b.m_faces.SelectMany(f => f.SelectMany(l => l)).ToList(), tolerance, out plane)) return false;
            if (plane.ZAxis * Brep.FaceNormal(b.m_faces[0]) < 0) plane.Flip();
            return true;
        }
    }

    [Serializable]
    public class PlaneSurface : Surface
    {
        private Plane m_plane; private Interval m_x, m_y;
        public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents) { m_plane = plane; m_x = xExtents; m_y = yExtents; }
        /// <summary>Rectangle in the plane that covers the box seen along the plane normal.</summary>
        public static PlaneSurface CreateThroughBox(Plane plane, BoundingBox box)
        {
            Point3d[] c = box.GetCorners();
            if (c == null || !plane.IsValid) return null;
            double x0 = double.MaxValue, x1 = double.MinValue, y0 = double.MaxValue, y1 = double.MinValue;
            foreach (Point3d p in c) { plane.ClosestParameter(p, out double u, out double v); x0 = Math.Min(x0, u); x1 = Math.Max(x1, u); y0 = Math.Min(y0, v); y1 = Math.Max(y1, v); }
            double pad = 0.01 * Math.Max(1e-6, Math.Max(x1 - x0, y1 - y0));
            return new PlaneSurface(plane, new Interval(x0 - pad, x1 + pad), new Interval(y0 - pad, y1 + pad));
        }
        public override bool IsValid => m_plane.IsValid && m_x.Length != 0 && m_y.Length != 0;
        public override Brep ToBrep() => new Brep(new[] { new Face { new List<Point3d> { m_plane.PointAt(m_x.T0, m_y.T0), m_plane.PointAt(m_x.T1, m_y.T0), m_plane.PointAt(m_x.T1, m_y.T1), m_plane.PointAt(m_x.T0, m_y.T1) } } });
        public override bool Transform(Transform xform)
        {
            Brep b = ToBrep(); b.Transform(xform);
            var l = b.m_faces[0][0];
            m_plane = new Plane(l[0], l[1] - l[0], l[3] - l[0]);
            m_x = new Interval(0, l[0].DistanceTo(l[1])); m_y = new Interval(0, l[0].DistanceTo(l[3]));
            return true;
        }
        internal override GeometryBase DuplicateShallowCore() => new PlaneSurface(m_plane, m_x, m_y);
        internal override IEnumerable<Point3d> BoxPoints() => ToBrep().BoxPoints();
    }

    /// <summary>
    /// A profile (a closed planar curve in the world XY plane, plus holes) swept along a straight path;
    /// profile X/Y map onto the plane at the path start whose Y axis is the up direction.
    /// </summary>
    [Serializable]
    public class Extrusion : Surface
    {
        private Point3d m_a = Point3d.Unset, m_b = Point3d.Unset; private Vector3d m_up = Vector3d.Unset;
        private Curve m_outer; private bool m_cap; private readonly List<Curve> m_inner = new List<Curve>();
        public Extrusion() { }
        public Vector3d MiterPlaneNormalAtStart { get; set; } = Vector3d.Unset;
        public Vector3d MiterPlaneNormalAtEnd { get; set; } = Vector3d.Unset;
        public bool SetPathAndUp(Point3d a, Point3d b, Vector3d up)
        {
            Vector3d d = b - a;
            if (!a.IsValid || !b.IsValid || d.IsTiny() || !up.IsValid || Vector3d.CrossProduct(d, up).IsTiny()) return false;
            m_a = a; m_b = b; m_up = up;
            return true;
        }
        private static bool InXY(Curve c) => c != null && c.IsClosed && c.ToPoints().All(p => Math.Abs(p.Z) <= 1e-8 * Math.Max(1, Math.Abs(p.X) + Math.Abs(p.Y)));
        public bool SetOuterProfile(Curve outerProfile, bool cap)
        {
            if (!InXY(outerProfile)) return false;
            m_outer = outerProfile.DuplicateCurve(); m_cap = cap; m_inner.Clear();
            return true;
        }
        public bool AddInnerProfile(Curve innerProfile)
        {
            if (m_outer == null || !InXY(innerProfile)) return false;
            m_inner.Add(innerProfile.DuplicateCurve());
            return true;
        }
        public override bool IsValid => m_outer != null && m_a.IsValid && m_b.IsValid && m_up.IsValid;
        private Plane ProfilePlane() { Vector3d z = m_b - m_a; z.Unitize(); Vector3d y = m_up - (m_up * z) * z; y.Unitize(); return new Plane(m_a, Vector3d.CrossProduct(y, z), y); }
        /// <summary>Side faces and (when capped) end faces; ends are cut by the mitre planes when set.</summary>
        public override Brep ToBrep()
        {
            if (!IsValid) return null;
            Plane pl = ProfilePlane();
            Transform place = Geometry.Transform.ChangeBasis(pl, Plane.WorldXY);
            Vector3d dir = m_b - m_a;
            Point3d End(Point3d p, Point3d origin, Vector3d miter, Vector3d move)
            {
                if (!miter.IsValid || miter.IsTiny() || Math.Abs(miter * dir) < 1e-12) return p + move;
                double t = ((origin - p) * miter) / (dir * miter);
                return p + t * dir;
            }
            var faces = new List<Face>();
            var startLoops = new List<List<Point3d>>(); var endLoops = new List<List<Point3d>>();
            foreach (Curve c in new[] { m_outer }.Concat(m_inner))
            {
                var s = PolyGeom.Loop(c).Select(p => place * p).ToList();
                var e = s.Select(p => End(p, m_b, MiterPlaneNormalAtEnd, dir)).ToList();
                s = s.Select(p => End(p, m_a, MiterPlaneNormalAtStart, Vector3d.Zero)).ToList();
                for (int i = 0; i < s.Count; i++) { int j = (i + 1) % s.Count; faces.Add(new Face { new List<Point3d> { s[i], s[j], e[j], e[i] } }); }
                startLoops.Add(s); endLoops.Add(e);
            }
            if (m_cap) { faces.AddRange(Brep.FacesFromLoops(startLoops, 1e-9, false)); faces.AddRange(Brep.FacesFromLoops(endLoops, 1e-9, false)); }
            var b = new Brep(faces);
            b.OrientConsistently(1e-6);
            return b;
        }
        public override bool Transform(Transform xform)
        {
            if (!IsValid) return false;
            Vector3d up = m_up; up.Transform(xform);
            // Only the path end points and the up direction move, so the profile curves keep their
            // size: a scale by 2 doubles the length but not the cross-section, whereas RhinoCommon
            // transforms the whole extrusion, profile included.
            m_a = xform * m_a; m_b = xform * m_b; m_up = up;
            return true;
        }
        internal override GeometryBase DuplicateShallowCore()
        {
            var e = new Extrusion { m_a = m_a, m_b = m_b, m_up = m_up, m_outer = m_outer?.DuplicateCurve(), m_cap = m_cap, MiterPlaneNormalAtStart = MiterPlaneNormalAtStart, MiterPlaneNormalAtEnd = MiterPlaneNormalAtEnd };
            e.m_inner.AddRange(m_inner.Select(c => c.DuplicateCurve()));
            return e;
        }
        internal override IEnumerable<Point3d> BoxPoints() => ToBrep()?.BoxPoints() ?? Enumerable.Empty<Point3d>();
    }

    /// <summary>A face of a brep, seen as a surface.</summary>
    public class BrepFace : Surface
    {
        private readonly Brep m_brep;
        internal BrepFace(Brep brep, int index) { m_brep = brep; FaceIndex = index; }
        public int FaceIndex { get; }
        public BrepLoop OuterLoop => new BrepLoop(m_brep, FaceIndex, 0);
        public IEnumerable<BrepLoop> Loops => Enumerable.Range(0, m_brep.m_faces[FaceIndex].Count).Select(i => new BrepLoop(m_brep, FaceIndex, i));
        public Brep DuplicateFace(bool duplicateMeshes) => new Brep(new[] { m_brep.m_faces[FaceIndex] });
        public override Brep ToBrep() => DuplicateFace(false);
        public override bool Transform(Transform xform) => false;
        internal override GeometryBase DuplicateShallowCore() => DuplicateFace(false);
        internal override IEnumerable<Point3d> BoxPoints() => m_brep.m_faces[FaceIndex].SelectMany(l => l);
    }


    /// <summary>A boundary loop of a brep face.</summary>
    public class BrepLoop
    {
        private readonly Brep m_brep; private readonly int m_face, m_loop;
        internal BrepLoop(Brep brep, int face, int loop) { m_brep = brep; m_face = face; m_loop = loop; }
        public Curve To3dCurve() { var p = new List<Point3d>(m_brep.m_faces[m_face][m_loop]); p.Add(p[0]); return new PolylineCurve(p); }
    }

    /// <summary>Area centroid of a brep (sum over its faces, holes taken out).</summary>
    public class AreaMassProperties
    {
        private AreaMassProperties(Point3d centroid) { Centroid = centroid; }
        public Point3d Centroid { get; }
        public static AreaMassProperties Compute(Brep brep)
        {
            if (brep == null || brep.m_faces.Count == 0) return null;
            double a = 0; Vector3d s = Vector3d.Zero;
            foreach (Face f in brep.m_faces) { Brep.FaceAreaCentroid(f, out double fa, out Point3d c); a += fa; s += fa * (Vector3d)c; }
            return a > 0 ? new AreaMassProperties((Point3d)(s / a)) : null;
        }
    }

    /// <summary>Ear-clipping triangulation of a face with holes, in the face's plane.</summary>
    internal static class Tri
    {
        internal static bool Triangulate(Face f, out List<Point3d> ptsOut, out List<int[]> tris)
        {
            var pts = ptsOut = new List<Point3d>(); tris = new List<int[]>();
            Vector3d n = Brep.FaceNormal(f);
            Vector3d x = Vector3d.Zero; x.PerpendicularTo(n); x.Unitize();
            Vector3d y = Vector3d.CrossProduct(n, x);
            Point3d o = f[0][0];
            (double, double) P(Point3d p) { Vector3d d = p - o; return (d * x, d * y); }
            // loop of indices into pts: outer counter-clockwise, holes bridged in clockwise
            var poly = new List<int>();
            foreach (Point3d p in f[0]) { poly.Add(pts.Count); pts.Add(p); }
            foreach (var hole in f.Skip(1).OrderByDescending(h => h.Max(p => P(p).Item1)))
            {
                var h = new List<int>();
                foreach (Point3d p in hole) { h.Add(pts.Count); pts.Add(p); }
                if (Area2(h, pts, P) > 0) h.Reverse();
                int hi = h.OrderByDescending(i => P(pts[i]).Item1).First();
                int best = -1; double bd = double.MaxValue;
                for (int k = 0; k < poly.Count; k++)
                {
                    double d = pts[poly[k]].DistanceTo(pts[hi]);
                    if (d < bd && !Crosses(pts[poly[k]], pts[hi], poly, h, pts, P)) { bd = d; best = k; }
                }
                if (best < 0) best = 0;
                int hs = h.IndexOf(hi);
                var ins = new List<int>();
                for (int k = 0; k <= h.Count; k++) ins.Add(h[(hs + k) % h.Count]);
                ins.Add(poly[best]);
                poly.InsertRange(best + 1, ins);
            }
            if (Area2(poly, pts, P) < 0) poly.Reverse();
            int guard = 0;
            while (poly.Count > 3 && guard++ < 100000)
            {
                bool cut = false;
                for (int i = 0; i < poly.Count; i++)
                {
                    int a = poly[(i + poly.Count - 1) % poly.Count], b = poly[i], c = poly[(i + 1) % poly.Count];
                    var (ax, ay) = P(pts[a]); var (bx, by) = P(pts[b]); var (cx, cy) = P(pts[c]);
                    double cr = (bx - ax) * (cy - ay) - (by - ay) * (cx - ax);
                    if (cr <= 0) continue;
                    bool inside = false;
                    foreach (int q in poly)
                    {
                        if (q == a || q == b || q == c || pts[q] == pts[a] || pts[q] == pts[b] || pts[q] == pts[c]) continue;
                        var (qx, qy) = P(pts[q]);
                        double d1 = (bx - ax) * (qy - ay) - (by - ay) * (qx - ax), d2 = (cx - bx) * (qy - by) - (cy - by) * (qx - bx), d3 = (ax - cx) * (qy - cy) - (ay - cy) * (qx - cx);
                        if (d1 >= 0 && d2 >= 0 && d3 >= 0) { inside = true; break; }
                    }
                    if (inside) continue;
                    tris.Add(new[] { a, b, c });
                    poly.RemoveAt(i);
                    cut = true;
                    break;
                }
                if (!cut) { for (int i = 1; i + 1 < poly.Count; i++) tris.Add(new[] { poly[0], poly[i], poly[i + 1] }); poly.Clear(); }
            }
            if (poly.Count == 3) tris.Add(new[] { poly[0], poly[1], poly[2] });
            return tris.Count > 0;
        }
        private static double Area2(List<int> loop, List<Point3d> pts, Func<Point3d, (double, double)> P)
        {
            double a = 0;
            for (int i = 0; i < loop.Count; i++) { var (x0, y0) = P(pts[loop[i]]); var (x1, y1) = P(pts[loop[(i + 1) % loop.Count]]); a += x0 * y1 - x1 * y0; }
            return a;
        }
        private static bool Crosses(Point3d a, Point3d b, List<int> poly, List<int> hole, List<Point3d> pts, Func<Point3d, (double, double)> P)
        {
            var (ax, ay) = P(a); var (bx, by) = P(b);
            foreach (var loop in new[] { poly, hole })
                for (int i = 0; i < loop.Count; i++)
                {
                    Point3d c = pts[loop[i]], d = pts[loop[(i + 1) % loop.Count]];
                    if (c == a || c == b || d == a || d == b) continue;
                    var (cx, cy) = P(c); var (dx, dy) = P(d);
                    double d1 = (bx - ax) * (cy - ay) - (by - ay) * (cx - ax), d2 = (bx - ax) * (dy - ay) - (by - ay) * (dx - ax);
                    double d3 = (dx - cx) * (ay - cy) - (dy - cy) * (ax - cx), d4 = (dx - cx) * (by - cy) - (dy - cy) * (bx - cx);
                    if (d1 * d2 < 0 && d3 * d4 < 0) return true;
                }
            return false;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class BrepFaceList : IEnumerable<BrepFace>
    {
        private readonly Brep m_brep;
        internal BrepFaceList(Brep brep) { m_brep = brep; }
        public int Count => m_brep.m_faces.Count;
        public BrepFace this[int index] => index >= 0 && index < Count ? new BrepFace(m_brep, index) : throw new IndexOutOfRangeException();
        public IEnumerator<BrepFace> GetEnumerator() { for (int i = 0; i < Count; i++) yield return new BrepFace(m_brep, i); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
