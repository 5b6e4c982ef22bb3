// Stands in for the Strand7 API (St7API): St7ImportRhino's reader of the 3dm text file the Rhino
// stand-in's File3dm.Write makes (ZENVINIA_3DM_TEXT: UNITS, TOLERANCE, BREP/FACE/LOOP blocks of
// "x y z" lines). Each brep face becomes a geometry face of plate property 1, in metres.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace St7API
{
    /// <summary>
    /// Reads only plain-text files whose first line starts with ZENVINIA_3DM_TEXT and returns false
    /// for anything else, unlike the Strand7 API's St7ImportRhino, which imports real Rhino 3dm
    /// files; in this stub each face with an outer loop of at least three points is added with
    /// plate property 1, scaled to metres.
    /// </summary>
    internal static class St7Rhino
    {
        /// <summary>Metres in one unit: by the length unit code the caller passes (Integers[5]), else by the file's UNITS name.</summary>
        static readonly Dictionary<int, double> codeScale = new Dictionary<int, double> { { 0, 0.0254 }, { 1, 0.001 }, { 2, 0.3048 }, { 4, 1 }, { 8, 0.01 } };
        static readonly Dictionary<string, double> nameScale = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "Millimeters", 0.001 }, { "Centimeters", 0.01 }, { "Decimeters", 0.1 }, { "Meters", 1 }, { "Kilometers", 1000 },
            { "Inches", 0.0254 }, { "Feet", 0.3048 }, { "Yards", 0.9144 }, { "Miles", 1609.344 },
        };

        internal static bool Import(St7Model m, string path, int[] integers, double[] doubles)
        {
            string[] lines = File.ReadAllLines(path);
            if (lines.Length == 0 || !lines[0].StartsWith("ZENVINIA_3DM_TEXT", StringComparison.Ordinal))
                return false;
            CultureInfo ci = CultureInfo.InvariantCulture;
            double scale = 1, tolerance = doubles != null && doubles.Length > 0 ? doubles[0] : 0;
            bool byCode = integers != null && integers.Length > 5 && codeScale.TryGetValue(integers[5], out scale);
            int faceNum = m.Faces.Count == 0 ? 0 : m.Faces.Keys.Max();
            List<St7Face> faces = new List<St7Face>();
            for (int i = 1; i < lines.Length; i++)
            {
                string[] f = lines[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 2)
                    continue;
                if (f[0] == "UNITS" && !byCode)
                    scale = nameScale.TryGetValue(f[1], out double s) ? s : 1;
                else if (f[0] == "TOLERANCE" && tolerance <= 0)
                    tolerance = double.Parse(f[1], ci);
                else if (f[0] == "FACE")
                    faces.Add(new St7Face { Prop = 1 });
                else if (f[0] == "LOOP" && faces.Count > 0)
                {
                    List<double[]> loop = Enumerable.Range(i + 1, int.Parse(f[2], ci)).Select(k => lines[k].Split(' ').Select(t => double.Parse(t, ci)).ToArray()).ToList();
                    if (f[1] == "OUTER")
                        faces[faces.Count - 1].Points = loop;
                    else
                        faces[faces.Count - 1].Holes.Add(loop);
                    i += loop.Count;
                }
            }
            foreach (St7Face face in faces.Where(fc => fc.Points.Count >= 3))
            {
                foreach (double[] p in face.Points.Concat(face.Holes.SelectMany(h => h)))
                    for (int k = 0; k < 3; k++)
                        p[k] *= scale;
                m.Faces[++faceNum] = face;
            }
            if (tolerance > 0)
                m.MergeTolerance = tolerance * scale;
            return true;
        }
    }
}
