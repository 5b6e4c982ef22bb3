using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Structure.Elements;

namespace ZenviNia.Structure.StructLoads
{
    /// <summary>
    /// An area load spread onto the frame by tributary areas: a pressure (force per area, before
    /// the caller's unit scale) on all the faces the members enclose.
    /// </summary>
    public class TribLoadDefinition
    {
        public double Pressure;
        public TribLoadDefinition(double pressure) { Pressure = pressure; }
    }

    /// <summary>
    /// Faces enclosed by a set of members: the shortest closed loops of members (up to a number
    /// of edges) that are flat and hold no other node and no member across them. Each face
    /// shares its area out to its corner nodes: a corner takes the part between it, the middles
    /// of its two edges and the centre of the face.
    /// </summary>
    internal class FE_Topo
    {
        private readonly StructureAnalysisModel mModel;
        private readonly Dictionary<int, HashSet<int>> mAdjacency = new Dictionary<int, HashSet<int>>();
        private readonly Dictionary<int, Point3d> mPoints = new Dictionary<int, Point3d>();
        private readonly int mMaxEdges;
        /// <summary>Faces as node loops.</summary>
        internal List<List<int>> Faces = new List<List<int>>();

        /// <summary>
        /// Builds the faces. useDummies: dummy members bound faces too; planarOnly: keep flat
        /// faces only (within 0.1% of their size); noChords: drop loops with a member or node
        /// inside.
        /// </summary>
        internal FE_Topo(List<IStructBeam> elements, StructureAnalysisModel model, bool useDummies, bool planarOnly, bool noChords, int maxEdges)
        {
            mModel = model;
            // Loops are searched up to 8 edges when there is no limit.
            mMaxEdges = Math.Max(3, Math.Min(maxEdges, 8));
            foreach (IStructBeam b in elements ?? new List<IStructBeam>())
            {
                if (b == null)
                    continue;
                StructElem e = b as StructElem;
                if (e != null && e.m_dummy && !useDummies)
                    continue;
                int a = b.NodeA, c = b.NodeB;
                if (a == c || !addPoint(a) || !addPoint(c))
                    continue;
                link(a, c);
                link(c, a);
            }
            findFaces(planarOnly, noChords);
        }
        private bool addPoint(int id)
        {
            if (mPoints.ContainsKey(id))
                return true;
            StructNode n = mModel.Data.Nodes[id];
            if (n == null || !n.Point.IsValid)
                return false;
            mPoints[id] = n.Point;
            return true;
        }
        private void link(int a, int b)
        {
            HashSet<int> set;
            if (!mAdjacency.TryGetValue(a, out set))
                mAdjacency[a] = set = new HashSet<int>();
            set.Add(b);
        }

        private void findFaces(bool planarOnly, bool noChords)
        {
            HashSet<string> seen = new HashSet<string>();
            foreach (int start in mAdjacency.Keys.OrderBy(k => k))
            {
                List<int> path = new List<int>() { start };
                search(start, path, seen, planarOnly, noChords);
            }
        }
        /// <summary>Loops through start whose other nodes all have higher ids, each found once.</summary>
        private void search(int start, List<int> path, HashSet<string> seen, bool planarOnly, bool noChords)
        {
            int last = path[path.Count - 1];
            foreach (int next in mAdjacency[last])
            {
                if (next == start && path.Count >= 3)
                {
                    // Each loop is met in both directions: keep the one whose second node is the lower.
                    if (path[1] < path[path.Count - 1])
                    {
                        string key = string.Join(",", path.OrderBy(x => x));
                        if (!seen.Contains(key) && isFace(path, planarOnly, noChords))
                        {
                            seen.Add(key);
                            Faces.Add(new List<int>(path));
                        }
                    }
                    continue;
                }
                if (next <= start || path.Contains(next) || path.Count >= mMaxEdges)
                    continue;
                path.Add(next);
                search(start, path, seen, planarOnly, noChords);
                path.RemoveAt(path.Count - 1);
            }
        }

