namespace ZenviNia
{
    /// <summary>
    /// Units a user may give values in, with their factors against the SI units the model keeps
    /// (metre, newton, pascal, kilogram).
    /// </summary>
    public static class Units
    {
        public enum Length { m, mm, ft }
        public enum Force { Newton, KiloNewton, kN }
        public enum Moment { kNm }
        public enum Stress { Pa, kPa, N_m2, kN_m2 }
        public enum ForcePerLength { NONE, KPERM, KIPPERFT, kN_m }
        /// <summary>Mass, or a weight (N, kN) that gravity turns into mass.</summary>
        public enum Mass { NONE, kg, N, kN }

        private const double Gravity = 9.80665;
        private const double Foot = 0.3048;
        private const double Kip = 4448.2216152605;

        /// <summary>Units of the given kind in one metre.</summary>
        public static double getLengthUnitFactor(Length unit)
        {
            switch (unit)
            {
                case Length.mm: return 1000;
                case Length.ft: return 1 / Foot;
                default: return 1;
            }
        }
        /// <summary>Units of the given kind in one newton.</summary>
        public static double getForceUnitFactor(Force unit) { return unit == Force.Newton ? 1 : 0.001; }
        /// <summary>Units of the given kind in one pascal.</summary>
        public static double GetPressureUnitFactor(Stress unit) { return unit == Stress.kPa || unit == Stress.kN_m2 ? 0.001 : 1; }
        /// <summary>Newtons per metre in one unit of the given kind.</summary>
        public static double getForcePerLengthUnitFactor(ForcePerLength unit)
        {
            switch (unit)
            {
                case ForcePerLength.KPERM:
                case ForcePerLength.kN_m: return 1000;
                case ForcePerLength.KIPPERFT: return Kip / Foot;
                default: return 1;
            }
        }
        /// <summary>Kilograms in one unit of the given kind.</summary>
        public static double getMassFactor(Mass unit)
        {
            switch (unit)
            {
                case Mass.N: return 1 / Gravity;
                case Mass.kN: return 1000 / Gravity;
                default: return 1;
            }
        }
    }
}
