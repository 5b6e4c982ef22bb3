using System;
using System.Drawing;
using Rhino;
using Rhino.DocObjects;

namespace ZenviNia.Structure.Props
{
    /// <summary>
    /// Property of elements: a numbered, named record with the material it is made of, kept by
    /// the material's id (mMatIndex) and name (Material).
    /// </summary>
    [Serializable]
    public class StructProp : StructObj
    {
        internal int mMatIndex;
        internal string mStrMaterial = "";
        /// <summary>Name of the material of this property.</summary>
        public string Material { get { return mStrMaterial; } }

        public StructProp() { }
        internal StructProp(int id) : base(id) { }
        internal StructProp(int id, string name) : base(id, name ?? "") { }
        internal StructProp(int id, string name, StructMaterial mat) : base(id, name ?? "") { setMaterial(mat); }
        internal StructProp(StructProp other) : base(other)
        {
            if (other == null)
                return;
            mMatIndex = other.mMatIndex;
            mStrMaterial = other.mStrMaterial;
        }

        /// <summary>Refers this property to the material, by id when it has one and by name.</summary>
        internal void setMaterial(StructMaterial mat)
        {
            if (mat == null)
                return;
            mMatIndex = mat.ID;
            mStrMaterial = mat.Name ?? "";
        }

        /// <summary>
        /// Index of the document layer the solids of this property are drawn on: a layer named
        /// after the property, made the first time, in the property's colour when it has one.
        /// </summary>
        internal int get3DLayer(RhinoDoc doc)
        {
            if (doc == null)
                return -1;
            string name = genName();
            int index = doc.Layers.FindByFullPath(name, -1);
            if (index >= 0)
                return index;
            Layer layer = new Layer() { Name = name };
            if (mColor != Color.Empty)
                layer.Color = mColor;
            return doc.Layers.Add(layer);
        }
    }
}
