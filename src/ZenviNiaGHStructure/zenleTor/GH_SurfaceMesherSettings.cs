/*
 * Wraps SurfaceMeshSettings as Grasshopper data, so the settings component can output it and the
 * brep meshing component can read it from a generic parameter.
 */
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper;

namespace zenleTor
{
    class GH_SurfaceMesherSettings : GH_Goo<BrepMesher.SurfaceMeshSettings>
    {
        /// <summary>
        /// The parameterless constructor starts from the default settings.
        /// </summary>
        public GH_SurfaceMesherSettings() { Value = new BrepMesher.SurfaceMeshSettings(); }
        public GH_SurfaceMesherSettings(BrepMesher.SurfaceMeshSettings settings) : base(settings) { }
        public override string ToString() { return (Value == null ? "" : Value.ToString()); }
        public override IGH_Goo Duplicate() { return new GH_SurfaceMesherSettings(Value); }
        /// <summary>
        /// Valid only while a settings object is held.
        /// </summary>
        public override bool IsValid { get { return Value != null; } }
        public override string TypeDescription { get { return "Strand7 Surface Meshing Settings"; } }
        public override string TypeName { get { return "SurfaceMeshingSettings"; } }
    }
}
