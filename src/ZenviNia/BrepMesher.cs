using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ZenviNia
{
    /// <summary>
    /// Meshes a faceted brep for plate generation: each face is meshed, coincident vertices are
    /// joined, faces are split until no edge is longer than the wanted edge length, and the given
    /// points are made vertices of the mesh.
    /// </summary>
    internal class BrepMesher
    {
        internal class BrepMesherOptions
        {
            /// <summary>Vertices closer than this are one vertex.</summary>
            internal double Tolerance;
            /// <summary>Edges are not split below this length.</summary>
            internal double maxEdgeLength;
            internal double mshAngleTol;
            /// <summary>A given point with no vertex near it is added by splitting the face it lies in.</summary>
            internal bool AllowNewVertex;
            /// <summary>Faces are split down to the edge length; otherwise the face mesh is kept.</summary>
            internal bool Remesh;
            internal BrepMesherOptions(double tol) { Tolerance = tol; }
        }

        /// <summary>The mesh, or null with the reason in err.</summary>
        internal static Mesh GenerateRemesh(Brep brep, List<Point3d> points, double edgeLength, BrepMesherOptions opts, ref string err)
        {
            if (brep == null)
            {
                err = "No brep to mesh";
                return null;
            }
            MeshingParameters mp = MeshingParameters.Coarse;
            Mesh[] parts = Mesh.CreateFromBrep(brep, mp);
            if (parts == null || parts.Length == 0)
            {
                err = "The brep could not be meshed";
                return null;
            }
            List<Point3d> verts = new List<Point3d>();
            List<int[]> faces = new List<int[]>();
            double tol = Math.Max(opts.Tolerance, 1e-9);
            foreach (Mesh part in parts)
            {
                int[] map = new int[part.Vertices.Count];
                for (int i = 0; i < part.Vertices.Count; i++)
                {
                    Point3f p = part.Vertices[i];
                    map[i] = vertexIndex(verts, new Point3d(p.X, p.Y, p.Z), tol);
                }
                foreach (MeshFace f in part.Faces)
                {
                    int[] ids = f.IsQuad ? new int[] { map[f.A], map[f.B], map[f.C], map[f.D] } : new int[] { map[f.A], map[f.B], map[f.C] };
                    if (ids.Distinct().Count() == ids.Length)
                        faces.Add(ids);
                }
            }
            if (opts.Remesh && edgeLength > 0)
            {
                double limit = Math.Max(edgeLength, opts.maxEdgeLength);
                for (int pass = 0; pass < 10; pass++)
                {
                    if (!faces.Any(f => longestEdge(verts, f) > limit))
                        break;
                    faces = split(verts, faces, limit);
                }
            }
            if (points != null)
            {
                double snap = edgeLength > 0 ? edgeLength / 2 : double.MaxValue;
                foreach (Point3d p in points)
                {
                    if (!p.IsValid || verts.Count == 0)
                        continue;
                    int best = 0;
                    for (int i = 1; i < verts.Count; i++)
                        if (verts[i].DistanceTo(p) < verts[best].DistanceTo(p))
                            best = i;
                    if (verts[best].DistanceTo(p) <= snap)
                        verts[best] = p;
                    else if (opts.AllowNewVertex)
                        insertPoint(verts, faces, p, tol);
                }
            }
            Mesh ret = new Mesh();
            foreach (Point3d v in verts)
                ret.Vertices.Add(v);
            foreach (int[] f in faces)
            {
                if (f.Length == 4)
                    ret.Faces.AddFace(f[0], f[1], f[2], f[3]);
                else
                    ret.Faces.AddFace(f[0], f[1], f[2]);
            }
            ret.Normals.ComputeNormals();
            return ret;
        }

        private static int vertexIndex(List<Point3d> verts, Point3d p, double tol)
        {
            for (int i = 0; i < verts.Count; i++)
                if (verts[i].DistanceTo(p) <= tol)
                    return i;
            verts.Add(p);
            return verts.Count - 1;
        }
        private static double longestEdge(List<Point3d> verts, int[] f)
        {
            double l = 0;
            for (int i = 0; i < f.Length; i++)
                l = Math.Max(l, verts[f[i]].DistanceTo(verts[f[(i + 1) % f.Length]]));
            return l;
        }
        private static long edgeKey(int a, int b) { return (long)Math.Min(a, b) * int.MaxValue + Math.Max(a, b); }
        /// <summary>
        /// Splits every face with an edge longer than the limit into four (a quad through its edge
        /// middles and centre, a triangle through its edge middles); edge middles are shared with
        /// the neighbours, so the mesh stays joined.
        /// </summary>
        private static List<int[]> split(List<Point3d> verts, List<int[]> faces, double limit)
        {
            Dictionary<long, int> mids = new Dictionary<long, int>();
            Func<int, int, int> mid = (a, b) =>
            {
                long key = edgeKey(a, b);
                int m;
                if (!mids.TryGetValue(key, out m))
                {
                    verts.Add(new Point3d((verts[a].X + verts[b].X) / 2, (verts[a].Y + verts[b].Y) / 2, (verts[a].Z + verts[b].Z) / 2));
                    m = mids[key] = verts.Count - 1;
                }
                return m;
            };
            // Faces are split where any face touching the same edge is split, so no edge is left
            // with a middle vertex on one side only.
            HashSet<long> splitEdges = new HashSet<long>();
            foreach (int[] f in faces.Where(f => longestEdge(verts, f) > limit))
                for (int i = 0; i < f.Length; i++)
                    splitEdges.Add(edgeKey(f[i], f[(i + 1) % f.Length]));
            List<int[]> ret = new List<int[]>();
            foreach (int[] f in faces)
            {
                bool touches = false;
                for (int i = 0; i < f.Length && !touches; i++)
                    touches = splitEdges.Contains(edgeKey(f[i], f[(i + 1) % f.Length]));
                if (!touches)
                {
                    ret.Add(f);
                    continue;
                }
                if (f.Length == 4)
                {
                    int ab = mid(f[0], f[1]), bc = mid(f[1], f[2]), cd = mid(f[2], f[3]), da = mid(f[3], f[0]);
                    verts.Add(new Point3d((verts[f[0]].X + verts[f[1]].X + verts[f[2]].X + verts[f[3]].X) / 4, (verts[f[0]].Y + verts[f[1]].Y + verts[f[2]].Y + verts[f[3]].Y) / 4, (verts[f[0]].Z + verts[f[1]].Z + verts[f[2]].Z + verts[f[3]].Z) / 4));
                    int c = verts.Count - 1;
                    ret.Add(new int[] { f[0], ab, c, da });
                    ret.Add(new int[] { ab, f[1], bc, c });
                    ret.Add(new int[] { c, bc, f[2], cd });
                    ret.Add(new int[] { da, c, cd, f[3] });
                }
                else
                {
                    int ab = mid(f[0], f[1]), bc = mid(f[1], f[2]), ca = mid(f[2], f[0]);
                    ret.Add(new int[] { f[0], ab, ca });
                    ret.Add(new int[] { ab, f[1], bc });
                    ret.Add(new int[] { ca, bc, f[2] });
                    ret.Add(new int[] { ab, bc, ca });
                }
            }
            return ret;
        }
        /// <summary>Makes the point a vertex: the face it lies in is replaced by a fan of triangles from it.</summary>
        private static void insertPoint(List<Point3d> verts, List<int[]> faces, Point3d p, double tol)
        {
            for (int k = 0; k < faces.Count; k++)
            {
                int[] f = faces[k];
                List<Point3d> poly = f.Select(i => verts[i]).ToList();
                Vector3d n = Structure.Elements.BasicOpenNurbs.newell(poly);
                if (!n.Unitize() || Math.Abs((p - poly[0]) * n) > Math.Max(tol, 1e-6) || !Structure.Elements.BasicOpenNurbs.inside(poly, p, n))
                    continue;
                verts.Add(p);
                int c = verts.Count - 1;
                faces.RemoveAt(k);
                for (int i = 0; i < f.Length; i++)
                    faces.Add(new int[] { f[i], f[(i + 1) % f.Length], c });
                return;
            }
        }
    }
}
