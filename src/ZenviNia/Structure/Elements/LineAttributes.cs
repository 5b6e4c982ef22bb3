using System.Drawing;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Class used to store element attributes such as markers and identifier strings.</summary>
    public class LineAttributes
    {
        /// <summary>Markers for line</summary>
        public int mLoID = 1, mLoNodeID = 1, mAxisID = 0;
        /// <summary>Markers for line ends</summary>
        public GSA.STEPDEFINITION mStepDefinition;
        /// <summary>Name marker related to grouping</summary>
        public string mName = "";
        /// <summary>Colour used for element</summary>
        public Color mCol = Color.Empty;
        /// <summary>Restraint</summary>
        public StructNodeRestraint mRestraint = new StructNodeRestraint();
        /// <summary>Support</summary>
        public StructNodeSupport mSupport = new StructNodeSupport();
        /// <summary>Target length of element at low end</summary>
        public double mElemLenStart = 1;
        /// <summary>Target length of element at high end</summary>
        public double mElemLenEnd = 1;
        /// <summary>Number of elements for line</summary>
        public int mNumElements = 5;
        /// <summary>Target Element Size</summary>
        public double mSize = 1;
        /// <summary>Graduation ratio from start to end</summary>
        public double mRatio = 1;
        /// <summary>Element Release for interface elements 2D to 2D</summary>
        public GSA.LINETIEDINT mTiedInterface = GSA.LINETIEDINT.NO;
        /// <summary>Constructor for LineAttributes</summary>
        public LineAttributes()
        { }
        /// <summary>Constructor for LineAttributes</summary>
        public LineAttributes(LineAttributes atts)
        {
            // Only these fields are copied. The IDs, colour and axis keep their defaults.
            mRestraint = atts.mRestraint;
            // Restraint and support are shared by reference, so changing one through the copy also
            // changes the source.
            mSupport = atts.mSupport;
            mStepDefinition = atts.mStepDefinition;
            mElemLenStart = atts.mElemLenStart;
            mElemLenEnd = atts.mElemLenEnd;
            mNumElements = atts.mNumElements;
            mTiedInterface = atts.mTiedInterface;
            mSize = atts.mSize;
            mRatio = atts.mRatio;
            mName = atts.mName;
        }
    }
}
