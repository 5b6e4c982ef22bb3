// Stand-in for Grasshopper: the goo base types every value on a wire is wrapped in.
using System;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        object ScriptVariable();
        bool CastFrom(object source);
        bool CastTo<Q>(out Q target);
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;
        protected GH_Goo() { }
        protected GH_Goo(T internal_data) { m_value = internal_data; }

        public virtual T Value { get { return m_value; } set { m_value = value; } }
        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();
        public virtual object ScriptVariable() => Value;

        /// <summary>Accepts a value of the wrapped type; derived goo add their own conversions.</summary>
        public virtual bool CastFrom(object source)
        {
            if (source is T t) { Value = t; return true; }
            return false;
        }

        /// <summary>Hands out the wrapped value when the target type can hold it.</summary>
        public virtual bool CastTo<Q>(out Q target)
        {
            if (Value is Q q) { target = q; return true; }
            target = default(Q);
            return false;
        }
    }

    public interface IGH_GeometricGoo : IGH_Goo
    {
        BoundingBox Boundingbox { get; }
        Guid ReferenceID { get; set; }
        bool IsReferencedGeometry { get; }
        bool IsGeometryLoaded { get; }
        BoundingBox GetBoundingBox(Transform xform);
        IGH_GeometricGoo DuplicateGeometry();
        IGH_GeometricGoo Transform(Transform xform);
        IGH_GeometricGoo Morph(SpaceMorph xmorph);
        bool LoadGeometry();
        bool LoadGeometry(Rhino.RhinoDoc doc);
        void ClearCaches();
    }

    public abstract class GH_GeometricGoo<T> : GH_Goo<T>, IGH_GeometricGoo
    {
        protected GH_GeometricGoo() { }
        protected GH_GeometricGoo(T internal_data) : base(internal_data) { }

        public abstract BoundingBox Boundingbox { get; }
        public abstract BoundingBox GetBoundingBox(Transform xform);
        public abstract IGH_GeometricGoo DuplicateGeometry();
        public abstract IGH_GeometricGoo Transform(Transform xform);
        public abstract IGH_GeometricGoo Morph(SpaceMorph xmorph);
        public override IGH_Goo Duplicate() => DuplicateGeometry();

        /// <summary>Geometry made in the definition refers to no Rhino object.</summary>
        public virtual Guid ReferenceID { get { return Guid.Empty; } set { } }
        /// <summary>
        /// ReferenceID always reads Guid.Empty here and drops what is set, so this is never true in
        /// the stub. Grasshopper keeps the id, which lets its geometry goo refer to Rhino objects.
        /// </summary>
        public virtual bool IsReferencedGeometry => ReferenceID != Guid.Empty;
        public virtual bool IsGeometryLoaded => Value != null;
        public virtual bool LoadGeometry() => LoadGeometry(Rhino.RhinoDoc.ActiveDoc);
        public virtual bool LoadGeometry(Rhino.RhinoDoc doc) => IsGeometryLoaded;
        public virtual void ClearCaches() { }
    }

    /// <summary>Carries a plain object that no other goo type wraps.</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => Value == null ? "Null" : Value.GetType().Name;
        public override string TypeDescription => "A wrapped " + TypeName;
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(Value);
        public override string ToString() => Value == null ? "Null" : Value.ToString();
        public override bool CastFrom(object source) { Value = source is IGH_Goo g ? g.ScriptVariable() : source; return true; }
    }
}
