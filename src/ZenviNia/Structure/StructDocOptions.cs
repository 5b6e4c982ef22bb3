using System;
using System.Drawing;
using Rhino;
using Rhino.DocObjects;

namespace ZenviNia.Structure
{
    /// <summary>What is drawn in the CAD document and the tolerances the drawing uses.</summary>
    public class StructDocOptions
    {
        /// <summary>Draw member centre lines.</summary>
        public bool optDrawCL = true;
        /// <summary>Draw plates as faces.</summary>
        public bool optDraw2DCL = true;
        /// <summary>Draw members as solids of their sections.</summary>
        public bool optDraw3D;
        public bool optDrawLines = true;
        public bool optDrawArea;
        public bool optExtrudeArea;
        /// <summary>Draw plates with their thickness.</summary>
        public bool optExtrude2d;
        public bool optDrawDummy;
        /// <summary>Draw member solids as meshes.</summary>
        public bool optDrawMeshElements;
        public bool optSimpleProfiles;
        /// <summary>Members whose ends are nearer than this are drawn as one.</summary>
        public double dNodeTol = 0.001;
        public double pointTol = 0.001;
    }

    /// <summary>A layer of the CAD document that model objects are drawn on.</summary>
    internal class ModelLayer
    {
        internal readonly string Name;
        internal int LayerIndex = -1;
        internal ModelLayer(string name) { Name = name; }
    }

    /// <summary>
    /// The document layers the model is drawn on. CaptureAddDeleteObject makes them and switches
    /// on the capture of added and deleted CAD objects (GGRhinoUtil's event watcher reads the
    /// flag).
    /// </summary>
    internal class LayerSet
    {
        internal bool _bIsCapturingAddDelete;
        internal ModelLayer NodeLayer;
        internal ModelLayer FrameLayer;
        /// <summary>Layer of lines.</summary>
        internal ModelLayer LineLayer;
        /// <summary>Layers of areas and of extruded areas.</summary>
        internal ModelLayer AreaLayer, AreaSolidLayer;

        internal bool CaptureAddDeleteObject(RhinoDoc doc, StructureModel model, bool capture, bool redraw)
        {
            if (doc == null)
                return false;
            string prefix = StructureAnalysisModel.LayerPrefix;
            NodeLayer = ensure(doc, NodeLayer, prefix + " Nodes", Color.Black);
            FrameLayer = ensure(doc, FrameLayer, prefix + " Elements", Color.Blue);
            LineLayer = ensure(doc, LineLayer, prefix + " Lines", Color.DarkGray);
            AreaLayer = ensure(doc, AreaLayer, prefix + " Areas", Color.Green);
            AreaSolidLayer = ensure(doc, AreaSolidLayer, prefix + " Area Solids", Color.DarkGreen);
            _bIsCapturingAddDelete = capture;
            if (redraw)
                doc.Views.Redraw();
            return true;
        }
        private static ModelLayer ensure(RhinoDoc doc, ModelLayer layer, string name, Color color)
        {
            if (layer == null)
                layer = new ModelLayer(name);
            int index = doc.Layers.FindByFullPath(name, -1);
            layer.LayerIndex = index >= 0 ? index : doc.Layers.Add(name, color);
            return layer;
        }
        /// <summary>Deletes the model's layers from the document and stops the capture.</summary>
        internal void Remove(RhinoDoc doc)
        {
            _bIsCapturingAddDelete = false;
            if (doc == null)
                return;
            foreach (ModelLayer layer in new ModelLayer[] { NodeLayer, FrameLayer, LineLayer, AreaLayer, AreaSolidLayer })
            {
                if (layer == null)
                    continue;
                int index = doc.Layers.FindByFullPath(layer.Name, -1);
                if (index >= 0)
                    doc.Layers.Delete(index, true);
            }
            NodeLayer = FrameLayer = LineLayer = AreaLayer = AreaSolidLayer = null;
        }
    }
}
