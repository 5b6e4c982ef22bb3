// Stand-in for Grasshopper: the built-in goo types for numbers, text, colours, points, vectors and geometry.
using System;
using System.Drawing;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) : base(value) { }
        public override bool IsValid => !double.IsNaN(Value);
        public override string TypeName => "Number";
        public override string TypeDescription => "A double precision number";
        public override IGH_Goo Duplicate() => new GH_Number(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
        public override bool CastFrom(object source) { if (!GH_Convert.ToDouble(source, out double v, GH_Conversion.Both)) return false; Value = v; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A 32-bit integer";
        public override IGH_Goo Duplicate() => new GH_Integer(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
        public override bool CastFrom(object source) { if (!GH_Convert.ToInt32(source, out int v, GH_Conversion.Both)) return false; Value = v; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A true or false value";
        public override IGH_Goo Duplicate() => new GH_Boolean(Value);
        public override string ToString() => Value ? "True" : "False";
        public override bool CastFrom(object source) { if (!GH_Convert.ToBoolean(source, out bool v, GH_Conversion.Both)) return false; Value = v; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String() { m_value = string.Empty; }
        public GH_String(string value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Text";
        public override string TypeDescription => "A line of text";
        public override IGH_Goo Duplicate() => new GH_String(Value);
        public override string ToString() => Value ?? string.Empty;
        public override bool CastFrom(object source) { if (!GH_Convert.ToString(source, out string v, GH_Conversion.Both)) return false; Value = v; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Colour";
        public override string TypeDescription => "An ARGB colour";
        public override IGH_Goo Duplicate() => new GH_Colour(Value);
        public override string ToString() => Value.IsNamedColor ? Value.Name : Value.A == 255 ? $"{Value.R},{Value.G},{Value.B}" : $"{Value.A},{Value.R},{Value.G},{Value.B}";
        public override bool CastFrom(object source) { if (!GH_Convert.ToColor(source, out Color v, GH_Conversion.Both)) return false; Value = v; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_Vector : GH_Goo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Vector";
        public override string TypeDescription => "A 3D vector";
        public override IGH_Goo Duplicate() => new GH_Vector(Value);
        public override string ToString() => "{" + Value + "}";
        public override bool CastFrom(object source) { Vector3d v = Vector3d.Zero; if (!GH_Convert.ToVector3d(source, ref v, GH_Conversion.Both)) return false; Value = v; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_Point : GH_GeometricGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Point";
        public override string TypeDescription => "A 3D point";
        public override string ToString() => "{" + Value + "}";
        public override BoundingBox Boundingbox => new BoundingBox(Value, Value);
        public override BoundingBox GetBoundingBox(Transform xform) { Point3d p = xform * Value; return new BoundingBox(p, p); }
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Point(Value);
        public override IGH_GeometricGoo Transform(Transform xform) => new GH_Point(xform * Value);
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => new GH_Point(xmorph.MorphPoint(Value));
        public override bool CastFrom(object source) { Point3d p = Point3d.Origin; if (!GH_Convert.ToPoint3d(source, ref p, GH_Conversion.Both)) return false; Value = p; return true; }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    /// <summary>Shared behaviour of the goo that wrap Rhino geometry objects.</summary>
    public abstract class GH_GeometryGoo<T> : GH_GeometricGoo<T> where T : GeometryBase
    {
        protected GH_GeometryGoo() { }
        protected GH_GeometryGoo(T value) : base(value) { }
        protected abstract GH_GeometryGoo<T> Create(T value);
        /// <summary>
        /// Only a null value counts as invalid here; Grasshopper's mesh, curve and brep goo also
        /// require the geometry's own IsValid, so a geometry that is present but invalid passes in
        /// this stub and fails there.
        /// </summary>
        public override bool IsValid => Value != null;
        /// <summary>
        /// Gives only the type name, such as "Brep", or "Null Brep" when there is no value;
        /// Grasshopper's curve and brep goo describe the geometry further, for example as a closed
        /// or open brep.
        /// </summary>
        public override string ToString() => Value == null ? "Null " + TypeName : TypeName;
        public override BoundingBox Boundingbox => Value == null ? BoundingBox.Empty : Value.GetBoundingBox(true);
        public override BoundingBox GetBoundingBox(Transform xform) => Value == null ? BoundingBox.Empty : Value.GetBoundingBox(xform);
        public override IGH_GeometricGoo DuplicateGeometry() => Create(Value == null ? null : (T)Value.Duplicate());
        public override IGH_GeometricGoo Transform(Transform xform)
        {
            if (Value == null) return null;
            T g = (T)Value.Duplicate();
            return g.Transform(xform) ? Create(g) : null;
        }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph)
        {
            if (Value == null) return null;
            T g = (T)Value.Duplicate();
            return xmorph.Morph(g) ? Create(g) : null;
        }
        public override bool CastTo<Q>(out Q target) => GH_Convert.ToType(Value, out target);
    }

    public class GH_Mesh : GH_GeometryGoo<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh value) : base(value) { }
        protected override GH_GeometryGoo<Mesh> Create(Mesh value) => new GH_Mesh(value);
        public override string TypeName => "Mesh";
        public override string TypeDescription => "A polygon mesh";
        public override string ToString() => Value == null ? "Null Mesh" : $"Mesh (V:{Value.Vertices.Count} F:{Value.Faces.Count})";
        public override bool CastFrom(object source) { Mesh m = null; if (!GH_Convert.ToMesh(source, ref m, GH_Conversion.Both)) return false; Value = m; return true; }
    }

    public class GH_Curve : GH_GeometryGoo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
        protected override GH_GeometryGoo<Curve> Create(Curve value) => new GH_Curve(value);
        public override string TypeName => "Curve";
        public override string TypeDescription => "A curve";
        public override bool CastFrom(object source) { Curve c = null; if (!GH_Convert.ToCurve(source, ref c, GH_Conversion.Both)) return false; Value = c; return true; }
    }

    public class GH_Brep : GH_GeometryGoo<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep value) : base(value) { }
        protected override GH_GeometryGoo<Brep> Create(Brep value) => new GH_Brep(value);
        public override string TypeName => "Brep";
        public override string TypeDescription => "A boundary representation";
        public override bool CastFrom(object source) { Brep b = null; if (!GH_Convert.ToBrep(source, ref b, GH_Conversion.Both)) return false; Value = b; return true; }
    }
}
