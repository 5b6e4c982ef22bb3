/*
 * Wraps a Rhino Mesh, tagged with an integer ID, as Grasshopper geometric data so a load intensity
 * can travel through wires, preview in viewports and bake into a Rhino document. The bounding box,
 * clipping box, validity, preview, bake and cast members all read the wrapped mesh as Value. A
 * null mesh gives an empty box, an invalid item, no drawing and a failed bake. ClearCaches sets
 * the mesh to null, so every later query sees the item as empty.
 */
using System;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ZenviNia.Structure;
using Rhino.Geometry;
using Rhino.DocObjects;
using Grasshopper.GUI.Canvas;
using ZenviNia.STRAND7;
using GH_IO.Serialization;

namespace ZenviNia.GH.Structure
{
    public class GH_LoadIntensity : GH_GeometricGoo<Mesh>, IGH_BakeAwareData, IGH_PreviewData
    {
      
        /// <summary>
        /// Integer ID carried with the mesh; the copy constructor passes it on, but no other member
        /// shown here reads it.
        /// </summary>
        internal int mID;
        internal GH_LoadIntensity()
        {
        }
        /// <summary>
        /// The base constructor stores the mesh as Value, which every other member reads.
        /// </summary>
        internal GH_LoadIntensity(int id, Mesh m)
            : base(m)
        {
            mID = id;
        }
        internal GH_LoadIntensity(GH_LoadIntensity li)
            : this(li.mID, li.Value)
        {
        }

        public override BoundingBox GetBoundingBox(Transform xform)
        {
            if (Value != null)
            {
                // A duplicate is transformed so the stored mesh is left untouched; measuring after
                // the transform fits the box to the moved mesh instead of transforming the
                // original box.
                Mesh m = Value.DuplicateMesh();
                m.Transform(xform);
                return m.GetBoundingBox(false);
            }
            return Rhino.Geometry.BoundingBox.Empty;
        }

        public override IGH_GeometricGoo Morph(SpaceMorph xMorph)
        {
            return this;
        }

        public override IGH_GeometricGoo DuplicateGeometry()
        {
            return new GH_LoadIntensity(this);
        }

        public BoundingBox CalculateBoundingBox()
        {
            return Boundingbox;
        }

        public override IGH_GeometricGoo Transform(Rhino.Geometry.Transform xform)
        {
            return new GH_LoadIntensity(this);
        }

        public override bool LoadGeometry()
        {
            return false;
        }

        public override bool LoadGeometry(Rhino.RhinoDoc doc)
        {
            return false;
        }

        public override BoundingBox Boundingbox
        {
            get
            {
                // Passing false asks Rhino for a fast box, which may be looser than the exact one.
                return Value == null ? Rhino.Geometry.BoundingBox.Empty : Value.GetBoundingBox(false);
            }
        }

        public override void ClearCaches()
        {
            Value = null;
        }

        public override bool IsGeometryLoaded
        {
            get
            {
                return true;
            }
        }

        public override bool IsReferencedGeometry
        {
            get
            {
                return false;
            }
        }

        public override Guid ReferenceID
        {
            get
            {
                return System.Guid.Empty;
            }
            set
            {

            }
        }
        public override bool CastFrom(object source)
        {
            return false;
        }

        public override bool CastTo<T>(out T target)
        {
            // GH_Mesh is tested first, so any T that GH_Mesh can be assigned to gets a new GH_Mesh
            // wrapper. For example, object or IGH_Goo takes this branch, and only a request for
            // the Rhino Mesh type itself gets the bare mesh.
            if (typeof(T).IsAssignableFrom(GH_TypeLib.t_gh_mesh))
            {
                // The value goes through object because C# cannot cast GH_Mesh directly to the
                // generic T.
                object o = new GH_Mesh(Value);
                target = (T)o;
                return true;
            }
            else if (typeof(T).IsAssignableFrom(GH_TypeLib.t_rc_mesh))
            {
                object o = Value;
                target = (T)o;
                return true;
            }
            target = default(T);
            return false;
        }

        public override IGH_Goo Duplicate()
        {
            return new GH_LoadIntensity(this);
        }

        public override bool IsValid
        {
            get
            {
                // Null is the only invalid state: a non-null mesh counts as valid whatever its
                // contents.
                return Value != null;
            }
        }
        public override string TypeDescription
        {
            get
            {
                return "Structural Load Intensity";
            }
        }
        public override string TypeName
        {
            get
            {
                return "StructLoadIntensity";
            }
        }

        public bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return true;
        }

        public bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // The chunk is written only when a mesh is present; it holds the mesh's ToString text,
            // and the method reports success either way.
            if (IsValid)
            {
                GH_IWriter chunk = writer.CreateChunk("ReferenceData");
                chunk.SetString("Beam", Value.ToString());

            }
            return true;
        }

        public bool BakeGeometry(Rhino.RhinoDoc doc, ObjectAttributes att, out System.Guid obj_guid)
        {
            if (IsValid)
            {
                // Adds the wrapped mesh with the given attributes and returns the new object's id
                // through obj_guid.
                obj_guid = doc.Objects.AddMesh(Value, att);
                return true;
            }
            // With no mesh nothing is added, so the caller gets an empty Guid and false.
            obj_guid = System.Guid.Empty;
            return false;

        }

        public BoundingBox ClippingBox
        {
            get
            {
                return Boundingbox;
            }
        }

        void IGH_PreviewData.DrawViewportMeshes(GH_PreviewMeshArgs args)
        {
            if (Value != null)
            {
                // DrawMeshFalseColors shades with the mesh's own vertex colours rather than a
                // preview material.
                args.Pipeline.DrawMeshFalseColors(Value);
            }
        }

        void IGH_PreviewData.DrawViewportWires(GH_PreviewWireArgs args)
        {
            if (Value != null)
            {
                args.Pipeline.DrawMeshWires(Value, args.Color, args.Thickness);
            }
        }
        public override string ToString()
        {
            return ("StructuralLoadIntensity");
        }
    }
}
