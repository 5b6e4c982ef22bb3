// Stand-in for Rhino (RhinoCommon): the document (object, layer and view tables, units,
// tolerances) and its add/delete object events.
using System;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public enum UnitSystem
    {
        None = 0, Microns = 1, Millimeters = 2, Centimeters = 3, Meters = 4, Kilometers = 5, Microinches = 6, Mils = 7,
        Inches = 8, Feet = 9, Miles = 10, Angstroms = 12, Nanometers = 13, Decimeters = 14,
        Dekameters = 15, Hectometers = 16, Megameters = 17, Gigameters = 18, Yards = 19
    }

    public static class RhinoMath
    {
        private static double Metres(UnitSystem u)
        {
            switch (u)
            {
                case UnitSystem.Microns: return 1e-6; case UnitSystem.Millimeters: return 1e-3; case UnitSystem.Centimeters: return 1e-2;
                case UnitSystem.Meters: return 1; case UnitSystem.Kilometers: return 1e3; case UnitSystem.Microinches: return 2.54e-8;
                case UnitSystem.Mils: return 2.54e-5; case UnitSystem.Inches: return 0.0254; case UnitSystem.Feet: return 0.3048;
                case UnitSystem.Miles: return 1609.344; case UnitSystem.Angstroms: return 1e-10; case UnitSystem.Nanometers: return 1e-9;
                case UnitSystem.Decimeters: return 0.1; case UnitSystem.Dekameters: return 10; case UnitSystem.Hectometers: return 100;
                case UnitSystem.Megameters: return 1e6; case UnitSystem.Gigameters: return 1e9; case UnitSystem.Yards: return 0.9144;
                default: return 1;
            }
        }
        /// <summary>Factor that turns a length in "from" units into "to" units.</summary>
        public static double UnitScale(UnitSystem from, UnitSystem to) => Metres(from) / Metres(to);
    }

    public sealed class RhinoDoc
    {
        private static RhinoDoc s_active;
        private RhinoDoc()
        {
            Objects = new ObjectTable(this);
            Layers = new LayerTable(this);
            Views = new ViewTable(this);
        }
        /// <summary>A new empty document (template names are ignored).</summary>
        public static RhinoDoc Create(string modelTemplateFileName) => new RhinoDoc();
        /// <summary>The document commands work on; one is made on first use, as a running Rhino always has one.</summary>
        public static RhinoDoc ActiveDoc { get => s_active ?? (s_active = Create(null)); set => s_active = value; }
        public ObjectTable Objects { get; }
        public LayerTable Layers { get; }
        public ViewTable Views { get; }
        public UnitSystem ModelUnitSystem { get; } = UnitSystem.Millimeters;
        public double ModelAbsoluteTolerance { get; } = 0.001;
        public double ModelAngleToleranceRadians { get; } = Math.PI / 180.0;
        /// <summary>Attributes for a new object: the current layer, colour by layer.</summary>
        public ObjectAttributes CreateDefaultAttributes() => new ObjectAttributes { LayerIndex = Layers.CurrentLayerIndex };

        public static event EventHandler<RhinoObjectEventArgs> AddRhinoObject;
        public static event EventHandler<RhinoObjectEventArgs> DeleteRhinoObject;
        internal void OnAdd(RhinoObject o) { AddRhinoObject?.Invoke(this, new RhinoObjectEventArgs(o)); }
        internal void OnDelete(RhinoObject o) { DeleteRhinoObject?.Invoke(this, new RhinoObjectEventArgs(o)); }
    }
}
