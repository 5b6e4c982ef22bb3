using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace ZenviNia.Structure.Props
{
    /// <summary>
    /// Section constants of a beam property (area, second moments, torsion constant, shear areas
    /// and shear lengths) in model units. The subclasses add the dimensions of a profile shape and
    /// work the constants out from them. Profile coordinates are local: y across the width, z up
    /// the depth, origin at the middle of the bounding box.
    /// </summary>
    [Serializable]
    public class StructBaseProperties
    {
        public double A, Iyy, Izz, It, Asy, Asz, ShearLength_y, ShearLength_z;
        /// <summary>The constants were given explicitly rather than derived from a shape.</summary>
        public bool mIsExplicit;
        internal string mTitle = "";
        /// <summary>Name of the profile, for a library name the part after the last backslash.</summary>
        public string Title { get { return mTitle; } }

        public StructBaseProperties() { }
        public StructBaseProperties(string name) { mTitle = name ?? ""; }
        internal virtual StructBaseProperties Duplicate() { return (StructBaseProperties)MemberwiseClone(); }

        /// <summary>Overall depth (along local z); 0 without a shape.</summary>
        public virtual double getDepth() { return 0; }
        /// <summary>Overall width (along local y); 0 without a shape.</summary>
        public virtual double getWidth() { return 0; }

        /// <summary>
        /// Closed outlines of the profile in local (y, z), outer one first, then the holes. Null
        /// when there is no shape.
        /// </summary>
        internal virtual List<List<Point2d>> GetLoops() { return null; }
        /// <summary>Keyword and dimensions of the shape as written after the section constants.</summary>
        internal virtual string ShapeText() { return ""; }
        /// <summary>
        /// Copy with every dimension (the double fields the shape's class declares) multiplied by
        /// the ratio and the constants worked out again (taper ends).
        /// </summary>
        internal virtual StructBaseProperties Scaled(double ratio)
        {
            StructBaseProperties ret = Duplicate();
            foreach (System.Reflection.FieldInfo fi in GetType().GetFields())
                if (fi.FieldType == typeof(double) && fi.DeclaringType != typeof(StructBaseProperties))
                    fi.SetValue(ret, (double)fi.GetValue(this) * ratio);
            ret.CalcProperties();
            return ret;
        }

        /// <summary>Works the constants out from the dimensions; none without a shape.</summary>
        internal virtual void CalcProperties() { }

        /// <summary>Shape text written by the section record; empty for bare constants.</summary>
        internal string RecordShapeText() { return ShapeText(); }

        /// <summary>
        /// Takes over the constants given explicitly in p (those above zero), so a record's
        /// constants win over the values derived from its shape.
        /// </summary>
        internal void TakeConstants(StructBaseProperties p)
        {
            if (p == null)
                return;
            if (p.A > 0) A = p.A;
            if (p.Iyy > 0) Iyy = p.Iyy;
            if (p.Izz > 0) Izz = p.Izz;
            if (p.It > 0) It = p.It;
            if (p.Asy > 0) Asy = p.Asy;
            if (p.Asz > 0) Asz = p.Asz;
            if (p.ShearLength_y > 0) ShearLength_y = p.ShearLength_y;
            if (p.ShearLength_z > 0) ShearLength_z = p.ShearLength_z;
        }

        /// <summary>Profile of the start of a taper: the shape scaled by the ratio.</summary>
        public StructBaseProperties extrapSect2d(double ratio)
        {
            if (double.IsNaN(ratio) || ratio <= 0)
                ratio = 1;
            return Scaled(ratio);
        }

        /// <summary>Offset that brings the insertion point of the profile to the origin.</summary>
        internal (double Y, double Z) InsertOffset(InsertPoint ip)
        {
            double w = getWidth() / 2, d = getDepth() / 2;
            switch (ip)
            {
                case InsertPoint.TOPLEFT: return (w, -d);
                case InsertPoint.TOPMID: return (0, -d);
                case InsertPoint.TOPRIGHT: return (-w, -d);
                case InsertPoint.MIDLEFT: return (w, 0);
                case InsertPoint.MIDRIGHT: return (-w, 0);
                case InsertPoint.BOTLEFT: return (w, d);
                case InsertPoint.BOTMID: return (0, d);
                case InsertPoint.BOTRIGHT: return (-w, d);
            }
            return (0, 0);
        }

        /// <summary>Profile loops moved so the insertion point is at the origin; null without a shape.</summary>
        internal List<List<Point2d>> PlacedLoops(InsertPoint ip)
        {
            List<List<Point2d>> loops = GetLoops();
            if (loops == null || loops.Count == 0)
                return null;
            var off = InsertOffset(ip);
            return loops.Select(l => l.Select(q => new Point2d(q.X + off.Y, q.Y + off.Z)).ToList()).ToList();
        }
        /// <summary>A profile loop mapped into space as a polyline, closed when asked.</summary>
        internal static PolylineCurve LoopCurve(List<Point2d> loop, Func<Point2d, Point3d> map, bool closed)
        {
            List<Point3d> pts = loop.Select(map).ToList();
            if (closed)
                pts.Add(pts[0]);
            return new PolylineCurve(pts);
        }
        /// <summary>
        /// Outer outline as a polyline in the world YZ plane (x = 0, y across, z up) with the
        /// insertion point at the origin, in model units. Null without a shape.
        /// </summary>
        public Curve getOuterProfileCurveSI(InsertPoint ip, bool closed)
        {
            List<List<Point2d>> loops = PlacedLoops(ip);
            return loops == null ? null : LoopCurve(loops[0], q => new Point3d(0, q.X, q.Y), closed);
        }

        /// <summary>
        /// Text that Parse reads back: the shape keyword and dimensions (the title without a
        /// shape), then after '|' the constants A Iyy Izz It Asy Asz ShearLength_y ShearLength_z.
        /// </summary>
        public override string ToString()
        {
            return ParseText(ParseText() + " |", A, Iyy, Izz, It, Asy, Asz, ShearLength_y, ShearLength_z);
        }
        /// <summary>Shape keyword and dimensions in the order Parse reads them; the title without a shape.</summary>
        protected virtual string ParseText() { return mTitle; }
        /// <summary>The key, then each value in full precision, separated by spaces.</summary>
        protected static string ParseText(string key, params double[] dims) { return key + " " + string.Join(" ", dims.Select(v => v.ToString("R", ggBasic.niDOT))); }

        /// <summary>
        /// Reads a profile: a library name ("cp\...", "global\...") gives a profile titled with
        /// its last part; otherwise a shape keyword and its dimensions separated by spaces, e.g.
        /// "I 0.3 0.15 0.0107 0.0071", "CHS 0.1143 0.006", "RECT 0.3 0.2". A bare title gives
        /// constants only. Constants after '|' (as ToString writes them) replace the derived ones.
        /// Null for empty or unreadable text.
        /// </summary>
        public static StructBaseProperties Parse(string str)
        {
            int bar = str == null ? -1 : str.IndexOf('|');
            if (bar < 0)
                return ParseProfile(str);
            StructBaseProperties ret = ParseProfile(str.Substring(0, bar)) ?? new StructBaseProperties();
            double[] c = str.Substring(bar + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, ggBasic.niDOT)).ToArray();
            if (c.Length == 8)
            {
                ret.A = c[0]; ret.Iyy = c[1]; ret.Izz = c[2]; ret.It = c[3];
                ret.Asy = c[4]; ret.Asz = c[5]; ret.ShearLength_y = c[6]; ret.ShearLength_z = c[7];
            }
            return ret;
        }
        private static StructBaseProperties ParseProfile(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
                return null;
            string s = str.Trim();
            if (s.IndexOf('\\') >= 0)
            {
                string[] parts = s.Split('\\');
                string title = parts[parts.Length - 1].Trim();
                if (title.Length == 0)
                    return null;
                StructBaseProperties shape = ParseShape(title);
                if (shape != null)
                    return shape;
                return new StructBaseProperties(title);
            }
            StructBaseProperties ret = ParseShape(s);
            if (ret != null)
                return ret;
            return new StructBaseProperties(s);
        }
        private static StructBaseProperties ParseShape(string s)
        {
            string[] parts = s.Split(new char[] { ' ', '\t', ',', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                return null;
            List<double> d = new List<double>();
            for (int i = 1; i < parts.Length; i++)
            {
                double v;
                if (!double.TryParse(parts[i], System.Globalization.NumberStyles.Float, ggBasic.niDOT, out v))
                    return null;
                d.Add(v);
            }
            string key = parts[0].ToUpperInvariant();
            StructBaseProperties ret = null;
            switch (key)
            {
                case "I":
                    if (d.Count >= 4) ret = new StructIProperties(s, d[0], d[1], d[2], d[3], d.Count > 4 ? d[4] : 0);
                    break;
                case "TAPI":
                    if (d.Count >= 7) ret = new StructTapIProperties(s, d[0], d[1], d[2], d[3], d[4], d[5], d[6]);
                    break;
                case "CH":
                case "C":
                    if (d.Count >= 4) ret = new StructChannelProperties(s, d[0], d[1], d[2], d[3]);
                    break;
                case "L":
                    if (d.Count >= 4) ret = new StructAngleProperties(s, d[0], d[1], d[2], d[3]);
                    break;
                case "T":
                    if (d.Count >= 5) ret = new StructTapTeeProperties(s, d[0], d[1], d[2], d[3], d[4]);
                    else if (d.Count >= 4) ret = new StructTapTeeProperties(s, d[0], d[1], d[2], d[2], d[3]);
                    break;
                case "CHS":
                    if (d.Count >= 2) ret = new StructCHSProperties(s, d[0], d[1]);
                    break;
                case "RHS":
                case "SHS":
                    if (d.Count >= 4) ret = new StructRHSProperties(s, d[0], d[1], d[2], d[3]);
                    else if (d.Count >= 2) ret = new StructRHSProperties(s, d[0], d[0], d[1], d[1]);
                    break;
                case "RECT":
                case "R":
                    if (d.Count >= 2) ret = new StructRectProperties(s, d[0], d[1]);
                    break;
                case "CIRC":
                case "CIR":
                    ret = new StructCircProperties(s, d[0]);
                    break;
            }
            return ret;
        }

        /// <summary>Shape text: the shape keyword of this kind, then each dimension after its label.</summary>
        protected static string Shape(int kind, int[] labels, params double[] dims)
        {
            string s = EmbeddedStringTable.LookupString(11857) + " " + EmbeddedStringTable.LookupString(kind);
            for (int i = 0; i < dims.Length; i++)
                s += " " + EmbeddedStringTable.LookupString(labels[i]) + " " + dims[i].ToString(ggBasic.niDOT);
            return s + EmbeddedStringTable.LookupString(14728);
        }

        /// <summary>Points of a circle of this radius, counter-clockwise.</summary>
        protected static List<Point2d> Circle(double r)
        {
            const int n = 24;
            List<Point2d> pts = new List<Point2d>(n);
            for (int i = 0; i < n; i++)
            {
                double a = 2 * Math.PI * i / n;
                pts.Add(new Point2d(r * Math.Cos(a), r * Math.Sin(a)));
            }
            return pts;
        }
        protected static List<Point2d> Box(double b, double h)
        {
            return new List<Point2d>() { new Point2d(-b / 2, -h / 2), new Point2d(b / 2, -h / 2), new Point2d(b / 2, h / 2), new Point2d(-b / 2, h / 2) };
        }
        /// <summary>Torsion constant of a solid rectangle a by b.</summary>
        protected static double RectJ(double a, double b)
        {
            double l = Math.Max(a, b), s = Math.Min(a, b);
            if (l <= 0)
                return 0;
            return l * s * s * s * (1.0 / 3.0 - 0.21 * (s / l) * (1 - Math.Pow(s / l, 4) / 12.0));
        }
    }
}
