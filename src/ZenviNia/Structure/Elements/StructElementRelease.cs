using System;

namespace ZenviNia.Structure.Elements
{
    /// <summary>
    /// End release of a member in its local frame: x runs along the member (Strand7 axis 3), y and
    /// z are the principal axes 1 and 2. A flag releases the freedom; a spring value that is not
    /// NaN gives it a stiffness instead.
    /// </summary>
    [Serializable]
    public class StructElementRelease
    {
        public bool x, y, z, xx, yy, zz;
        public double Sx = double.NaN, Sy = double.NaN, Sz = double.NaN, Sxx = double.NaN, Syy = double.NaN, Szz = double.NaN;
        public StructElementRelease() { }
        /// <summary>Flags in Strand7 axis order: 1, 2, 3, 11, 22, 33.</summary>
        public StructElementRelease(bool r1, bool r2, bool r3, bool r11, bool r22, bool r33)
        {
            y = r1; z = r2; x = r3;
            yy = r11; zz = r22; xx = r33;
        }
        public StructElementRelease Duplicate() { return (StructElementRelease)MemberwiseClone(); }
    }
}
