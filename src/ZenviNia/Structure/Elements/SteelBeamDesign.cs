using System;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Class used to store the parameters for SDesign beam</summary>
    public class SteelBeamDesign : StructObj
    {
        /// <summary>
        /// Same default as the constructors, so an object built without a constructor call still
        /// has a grade.
        /// </summary>
        internal string Grade = "AS4100-1998";
        private double mLyy;
        /// <summary>Effective Lyy user override</summary>
        public double Lyy { get { return mLyy; } set { mLyy = value; } }
        private double mLzz;
        /// <summary>Effective Lzz user override</summary>
        public double Lzz { get { return mLzz; } set { mLzz = value; } }
        private double mLlt;
        /// <summary>Effective Llt user override</summary>
        public double Llt { get { return mLlt; } set { mLlt = value; } }
        /// <summary>
        /// Ar/Ag ratio, with a default of 1.0 meaning the full gross area.
        /// </summary>
        internal double AreaRatio = 1.0;
        /// <summary>
        /// Zp/Ze ratio, with a default of 1.0.
        /// </summary>
        internal double PlasticElasticRatio = 1.0;
        /// <summary>Environment for the design</summary>
        public enum Exposure
        {
            EXPO_ALL, EXPO_3SIDES_PROTECT, EXPO_3SIDES_UNPROTECT
        }
        /// <summary>
        /// Is not set by the two shorter constructors, so it keeps the first enum value, EXPO_ALL.
        /// </summary>
        internal Exposure ExposureCondition;
        private double mTemperature;
        /// <summary>The temperature for the design (deg C)</summary>
        public double Temperature { get { return mTemperature; } set { mTemperature = value; } }
        private bool mCalculatedEffectiveLength = true;
        /// <summary>True if Strand7 calcualted Effective Lengths should be used</summary>
        public bool CalculatedEffectiveLength { get { return mCalculatedEffectiveLength; } set { mCalculatedEffectiveLength = value; } }
        /// <summary>Constructor with no parameters</summary>
        public SteelBeamDesign()
        {
            Grade = "AS4100-1998";
            AreaRatio = 1.0;
            PlasticElasticRatio = 1.0;
            mCalculatedEffectiveLength = true;
        }
        /// <summary>Constructor</summary>
        /// <param name="id">ID for Steel Beam Design</param>
        /// <param name="name">Name for Steel Beam Design</param>
        public SteelBeamDesign(int id, string name) : base(id, name)
        {
            Grade = "AS4100-1998";
            AreaRatio = 1.0;
            PlasticElasticRatio = 1.0;
            mCalculatedEffectiveLength = true;
        }
        /// <summary>Constructor</summary>
        /// <param name="id">ID for Steel Beam Design</param>
        /// <param name="name">Name for Steel Beam Design</param>
        /// <param name="grade">Steel grade</param>
        /// <param name="areaRatio">Ar/Ag</param>
        /// <param name="plasticElastic">Zp/Ze</param>
        /// <param name="exposure">Environment</param>
        public SteelBeamDesign(int id, string name, string grade, double areaRatio, double plasticElastic, Exposure exposure) : base(id, name)
        {
            // The defaults are set first and then overwritten on the next line by the arguments,
            // so only mCalculatedEffectiveLength keeps its default here.
            Grade = "AS4100-1998";
            AreaRatio = 1.0;
            PlasticElasticRatio = 1.0;
            mCalculatedEffectiveLength = true;
            Grade = grade;  AreaRatio = areaRatio; PlasticElasticRatio = plasticElastic; ExposureCondition = exposure;
        }
    }
}
