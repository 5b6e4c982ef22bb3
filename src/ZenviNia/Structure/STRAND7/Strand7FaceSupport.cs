using System;
using ZenviNia.Structure.Elements;
using ZenviNia.Ifc;

namespace ZenviNia.Structure
{
    namespace STRAND7
    {
        /// <summary>
        /// Class Strand7FaceSupport.
        /// Implements the <see cref="ZenviNia.Structure.Elements.Strand7Support" />
        /// </summary>
        /// <see cref="ZenviNia.Structure.Elements.Strand7Support" />
        public class Strand7FaceSupport : Strand7Support
        {
            private bool mPosZ = true;
            /// <summary>
            /// Gets or sets a value indicating whether [face support position z].
            /// </summary>
            /// <value><c>true</c> if [face support position z]; otherwise, <c>false</c>.</value>
            public bool FaceSupportPosZ { get { return mPosZ; } set { mPosZ = value; } }
            private double mNorm = 0;
            /// <summary>
            /// Gets or sets the face support normal.
            /// </summary>
            /// <value>The face support normal.</value>
            public double FaceSupportNormal { get { return mNorm; } set { mNorm = value; } }
            private double mLateral = 0;
            /// <summary>
            /// Gets or sets the face support lateral.
            /// </summary>
            /// <value>The face support lateral.</value>
            public double FaceSupportLateral { get { return mLateral; } set { mLateral = value; } }
            private double mMaxBear = 0;
            /// <summary>
            /// Gets or sets the maximum bearing capacity.
            /// </summary>
            /// <value>The maximum bearing capacity.</value>
            public double MaxBearingCapacity { get { return mMaxBear; } set { mMaxBear = value; } }
            private bool mBearLimit = false;
            /// <summary>
            /// Gets or sets a value indicating whether [bearing limit].
            /// </summary>
            /// <value><c>true</c> if [bearing limit]; otherwise, <c>false</c>.</value>
            public bool BearingLimit { get { return mBearLimit; } set { mBearLimit = value; } }
            /// <summary>
            /// Initializes a new instance of the <see cref="Strand7FaceSupport"/> class.
            /// </summary>
            public Strand7FaceSupport() : base()
            { }

            /// <summary>
            /// Returns a <see cref="System.String" /> that represents this instance.
            /// </summary>
            /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
            public override string ToString()
            {
                // With no version given, the 7.3 layout is used and the element id is 0.
                return ToString(7.3, 0);
            }
            /// <summary>
            /// Converts to string.
            /// </summary>
            /// <param name="version">The version.</param>
            /// <param name="id">The identifier.</param>
            /// <returns>System.String.</returns>
            public string ToString(double version, int id)
            {
                string ret = "FSUPPORT\t" + FreedomCase.ToString() + "\t" + id.ToString() + "\t";
                // Runs at most once because of the break. Before version 7.3 only the normal
                // stiffness and an optional compression-only flag are written.
                while (version < 7.3)
                {
                    ret += FaceSupportNormal.ToString(ggBasic.niDOT);
                    if (CompressionOnly)
                        ret += "\t1";
                    break;
                }
                // From version 7.3 every field is written, and each flag is 1 or 0. POSZ or NEGZ
                // is its own field in front of the normal value.
                while (version >= 7.3)
                {
                    ret += (FaceSupportPosZ ? "POSZ" : "NEGZ") + "\t" + FaceSupportNormal.ToString(ggBasic.niDOT) + "\t" + FaceSupportLateral.ToString(ggBasic.niDOT) + "\t" + Gap.ToString(ggBasic.niDOT) + 
                        "\t" + MaxBearingCapacity.ToString(ggBasic.niDOT) + (CompressionOnly ? "\t1" : "\t0" ) + (BearingLimit ? "\t1" : "\t0");
                    break;
                }
                return ret;
            }
        }
    }
}
