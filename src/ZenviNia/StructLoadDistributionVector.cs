/*
 * Holds a vector load with an offset fraction and eccentricity, and writes it as one
 * comma-separated LDSR record whose field count depends on the version.
 */
using Rhino.Geometry;
using ZenviNia;
using ZenviNia.Ifc;
using ZenviNia.Structure.StructLoads;

internal class StructLoadDistributionVector : StructLoadDist
{
    double mOffsetFrac = 0, mEccentricity = 0;
    internal StructLoadDistributionVector(int caseId, int appliedTo, Vector3d load, double offRatio, double offEcc) : base(appliedTo, caseId, false, false, load)
    {
        mOffsetFrac = offRatio;
        mEccentricity = offEcc;
    }
    public override string ToString(double version)
    {
        // From version 7.3 a fixed 0 field follows the applied-to ID; earlier versions omit it.
        return "LDSR" + LoadCaseId.ToString() + "," + mAppliedTo.ToString() + "," + (version < 7.3 ? "" : "0,") + LoadVector.X.ToString(ggBasic.niDOT) + "," + LoadVector.Y.ToString(ggBasic.niDOT) + "," + LoadVector.Z.ToString(ggBasic.niDOT) + "," + mOffsetFrac.ToString(ggBasic.niDOT) +  "," + mEccentricity.ToString(ggBasic.niDOT);
    }
}
