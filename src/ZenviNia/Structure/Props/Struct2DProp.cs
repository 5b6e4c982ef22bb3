using System;

namespace ZenviNia.Structure.Props
{
    /// <summary>
    /// Plate property: membrane thickness mThickness, bending thickness mBendThickness, the thickness first
    /// read (mThicknessRead), whether the plate axes follow the global axes (mGlobalAxes) and what the plate does
    /// (mPlateType).
    /// </summary>
    [Serializable]
    public partial class Struct2DProp : StructProp
    {
        /// <summary>What plates of this property are: structural shells, or panels that only collect load.</summary>
        public enum PROP2DTYPE { SHELL, LOAD }

        internal double mThickness;
        internal double mBendThickness;
        internal double mThicknessRead;
        internal bool mGlobalAxes;
        internal PROP2DTYPE mPlateType = PROP2DTYPE.SHELL;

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