        private List<Point3d> points(List<int> loop) { return loop.Select(i => mPoints[i]).ToList(); }
        private static Point3d centre(List<Point3d> p)
        {
            double x = 0, y = 0, z = 0;
            foreach (Point3d q in p) { x += q.X; y += q.Y; z += q.Z; }
            return new Point3d(x / p.Count, y / p.Count, z / p.Count);
        }
        private bool isFace(List<int> loop, bool planarOnly, bool noChords)
        {
            List<Point3d> p = points(loop);
            Vector3d n = BasicOpenNurbs.newell(p);
            if (n.Length < 1e-12)
                return false;
            n.Unitize();
            Point3d c = centre(p);
            double size = p.Max(q => q.DistanceTo(c));
            if (planarOnly && p.Any(q => Math.Abs((q - c) * n) > 0.001 * size))
                return false;
            if (!noChords)
                return true;
            Vector3d x = Vector3d.CrossProduct(n, Math.Abs(n.Z) < 0.9 ? Vector3d.ZAxis : Vector3d.XAxis);
            Plane pl = new Plane(c, x, Vector3d.CrossProduct(n, x));
            List<Point3d> flat = p.Select(q => pl.ClosestPoint(q)).ToList();
            // A member joining two nodes of the loop that are not next to each other crosses it.
            for (int i = 0; i < loop.Count; i++)
            {
                foreach (int other in mAdjacency[loop[i]])
                {
                    int j = loop.IndexOf(other);
                    if (j >= 0 && Math.Abs(i - j) != 1 && Math.Abs(i - j) != loop.Count - 1)
                        return false;
                }
            }
            // A node of the set lying on the face inside the loop splits it.
            foreach (KeyValuePair<int, Point3d> kv in mPoints)
            {
                if (loop.Contains(kv.Key))
                    continue;
                if (Math.Abs((kv.Value - c) * n) > 0.001 * size)
                    continue;
                if (BasicOpenNurbs.inside(flat, pl.ClosestPoint(kv.Value), n))
                    return false;
            }
            return true;
        }
        /// <summary>Area of a flat or nearly flat polygon.</summary>
        private static double area(List<Point3d> p) { return BasicOpenNurbs.newell(p).Length / 2; }

        /// <summary>
        /// Node loads of the tributary areas: for each loading (with the case at the same position
        /// in cases, or the last case) each face gives each corner node the force
        /// pressure x scale x tributary area along the load direction (optLoadDir when valid, else
        /// the face normal by the right hand rule of its loop). projected: the area counted is
        /// the one seen along the load direction. Loads of the same node and case are summed. The
        /// face outlines (model units) and areas are added to perims and areas.
        /// </summary>
        internal List<StructLoadNode> tribAreaLoads(List<TribLoadDefinition> loadings, List<StructLoadCase> cases, Vector3d optLoadDir, bool projected, double scale, List<Curve> perims, List<double> areas, double tol)
        {
            List<StructLoadNode> ret = new List<StructLoadNode>();
            if (loadings == null || cases == null || cases.Count == 0)
                return ret;
            Vector3d dir = optLoadDir;
            bool useDir = dir.IsValid && dir.Unitize();
            foreach (List<int> face in Faces)
            {
                List<Point3d> p = points(face);
                if (perims != null)
                    perims.Add(new PolylineCurve(p.Concat(new Point3d[] { p[0] })));
                areas?.Add(area(p));
            }
            for (int k = 0; k < loadings.Count; k++)
            {
                TribLoadDefinition def = loadings[k];
                if (def == null)
                    continue;
                StructLoadCase lc = cases[Math.Min(k, cases.Count - 1)];
                if (lc == null)
                    continue;
                Dictionary<int, Vector3d> forces = new Dictionary<int, Vector3d>();
                foreach (List<int> face in Faces)
                {
                    List<Point3d> p = points(face);
                    Point3d c = centre(p);
                    Vector3d n = BasicOpenNurbs.newell(p);
                    n.Unitize();
                    Vector3d d = useDir ? dir : n;
                    double factor = projected ? Math.Abs(n * d) : 1;
                    for (int i = 0; i < p.Count; i++)
                    {
                        Point3d prev = p[(i + p.Count - 1) % p.Count], next = p[(i + 1) % p.Count];
                        List<Point3d> part = new List<Point3d>() { p[i], BasicOpenNurbs.calcMidPoint(p[i], next), c, BasicOpenNurbs.calcMidPoint(prev, p[i]) };
                        Vector3d f = d * (def.Pressure * scale * area(part) * factor);
                        Vector3d sum;
                        forces[face[i]] = forces.TryGetValue(face[i], out sum) ? sum + f : f;
                    }
                }
                foreach (KeyValuePair<int, Vector3d> kv in forces.OrderBy(x => x.Key))
                    ret.Add(new StructLoadNode(kv.Key, lc.ID, 0, kv.Value, Vector3d.Zero));
            }
            return ret;
        }
    }
}
