using System;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Class used to store parameters related to a supports attached to a 6-DOF node</summary>
    public abstract class Strand7Support
    {
        /// <summary>
        /// Defaults to freedom case 1 and is written as the first number after "SET BEAM =" in the
        /// record.
        /// </summary>
        internal int FreedomCase = 1;
        private double mGap = 0;
        /// <summary>Gap after which the support in active (default is 0.0)</summary>
        public double Gap { get { return mGap; } set { mGap = value; } }
        private bool mCompressionOnly = false;
        /// <summary>True if the support is active in compression only (default is false)</summary>
        public bool CompressionOnly { get { return mCompressionOnly; } set { mCompressionOnly = value; } }

        /// <summary>
        /// Protected so that only derived support kinds such as Strand7BeamSupport can be created.
        /// </summary>
        protected Strand7Support() { }

    }
    /// <summary>Class used to store a support attached to a beam element</summary>
    public class Strand7BeamSupport : Strand7Support
    {
        /// <summary>Direction of support relative to the beam</summary>
        public Strand7BeamSupport.SupportAxisDirection Direction = Strand7BeamSupport.SupportAxisDirection.Pos1;
        /// <summary>
        /// Set only through the full constructor, so a support built with the parameterless
        /// constructor keeps a stiffness of 0.
        /// </summary>
        internal double Stiffness;
       /// <summary>Constructor with no parameters</summary>
        public Strand7BeamSupport() { }
        /// <summary>Constructor</summary>
        /// <param name="freedomCase">Freedom case number</param>   
        /// <param name="direction">Direction of support relative to the beam</param>
        /// <param name="supportStiffness">Translation stiffness</param>
        /// <param name="compressionOnly"> True if the support is active in compression only</param>
        public Strand7BeamSupport(int freedomCase, SupportAxisDirection direction, double supportStiffness, bool compressionOnly)
        {
            FreedomCase = freedomCase;
            Direction = direction;
            Stiffness = supportStiffness;
            CompressionOnly = compressionOnly;
        }
        /// <summary> Direction of support relative to the beam.</summary>
        public enum SupportAxisDirection
        {
            Neg1, Pos1, Neg2, Pos2
        }
        /// <summary> String value</summary>
        public override string ToString() { return ToString(7.3, 0); }
        /// <summary> String value</summary>
        public string ToString(double version, int id)
        {
            // The id is supplied by the caller rather than stored, so the parameterless ToString
            // always writes id 0 with version 7.3.
            string ans = "SET BEAM = " + FreedomCase.ToString() + " " + id.ToString() + " ";
            // Versions at or above 7.3 write direction, stiffness, gap and a COMP or TENS flag;
            // older versions have no gap field.
            if (!(version < 7.3))
                ans += EmbeddedStringTable.LookupString(13579) + Direction.ToString() + " " + Stiffness.ToString(ggBasic.niDOT) + " " + Gap.ToString(ggBasic.niDOT) + " " + (CompressionOnly ? "COMP" : "TENS");
            else
            {
                // Before 7.3 the sign of the direction is not written, so Neg1 and Pos1 produce
                // the same record, and so do Neg2 and Pos2.
                if (Direction == SupportAxisDirection.Pos1 || Direction == SupportAxisDirection.Neg1)
                    ans += Stiffness.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(13684);
                else
                    ans += EmbeddedStringTable.LookupString(13579) + Stiffness.ToString(ggBasic.niDOT);
                // Tension-only supports add nothing in the pre-7.3 format, because that format
                // only flags compression.
                if (CompressionOnly)
                    ans += "COMP";
            }
            return ans;
        }
    }
}
