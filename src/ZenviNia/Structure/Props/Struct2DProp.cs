using System;

namespace ZenviNia.Structure.Props
{
    /// <summary>
    /// Plate property: membrane thickness mThickness, bending thickness dhm, the thickness first
    /// read (dhn), whether the plate axes follow the global axes (dhq) and what the plate does
    /// (dhk).
    /// </summary>
    [Serializable]
    public partial class Struct2DProp : StructProp
    {
        /// <summary>What plates of this property are: structural shells, or panels that only collect load.</summary>
        public enum PROP2DTYPE { SHELL, LOAD }

        internal double mThickness;
        internal double dhm;
        internal double dhn;
        internal bool dhq;
        internal PROP2DTYPE dhk = PROP2DTYPE.SHELL;

        public Struct2DProp() { }
        internal Struct2DProp(int id) : base(id) { }
        internal Struct2DProp(int id, string name) : base(id, name) { }
    }

    /// <summary>Plate property of load panels: they spread load onto the frame and are no structural member.</summary>
    [Serializable]
    public class Struct2dPropLoad : Struct2DProp
    {
    }
}
