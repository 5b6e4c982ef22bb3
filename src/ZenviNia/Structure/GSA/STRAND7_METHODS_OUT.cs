/*
 * Holds meshing options for regions and load-case records that turn into comma-separated text
 * lines, each starting with a keyword. StructLoadCase.ToString writes a record that Parse and
 * FromFields can read back. The read covers ID, name, inertia type, gravity and the mass-include
 * flag, but not the acceleration blocks. ToIfcStructuralLoadCase builds an IFC load case from the
 * same state and keeps it in ifcLoadCase. STRAND7LoadCaseSeismic overrides Keyword and ToString
 * with its own layout, and FreedomCase writes a separate record of restraint flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Ifc;
using ZenviNia.Structure.GSA;

namespace ZenviNia.Structure.GSA
{
     using StructLists; using StructLoads;
    /// <summary>
    /// Common base for the meshing option sets; RegionAttributes.mMeshTools holds either
    /// CM2_MESHTOOLS or QUADBUILD through this type.
    /// </summary>
    public class MESHTOOLS
    { 
        public MESHTOOLS() { }
    }
    public class CM2_MESHTOOLS : MESHTOOLS
    { 
        public bool mCreateTriangles;
        public bool mSplitQuads = true;
        public int mOptimumLevel = 3;
        public bool mOddElements;
        public double mTarget = 1, mMaxGradient = 0.5, mShapeWeight = 0.6; 
    }
    public class QUADBUILD : MESHTOOLS
    {
        public MESHGENSTEP mStep;
        public MESHGENSPEED mSpeed;
        public MESHGENDENSITY mDensity = MESHGENDENSITY.SPARSE;
    }
     
    public class RegionAttributes
    {
        public REGIONTYPE mType = REGIONTYPE.TWOD_MESH;
        /// <summary>
        /// A new RegionAttributes starts with a CM2_MESHTOOLS object, so its triangle, quad-split
        /// and gradient defaults apply until the field is replaced.
        /// </summary>
        public MESHTOOLS mMeshTools = new CM2_MESHTOOLS();
        public MESHGenElem mElem;
        public MESHGENCAD mCad;
        public MESHGENBANDWIDTH mBandWidth = MESHGENBANDWIDTH.NO;
        public MESHGENOFFSET mOffset = MESHGENOFFSET.NO;
        public MESHGENMEMB mMemb = MESHGENMEMB.NO;
        public MESHGENSS mSoilSpring = MESHGENSS.NO;
        public MESHINGOPTION mOption;
        public bool mQuadMesh = true;
        public int mLoID = 1;
        public double mElementSize = 0.1;
        public string mName = "";
        public int mGrid;
        public System.Drawing.Color mCol = System.Drawing.Color.Empty;
        public RegionAttributes() { }
        /// <summary>
        /// Copies a fixed subset of fields. mQuadMesh, mLoID, mElementSize, mName and mCol are not
        /// copied and keep their initial values. mMeshTools is copied as a reference, so both
        /// objects then share one tool-settings object.
        /// </summary>
        public RegionAttributes(RegionAttributes atts)
        { mType = atts.mType; mMeshTools = atts.mMeshTools; mElem = atts.mElem; mCad = atts.mCad; mBandWidth = atts.mBandWidth; mOffset = atts.mOffset; mMemb = atts.mMemb; mSoilSpring = atts.mSoilSpring; mOption = atts.mOption; mGrid = atts.mGrid; }
    }
}
namespace ZenviNia.Structure.StructLoads
{
    using GSA; 
    /// <summary>
    /// A freedom case written as a single FREEDOM_CASE record. It holds a case type, a rigid-body
    /// flag and six restraint flags, three translations and three rotations.
    /// </summary>
    public class FreedomCase : StructObj
    {
        /// <summary>
        /// ToString writes the ordinal of this enum, so the order of its values is part of the
        /// record: Normal is 0 and DoubleSymmetryZ is 7. Reordering the values changes the output.
        /// </summary>
        public enum FreedomCaseType { Normal, FreeBodyInertiaRelief, SingleSymmetryXY, SingleSymmetryYZ, SingleSymmetryZX, DoubleSymmetryX, DoubleSymmetryY, DoubleSymmetryZ } 
        private FreedomCaseType caseType;
        private bool removeRigidBody;
        private bool restrainDX;
        private bool restrainDY;
        private bool restrainDZ;
        private bool restrainRX;
        private bool restrainRY;
        private bool restrainRZ;
        public FreedomCaseType CaseType { get  => caseType; set { caseType = value;  } }
        public bool RemoveRigidBody { get => removeRigidBody; set { removeRigidBody = value;  } }
        public bool RestrainDX { get => restrainDX; set { restrainDX = value;  } }
        public bool RestrainDY { get => restrainDY; set { restrainDY = value;  } }
        public bool RestrainDZ { get => restrainDZ; set { restrainDZ = value;  } }
        public bool RestrainRX { get => restrainRX; set { restrainRX = value;  } }
        public bool RestrainRY { get => restrainRY; set { restrainRY = value;  } }
        public bool RestrainRZ { get => restrainRZ; set { restrainRZ = value;  } }
        public FreedomCase(int id, string name) : base(id,name) { }
        /// <summary>Keyword the record starts with.</summary>
        internal string Keyword { get { return "FREEDOM_CASE"; } }
        public override string ToString()
        {
            // Each restraint flag adds "1" when set and "0" when clear, with no separator, so the
            // field holds six digits. For example, DX and RZ set gives "100001".
            return Keyword + ","+ID.ToString() + ",1," + ((int)CaseType).ToString() + (RemoveRigidBody?",1":",0") + ",1," +Name+",0," + (RestrainDX?"1":"0") + (RestrainDY ? "1":"0") + (RestrainDZ ? "1":"0") + (RestrainRX ? "1":"0") +(RestrainRY ? "1":"0") + (RestrainRZ ? "1":"0");
        }
    }

    /// <summary>
    /// A load case with inertia settings and optional acceleration data. It can be written to a
    /// LOAD_CASE record, read back from one, or converted to an IFC structural load case.
    /// </summary>
    public class StructLoadCase : StructLoadAggregate, IResultCase
    {
        /// <summary>
        /// ToString writes the ordinal of LCInclude after END_INC, and FromFields casts it back.
        /// AllMass is 3.
        /// </summary>
        public enum LCInclude { NONE, StructuralMass, NonStructuralMass, AllMass } // StructuralMass NonStructuralMass AllMass
        /// <summary>
        /// The ordinal is written as the third field of the record. GRAVITY is 1, and only that
        /// value lets a GRAV block be written.
        /// </summary>
        public enum INERTIATYPE {  NONE, GRAVITY, ACCELERATIONS }// none,gravity,accelerations
        public enum TYPE { DEAD, IMPOSED, WIND, SNOW, NOTIONAL, SEISMIC, UNDEF }
        public enum TYPE2 { UNDEF, PERM_SELF, PERM_SOIL, PERM_EQUIV, PRESTRESS, VAR_IMP, VAR_ROOF, VAR_WIND, VAR_SNOW, VAR_RAIN, VAR_TEMP, VAR_EQUIV, ACCIDENTAL, EQE_ACC }
         

        /// <summary>
        /// Constructors that take no mass argument keep AllMass. That value also lets
        /// ToIfcStructuralLoadCase set a self-weight vector.
        /// </summary>
        internal LCInclude includeMass = LCInclude.AllMass;
        internal INERTIATYPE inertiaType;
        /// <summary>
        /// Stays Z unless a constructor or a parsed GRAV block sets it, so a record with no GRAV
        /// block reads back with Z.
        /// </summary>
        internal AXIS gravityDirection = AXIS.Z;
        internal double gravityMagnitude;
        internal double auxiliaryValue;
        /// <summary>
        /// Drives ConvertToIfcActionType and ConvertToIfcActionSource in ToIfcStructuralLoadCase.
        /// Only the (caseID, title, TYPE, bridge) constructor sets it, so it is DEAD, the first
        /// value, otherwise.
        /// </summary>
        public TYPE mType;  
        public bool mBridge;
        public class Acceleration
        {
            private double accelerationX;
            private double accelerationY;
            private double accelerationZ;
            public double AccelerationX { get => accelerationX; set { accelerationX = value; } }
            public double AccelerationY { get => accelerationY; set { accelerationY = value; } }
            public double AccelerationZ { get => accelerationZ; set { accelerationZ = value; } }
            public Acceleration(double x, double y, double z) { AccelerationX = x; AccelerationY = y; AccelerationZ = z; }
        }
        public class AngularAcceleration
        {
            private double angularAccelerationX;
            private double angularAccelerationY;
            private double angularAccelerationZ;
            public double AngularAccelerationX { get => angularAccelerationX; set { angularAccelerationX = value; } }
            public double AngularAccelerationY { get => angularAccelerationY; set { angularAccelerationY = value; } }
            public double AngularAccelerationZ { get => angularAccelerationZ; set { angularAccelerationZ = value; } }
            public AngularAcceleration(double x, double y, double z) { AngularAccelerationX = x; AngularAccelerationY = y; AngularAccelerationZ = z; }
        }
        public class AngularVelocity
        {
            private double angularVelocityX;
            private double angularVelocityY;
            private double angularVelocityZ;
            public double AngularVelocityX { get => angularVelocityX; set { angularVelocityX = value; } }
            public double AngularVelocityY { get => angularVelocityY; set { angularVelocityY = value; } }
            public double AngularVelocityZ { get => angularVelocityZ; set { angularVelocityZ = value; } }
            public AngularVelocity(double x, double y, double z) { AngularVelocityX = x; AngularVelocityY = y; AngularVelocityZ = z; }
        }
        public class AngularOrigin
        {
            private double angularOriginX;
            private double angularOriginY;
            private double angularOriginZ;
            public double AngularOriginX { get => angularOriginX; set { angularOriginX = value; } }
            public double AngularOriginY { get => angularOriginY; set { angularOriginY = value; } }
            public double AngularOriginZ { get => angularOriginZ; set { angularOriginZ = value; } }
            public AngularOrigin(double x, double y, double z) { AngularOriginX = x; AngularOriginY = y; AngularOriginZ = z; }
        }
        public Acceleration mAcceleration { get; set; }
        public AngularAcceleration mAngularAcceleration { get; set; }
        public AngularVelocity mAngularVelocity { get; set; }
        public AngularOrigin mAngularOrigin { get; set; }
        private string description = "";
        internal List<StructLoad> loads = new List<StructLoad>();

        public StructLoadCase(int caseID, string name, INERTIATYPE type) : base(caseID,name)
        { inertiaType = type;  }
        public StructLoadCase(int caseID, string name, INERTIATYPE type, LCInclude massIncluded) : base(caseID, name) {  inertiaType = type; includeMass = massIncluded; }
        public StructLoadCase(int caseID, string name, INERTIATYPE type, LCInclude massIncluded, AXIS gravitydirection, double gravitymagnitude) : base(caseID, name)
        { inertiaType = type;  gravityDirection = gravitydirection; gravityMagnitude = gravitymagnitude; includeMass = massIncluded;  }
        /// <summary>Keyword the record starts with; FromFields reads records that start with it.</summary>
        internal virtual string Keyword { get { return "LOAD_CASE"; } }
        public override string ToString()
        {
                // Commas are removed from the name so it cannot split the comma-separated record,
                // and it is quoted so it stays one field. The trailing comma leaves an empty field
                // before the optional blocks.
                string rval = Keyword + ","+ID.ToString() + "," + ((int)inertiaType).ToString() + ",\"" + Name.Replace(",", "").Replace("\"", "") + "\",";
            // The GRAV block is written only when the inertia type is GRAVITY and the magnitude's
            // absolute value exceeds 0.1. Direction is the AXIS ordinal plus one, and FromFields
            // subtracts one. For example, a magnitude of 0.05 is dropped, and parsing then gives
            // magnitude 0 with direction Z.
            if (inertiaType == INERTIATYPE.GRAVITY)
                if (System.Math.Abs(gravityMagnitude) > 0.1)
                    rval += ",GRAV," + ((int)gravityDirection + 1).ToString() + "," + gravityMagnitude.ToString(ggBasic.niDOT);
            // END_INC and the mass-include ordinal are always written, so any record from this
            // method carries them.
            rval += ",END_INC," + ((int)includeMass).ToString();
            // Each optional block has a marker: 1 for linear acceleration, 2 for angular velocity,
            // 3 for angular acceleration, each followed by X, Y and Z. A null object leaves its
            // block out.
            if (mAcceleration != null)
                rval += ",1," + mAcceleration.AccelerationX.ToString(ggBasic.niDOT) + "," + mAcceleration.AccelerationY.ToString(ggBasic.niDOT) + "," + mAcceleration.AccelerationZ.ToString(ggBasic.niDOT);
            if (mAngularVelocity != null)
                rval += ",2," + mAngularVelocity.AngularVelocityX.ToString(ggBasic.niDOT) + "," + mAngularVelocity.AngularVelocityY.ToString(ggBasic.niDOT) + "," + mAngularVelocity.AngularVelocityZ.ToString(ggBasic.niDOT);
            if (mAngularAcceleration != null)
                rval += ",3," + mAngularAcceleration.AngularAccelerationX.ToString(ggBasic.niDOT) + "," + mAngularAcceleration.AngularAccelerationY.ToString(ggBasic.niDOT) + "," + mAngularAcceleration.AngularAccelerationZ.ToString(ggBasic.niDOT);
            return rval;
        }
        public static StructLoadCase Parse(string str) { return FromFields(getFields(str)); }
        /// <summary>
        /// Returns null when fields is null or empty, or when the first field, with leading spaces
        /// trimmed and case ignored, is not LOAD_CASE. A LOAD_CASE_SEISMIC record therefore yields
        /// null.
        /// </summary>
        internal static StructLoadCase FromFields(List<string> fields)
        {
            if (fields != null)
            {
                if (fields.Count >= 1)
                {
                    if (String.Compare(fields[0].TrimStart(), "LOAD_CASE", true) == 0)
                    {
                        // Only Count >= 1 was checked, so a record with fewer than four fields
                        // throws here. Quotes are stripped from the name, and the inertia type is
                        // cast from its ordinal.
                        StructLoadCase rval = new StructLoadCase(int.Parse(fields[1]),fields[3].Replace("\"",""), (StructLoadCase.INERTIATYPE)int.Parse(fields[2]));
                        // Scans from index 4 for the GRAV and END_INC keywords. Every other field,
                        // acceleration blocks included, is skipped.
                        for (int i = 4; i < fields.Count; i++)
                        {
                            // Consumes the next two fields as direction and magnitude, moving i
                            // past them. If GRAV is the last or next-to-last field, the index runs
                            // past the list and throws.
                            if (String.Compare(fields[i], "GRAV", true) == 0)
                            {
                                int dir = int.Parse(fields[++i]);rval.gravityDirection = (AXIS)(dir - 1);
                                rval.gravityMagnitude = double.Parse(fields[++i], ggBasic.niDOT);
                            }
                            if (String.Compare(fields[i], "END_INC", true) == 0)
                            {
                                int includes = int.Parse(fields[++i]); rval.includeMass = (LCInclude)includes;
                            }
                        }

                        return rval;
                    }
                }
            }
            return null;
        }

        public string Description { get => description; set { description = value; } }
        /// <summary>
        /// Maps IFC action sources to TYPE, with any unlisted source giving UNDEF. Round trips are
        /// not symmetric. SYSTEM_IMPERFECTION gives NOTIONAL, but NOTIONAL converts back to
        /// USERDEFINED, which then gives UNDEF.
        /// </summary>
        internal static TYPE ConvertActionSourceType(IfcActionSourceTypeEnum type)
        {
            if (type == IfcActionSourceTypeEnum.DEAD_LOAD_G)
                return TYPE.DEAD;
            else if (type == IfcActionSourceTypeEnum.LIVE_LOAD_Q)
                return TYPE.IMPOSED;
            else if (type == IfcActionSourceTypeEnum.WIND_W)
                return TYPE.WIND;
            else if (type == IfcActionSourceTypeEnum.SNOW_S)
                return TYPE.SNOW;
            else if (type == IfcActionSourceTypeEnum.SYSTEM_IMPERFECTION)
                return TYPE.NOTIONAL;
            else if (type == IfcActionSourceTypeEnum.EARTHQUAKE_E)
                return TYPE.SEISMIC;
            else return TYPE.UNDEF;
        }
        internal static IfcActionSourceTypeEnum ConvertToIfcActionSource(TYPE type)
        {
            if (type == TYPE.DEAD)
                return IfcActionSourceTypeEnum.DEAD_LOAD_G;
            else if (type == TYPE.IMPOSED)
                return IfcActionSourceTypeEnum.LIVE_LOAD_Q;
            else if (type == TYPE.WIND)
                return IfcActionSourceTypeEnum.WIND_W;
            else if (type == TYPE.SNOW)
                return IfcActionSourceTypeEnum.SNOW_S;
            else if (type == TYPE.SEISMIC)
                return IfcActionSourceTypeEnum.EARTHQUAKE_E;
            else return IfcActionSourceTypeEnum.USERDEFINED;
        }
        /// <summary>
        /// DEAD maps to a permanent action and IMPOSED, WIND, SNOW and SEISMIC to variable ones.
        /// NOTIONAL and UNDEF map to NOTDEFINED.
        /// </summary>
        internal static IfcActionTypeEnum ConvertToIfcActionType(TYPE type)
        {
            if (type == TYPE.DEAD)
                return IfcActionTypeEnum.PERMANENT_G;
            else if (type == TYPE.IMPOSED || type == TYPE.WIND || type == TYPE.SNOW || type == TYPE.SEISMIC)
                return IfcActionTypeEnum.VARIABLE_Q;
            else return IfcActionTypeEnum.NOTDEFINED;
        }
        internal IfcStructuralLoadCase ifcLoadCase;
        internal IfcStructuralLoadCase ToIfcStructuralLoadCase(IfcStructuralAnalysisModel model)
        {
            // The IFC case takes Name as its name, and its description holds ID as text.
            IfcStructuralLoadCase loadCase = new IfcStructuralLoadCase(model, Name);
            loadCase.Guid = Guid;
            loadCase.Description = ID.ToString();
            // Each call builds a new IFC case and replaces the one kept from any earlier call.
            ifcLoadCase = loadCase;
            // A self-weight vector is set only when structural mass is included and the
            // magnitude's absolute value exceeds 0.001. It is the axis unit vector times magnitude
            // over standard gravity, 9.80665. For example, Z with -9.80665 gives (0, 0, -1). Any
            // direction other than Z or X falls to the Y axis.
            if (includeMass == LCInclude.StructuralMass || includeMass == LCInclude.AllMass)
            {
                if (Math.Abs(gravityMagnitude) > 0.001)
                    ifcLoadCase.SelfWeightVector = (gravityDirection == AXIS.Z ? Vector3d.ZAxis : (gravityDirection == AXIS.X ? Vector3d.XAxis : Vector3d.YAxis)) * gravityMagnitude / 9.80665;
            }
            ifcLoadCase.ActionType = ConvertToIfcActionType(mType);
            ifcLoadCase.ActionSource = ConvertToIfcActionSource(mType);
            return ifcLoadCase;
        }
        public StructLoadCase() { }
        public StructLoadCase(int caseID, string title, TYPE type, bool bridge) : base(caseID, title) {  mType = type; mBridge = bridge; }
        protected StructLoadCase(int caseID, string title) : base(caseID, title) { }

        public void retractLists()
        {
        }
        /// <summary>
        /// Appends to the caller's types list the last dot-separated part of each kept load's
        /// runtime type name, in the same order as the returned list. For example, a type named
        /// A.B.C adds "C". The caller's list is modified, so it must not be null.
        /// </summary>
        public List<StructLoad> getLoads(List<string> types)
        {
            List<StructLoad> rval = new List<StructLoad>();
            // Scans every load in NameResolver.Data.Loads and keeps those whose LoadCaseId equals
            // this case's ID. Null entries are skipped.
            foreach (StructLoad ll in NameResolver.Data.Loads)
            {
                if (ll != null && ID == ll.LoadCaseId)
                {
                    // Entries are only ever added to types, so passing the same list twice
                    // accumulates names from both calls.
                    types.Add(ll.GetType().ToString().Split('.').Last());
                    rval.Add(ll);
                }
            }

            return rval;
        }
    
    }

    /// <summary>
    /// A load aggregate whose nested LoadCaseWrapper carries only an enabled flag, which starts
    /// true.
    /// </summary>
    public class StructLoadNonLinearIncrement : StructLoadAggregate
    {
        public class LoadCaseWrapper
        {
            internal bool enabled = true;
            public LoadCaseWrapper() { }
        }
    }
}
namespace ZenviNia.Structure.StructLoads
{
    /// <summary>
    /// A seismic load case written as a LOAD_CASE_SEISMIC record. It is always built as a gravity
    /// case that includes all mass, and it adds the seismic factors and a list of non-structural
    /// load cases.
    /// </summary>
    public class STRAND7LoadCaseSeismic : StructLoadCase
    {
        public double mSeismicBaseRef;
        public double mSeismicV1 = 1, mSeismicV2 = 1, mStructuralMassFactor = 0.27, mNonStructuralMassFactor = 1.46, mBaseShearFactor = 3.437, mEvaluaionExp = 0.876;
        public StructLists.StructList mListNonStrLoadCases;

        /// <summary>
        /// caseIds is wrapped in a CASE-type StructList with ID 0 and the name "CASE LIST".
        /// ToString writes that list's Def as the last field.
        /// </summary>
        public STRAND7LoadCaseSeismic(int caseID, string name, AXIS gravityDirc, double gravityMag, double seismicV1, double seismicV2, double baseRef, double massFactor, double nonStrFactor, double baseShearFactor, double evalExp, List<int> caseIds) : base(caseID, name, INERTIATYPE.GRAVITY, LCInclude.AllMass, gravityDirc, gravityMag)
        {
            mSeismicV1 = seismicV1; mSeismicV2 = seismicV2; mSeismicBaseRef = baseRef;
            mStructuralMassFactor = massFactor; mNonStructuralMassFactor = nonStrFactor; mBaseShearFactor = baseShearFactor; mEvaluaionExp = evalExp;
            mListNonStrLoadCases = new StructLists.StructList(0, "CASE LIST", StructLists.StructListType.CASE, caseIds);
        }
        internal override string Keyword { get { return "LOAD_CASE_SEISMIC"; } }

        public override string ToString()
        {
            // This layout differs from the base record. A literal 1 precedes ID, and no
            // inertia-type field is written.
            string rval = Keyword + ",1," + ID.ToString() + ",1," + Name + ",";
            // The evaluation exponent is written before the base shear factor, the reverse of
            // their order among the constructor's parameters. Unlike the base record, the name
            // just before is not quoted.
            rval += mStructuralMassFactor.ToString(ggBasic.ni) + "," + mNonStructuralMassFactor.ToString(ggBasic.ni) + "," + mEvaluaionExp.ToString(ggBasic.ni) + "," + mBaseShearFactor.ToString(ggBasic.ni);
            // The gravity block is always written here, with no magnitude threshold. It uses a
            // literal 1 and direction as the AXIS ordinal plus one.
            rval += ",1," + ((int)gravityDirection + 1).ToString() + "," + gravityMagnitude.ToString(ggBasic.ni);
            rval += "," + mSeismicBaseRef.ToString(ggBasic.ni);
            rval += "," + mSeismicV1.ToString(ggBasic.ni) + "," + mSeismicV2.ToString(ggBasic.ni);
            rval += "," + mListNonStrLoadCases.Def;
            return rval;
        }
    }
}
