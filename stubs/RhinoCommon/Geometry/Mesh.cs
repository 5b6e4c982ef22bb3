// Stand-in for Rhino (RhinoCommon): meshes with vertex, face, normal and colour lists, meshing
// parameters and space morphs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    [Serializable]
    public struct MeshFace
    {
        public MeshFace(int a, int b, int c) : this(a, b, c, c) { }
        public MeshFace(int a, int b, int c, int d) { A = a; B = b; C = c; D = d; }
        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }
        public bool IsTriangle => C == D;
        public bool IsQuad => C != D;
        public bool IsValid() => A >= 0 && B >= 0 && C >= 0 && D >= 0 && A != B && B != C && A != C && (IsTriangle || (D != A && D != B));
        public bool IsValid(int vertexCount) => IsValid() && A < vertexCount && B < vertexCount && C < vertexCount && D < vertexCount;
        public override string ToString() => IsTriangle ? $"T({A}, {B}, {C})" : $"Q({A}, {B}, {C}, {D})";
    }

    [Serializable]
    public class Mesh : GeometryBase
    {
        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList(this);
            Normals = new MeshVertexNormalList(this);
            VertexColors = new MeshVertexColorList(this);
        }
        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshVertexNormalList Normals { get; }
        public MeshVertexColorList VertexColors { get; }
        public override bool IsValid => Vertices.Count > 0 && Faces.Count > 0 && Faces.All(f => f.IsValid(Vertices.Count));
        public Mesh DuplicateMesh() => (Mesh)Duplicate();
        internal override GeometryBase DuplicateShallowCore() { var m = new Mesh(); m.Append(this); return m; }
        internal override IEnumerable<Point3d> BoxPoints() => Vertices.Select(p => (Point3d)p);
        /// <summary>Adds the other mesh's vertices and faces (and its normals and colours where both have them).</summary>
        public void Append(Mesh other)
        {
            if (other == null) return;
            int off = Vertices.Count;
            bool normals = Normals.Count == off && other.Normals.Count == other.Vertices.Count;
            bool colors = VertexColors.Count == off && other.VertexColors.Count == other.Vertices.Count;
            foreach (Point3f p in other.Vertices) Vertices.Add(p);
            foreach (MeshFace f in other.Faces) Faces.AddFace(new MeshFace(f.A + off, f.B + off, f.C + off, f.D + off));
            if (normals) for (int i = 0; i < other.Normals.Count; i++) Normals.Add(other.Normals[i]);
            else Normals.Clear();
            if (colors) for (int i = 0; i < other.VertexColors.Count; i++) VertexColors.Add(other.VertexColors[i]);
        }
        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < Vertices.Count; i++) { Point3f p = Vertices[i]; p.Transform(xform); Vertices[i] = p; }
            bool hadNormals = Normals.Count > 0;
            Normals.Clear();
            if (hadNormals) Normals.ComputeNormals();
            return true;
        }
        internal Vector3d FaceNormal(MeshFace f)
        {
            var p = new List<Point3d> { Vertices[f.A], Vertices[f.B], Vertices[f.C] };
            if (f.IsQuad) p.Add(Vertices[f.D]);
            Vector3d n = PolyGeom.Newell(p);
            n.Unitize();
            return n;
        }
        /// <summary>One mesh per brep face; each face is triangulated in its plane (quads stay quads).</summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            // The meshingParameters argument is never read in this stub, whereas RhinoCommon uses
            // these settings when it meshes each brep face.
            if (brep == null || brep.m_faces.Count == 0) return null;
            var r = new List<Mesh>();
            foreach (var f in brep.m_faces)
            {
                var m = new Mesh();
                if (f.Count == 1 && f[0].Count == 4)
                {
                    foreach (Point3d p in f[0]) m.Vertices.Add(p);
                    m.Faces.AddFace(0, 1, 2, 3);
                }
                else
                {
                    List<Point3d> pts; List<int[]> tris;
                    if (!Tri.Triangulate(f, out pts, out tris)) continue;
                    foreach (Point3d p in pts) m.Vertices.Add(p);
                    foreach (int[] t in tris) m.Faces.AddFace(t[0], t[1], t[2]);
                }
                m.Normals.ComputeNormals();
                r.Add(m);
            }
            return r.Count == 0 ? null : r.ToArray();
        }
    }

    /// <summary>Meshing settings; planar faces are meshed exactly whatever the density.</summary>
    [Serializable]
    public class MeshingParameters
    {
        public static MeshingParameters Coarse => new MeshingParameters { RelativeTolerance = 0.65 };
        public double RelativeTolerance { get; set; }
    }

    public abstract class SpaceMorph
    {
        public abstract Point3d MorphPoint(Point3d point);
        /// <summary>Moves every vertex of a mesh or every point of a polyline-like curve.</summary>
        public bool Morph(GeometryBase geometry)
        {
            if (geometry is Mesh m)
            {
                for (int i = 0; i < m.Vertices.Count; i++) { Point3d p = MorphPoint(m.Vertices[i]); m.Vertices[i] = new Point3f((float)p.X, (float)p.Y, (float)p.Z); }
                return true;
            }
            // Any geometry that is not a mesh is left unchanged here and gives false, whereas
            // RhinoCommon's SpaceMorph also morphs other geometry types such as curves and breps.
            return false;
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList : IEnumerable<Point3f>
    {
        private readonly List<Point3f> m_list = new List<Point3f>();
        internal MeshVertexList(Mesh owner) { }
        public int Count => m_list.Count;
        public Point3f this[int index] { get => m_list[index]; set => m_list[index] = value; }
        public int Add(Point3f vertex) { m_list.Add(vertex); return m_list.Count - 1; }
        public int Add(Point3d vertex) => Add(new Point3f((float)vertex.X, (float)vertex.Y, (float)vertex.Z));
        public IEnumerator<Point3f> GetEnumerator() => m_list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshFaceList : IEnumerable<MeshFace>
    {
        private readonly List<MeshFace> m_list = new List<MeshFace>();
        internal MeshFaceList(Mesh owner) { }
        public int Count => m_list.Count;
        public MeshFace GetFace(int index) => m_list[index];
        public int AddFace(MeshFace face) { m_list.Add(face); return m_list.Count - 1; }
        public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(new MeshFace(vertex1, vertex2, vertex3));
        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) => AddFace(new MeshFace(vertex1, vertex2, vertex3, vertex4));
        public IEnumerator<MeshFace> GetEnumerator() => m_list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MeshVertexNormalList
    {
        private readonly List<Vector3f> m_list = new List<Vector3f>();
        private readonly Mesh m_owner;
        internal MeshVertexNormalList(Mesh owner) { m_owner = owner; }
        public int Count => m_list.Count;
        public Vector3f this[int index] => m_list[index];
        public int Add(Vector3f normal) { m_list.Add(normal); return m_list.Count - 1; }
        public int Add(Vector3d normal) => Add(new Vector3f((float)normal.X, (float)normal.Y, (float)normal.Z));
        public void Clear() => m_list.Clear();
        /// <summary>Vertex normals as the normalised sum of the adjacent face normals.</summary>
        public bool ComputeNormals()
        {
            var sum = new Vector3d[m_owner.Vertices.Count];
            foreach (MeshFace f in m_owner.Faces)
            {
                if (!f.IsValid(sum.Length)) continue;
                Vector3d n = m_owner.FaceNormal(f);
                sum[f.A] += n; sum[f.B] += n; sum[f.C] += n;
                if (f.IsQuad) sum[f.D] += n;
            }
            m_list.Clear();
            foreach (Vector3d v in sum) { Vector3d u = v; u.Unitize(); Add(u); }
            return true;
        }
    }

    public class MeshVertexColorList
    {
        private readonly List<Color> m_list = new List<Color>();
        internal MeshVertexColorList(Mesh owner) { }
        public int Count => m_list.Count;
        public Color this[int index] => m_list[index];
        public int Add(Color color) { m_list.Add(color); return m_list.Count - 1; }
    }
}
