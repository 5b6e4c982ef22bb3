// Stand-in for Rhino (RhinoCommon): document objects, their attributes (with user strings),
// layers, and the object, layer and view tables of a document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Geometry
{
    [Serializable]
    public class Point : GeometryBase
    {
        public Point(Point3d location) { Location = location; }
        public Point3d Location { get; set; }
        public override bool IsValid => Location.IsValid;
        public override bool Transform(Transform xform) { Location = xform * Location; return true; }
        internal override GeometryBase DuplicateShallowCore() => new Point(Location);
        internal override IEnumerable<Point3d> BoxPoints() { yield return Location; }
    }
}

namespace Rhino.DocObjects
{
    public enum ObjectColorSource { ColorFromLayer = 0, ColorFromObject = 1 }

    [Serializable]
    public class ObjectAttributes
    {
        private NameValueCollection m_strings = new NameValueCollection();
        public ObjectAttributes() { }
        public string Name { get; set; }
        public int LayerIndex { get; set; }
        public Color ObjectColor { get; set; } = Color.Black;
        public ObjectColorSource ColorSource { get; set; } = ObjectColorSource.ColorFromLayer;
        public bool SetUserString(string key, string value)
        {
            if (string.IsNullOrEmpty(key)) return false;
            if (value == null) m_strings.Remove(key); else m_strings[key] = value;
            return true;
        }
        public string GetUserString(string key) => key == null ? null : m_strings[key];
        public ObjectAttributes Duplicate()
        {
            var a = (ObjectAttributes)MemberwiseClone();
            a.m_strings = new NameValueCollection(m_strings);
            return a;
        }
    }

    public class RhinoObject
    {
        internal ObjectAttributes m_attributes;
        internal RhinoObject(RhinoDoc doc, GeometryBase geometry, ObjectAttributes attributes)
        {
            Document = doc;
            Geometry = geometry;
            Id = Guid.NewGuid();
            m_attributes = (attributes ?? doc.CreateDefaultAttributes()).Duplicate();
        }
        public Guid Id { get; }
        public RhinoDoc Document { get; }
        public GeometryBase Geometry { get; }
        internal bool IsDeleted { get; set; }
        /// <summary>A copy of the attributes; change them with ObjectTable.ModifyAttributes.</summary>
        public ObjectAttributes Attributes => m_attributes.Duplicate();
        internal bool m_selected;
    }

    public class RhinoObjectEventArgs : EventArgs
    {
        internal RhinoObjectEventArgs(RhinoObject o) { TheObject = o; }
        public RhinoObject TheObject { get; }
        public Guid ObjectId => TheObject.Id;
    }
    public class Layer
    {
        public Layer() { }
        public string Name { get; set; }
        public Color Color { get; set; } = Color.Black;
        public int Index { get; internal set; } = -1;
        internal bool IsDeleted { get; set; }
    }
}

