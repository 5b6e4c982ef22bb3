/*
 * Holds a Strand7 beam support, meaning a freedom case, direction, stiffness, gap and
 * compression-only flag, and writes it as a BeamFreedom record whose layout depends on the format
 * version.
 */
namespace ZenviNia.Structure.STRAND7
{
    public abstract class Strand7Support
    {
        /// <summary>
        /// Written as the first field of the BeamFreedom record; defaults to case 1.
        /// </summary>
        internal int mFreedomCase = 1;



        private double mGap;
        private bool mCompOnly;

        public double Gap
        {
            get { return mGap; }
            set { mGap = value; }
        }

        public bool CompressionOnly
        {
            get { return mCompOnly; }
            set { mCompOnly = value; }
        }

        protected Strand7Support()
        {
        }
    }

    public class Strand7BeamSupport : Strand7Support
    {
        public enum SupportAxisDirection
        {
            Neg1, Pos1, Neg2, Pos2
        }
        public SupportAxisDirection Direction = SupportAxisDirection.Pos1;

        internal double mStiffness;

        public Strand7BeamSupport()
        {

        }
        public Strand7BeamSupport(int freedomCase, SupportAxisDirection direction, double supportStiffness, bool compressionOnly)
        {
            mFreedomCase = freedomCase;
            Direction = direction;
            mStiffness = supportStiffness;
            CompressionOnly = compressionOnly;
        }

        /// <summary>
        /// Uses the 7.3 layout with id 0.
        /// </summary>
        public override string ToString()
        {
            return ToString(7.3, 0);
        }

        public string ToString(double version, int id)
        {
            string str = "BeamFreedom\t" + mFreedomCase.ToString() + "\t" + id.ToString() + "\t";
            // Before 7.3, axis-1 directions write the stiffness in the next column. Axis-2
            // directions instead leave that column empty and write Start1 with the stiffness.
            // Compression-only is written only when true. From 7.3 on, the direction name,
            // stiffness, gap and Yes or No are always written.
            if (version < 7.3)
            {
                if (Direction == SupportAxisDirection.Pos1 || Direction == SupportAxisDirection.Neg1)
                    str += mStiffness.ToString(ggBasic.niDOT) + "\t";
                else
                    str += "\tStart1 " + mStiffness.ToString(ggBasic.niDOT);
                if (CompressionOnly)
                    str += "\t\"Yes\"";
            }
            else
            str += "\tStart1 " + Direction.ToString() + "\t" + mStiffness.ToString(ggBasic.niDOT) + "\t" + Gap.ToString(ggBasic.niDOT) + (CompressionOnly ? "\t\"Yes\"" : "\t\"No\"");
            return str;
        }

    }
}
