// Stand-in for Grasshopper: conversions between goo, plain values and geometry.
// Primary conversion accepts the value (or goo wrapping it) as it is; secondary conversion
// changes one kind of value into another (text to number, number to integer, point to vector, ...).
using System;
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public static class GH_Convert
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private delegate bool Secondary<X>(object value, out X result);

        /// <summary>Runs a conversion: the goo's wrapped value first, then the goo's own CastTo.</summary>
        private static bool Run<X>(object data, GH_Conversion conversion, Secondary<X> secondary, out X result)
        {
            result = default(X);
            if (data == null) return false;
            IGH_Goo goo = data as IGH_Goo;
            object value = goo != null ? goo.ScriptVariable() : data;
            if (value is X direct) { result = direct; return true; }
            if ((conversion & GH_Conversion.Secondary) == 0) return false;
            if (value != null && secondary(value, out result)) return true;
            // Goo from a plug-in knows its own conversions; the built-in goo are covered above.
            if (goo != null && goo.GetType().Assembly != typeof(GH_Convert).Assembly && goo.CastTo(out result)) return true;
            result = default(X);
            return false;
        }

        public static bool ToInt32(object data, out int destination, GH_Conversion conversion) =>
            Run(data, conversion, IntFrom, out destination);
        public static bool ToDouble(object data, out double destination, GH_Conversion conversion) =>
            Run(data, conversion, DoubleFrom, out destination);
        public static bool ToBoolean(object data, out bool destination, GH_Conversion conversion) =>
            Run(data, conversion, BoolFrom, out destination);
        public static bool ToColor(object data, out Color destination, GH_Conversion conversion) =>
            Run(data, conversion, ColorFrom, out destination);

        public static bool ToString(object data, out string destination, GH_Conversion conversion)
        {
            if (Run(data, conversion, StringFrom, out destination)) return true;
            // Any goo can describe itself as text.
            if (data is IGH_Goo goo && (conversion & GH_Conversion.Secondary) != 0) { destination = goo.ToString(); return true; }
            return false;
        }

        /// <summary>Run for the ref forms: the destination is left as it is when the conversion fails.</summary>
        private static bool RunRef<X>(object data, GH_Conversion conversion, Secondary<X> secondary, ref X destination)
        {
            if (!Run(data, conversion, secondary, out X r)) return false;
            destination = r;
            return true;
        }

        public static bool ToPoint3d(object data, ref Point3d destination, GH_Conversion conversion) => RunRef(data, conversion, PointFrom, ref destination);
        public static bool ToPoint3d_Primary(object data, ref Point3d destination) => ToPoint3d(data, ref destination, GH_Conversion.Primary);
        public static bool ToPoint3d_Secondary(object data, ref Point3d destination) => ToPoint3d(data, ref destination, GH_Conversion.Secondary);

        public static bool ToVector3d(object data, ref Vector3d destination, GH_Conversion conversion) => RunRef(data, conversion, VectorFrom, ref destination);
        public static bool ToCurve(object data, ref Curve destination, GH_Conversion conversion) => RunRef(data, conversion, CurveFrom, ref destination);
        /// <summary>
        /// Secondary conversion adds nothing here, so only a Brep or goo wrapping one converts;
        /// Grasshopper's own ToBrep also turns other geometry, such as surfaces, into a Brep.
        /// </summary>
        public static bool ToBrep(object data, ref Brep destination, GH_Conversion conversion) => RunRef(data, conversion, None, ref destination);
        public static bool ToSurface(object data, ref Surface destination, GH_Conversion conversion) => RunRef(data, conversion, SurfaceFrom, ref destination);
        public static bool ToMesh(object data, ref Mesh destination, GH_Conversion conversion) => RunRef(data, conversion, None, ref destination);

        /// <summary>The Rhino geometry a value or goo carries (a line becomes a line curve); null when none.</summary>
        public static GeometryBase ToGeometryBase(object data)
        {
            object value = data is IGH_Goo goo ? goo.ScriptVariable() : data;
            if (value is GeometryBase g) return g;
            if (value is Line l) return new LineCurve(l);
            return data is IGH_Goo other && other.CastTo(out GeometryBase cast) ? cast : null;
        }

        /// <summary>Wraps a plain value in the goo that carries it; goo pass through unchanged.</summary>
        public static IGH_Goo ToGoo(object data)
        {
            switch (data)
            {
                case null: return null;
                case IGH_Goo goo: return goo;
                case int i: return new GH_Integer(i);
                case double d: return new GH_Number(d);
                case float f: return new GH_Number(f);
                case bool b: return new GH_Boolean(b);
                case string s: return new GH_String(s);
                case Color c: return new GH_Colour(c);
                case Vector3d v: return new GH_Vector(v);
                default: return (IGH_Goo)ToGeometricGoo(data) ?? new GH_ObjectWrapper(data);
            }
        }

        /// <summary>Wraps geometry in geometric goo; null for anything that is not geometry.</summary>
        public static IGH_GeometricGoo ToGeometricGoo(object data)
        {
            switch (data)
            {
                case IGH_GeometricGoo goo: return goo;
                case IGH_Goo goo: return ToGeometricGoo(goo.ScriptVariable() is IGH_Goo ? null : goo.ScriptVariable());
                case Point3d p: return new GH_Point(p);
                case Mesh m: return new GH_Mesh(m);
                case Curve c: return new GH_Curve(c);
                case Line l: return new GH_Curve(new LineCurve(l));
                case Brep b: return new GH_Brep(b);
                default: return null;
            }
        }

        /// <summary>Converts a plain value to the type asked for; the built-in goo's CastTo uses this.</summary>
        internal static bool ToType<Q>(object value, out Q target)
        {
            target = default(Q);
            if (value is Q q) { target = q; return true; }
            object r = null;
            Type t = typeof(Q);
            if (t == typeof(int)) { if (ToInt32(value, out int i, GH_Conversion.Both)) r = i; }
            else if (t == typeof(double)) { if (ToDouble(value, out double d, GH_Conversion.Both)) r = d; }
            else if (t == typeof(bool)) { if (ToBoolean(value, out bool b, GH_Conversion.Both)) r = b; }
            else if (t == typeof(string)) { if (ToString(value, out string s, GH_Conversion.Both)) r = s; }
            else if (t == typeof(Color)) { if (ToColor(value, out Color c, GH_Conversion.Both)) r = c; }
            else if (t == typeof(Point3d)) { Point3d p = Point3d.Origin; if (ToPoint3d(value, ref p, GH_Conversion.Both)) r = p; }
            else if (t == typeof(Vector3d)) { Vector3d v = Vector3d.Zero; if (ToVector3d(value, ref v, GH_Conversion.Both)) r = v; }
            else if (typeof(Curve).IsAssignableFrom(t)) { Curve c = null; if (ToCurve(value, ref c, GH_Conversion.Both)) r = c; }
            else if (typeof(Brep).IsAssignableFrom(t)) { Brep b = null; if (ToBrep(value, ref b, GH_Conversion.Both)) r = b; }
            else if (typeof(IGH_Goo).IsAssignableFrom(t))
            {
                IGH_Goo goo = NewGoo(t);
                if (goo == null) r = ToGoo(value);
                else if (goo.CastFrom(value)) r = goo;
            }
            if (r is Q result) { target = result; return true; }
            return false;
        }

        /// <summary>An empty goo of the type, or null when it is no goo type that can be made (abstract, an interface, no parameterless constructor).</summary>
        internal static IGH_Goo NewGoo(Type t) =>
            typeof(IGH_Goo).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null ? (IGH_Goo)Activator.CreateInstance(t) : null;

        private static bool None<X>(object value, out X result) { result = default(X); return false; }

        private static bool IntFrom(object v, out int r)
        {
            r = 0;
            switch (v)
            {
                case double d when !double.IsNaN(d) && !double.IsInfinity(d) && Math.Abs(d) <= int.MaxValue: r = (int)Math.Round(d); return true;
                case float f when !float.IsNaN(f) && !float.IsInfinity(f) && Math.Abs(f) <= int.MaxValue: r = (int)Math.Round(f); return true;
                case long l when l >= int.MinValue && l <= int.MaxValue: r = (int)l; return true;
                case short s: r = s; return true;
                case byte b: r = b; return true;
                case bool b: r = b ? 1 : 0; return true;
                case Enum e: r = Convert.ToInt32(e, Inv); return true;
                case string s:
                    if (int.TryParse(s.Trim(), NumberStyles.Integer, Inv, out r)) return true;
                    return DoubleFrom(s, out double d2) && IntFrom(d2, out r);
            }
            return false;
        }

        private static bool DoubleFrom(object v, out double r)
        {
            r = 0;
            switch (v)
            {
                case int i: r = i; return true;
                case float f: r = f; return true;
                case long l: r = l; return true;
                case short s: r = s; return true;
                case bool b: r = b ? 1 : 0; return true;
                case string s: return double.TryParse(s.Trim(), NumberStyles.Float, Inv, out r);
            }
            return false;
        }

        private static bool BoolFrom(object v, out bool r)
        {
            r = false;
            switch (v)
            {
                case int i: r = i != 0; return true;
                case double d when !double.IsNaN(d): r = d != 0; return true;
                case string s:
                    s = s.Trim().ToLowerInvariant();
                    if (s == "true" || s == "yes" || s == "1") { r = true; return true; }
                    if (s == "false" || s == "no" || s == "0") { r = false; return true; }
                    return false;
            }
            return false;
        }

        private static bool StringFrom(object v, out string r)
        {
            r = v is IFormattable f ? f.ToString(null, Inv) : v.ToString();
            return true;
        }

        private static bool ColorFrom(object v, out Color r)
        {
            r = Color.Empty;
            if (v is int argb) { r = Color.FromArgb(argb); return true; }
            if (!(v is string s)) return false;
            double[] n = Numbers(s);
            if (n != null && (n.Length == 3 || n.Length == 4) && Array.TrueForAll(n, x => x >= 0 && x <= 255))
            {
                r = n.Length == 3 ? Color.FromArgb((int)n[0], (int)n[1], (int)n[2]) : Color.FromArgb((int)n[0], (int)n[1], (int)n[2], (int)n[3]);
                return true;
            }
            Color named = Color.FromName(s.Trim());
            if (!named.IsKnownColor) return false;
            r = named;
            return true;
        }

        private static bool PointFrom(object v, out Point3d r)
        {
            r = Point3d.Origin;
            if (v is Vector3d vec) { r = new Point3d(vec); return true; }
            if (v is string s && Numbers(s) is double[] n && (n.Length == 2 || n.Length == 3)) { r = new Point3d(n[0], n[1], n.Length == 3 ? n[2] : 0); return true; }
            return false;
        }

        private static bool VectorFrom(object v, out Vector3d r)
        {
            r = Vector3d.Zero;
            if (v is Point3d p) { r = new Vector3d(p); return true; }
            if (v is string s && Numbers(s) is double[] n && (n.Length == 2 || n.Length == 3)) { r = new Vector3d(n[0], n[1], n.Length == 3 ? n[2] : 0); return true; }
            return false;
        }

        private static bool CurveFrom(object v, out Curve r)
        {
            r = null;
            if (v is Line l) { r = new LineCurve(l); return true; }
            if (v is Polyline pl) { r = new PolylineCurve(pl); return true; }
            return false;
        }

        private static bool SurfaceFrom(object v, out Surface r)
        {
            r = null;
            if (v is Brep b && b.Faces.Count == 1) { r = b.Faces[0]; return true; }
            return false;
        }

        /// <summary>Reads "x,y,z", "{x, y, z}" or "(x;y;z)" as a list of numbers; null when it is not one.</summary>
        internal static double[] Numbers(string s)
        {
            string[] parts = s.Trim().Trim('{', '}', '(', ')', '[', ']').Split(new[] { ',', ';' });
            double[] n = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Float, Inv, out n[i])) return null;
            return n;
        }
    }

    /// <summary>The types of the goo and geometry that conversions test against.</summary>
    public static class GH_TypeLib
    {
        /// <summary>
        /// Only these two type fields exist in this stub, while Grasshopper's GH_TypeLib holds the
        /// types of many more goo and geometry kinds.
        /// </summary>
        public static readonly Type t_gh_mesh = typeof(GH_Mesh);
        public static readonly Type t_rc_mesh = typeof(Mesh);
    }
}
