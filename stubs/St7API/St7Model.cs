// Stands in for the Strand7 API (St7API): the in-memory model of one open file, its plain text
// form (written by St7SaveFile/St7ExportST7, read by St7ImportST7) and the face mesher.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace St7API
{
    internal class St7Elem { public int Prop; public int[] Nodes; }
    internal class St7Restraint { public int Ucs; public int[] Status; public double[] Values; }
    internal class St7BeamProp
    {
        public int Type, SectionType; public string Name = "";
        public double[] Material, Section, Properties;
    }
    internal class St7PlateProp
    {
        public int Type, MaterialType, Colour; public string Name = "";
        public double[] Thickness, Material;
    }
    internal class St7Face { public int Prop; public List<double[]> Points = new List<double[]>(); public List<List<double[]>> Holes = new List<List<double[]>>(); }
    /// <summary>Kind is DFG, DFP, DMP (distributed force global/principal, moment principal) or PFG (point force global).</summary>
    internal class St7BeamLoad { public string Kind; public int Beam, Case, Dir, Proj, Dist, Id; public double[] Values; }
    /// <summary>Kind is NORMAL or GLOBAL.</summary>
    internal class St7FaceLoad { public string Kind; public int Face, Case, Surface, Proj; public double[] Values; }
    internal class St7EntitySet { public string Name; public List<int[]> Members = new List<int[]>(); }

    internal class St7Model
    {
        internal const int tyBEAM = 1, tyPLATE = 2;
        internal string Path, ScratchPath, ResultPath;
        internal double MergeTolerance = 1e-6;
        internal SortedDictionary<int, double[]> Nodes = new SortedDictionary<int, double[]>();
        internal SortedDictionary<(int node, int fc), St7Restraint> Restraints = new SortedDictionary<(int, int), St7Restraint>();
        internal SortedDictionary<(int node, int fc), double[]> SpringsT = new SortedDictionary<(int, int), double[]>(), SpringsR = new SortedDictionary<(int, int), double[]>();
        internal SortedDictionary<int, St7Elem> Beams = new SortedDictionary<int, St7Elem>(), Plates = new SortedDictionary<int, St7Elem>();
        internal Dictionary<int, double> BeamAngles = new Dictionary<int, double>();
        internal Dictionary<int, double[]> BeamFactors = new Dictionary<int, double[]>();
        internal SortedDictionary<(int beam, int end, char kind), (int[] status, double[] values)> Releases = new SortedDictionary<(int, int, char), (int[], double[])>();
        internal SortedDictionary<int, St7BeamProp> BeamProps = new SortedDictionary<int, St7BeamProp>();
        internal SortedDictionary<int, St7PlateProp> PlateProps = new SortedDictionary<int, St7PlateProp>();
        internal List<string> Cases = new List<string>();
        internal SortedDictionary<(int node, int lc), double[]> Forces = new SortedDictionary<(int, int), double[]>(), Moments = new SortedDictionary<(int, int), double[]>();
        internal List<St7BeamLoad> BeamLoads = new List<St7BeamLoad>();
        internal SortedDictionary<int, St7Face> Faces = new SortedDictionary<int, St7Face>();
        internal List<St7FaceLoad> FaceLoads = new List<St7FaceLoad>();
        internal List<St7EntitySet> Sets = new List<St7EntitySet>();
        internal HashSet<(int type, int id)> Selected = new HashSet<(int, int)>();
        internal int SourceAction, KeepSelect;

        internal St7Model(string path, string scratch)
        {
            Path = path; ScratchPath = scratch;
            Cases.Add("Load Case 1");
        }

        internal void SetBeamLoad(St7BeamLoad l)
        {
            BeamLoads.RemoveAll(o => o.Kind == l.Kind && o.Beam == l.Beam && o.Case == l.Case && o.Dir == l.Dir && o.Id == l.Id);
            BeamLoads.Add(l);
        }
        internal void SetFaceLoad(St7FaceLoad l)
        {
            FaceLoads.RemoveAll(o => o.Kind == l.Kind && o.Face == l.Face && o.Case == l.Case);
            FaceLoads.Add(l);
        }
        void EnsureCase(int lc)
        {
            while (Cases.Count < lc)
                Cases.Add("Load Case " + (Cases.Count + 1));
        }

        // ---- text form ----
        static readonly CultureInfo ci = CultureInfo.InvariantCulture;
        static string N(double d) { return d.ToString("R", ci); }
        static string Ns(IEnumerable<double> v) { return string.Join(" ", v.Select(N)); }
        static string Q(string s) { return "\"" + (s ?? "").Replace("\"", "").Replace('\r', ' ').Replace('\n', ' ') + "\""; }
        /// <summary>The six freedoms in the order of a restraint's status.</summary>
        static readonly string[] dofs = { "X", "Y", "Z", "XX", "YY", "ZZ" };

        internal void Write(string path)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Cases.Count; i++)
                sb.AppendLine("LOADCASE " + (i + 1) + " " + Q(Cases[i]));
            foreach (var n in Nodes)
                sb.AppendLine("NODE " + n.Key + " 0 " + Ns(n.Value));
            foreach (var r in Restraints)
                sb.AppendLine("RESTRAINT " + r.Key.node + " LC " + r.Key.fc + string.Concat(Enumerable.Range(0, 6).Where(i => r.Value.Status[i] != 0).Select(i => " FIX " + dofs[i])));
            foreach (var s in SpringsT)
                sb.AppendLine("SPRING TRANSLATION " + s.Key.node + " LC " + s.Key.fc + " " + Ns(s.Value));
            foreach (var s in SpringsR)
                sb.AppendLine("SPRING ROTATION " + s.Key.node + " LC " + s.Key.fc + " " + Ns(s.Value));
            foreach (var p in BeamProps)
                sb.AppendLine("BEAMPROPERTY " + p.Key + " " + Q(p.Value.Name) + " TYPE " + p.Value.Type
                    + (p.Value.Material != null ? " MATERIAL " + Ns(p.Value.Material) : "")
                    + (p.Value.Section != null ? " SECTION " + p.Value.SectionType + " " + Ns(p.Value.Section) : "")
                    + (p.Value.Properties != null ? " PROPERTIES " + Ns(p.Value.Properties) : ""));
            foreach (var p in PlateProps)
                sb.AppendLine("PLATEPROPERTY = " + p.Key + " " + p.Value.Colour + " " + Q(p.Value.Name) + " TYPE " + p.Value.Type + " MATTYPE " + p.Value.MaterialType
                    + (p.Value.Material != null ? " MATERIAL " + Ns(p.Value.Material) : "")
                    + (p.Value.Thickness != null ? " THICK " + N(p.Value.Thickness[0]) + (p.Value.Thickness.Length > 1 ? " STRAND7BENDTHICK " + N(p.Value.Thickness[1]) : "") : ""));
            foreach (var b in Beams)
            {
                sb.AppendLine("BEAMELEM " + b.Key + " " + b.Value.Prop + " " + string.Join(" ", b.Value.Nodes));
                if (BeamAngles.TryGetValue(b.Key, out double a))
                    sb.AppendLine("BEAMANGLE " + b.Key + " " + N(a));
                if (BeamFactors.TryGetValue(b.Key, out double[] f))
                    sb.AppendLine("BEAMFACTORS " + b.Key + " " + Ns(f));
            }
            foreach (var r in Releases)
                sb.AppendLine("BEAMRELEASE " + r.Key.beam + " " + r.Key.end + " " + r.Key.kind + " " + string.Join(" ", r.Value.status) + " " + Ns(r.Value.values));
            foreach (var p in Plates)
                sb.AppendLine("PLATEELEM " + p.Key + " " + p.Value.Prop + " " + string.Join(" ", p.Value.Nodes));
            foreach (var f in Faces)
                sb.AppendLine("FACE " + f.Key + " " + f.Value.Prop + " " + f.Value.Points.Count + " " + Ns(f.Value.Points.SelectMany(p => p))
                    + string.Concat(f.Value.Holes.Select(h => " HOLE " + h.Count + " " + Ns(h.SelectMany(p => p)))));
            foreach (var l in Forces)
                sb.AppendLine("LOAD_FORCE_FLOAT " + l.Key.lc + " " + l.Key.node + " " + Ns(l.Value));
            foreach (var l in Moments)
                sb.AppendLine("LOAD_MOMENT_STR " + l.Key.lc + " " + l.Key.node + " " + Ns(l.Value));
            foreach (var l in BeamLoads)
                sb.AppendLine("BEAMLOAD " + l.Kind + " " + l.Beam + " " + l.Case + " " + l.Dir + " " + l.Proj + " " + l.Dist + " " + l.Id + " " + Ns(l.Values));
            foreach (var l in FaceLoads)
                sb.AppendLine("FACEPRESSURE " + l.Kind + " " + l.Face + " " + l.Case + " " + l.Surface + " " + l.Proj + " " + Ns(l.Values));
            for (int i = 0; i < Sets.Count; i++)
                sb.AppendLine("ENTITYSET " + (i + 1) + " " + Q(Sets[i].Name) + string.Concat(Sets[i].Members.Select(m => " " + m[0] + " " + m[1])));
            File.WriteAllText(path, sb.ToString());
        }

        /// <summary>Splits on blanks, tabs, commas and unreadable (U+FFFD) text; a quoted name stays one field.</summary>
        static List<string> Fields(string line)
        {
            List<string> f = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (!quoted && (char.IsWhiteSpace(c) || c == ',' || c == '\uFFFD'))
                {
                    if (any) f.Add(sb.ToString());
                    sb.Clear(); any = false;
                }
                else { sb.Append(c); any = true; }
            }
            if (any) f.Add(sb.ToString());
            return f;
        }
        static int I(string s) { return int.Parse(s, ci); }
        static double D(string s) { return double.Parse(s, NumberStyles.Float, ci); }
        static double[] Ds(List<string> f, int start, int count) { return Enumerable.Range(start, count).Select(i => D(f[i])).ToArray(); }

        /// <summary>
        /// Reads the plain keyword lines (see Write, and the node, restraint, spring, plate property,
        /// node load and global beam load lines the project writes). Other lines are skipped.
        /// </summary>
        internal void Read(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                List<string> f = Fields(line);
                if (f.Count < 2)
                    continue;
                try { ReadLine(line, f); }
                catch (FormatException) { }
                catch (ArgumentOutOfRangeException) { }
                catch (IndexOutOfRangeException) { }
                catch (OverflowException) { }
            }
        }

        void ReadLine(string line, List<string> f)
        {
            switch (f[0].ToUpperInvariant())
            {
                case "LOADCASE":
                    int lc = I(f[1]);
                    EnsureCase(lc);
                    Cases[lc - 1] = f[2];
                    break;
                case "NODE":
                    Nodes[I(f[1])] = Ds(f, 3, 3);
                    break;
                case "RESTRAINT":
                {
                    int fc = I(f[2] == "LC" ? f[3] : f[2]);
                    int[] status = new int[6];
                    foreach (Match m in Regex.Matches(line, @"FIX\s*(XX|YY|ZZ|X|Y|Z)", RegexOptions.IgnoreCase))
                        status[Array.IndexOf(dofs, m.Groups[1].Value.ToUpperInvariant())] = 1;
                    Restraints[(I(f[1]), fc)] = new St7Restraint { Ucs = 1, Status = status, Values = new double[6] };
                    break;
                }
                case "SPRING":
                {
                    int at = f[3] == "LC" ? 5 : 4;
                    var springs = string.Compare(f[1], "TRANSLATION", true) == 0 ? SpringsT : SpringsR;
                    springs[(I(f[2]), I(f[at - 1]))] = Ds(f, at, 3);
                    break;
                }
                case "LOAD_FORCE_FLOAT":
                case "LOAD_MOMENT_STR":
                {
                    int at = string.Compare(f[3], "PROG", true) == 0 ? 4 : 3;
                    int node = I(f[2]); lc = I(f[1]);
                    EnsureCase(lc);
                    (f[0].ToUpperInvariant() == "LOAD_FORCE_FLOAT" ? Forces : Moments)[(node, lc)] = Ds(f, at, 3);
                    break;
                }
                case "BEAM":
                {
                    // Uniform beam load in the beam's principal axes: BEAM case beam [Ref:]axis v v v v; a "Value:" field marks a temperature load.
                    if (f.Any(s => s.StartsWith("Value:", StringComparison.OrdinalIgnoreCase)))
                        break;
                    lc = I(f[1]);
                    int beam = I(f[2]);
                    int dir = I(f[3].StartsWith("Ref:", StringComparison.OrdinalIgnoreCase) ? f[3].Substring(4) : f[3]);
                    int id = BeamLoads.Where(l => l.Beam == beam && l.Case == lc).Select(l => l.Id).DefaultIfEmpty(0).Max() + 1;
                    EnsureCase(lc);
                    SetBeamLoad(new St7BeamLoad { Kind = "DFP", Beam = beam, Case = lc, Dir = dir, Proj = 0, Id = id, Values = new double[] { D(f[4]), 0, 0, 0, 0, 0 } });
                    break;
                }
                case "BEAMLOAD":
                    SetBeamLoad(new St7BeamLoad { Kind = f[1], Beam = I(f[2]), Case = I(f[3]), Dir = I(f[4]), Proj = I(f[5]), Dist = I(f[6]), Id = I(f[7]), Values = Ds(f, 8, f.Count - 8) });
                    break;
                case "FACEPRESSURE":
                    SetFaceLoad(new St7FaceLoad { Kind = f[1], Face = I(f[2]), Case = I(f[3]), Surface = I(f[4]), Proj = I(f[5]), Values = Ds(f, 6, f.Count - 6) });
                    break;
                case "BEAMPROPERTY":
                {
                    St7BeamProp p = new St7BeamProp { Name = f[2] };
                    for (int i = 3; i < f.Count; i++)
                        switch (f[i].ToUpperInvariant())
                        {
                            case "TYPE": p.Type = I(f[++i]); break;
                            case "MATERIAL": p.Material = Ds(f, i + 1, 9); i += 9; break;
                            case "SECTION": p.SectionType = I(f[i + 1]); p.Section = Ds(f, i + 2, 6); i += 7; break;
                            case "PROPERTIES": p.Properties = Ds(f, i + 1, 4); i += 4; break;
                        }
                    BeamProps[I(f[1])] = p;
                    break;
                }
                case "PLATEPROPERTY":
                {
                    int k = f[1] == "=" ? 2 : 1;
                    St7PlateProp p = new St7PlateProp { Colour = I(f[k + 1]), Name = f[k + 2] };
                    for (int i = k + 3; i < f.Count; i++)
                        switch (f[i].ToUpperInvariant())
                        {
                            case "TYPE": p.Type = I(f[++i]); break;
                            case "MATTYPE": p.MaterialType = I(f[++i]); break;
                            case "MATERIAL": p.Material = Ds(f, i + 1, 8); i += 8; break;
                            case "THICK": p.Thickness = new double[] { D(f[++i]), p.Thickness?[1] ?? 0 }; break;
                            case "STRAND7BENDTHICK": p.Thickness = new double[] { p.Thickness?[0] ?? 0, D(f[++i]) }; break;
                        }
                    PlateProps[I(f[k])] = p;
                    break;
                }
                case "BEAMELEM":
                    Beams[I(f[1])] = new St7Elem { Prop = I(f[2]), Nodes = f.Skip(3).Select(I).ToArray() };
                    break;
                case "PLATEELEM":
                    Plates[I(f[1])] = new St7Elem { Prop = I(f[2]), Nodes = f.Skip(3).Select(I).ToArray() };
                    break;
                case "BEAMANGLE":
                    BeamAngles[I(f[1])] = D(f[2]);
                    break;
                case "BEAMFACTORS":
                    BeamFactors[I(f[1])] = Ds(f, 2, f.Count - 2);
                    break;
                case "BEAMRELEASE":
                    Releases[(I(f[1]), I(f[2]), f[3][0])] = (f.Skip(4).Take(3).Select(I).ToArray(), Ds(f, 7, 3));
                    break;
                case "FACE":
                {
                    St7Face face = new St7Face { Prop = I(f[2]) };
                    int at = 3;
                    for (List<double[]> loop = face.Points; at < f.Count; at++)
                    {
                        for (int i = 0, n = I(f[at]); i < n; i++)
                            loop.Add(Ds(f, at + 1 + 3 * i, 3));
                        at += 1 + 3 * loop.Count;
                        if (at < f.Count && f[at].ToUpperInvariant() == "HOLE")
                            face.Holes.Add(loop = new List<double[]>());
                    }
                    Faces[I(f[1])] = face;
                    break;
                }
                case "ENTITYSET":
                {
                    int n = I(f[1]);
                    while (Sets.Count < n)
                        Sets.Add(new St7EntitySet { Name = "" });
                    Sets[n - 1] = new St7EntitySet { Name = f[2] };
                    for (int i = 3; i + 1 < f.Count; i += 2)
                        Sets[n - 1].Members.Add(new int[] { I(f[i]), I(f[i + 1]) });
                    break;
                }
            }
        }

        // ---- faces ----
        /// <summary>
        /// Turns each face into plates: three or four corners and no hole give one plate; other faces
        /// are cut into triangles, each hole joined to the outer loop at their closest corners.
        /// </summary>
        internal void MeshFaces()
        {
            // This stub takes no mesh size and adds no interior nodes: a face becomes one plate,
            // or triangles between its own corners only, whereas the Strand7 surface mesher can
            // subdivide a face down to a target element size.
            int plate = Plates.Count == 0 ? 0 : Plates.Keys.Max();
            foreach (St7Face face in Faces.Values)
            {
                List<int> ids = Loop(face.Points);
                foreach (List<int> hole in face.Holes.Select(Loop).Where(h => h.Count >= 3))
                {
                    var bridge = (from i in Enumerable.Range(0, ids.Count) from j in Enumerable.Range(0, hole.Count)
                                  orderby Dist2(Nodes[ids[i]], Nodes[hole[j]]) select (i, j)).First();
                    ids.InsertRange(bridge.i + 1, hole.Skip(bridge.j).Concat(hole.Take(bridge.j + 1)).Append(ids[bridge.i]));
                }
                if (ids.Count < 3)
                    continue;
                if (ids.Count <= 4 && face.Holes.Count == 0)
                    Plates[++plate] = new St7Elem { Prop = face.Prop, Nodes = ids.ToArray() };
                else
                    foreach (int[] tri in Triangulate(ids))
                        Plates[++plate] = new St7Elem { Prop = face.Prop, Nodes = tri };
            }
        }
        static double Dist2(double[] a, double[] b) { return (a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]) + (a[2] - b[2]) * (a[2] - b[2]); }

        /// <summary>The loop's corners as nodes, repeated corners dropped.</summary>
        List<int> Loop(List<double[]> points)
        {
            List<int> ids = new List<int>();
            foreach (int id in points.Select(NodeAt))
                if (ids.Count == 0 || ids[ids.Count - 1] != id)
                    ids.Add(id);
            while (ids.Count > 1 && ids[ids.Count - 1] == ids[0])
                ids.RemoveAt(ids.Count - 1);
            return ids;
        }

        /// <summary>The node within the merge tolerance of p, or a new node at p.</summary>
        int NodeAt(double[] p)
        {
            foreach (var n in Nodes)
                if (Math.Abs(n.Value[0] - p[0]) <= MergeTolerance && Math.Abs(n.Value[1] - p[1]) <= MergeTolerance && Math.Abs(n.Value[2] - p[2]) <= MergeTolerance)
                    return n.Key;
            int id = Nodes.Count == 0 ? 1 : Nodes.Keys.Max() + 1;
            Nodes[id] = (double[])p.Clone();
            return id;
        }

        /// <summary>Ear clipping of a planar polygon of nodes, projected on the plane its normal is most square to.</summary>
        List<int[]> Triangulate(List<int> ids)
        {
            List<double[]> pts = ids.Select(id => Nodes[id]).ToList();
            double[] nrm = new double[3];
            for (int i = 0; i < pts.Count; i++)
            {
                double[] a = pts[i], b = pts[(i + 1) % pts.Count];
                nrm[0] += (a[1] - b[1]) * (a[2] + b[2]);
                nrm[1] += (a[2] - b[2]) * (a[0] + b[0]);
                nrm[2] += (a[0] - b[0]) * (a[1] + b[1]);
            }
            int drop = Math.Abs(nrm[0]) > Math.Abs(nrm[1]) ? (Math.Abs(nrm[0]) > Math.Abs(nrm[2]) ? 0 : 2) : (Math.Abs(nrm[1]) > Math.Abs(nrm[2]) ? 1 : 2);
            int u = (drop + 1) % 3, v = (drop + 2) % 3;
            double sign = Math.Sign(nrm[drop]);
            double Cross(int a, int b, int c) { return ((pts[b][u] - pts[a][u]) * (pts[c][v] - pts[a][v]) - (pts[b][v] - pts[a][v]) * (pts[c][u] - pts[a][u])) * sign; }
            List<int> ring = Enumerable.Range(0, pts.Count).ToList();
            List<int[]> tris = new List<int[]>();
            while (ring.Count > 3)
            {
                int ear = -1;
                for (int i = 0; i < ring.Count && ear < 0; i++)
                {
                    int a = ring[(i + ring.Count - 1) % ring.Count], b = ring[i], c = ring[(i + 1) % ring.Count];
                    if (Cross(a, b, c) <= 0)
                        continue;
                    // Corners at the same node as a, b or c (the two ends of a hole's bridge) do not block the ear.
                    if (!ring.Any(p => ids[p] != ids[a] && ids[p] != ids[b] && ids[p] != ids[c] && Cross(a, b, p) >= 0 && Cross(b, c, p) >= 0 && Cross(c, a, p) >= 0))
                        ear = i;
                }
                if (ear < 0)
                    ear = 0;
                int[] t = { ring[(ear + ring.Count - 1) % ring.Count], ring[ear], ring[(ear + 1) % ring.Count] };
                if (Cross(t[0], t[1], t[2]) != 0)
                    tris.Add(t.Select(k => ids[k]).ToArray());
                ring.RemoveAt(ear);
            }
            if (Cross(ring[0], ring[1], ring[2]) != 0)
                tris.Add(ring.Select(k => ids[k]).ToArray());
            return tris;
        }

        /// <summary>A face from the selected beams when they close one loop; its corners are the loop's nodes.</summary>
        internal bool FaceFromBeams(int faceNum, int prop)
        {
            List<int[]> edges = Selected.Where(s => s.type == tyBEAM && Beams.ContainsKey(s.id)).Select(s => Beams[s.id].Nodes).ToList();
            if (edges.Count < 3)
                return false;
            List<int> loop = new List<int> { edges[0][0], edges[0][1] };
            edges.RemoveAt(0);
            while (edges.Count > 0)
            {
                int last = loop[loop.Count - 1];
                int k = edges.FindIndex(e => e[0] == last || e[1] == last);
                if (k < 0)
                    return false;
                loop.Add(edges[k][0] == last ? edges[k][1] : edges[k][0]);
                edges.RemoveAt(k);
            }
            if (loop[0] != loop[loop.Count - 1] || loop.Any(n => !Nodes.ContainsKey(n)))
                return false;
            loop.RemoveAt(loop.Count - 1);
            if (faceNum <= 0)
                faceNum = Faces.Count == 0 ? 1 : Faces.Keys.Max() + 1;
            Faces[faceNum] = new St7Face { Prop = prop, Points = loop.Select(n => (double[])Nodes[n].Clone()).ToList() };
            if (SourceAction != 0)
                foreach (var s in Selected.Where(s => s.type == tyBEAM).ToList())
                    Beams.Remove(s.id);
            return true;
        }
    }
}
