/*
 * Models a distributed load on a beam as up to four load values in one direction, plus start and
 * end offsets. It reads the load from a record, writes it back as text and exports it to IFC.
 * FromFields parses the record and passes the values to the constructor, which picks a
 * configuration from which arguments are NaN. FromFields then replaces that configuration with the
 * type read from the record. ToString writes the same fields back and adds an extra token from
 * version 7.3 on. AddToIfcModel turns the values and offset ratios into a single linear action, a
 * linear two-point configuration, or a list of discrete points along the beam axis.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using ZenviNia;
using ZenviNia.Ifc;
using ZenviNia.Structure;
using ZenviNia.Structure.StructLoads;
using ZenviNia.Structure.Elements;

/// <summary>
/// The base LoadVector is always zero here; the load lives in LoadDirection and the four values
/// below.
/// </summary>
internal class StructLoadDistributed : StructLoadDist
{
    /// <summary>
    /// Fractions of the axis length measured from each end; AddToIfcModel multiplies them by the
    /// length.
    /// </summary>
    internal double StartOffsetRatio, EndOffsetRatio;
    internal DIRECTION LoadDirection;
    internal double LoadAtStart;
    /// <summary>
    /// Every constructor path overwrites these, so a NaN survives only when the argument copied
    /// into it is itself NaN (for example v2End under type 3).
    /// </summary>
    internal double LoadAtSecondPoint = double.NaN, LoadAtThirdPoint = double.NaN, LoadAtEnd = double.NaN;
    /// <summary>
    /// Ranges from 1 to 6. FromFields overwrites whatever the constructor chooses with the type
    /// field of the record.
    /// </summary>
    internal int ConfigurationType = 1;

    /// <summary>
    /// NaN arguments choose the layout. v2 NaN with v3 NaN gives uniform type 1. v2 NaN with v3 set
    /// gives type 3. Otherwise v2End and v3 choose among types 2, 4, 5 and 6. startOffset and endOffset are stored
    /// unchanged afterwards.
    /// </summary>
    internal StructLoadDistributed(int beam, int caseID, bool local, bool projected, DIRECTION dir, double v3, double startOffset, double v1, double v2, double endOffset, double v2End) : base(beam, caseID, local, projected, new Vector3d())
    {
        LoadDirection = dir;
        LoadAtStart = v1;
        // Example: v1 = 5 with v2 and v3 both NaN gives all four values 5 and type 1; v2End is not
        // consulted on that path.
        if (double.IsNaN(v2))
        {
            LoadAtSecondPoint = v1;
            if (double.IsNaN(v3))
            {
                LoadAtThirdPoint = v1;
                LoadAtEnd = v1;
                ConfigurationType = 1;
            }
            else
            {
                LoadAtThirdPoint = v3;
                LoadAtEnd = v2End;
                ConfigurationType = 3;
            }
        }
        else
        {
            // Example: v1 = 2, v2 = 4, v3 NaN and v2End NaN give values 2, 4, 2, 4 and type 2.
            LoadAtSecondPoint = v2;
            if (double.IsNaN(v3))
            {
                LoadAtThirdPoint = v1;
                if (double.IsNaN(v2End))
                {
                    LoadAtEnd = v2;
                    ConfigurationType = 2;
                }
                else
                {
                    // Type 5 keeps the third value equal to v1 but takes its own end value from
                    // v2End.
                    ConfigurationType = 5;
                    LoadAtEnd = v2End;
                }
            }
            else
            {
                // Example: v1 = 1, v2 = 2, v3 = 3 and v2End = 4 give values 1, 2, 3, 4 and type 6;
                // with v2End NaN the end repeats v2 as type 4.
                LoadAtThirdPoint = v3;
                if (double.IsNaN(v2End))
                {
                    LoadAtEnd = v2;
                    ConfigurationType = 4;
                }
                else
                {
                    LoadAtEnd = v2End;
                    ConfigurationType = 6;
                }
            }
        }
        StartOffsetRatio = startOffset;
        EndOffsetRatio = endOffset;
    }
    internal static StructLoadDistributed FromFields(List<string> fields, double version, StructureModel.ScaleFactors scale)
    {
        try
        {
            // fields[1] is the case id and fields[2] the beam id. Records of version 7.3 or later
            // carry one extra field after them, so i shifts every later index by one.
            int caseID = int.Parse(fields[1]), beam = int.Parse(fields[2]), i = version < 7.3 ? 0 : 1;
            DIRECTION dir = DIRECTION.Z;
            // The result of TryParse is not checked. On failure it sets dir to the enum's default
            // value, so the Z initializer does not survive a failed parse.
            Enum.TryParse(fields[i + 3], out dir);
            int type = int.Parse(fields[i + 4]);
            // Only the four load values are multiplied by StressScale; the offset ratios on the
            // next line are kept as written.
            double v1 = double.Parse(fields[i + 5], ggBasic.niDOT) * scale.StressScale, v2 = double.Parse(fields[i + 6], ggBasic.niDOT) * scale.StressScale, v3 = double.Parse(fields[i + 7], ggBasic.niDOT) * scale.StressScale, v2End = double.Parse(fields[i + 8], ggBasic.niDOT) * scale.StressScale;
            double startOffset = double.Parse(fields[i + 9], ggBasic.niDOT), endOffset = double.Parse(fields[i + 10], ggBasic.niDOT);
            // The load is projected only when the optional trailing field exists and its
            // lower-cased text contains a fixed table string.
            bool projected = fields.Count > i + 11 ? fields[i + 11].ToLower().Contains(EmbeddedStringTable.LookupString(10429)) : false;
            // Arguments are passed in a different order from the fields. The explicit type
            // from the file then overrides the configuration the constructor derived. Any parse or
            // index error returns null.
            return new StructLoadDistributed(beam, caseID, false, projected, dir, v3, startOffset, v1, v2, endOffset, v2End) { ConfigurationType = type };
        }
        catch { }
        return null;
    }
    public override string ToString(double version)
    {
        // Local loads write the direction as a number: X becomes 1, Y becomes 2, and Z or any
        // other value stays 3.
        int i = 3;
        switch (LoadDirection)
        {
            case DIRECTION.X: i = 1; break;
            case DIRECTION.Y: i = 2; break;
        }
        // The two layouts differ in their leading string, in writing the direction as that number
        // or as the enum name, and in the projected suffix, which only the non-local layout
        // appends. The 7.3 token matches the index shift in FromFields.
        if (mAxisRef == AxisReference.LOCAL)
            return EmbeddedStringTable.LookupString(10328) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(11169) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(11169) + (version < 7.3 ? "" : EmbeddedStringTable.LookupString(11191)) + i.ToString() + EmbeddedStringTable.LookupString(11169) + ConfigurationType.ToString() + EmbeddedStringTable.LookupString(11169) + LoadAtStart.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + LoadAtSecondPoint.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + LoadAtThirdPoint.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + LoadAtEnd.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + StartOffsetRatio.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + EndOffsetRatio.ToString(ggBasic.niDOT);
        return EmbeddedStringTable.LookupString(11075) + LoadCaseId.ToString() + EmbeddedStringTable.LookupString(11169) + mAppliedTo.ToString() + EmbeddedStringTable.LookupString(11169) + (version < 7.3 ? "" : EmbeddedStringTable.LookupString(11191)) + LoadDirection.ToString() + EmbeddedStringTable.LookupString(11169) + ConfigurationType.ToString() + EmbeddedStringTable.LookupString(11169) + LoadAtStart.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + LoadAtSecondPoint.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + LoadAtThirdPoint.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + LoadAtEnd.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + StartOffsetRatio.ToString(ggBasic.niDOT) + EmbeddedStringTable.LookupString(11169) + EndOffsetRatio.ToString(ggBasic.niDOT) + (mProjected ? EmbeddedStringTable.LookupString(11118) : "");
    }
    internal override void AddToIfcModel(IfcStructuralAnalysisModel model, IfcStructuralLoadCase lc)
    {

        // After the branches, vSecond holds LoadAtStart, vStart holds LoadAtSecondPoint, vEnd
        // holds the third value and vLast the end value. A direction other than X, Y or Z leaves
        // all four zero.
        Vector3d vStart = Vector3d.Zero, vSecond = Vector3d.Zero, vEnd = Vector3d.Zero, vLast = Vector3d.Zero;
        bool local = true;
        // The ordinates are set along the direction in either frame; the action is then flagged
        // local only for a LOCAL load.
        if (local)
        {
            if (LoadDirection == DIRECTION.X)
            {
                vSecond = new Vector3d(LoadAtStart, 0, 0);
                vStart = new Vector3d(LoadAtSecondPoint, 0, 0);
                vEnd = new Vector3d(LoadAtThirdPoint, 0, 0);
                vLast = new Vector3d(LoadAtEnd, 0, 0);
            }
            else if (LoadDirection == DIRECTION.Y)
            {
                vSecond = new Vector3d(0, LoadAtStart, 0);
                vStart = new Vector3d(0, LoadAtSecondPoint, 0);
                vEnd = new Vector3d(0, LoadAtThirdPoint, 0);
                vLast = new Vector3d(0, LoadAtEnd, 0);
            }
            else if (LoadDirection == DIRECTION.Z)
            {
                vSecond = new Vector3d(0, 0, LoadAtStart);
                vStart = new Vector3d(0, 0, LoadAtSecondPoint);
                vEnd = new Vector3d(0, 0, LoadAtThirdPoint);
                vLast = new Vector3d(0, 0, LoadAtEnd);
            }
        }
        local = mAxisRef == AxisReference.LOCAL;

        IfcStructuralLoadLinearForce force = new IfcStructuralLoadLinearForce(model.mDatabase) { Name = mName };
        force.LinearForce = vSecond;
        // The as-cast yields null when the beam's IFC member is not a curve member.
        IfcStructuralCurveMember crvMember = NameResolver.Data.Beams[mAppliedTo].IfcStructMember as IfcStructuralCurveMember;
        int type = ConfigurationType;
        double tol = 1e-9;
        // A type 2 load whose first two values differ by less than 1e-9 is treated as uniform; for
        // example, 3 and 3 become type 1.
        if (type == 2 && Math.Abs(LoadAtStart - LoadAtSecondPoint) < tol) type = 1;
        // A uniform load whose offsets are both below the tolerance becomes one linear action over
        // the whole member, carrying only the first value, and the method stops here.
        if (type == 1 && StartOffsetRatio < tol && EndOffsetRatio < tol)
        {
            new IfcStructuralLinearAction(lc, crvMember, force, local, mProjected) { Name = mName };
            return;
        }
        Line l = NameResolver.Data.Beams[mAppliedTo].GetAxisLine();
        // StartOffsetRatio and EndOffsetRatio act as fractions of the axis length. With len 10,
        // 0.2 and 0.1 give positions 2 and 9.
        double len = l.Length, dLengthA = StartOffsetRatio * len;
        IfcStructuralLoadConfiguration iLoad = null;
        List<IfcStructuralLoadOrResult> loads = new List<IfcStructuralLoadOrResult>();
        List<List<double>> locations = new List<List<double>>();
        IfcStructuralCurveActivityTypeEnum linearType = IfcStructuralCurveActivityTypeEnum.LINEAR;
        // dLengthB is measured from the start of the axis, so it is the end point of the loaded
        // span, not its distance from the far end.
        double dLengthB = len - EndOffsetRatio * len;
        IfcStructuralLoadLinearForce force2 = null;
        // Type 3 has no second value, so force2 stays null and is never added to the lists below.
        if (type != 3)
        {
            force2 = new IfcStructuralLoadLinearForce(model.mDatabase) { Name = mName };
            force2.LinearForce = vStart;
        }
        // Types 1 and 2, and any type below 1, become a two-point configuration: force at dLengthA
        // and force2 at dLengthB.
        if (type <= 2)
            iLoad = new IfcStructuralLoadConfiguration(force, dLengthA, force2, dLengthB) { };
        else
        {
            // Every type above 2 is exported as discrete values, and the loads and locations lists
            // are kept in step, one location per load.
            linearType = IfcStructuralCurveActivityTypeEnum.DISCRETE;
            loads.Add(force);
            locations.Add(new List<double>() { dLengthA });
            // Every type above 3 adds force2 at dLengthB right after force at dLengthA.
            if (type == 2 || type > 3)
            {
                locations.Add(new List<double>() { dLengthB });
                loads.Add(force2);
            }
            // Types 3, 4 and 6 put the third value at position 0, in front of everything already
            // listed.
            if (type == 3 || type == 4 || type == 6)
            {
                IfcStructuralLoadLinearForce ssForce = new IfcStructuralLoadLinearForce(model.mDatabase) { Name = mName };
                ssForce.LinearForce = vEnd;
                loads.Insert(0, ssForce);
                locations.Insert(0, new List<double>() { 0 });
            }
            // Types 3, 5 and 6 append the end value at the full length.
            switch (type)
            {
                case 3:
                case 5:
                case 6:
                    IfcStructuralLoadLinearForce eForce = new IfcStructuralLoadLinearForce(model.mDatabase) { Name = mName };
                    eForce.LinearForce = vLast;
                    loads.Add(eForce);
                    locations.Add(new List<double>() { len });
                    break;
            }
            // Example: type 6 with length 10 and offsets 0.2 and 0.1 lists the third value at 0,
            // LoadAtStart at 2, LoadAtSecondPoint at 9 and LoadAtEnd at 10. Type 3 lists only the
            // third value at 0, LoadAtStart at 2 and LoadAtEnd at 10.
            iLoad = new IfcStructuralLoadConfiguration(loads, locations);
        }
        new IfcStructuralCurveAction(lc, crvMember, iLoad, local, mProjected, linearType) { Name = mName };
    }
}