namespace Rhino.DocObjects.Tables
{
    public sealed class ObjectTable : IEnumerable<RhinoObject>
    {
        private readonly RhinoDoc m_doc;
        private readonly List<RhinoObject> m_objects = new List<RhinoObject>();
        internal ObjectTable(RhinoDoc doc) { m_doc = doc; }
        /// <summary>Adds a copy of the geometry; Guid.Empty when it is null or not valid.</summary>
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes = null)
        {
            if (geometry == null || !geometry.IsValid) return Guid.Empty;
            var o = new RhinoObject(m_doc, geometry.Duplicate(), attributes);
            m_objects.Add(o);
            m_doc.OnAdd(o);
            return o.Id;
        }
        public Guid AddPoint(Point3d point, ObjectAttributes attributes) => Add(new Geometry.Point(point), attributes);
        public Guid AddCurve(Curve curve, ObjectAttributes attributes) => Add(curve, attributes);
        public Guid AddExtrusion(Extrusion extrusion, ObjectAttributes attributes) => Add(extrusion, attributes);
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);
        public Guid AddBrep(Brep brep, ObjectAttributes attributes) => Add(brep, attributes);
        /// <summary>The live object with this id, or null when there is none or it is deleted.</summary>
        public RhinoObject Find(Guid objectId) => objectId == Guid.Empty ? null : m_objects.FirstOrDefault(o => o.Id == objectId && !o.IsDeleted);
        public bool Delete(Guid objectId, bool quiet) => Delete(Find(objectId), quiet);
        public bool Delete(RhinoObject obj, bool quiet)
        {
            if (obj == null || obj.IsDeleted || obj.Document != m_doc) return false;
            if (obj.m_selected) Select(obj.Id, false);
            obj.IsDeleted = true;
            m_doc.OnDelete(obj);
            return true;
        }
        public bool ModifyAttributes(RhinoObject obj, ObjectAttributes newAttributes, bool quiet)
        {
            if (obj == null || obj.IsDeleted || newAttributes == null) return false;
            obj.m_attributes = newAttributes.Duplicate();
            return true;
        }
        public bool Select(Guid objectId, bool select)
        {
            RhinoObject o = Find(objectId);
            if (o == null) return false;
            o.m_selected = select;
            return true;
        }
        public int Select(IEnumerable<Guid> objectIds) => objectIds.Count(id => Select(id, true));
        public int UnselectAll()
        {
            var sel = m_objects.Where(o => o.m_selected).ToList();
            foreach (var o in sel) o.m_selected = false;
            return sel.Count;
        }
        /// <summary>
        /// Here includeLights and includeGrips are ignored and only the selection flag counts,
        /// whereas RhinoCommon uses them to decide whether selected lights and grips are returned.
        /// </summary>
        public IEnumerable<RhinoObject> GetSelectedObjects(bool includeLights, bool includeGrips) => m_objects.Where(o => o.m_selected && !o.IsDeleted).ToList();
        public IEnumerator<RhinoObject> GetEnumerator() => m_objects.Where(o => !o.IsDeleted).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class LayerTable : IEnumerable<Layer>
    {
        private readonly RhinoDoc m_doc;
        private readonly List<Layer> m_layers = new List<Layer>();
        internal LayerTable(RhinoDoc doc) { m_doc = doc; Add(new Layer { Name = "Default" }); }
        /// <summary>
        /// This is always 0, the Default layer added in the constructor, because this stub has no
        /// way to make another layer current, unlike RhinoCommon's SetCurrentLayerIndex.
        /// </summary>
        public int CurrentLayerIndex { get; }
        /// <summary>Adds a copy of the layer; -1 when the name is empty or already used.</summary>
        public int Add(Layer layer)
        {
            if (layer == null || string.IsNullOrEmpty(layer.Name) || FindByFullPath(layer.Name, -1) >= 0) return -1;
            m_layers.Add(new Layer { Name = layer.Name, Color = layer.Color, Index = m_layers.Count });
            return m_layers.Count - 1;
        }
        public int Add(string layerName, Color layerColor) => Add(new Layer { Name = layerName, Color = layerColor });
        /// <summary>Index of the layer with this name (top-level layers only: the path is the name).</summary>
        public int FindByFullPath(string layerPath, int notFoundReturnValue)
        {
            Layer l = m_layers.FirstOrDefault(x => !x.IsDeleted && string.Equals(x.Name, layerPath, StringComparison.OrdinalIgnoreCase));
            return l?.Index ?? notFoundReturnValue;
        }
        public Layer FindIndex(int index) => index >= 0 && index < m_layers.Count ? m_layers[index] : null;
        /// <summary>Fails for the current layer and for a layer that still holds objects.</summary>
        public bool Delete(int layerIndex, bool quiet)
        {
            Layer l = FindIndex(layerIndex);
            if (l == null || l.IsDeleted || layerIndex == CurrentLayerIndex || m_doc.Objects.Any(o => o.m_attributes.LayerIndex == l.Index)) return false;
            l.IsDeleted = true;
            return true;
        }
        public IEnumerator<Layer> GetEnumerator() => m_layers.Where(l => !l.IsDeleted).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Views of a document; with no window, there is nothing to redraw.</summary>
    public sealed class ViewTable
    {
        internal ViewTable(RhinoDoc doc) { }
        public bool RedrawEnabled { get; set; } = true;
        public void Redraw() { }
    }
}
