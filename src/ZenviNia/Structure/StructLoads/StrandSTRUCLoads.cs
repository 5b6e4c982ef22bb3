/*
 * Defines patch, non-structural mass, spectral direction, spectral factor and table records, each
 * written as one comma-separated text record by its ToString override; those taking a version add
 * a fixed extra field from 7.3. The three mass types also parse such records from field lists,
 * scaling masses by the model's mass scale and returning null when a field is missing or
 * malformed. When added to an IFC model, a mass becomes an ordinary node, beam or face load equal
 * to mass times its load case's gravity, taken from the shared base helper. Spectral records refer
 * to tables only by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Ifc;
namespace ZenviNia.Structure.StructLoads
{
    /// <summary>
    /// Patch load on one plate; the constructor passes the plate as applied-to ID with zero case
    /// and value, and the written record carries no case ID.
    /// </summary>
    public class STRAND7PlatePatchType : StructLoad
    {
        public enum PATCHTYPE
        {
            A, B, C, D, E, F
        }
        public enum EDGESELECT
        {
            ONE, TWO, THREE, FOUR
        }
        public bool mIsQuad = false;
        internal PATCHTYPE PatchType;
        internal EDGESELECT EdgeSelect;
        /// <summary>
        /// Four per-edge factors; the fourth is written only for quad plates and only for type F.
        /// </summary>
        internal double[] EdgeFactors = { 1, 1, 1, 0 };
        public STRAND7PlatePatchType(int plate, PATCHTYPE patchType, EDGESELECT edgeSelect, bool isQuad, double[] edgeFactors) : base(plate, 0, 0)
        {
            PatchType = patchType;
            EdgeSelect = edgeSelect;
            mIsQuad = isQuad;
            // Copies at most four factors and keeps the defaults for the rest, so passing {2, 3}
            // gives {2, 3, 1, 0}; a null array throws here.
            for(int i = 0; i < edgeFactors.Length; i++)
            {
                if (i < EdgeFactors.Length)
                    EdgeFactors[i] = edgeFactors[i];
            }
        }
        public override string ToString(double version)
        {
            // Layout: PTCH, plate, an extra 0 from version 7.3, the patch type's ordinal (A is 0,
            // F is 5), then the edge code from patchTypeValue.
            string resString = "PTCH" + mAppliedTo.ToString() + "," + ((version < 7.3) ? "" : ("0,")) + ((int)PatchType).ToString() + "," + patchTypeValue().ToString();
            // Only type F appends edge factors: three for triangles, four for quads.
            if (PatchType == PATCHTYPE.F)
                resString += "," + EdgeFactors[0].ToString(ggBasic.ni) + "," + EdgeFactors[1].ToString(ggBasic.ni) + "," + EdgeFactors[2].ToString(ggBasic.ni) + (mIsQuad ? ("," + EdgeFactors[3].ToString(ggBasic.ni)) : "");
            return resString;
        }
        /// <summary>
        /// Edge code as a sum of the single-edge values 1, 2, 4 and 8: all of them by default (7
        /// for a triangle, 15 for a quad), one value for B, C and D, and two consecutive values for
        /// E, where FOUR gives 9 = 8 + 1, wrapping round to the first. A and F keep the all-edge
        /// value. EdgeSelect's ordinal indexes the tables, so TWO gives 2 for B and 6 for E.
        /// </summary>
        private int patchTypeValue()
        {
            int patchTypeValue = 7;
            if (mIsQuad)
                patchTypeValue = 15;
            if((PatchType == PATCHTYPE.B || PatchType == PATCHTYPE.C || PatchType == PATCHTYPE.D))
            {
                int[] vals = { 1, 2, 4, 8 };
                patchTypeValue = vals[(int)EdgeSelect];
            }
            else if (PatchType == PATCHTYPE.E)
            {
                int[] vals = { 3, 6, 12, 9 };
                patchTypeValue = vals[(int)EdgeSelect];
            }
            return patchTypeValue;
        }
    }
    /// <summary>
    /// Shared base for the mass records: the mass goes into LoadValue through the base constructor,
    /// alongside a dynamic factor and an offset vector that are written to records but not used
    /// when building IFC loads.
    /// </summary>
    public class STRAND7NonStrMass : StructLoad
    {
        internal double DynamicFactor = 1;
        internal Vector3d Offset = Vector3d.Zero;
        protected STRAND7NonStrMass(int appliedTo, int caseID, double load, double dynFactor, Vector3d offset) : base(appliedTo, caseID, load)
        {
            DynamicFactor = dynFactor;
            Offset = offset;
        }
        /// <summary>
        /// Returns the case's gravity magnitude on its gravity axis with the other two components
        /// zero; any axis other than Z or Y counts as X. It returns Vector3d.Unset, which callers
        /// test with IsValid, when the case is missing, does not use acceleration inertia, or
        /// includes neither structural nor non-structural mass. Z with magnitude -9.81 gives (0, 0,
        /// -9.81).
        /// </summary>
        protected Vector3d loadCaseGravityForNonStructuralMass()
        {
            StructLoadCase slc = getLoadCase();
            if (slc != null)
            {
                if (slc.inertiaType == StructLoadCase.INERTIATYPE.ACCELERATIONS)
                {
                    if (slc.includeMass == StructLoadCase.LCInclude.NonStructuralMass || slc.includeMass == StructLoadCase.LCInclude.StructuralMass)
                    {
                        if (slc.gravityDirection == AXIS.Z)
                            return new Vector3d(0, 0, slc.gravityMagnitude);
                        else if (slc.gravityDirection == AXIS.Y)
                            return new Vector3d(0, slc.gravityMagnitude, 0);
                        else
                            return new Vector3d(slc.gravityMagnitude, 0, 0);
                    }
                }
            }
            return Vector3d.Unset;
        }
    }
    public class STRAND7NodeNonStrMass : STRAND7NonStrMass
    {
        public STRAND7NodeNonStrMass(int appliedTo, int caseID, double mass, double dynFactor, Vector3d offset) : base(appliedTo, caseID, mass, dynFactor, offset)
        { }
        public override string ToString(double version)
        {
            // Unlike the load records, the extra field from 7.3 is 1 here; then mass, dynamic
            // factor and the three offset components follow.
            return "LDM" + LoadCaseId.ToString() + "," + mAppliedTo.ToString() + "," + (version < 7.3 ? "" : "1,") + LoadValue.ToString(ggBasic.niDOT) + "," + DynamicFactor.ToString(ggBasic.niDOT) + "," + Offset.X.ToString(ggBasic.niDOT) + "," + Offset.Y.ToString(ggBasic.niDOT) + "," + Offset.Z.ToString(ggBasic.niDOT);
        }
        /// <summary>
        /// Reads case ID from field 1 and node from field 2, mass from field 4 (5 from version 7.3)
        /// times MassScale, then dynamic factor and offsets starting six fields after the mass: at
        /// 7.3 they are fields 11 to 14. Offsets and dynamic factor are not scaled.
        /// </summary>
        internal static STRAND7NodeNonStrMass ParseNodeMass(List<string> fields, double analVersion, StructureModel.ScaleFactors scaleFactors)
        {
            // A short list or an unparsable field ends in the empty catch, and the method returns
            // null.
            try
            {
                int caseIndex = 1, appliedToIndex = 2;
                int index = (analVersion < 7.3 ? 4 : 5);
                double mass = double.Parse(fields[index], ggBasic.niDOT) * scaleFactors.MassScale;
                int index2 = index + 6;
                double dynamicFactor = double.Parse(fields[index2++], ggBasic.niDOT);
                double offsetX = double.Parse(fields[index2++], ggBasic.niDOT);
                double offsetY = double.Parse(fields[index2++], ggBasic.niDOT);
                double offsetZ = double.Parse(fields[index2++], ggBasic.niDOT);
                return new STRAND7NodeNonStrMass(int.Parse(fields[appliedToIndex]), int.Parse(fields[caseIndex]), mass, dynamicFactor, new Vector3d(offsetX, offsetY, offsetZ));
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Emits a node load of mass times case gravity, or nothing when the gravity is Unset; the
        /// temporary load takes this load's Model before being added.
        /// </summary>
        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase mIfcCase)
        {
            Vector3d grav = loadCaseGravityForNonStructuralMass();
            if (!grav.IsValid)
                return;
            // Mass 2 with gravity (0, 0, -9.81) gives a force of (0, 0, -19.62) and zero moment.
            StructLoadNode sln = new StructLoadNode(mAppliedTo, LoadCaseId, 0, LoadValue * grav, Vector3d.Zero);
            sln.Model = Model;
            sln.AddToIfcModel(m, mIfcCase);
            return;
        }
    }
    public class STRAND7BeamNonStrMass : STRAND7NonStrMass
    {
        /// <summary>
        /// Written and stored as the ordinal plus one, so PA is 1 and P1_PA_PB_P2 is 6.
        /// </summary>
        public enum NSMASSTYPE
        {
            PA, PA_PB, P1_PA_P2, P1_PA_PB, PA_PB_P2, P1_PA_PB_P2
        }
        public NSMASSTYPE mMassType = NSMASSTYPE.P1_PA_PB_P2;
        internal double MassP1, MassP2, MassPA, MassPB;
        internal double PositionA = 0.25, PositionB = 0.75;
        /// <summary>
        /// Passes zero as the base load value; the masses live in their own fields, and
        /// DynamicFactor and Offset are assigned again with the same values.
        /// </summary>
        public STRAND7BeamNonStrMass(int beam, int caseID, NSMASSTYPE massType, double massP1, double massPA, double massPB, double massP2, double positionA, double positionB, double dynFactor, Vector3d offset) : base(beam, caseID, 0, dynFactor, offset)
        {
            mMassType = massType;
            MassP1 = massP1;
            MassP2 = massP2;
            MassPA = massPA;
            MassPB = massPB;
            PositionA = positionA;
            PositionB = positionB;
            DynamicFactor = dynFactor;
            Offset = offset;
        }
        public override string ToString(double version)
        {
            int nsType = 1 + (int)mMassType;
            // Field order is type code, PA, PB, P1, P2, the two positions, dynamic factor and
            // offset, matching what ParseBeamMass reads.
            return "LDBM" + LoadCaseId.ToString() + "," + mAppliedTo.ToString() + "," + (version < 7.3 ? "" : "1,") + nsType + "," + MassPA.ToString(ggBasic.niDOT) + "," + MassPB.ToString(ggBasic.niDOT) + "," + MassP1.ToString(ggBasic.niDOT) + "," + MassP2.ToString(ggBasic.niDOT) + "," + PositionA.ToString(ggBasic.niDOT) + "," + PositionB.ToString(ggBasic.niDOT) + "," + DynamicFactor.ToString(ggBasic.niDOT) + "," + Offset.X.ToString(ggBasic.niDOT) + "," + Offset.Y.ToString(ggBasic.niDOT) + "," + Offset.Z.ToString(ggBasic.niDOT);
        }
        internal static STRAND7BeamNonStrMass ParseBeamMass(List<string> fields, double analVersion, StructureModel.ScaleFactors mScaleFactors)
        {
            try
            {
                // Type code is field 3 (4 from version 7.3) and the rest follow in record order,
                // so at 7.3 PA is field 5, the positions are 9 and 10 and the offsets 12 to 14.
                // Masses are scaled by MassScale; positions, dynamic factor and offsets are not.
                int caseIndex=1, appliedToIndex = 2, index = (analVersion < 7.3 ? 3 : 4);
                NSMASSTYPE mType = (NSMASSTYPE)(int.Parse(fields[index++]) - 1);
                double massPA = double.Parse(fields[index++], ggBasic.niDOT) * mScaleFactors.MassScale;
                double massPB = double.Parse(fields[index++], ggBasic.niDOT) * mScaleFactors.MassScale;
                double massP1 = double.Parse(fields[index++], ggBasic.niDOT) * mScaleFactors.MassScale;
                double massP2 = double.Parse(fields[index++], ggBasic.niDOT) * mScaleFactors.MassScale;
                double positionA = double.Parse(fields[index++], ggBasic.niDOT);
                double positionB = double.Parse(fields[index++], ggBasic.niDOT);
                double dynamicFactor = double.Parse(fields[index++], ggBasic.niDOT);
                double offsetX = double.Parse(fields[index++], ggBasic.niDOT);
                double offsetY = double.Parse(fields[index++], ggBasic.niDOT);
                double offsetZ = double.Parse(fields[index++], ggBasic.niDOT);
                return new STRAND7BeamNonStrMass(int.Parse(fields[appliedToIndex]), int.Parse(fields[caseIndex]), mType, massP1, massPA, massPB, massP2, positionA, positionB, dynamicFactor, new Vector3d(offsetX, offsetY, offsetZ));
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Builds one distributed load per nonzero gravity component, each with the four masses
        /// times that component; since the gravity helper sets only one axis, at most one load is
        /// emitted, and none when gravity is Unset.
        /// </summary>
        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase mIfcCase)
        {
            Vector3d grav = loadCaseGravityForNonStructuralMass();
            if (!grav.IsValid)
                return;
            double gravFactor = Math.Abs(grav.Z);
            if (gravFactor > 0)
            {
                double val = grav.Z;
                double p1 = MassP1 * val;
                double p2 = MassP2 * val;
                double pa = MassPA * val;
                double pb = MassPB * val;
                // Argument order is P1, position A, PA, PB, position B, P2, which differs from the
                // record's field order.
                StructLoadDistributed strandLoad = new StructLoadDistributed(mAppliedTo, LoadCaseId, false, false, DIRECTION.Z, p1, PositionA, pa, pb, PositionB, p2);
                strandLoad.Model = Model;
                // Carries the same one-based mass type code as the LDBM record.
                strandLoad.ConfigurationType = 1 + (int)mMassType;
                strandLoad.AddToIfcModel(m, mIfcCase);
            }
            if (Math.Abs(grav.Y) > 0)
            {
                double val = grav.Y;
                double p1 = MassP1 * val;
                double p2 = MassP2 * val;
                double pa = MassPA * val;
                double pb = MassPB * val;
                StructLoadDistributed strandLoad = new StructLoadDistributed(mAppliedTo, LoadCaseId, false, false, DIRECTION.Y, p1, PositionA, pa, pb, PositionB, p2);
                strandLoad.Model = Model;
                strandLoad.ConfigurationType = 1 + (int)mMassType;
                strandLoad.AddToIfcModel(m, mIfcCase);
            }
            if (Math.Abs(grav.X) > 0)
            {
                double val = grav.X;
                double p1 = MassP1 * val;
                double p2 = MassP2 * val;
                double pa = MassPA * val;
                double pb = MassPB * val;
                StructLoadDistributed strandLoad = new StructLoadDistributed(mAppliedTo, LoadCaseId, false, false, DIRECTION.X, p1, PositionA, pa, pb, PositionB, p2);
                strandLoad.Model = Model;
                strandLoad.ConfigurationType = 1 + (int)mMassType;
                strandLoad.AddToIfcModel(m, mIfcCase);
            }
        }
    }
    public class STRAND7PlateNonStrMass : STRAND7NonStrMass
    {
        public STRAND7PlateNonStrMass(int plate, int caseID, double mass, double dynFactor, Vector3d offset) : base(plate, caseID, mass, dynFactor, offset)
        { }
        public override string ToString(double version)
        {
            return "LDPM" + LoadCaseId.ToString() + "," + mAppliedTo.ToString() + "," + (version < 7.3 ? "" : "1,") + LoadValue.ToString(ggBasic.niDOT) + "," + DynamicFactor.ToString(ggBasic.niDOT) + "," + Offset.X.ToString(ggBasic.niDOT) + "," + Offset.Y.ToString(ggBasic.niDOT) + "," + Offset.Z.ToString(ggBasic.niDOT);
        }
        /// <summary>
        /// Same layout as the written LDPM record: case in field 1, plate in field 2, mass at field
        /// 3 (4 from version 7.3) times MassScale, then dynamic factor and the three offsets,
        /// fields 5 to 8 at 7.3. Returns null on any failure.
        /// </summary>
        internal static STRAND7PlateNonStrMass ParsePlateMass(List<string> fields, double analVersion, StructureModel.ScaleFactors mFactor)
        {
            try
            {
                int caseIndex = 1, appliedToIndex = 2;
                int index = (analVersion < 7.3 ? 3 : 4);
                double mass = double.Parse(fields[index], ggBasic.niDOT)*mFactor.MassScale;
                int index2 = index + 1;
                double dynamicFactor =double.Parse(fields[index2++], ggBasic.niDOT);
                double offsetX = double.Parse(fields[index2++], ggBasic.niDOT);
                double offsetY = double.Parse(fields[index2++], ggBasic.niDOT);
                double offsetZ = double.Parse(fields[index2++], ggBasic.niDOT);
                return new STRAND7PlateNonStrMass(int.Parse(fields[appliedToIndex]), int.Parse(fields[caseIndex]), mass, dynamicFactor, new Vector3d(offsetX, offsetY, offsetZ));
            }
            catch { }
            return null;
        }
        internal override void AddToIfcModel(IfcStructuralAnalysisModel m, IfcStructuralLoadCase mIfcCase)
        {
            Vector3d grav = loadCaseGravityForNonStructuralMass();
            if (!grav.IsValid)
                return;
            // The face load takes the case ID first and the plate second, the reverse of the node
            // load call, with mass times gravity as its load vector.
            StructLoad2DFace sln = new StructLoad2DFace(LoadCaseId, mAppliedTo, false, LoadValue * grav);
            sln.Model = Model;
            sln.AddToIfcModel(m, mIfcCase);
            return;
        }
    }
    /// <summary>
    /// Direction record for spectral loading: a named vector linked to a table by ID.
    /// </summary>
    public class STRAND7SpectralDirectionVector : StructLoad
    {
        public Vector3d mVector;
        public int mTableID;
        public STRAND7SpectralDirectionVector() : base()
        { }
        public STRAND7SpectralDirectionVector(string name, Vector3d vector, STRAND7Table table) : base()
        {
            Name = name;
            mVector = vector;
            mTableID = table.ID;
        }
        public override string ToString()
        {
            // Overrides the parameterless ToString; the name follows DIRV with no comma and is
            // followed by a fixed 0 field.
            return "DIRV" + Name + ",0," + mTableID.ToString() + "," + mVector.X.ToString(ggBasic.ni) + "," + mVector.Y.ToString(ggBasic.ni) + "," + mVector.Z.ToString(ggBasic.ni);
        }
    }
    /// <summary>
    /// Named list of load case IDs, each paired by position with a table ID.
    /// </summary>
    public class STRAND7SpectralLoadFactor : StructLoad
    {
        public List<int> mCaseIds;
        public List<int> mTableIds;
        public STRAND7SpectralLoadFactor() : base()
        { }
        public STRAND7SpectralLoadFactor(string name, List<int> loadCases, List<STRAND7Table> table)
        {
            Name = name;
            mCaseIds = loadCases;
            mTableIds = table.Select(a => a.ID).ToList();
        }
        public override string ToString()
        {
            // Layout: LFSC, name, 0, member count, then case ID and table ID per member; mTableIds
            // needs at least as many entries as mCaseIds or the loop throws.
            string resString = "LFSC" + Name + ",0," + mCaseIds.Count.ToString();
            for(int i=0; i < mCaseIds.Count; i++)
            {
                resString += "," + mCaseIds[i].ToString() + "," + mTableIds[i].ToString();
            }
            return resString;
        }
    }
    /// <summary>
    /// Table of value pairs written as one record whose tag is the table type's enum name.
    /// </summary>
    public class STRAND7Table : StructObj
    {
        public enum STRAND7TABLETYPE
        {
            AccTimeTbl, ForceDispTbl, FrequencyTbl, MomentCurvTbl, MomentRotationDegTbl, MomentRotationRadTbl, PeriodTbl, PositionTbl, StrainTimeTbl, StressStrainTbl, TemperatureTbl, TimeTbl, VelocityTbl
        }
        public enum STRAND7FACTORUNIT
        {
            None, Displacement, Velocity, Acceleration, DisplacementPSD, VelocityPSD, AccelerationPSD
        }
        public enum STRAND7TIMEUNIT
        {
            s, m, h, d
        }
        public STRAND7FACTORUNIT mFactorUnit;
        public STRAND7TIMEUNIT mTimeUnit;
        public STRAND7TABLETYPE mType;
        public List<Tuple<double, double>> mValues;
        public STRAND7Table() : base()
        { }
        public STRAND7Table(int id, string name, STRAND7TABLETYPE tableType, List<Tuple<double, double>> values) : base(id, name)
        {
            mType = tableType;
            mValues = values;
        }
        public override string ToString()
        {
            // Only frequency and period tables add the factor unit, and only strain-time and time
            // tables add the time unit, both as enum names; every pair then adds two fields, so a
            // time table in seconds starts TimeTbl, ID, name, s before the flattened pairs.
            string resString = mType.ToString() + "," + ID.ToString() + "," + Name;
            if (mType == STRAND7TABLETYPE.FrequencyTbl || mType == STRAND7TABLETYPE.PeriodTbl)
                resString += "," + mFactorUnit.ToString();
            if (mType == STRAND7TABLETYPE.StrainTimeTbl || mType == STRAND7TABLETYPE.TimeTbl)
                resString += "," + mTimeUnit.ToString();
            // Values are written with ggBasic.ni like the other writers.
            foreach (Tuple<double, double> item in mValues)
                resString += "," + item.Item1.ToString(ggBasic.ni) + "," + item.Item2.ToString(ggBasic.ni);
            return resString;
        }
    }
}
