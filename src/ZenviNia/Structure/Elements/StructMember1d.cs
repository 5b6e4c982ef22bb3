using System;
using System.Collections.Generic;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Class for one dimensional finite element</summary>
    [Serializable()]
    public class StructMember1d : StructMember, IStructBeam
    {
        #region Enums
        /// <summary>The Beam Type</summary>
        public enum ELEM1DTYPE
        {
            /// <summary> 1D bar (finite element option ONLY) </summary>
            BAR,
            /// <summary> 1D beam (finite element option ONLY) </summary>
            BEAM,
            /// <summary>  1D cable</summary>
            CABLE,
            /// <summary>  1D link element</summary>
            LINK,
            /// <summary>  1D spacer element</summary>
            SPACER,
            /// <summary>  1D strut element</summary>
            STRUT,
            /// <summary>  1D tie element</summary>
            TIE
        }
        internal ELEM1DTYPE ElementType;
        /// <summary>Material </summary>
        public enum MembMaterial
        {
            /// <summary>  element is steel </summary>
            STEEL, 
            /// <summary>  element is concrete  </summary> 
            CONCRETE, 
            /// <summary>  element is undefined </summary>
            UNDEF
        }
        /// <summary>
        /// UNDEF until set, because the members shown do not assign a material.
        /// </summary>
        internal MembMaterial Material = MembMaterial.UNDEF;

        /// <summary>Location of Designed Restraints</summary>
        public enum LOADREF
        {
            /// <summary>Shear Centre Targeted</summary>
            SHR_CENTRE,
            /// <summary> Top Flange Targeted</summary>
            TOP_FLANGE,
            /// <summary> Bottom Flange Targeted</summary>
            BOT_FLANGE
        }
        #endregion 
        /// <summary>
        /// Default of 1 is the only value set in the members shown.
        /// </summary>
        internal int AxisOrientation = 1;
        internal int Sequence = 1;
        internal int Index;
        internal StructMemberEnd.Restraint StartRestraint = StructMemberEnd.Restraint.Free;
        internal StructMemberEnd.Restraint EndRestraint = StructMemberEnd.Restraint.Free;
        internal int RestraintEnd1Id;
        internal int RestraintEnd1;
        internal double LoadHeight;
        internal LOADREF LoadReference;
        internal MemberEffectiveLength EffectiveLength;
        internal double Width;
        internal double Depth;
        internal double Area;
        internal double Perimeter;

        /// <summary>Class for member effective length factors</summary>
        public class MemberEffectiveLength
        {
            /// <summary>Effectitve length about Y-Y Axis(default = 1.0)</summary>
            public double mAboutY = 1;
            /// <summary>Effectitve length about Z-Z Axis (default = 1.0)</summary>
            public double mAboutZ = 1;
            /// <summary>Effectitve length for lateral torsional buckling (default = 1.0)</summary>
            public double mLateralTorsion = 1;
            /// <summary>Constructor</summary>
            public MemberEffectiveLength(double aboutY, double aboutZ, double lateralTorsion)
            {
                // There is no parameterless constructor, so callers must give all three factors,
                // for example 1, 1, 1 for the documented defaults.
                mAboutY = aboutY; mAboutZ = aboutZ; mLateralTorsion = lateralTorsion;
            }
            /// <summary>String Value</summary>
            public override string ToString() { return "NA, " + mAboutY.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(2131) + mAboutZ.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(2131) + mLateralTorsion.ToString(ggBasic.ni) + EmbeddedStringTable.LookupString(2131); }
        }
        /// <summary>
        /// Both ends default to automatic offset. ApplyAttributes overwrites them, and a
        /// parameterless StructMember1dAtts supplies false.
        /// </summary>
        internal bool AutoOffsetXEnd1 = true;
        internal bool AutoOffsetXEnd2 = true;
 
        /// <summary>Class for convenient public interface with one dimensional finite elements</summary>
        public class StructMember1dAtts
        {
            /// <summary>Restraint at End A (LOW)</summary>
            public StructMemberEnd.Restraint mRestraint1;
            /// <summary>Restraint at End B (HIGH)</summary>
            public StructMemberEnd.Restraint mRestraint2;
            /// <summary>Restraint at End A (LOW), Index referring to the restraints included in the model</summary>
            public int mRestraintEnd1;
            /// <summary>Restraint at End B (2D only), Index referring to the restraints included in the model</summary>
            public int mRestraintEnd2;
            /// <summary>MemberEffectiveLength </summary>
            public MemberEffectiveLength mEffectiveLength;
            /// <summary>Automatically override nodal eccentricities at end A (Low)</summary>
            public bool mAutoOffsetXEnd1;
            /// <summary>Automatically override nodal eccentricities at end B (High)</summary>
            public bool mAutoOffsetXEnd2;
            /// <summary>Load height</summary>
            public double mLoadHeight;
            /// <summary>Load reference location</summary>
            public LOADREF mLoadRef;
            /// <summary>MemberType differentiating elements that comprise the main structure from those that are not</summary>
            public MemberType mType = MemberType.GENERIC_1D;
            /// <summary>MemberMeshParams </summary>
            public MemberMeshParams mMeshParams = new MemberMeshParams();
            /// <summary>MemberFireParams </summary>
            public MemberFireParams mFireParams = new MemberFireParams();
            /// <summary>MemberTimeExposureParams </summary>
            public MemberTimeExposureParams mTimeExposureParams = new MemberTimeExposureParams();
            /// <summary>Constructor with no parameters</summary>
            public StructMember1dAtts()
            { }
            /// <summary>Constructor</summary>
            public StructMember1dAtts(StructMemberEnd.Restraint restraintEnd1, StructMemberEnd.Restraint restraintEnd2, MemberEffectiveLength effectiveLength, bool autoOffsetX1, bool autoOffsetX2, MemberType type, double loadHeight, LOADREF loadRef, MemberMeshParams meshParams, MemberFireParams fireParams, MemberTimeExposureParams timeParams) 
                : this(effectiveLength, autoOffsetX1, autoOffsetX2, type, loadHeight, loadRef, meshParams, fireParams, timeParams)
            { mRestraint1 = restraintEnd1; mRestraint2 = restraintEnd2; }
            /// <summary>Constructor</summary>
            [Obsolete("Superseded GSA10.1")]
            public StructMember1dAtts(int restraintEnd1, int restraintEnd2, MemberEffectiveLength effectiveLength, bool autoOffsetX1, bool autoOffsetX2, MemberType type, double loadHeight, LOADREF loadRef, MemberMeshParams meshParams, MemberFireParams fireParams, MemberTimeExposureParams timeParams) 
                : this(effectiveLength, autoOffsetX1, autoOffsetX2, type, loadHeight, loadRef, meshParams, fireParams, timeParams)
            { mRestraintEnd1 = restraintEnd1; mRestraintEnd2 = restraintEnd2; }
            /// <summary>
            /// The shared constructor stores the mesh, fire and time objects by reference, so they
            /// remain shared with the caller.
            /// </summary>
            private StructMember1dAtts(MemberEffectiveLength effectiveLength, bool autoOffsetX1, bool autoOffsetX2, MemberType type, double loadHeight, LOADREF loadRef, MemberMeshParams meshParams, MemberFireParams fireParams, MemberTimeExposureParams timeParams)            { mType = type;
                mEffectiveLength = effectiveLength; mAutoOffsetXEnd1 = autoOffsetX1; mAutoOffsetXEnd2 = autoOffsetX2;  mLoadHeight = loadHeight; mLoadRef = loadRef;
             mMeshParams = meshParams; mFireParams = fireParams; mTimeExposureParams = timeParams; }
        }
        /// <summary>Constructor with no parameters</summary>
        public StructMember1d() { }
        internal StructMember1d(int id) : base(id) { }
        /// <summary>
        /// Assigning NodeA and NodeB writes into the {0, 0} array set up by the id constructor.
        /// </summary>
        internal StructMember1d(int id, StructMember.MemberType memType, int propId, int node1, int node2) : base(id)
        { PropertyNumber = propId; MemberKind = memType;  NodeA = node1; NodeB = node2; }
        internal static new StructMember1d Parse(string str, StructureAnalysisModel model)
        {
            // Returns whatever CreateFromFields returns, and that method always returns null.
            return CreateFromFields(getFields(str));
        }
        internal static StructMember1d CreateFromFields(List<string> components)
        {
            return null;
        }
        internal void ApplyAttributes(StructMember1dAtts atts, StructElem.ELEMTYPE type)
        {
            // With the obsolete int constructor, these two restraints keep their default of Free.
            StartRestraint = atts.mRestraint1;
            EndRestraint = atts.mRestraint2;
            // Both fields take the same end-1 index. mRestraintEnd2 is never applied.
            RestraintEnd1Id = atts.mRestraintEnd1;
            RestraintEnd1 = atts.mRestraintEnd1;
            EffectiveLength = atts.mEffectiveLength;
            AutoOffsetXEnd1 = atts.mAutoOffsetXEnd1;
            AutoOffsetXEnd2 = atts.mAutoOffsetXEnd2;
            LoadHeight = atts.mLoadHeight;
            LoadReference = atts.mLoadRef;
            // The fire, mesh and time parameters must not be null. A StructMember1dAtts made by
            // the parameterless constructor supplies non-null ones.
            LimitingTemperature = atts.mFireParams.LimitingTemperature;
            FireResistance = atts.mFireParams.FireResistance;
            MeshSize = atts.mMeshParams.TargetMeshSize;
            IsIntersector = atts.mMeshParams.IsIntersector;
            ExposureMode = atts.mTimeExposureParams.mExposure;
            // The time exposure object is stored by reference, so it is shared with the atts
            // instance.
            TimeExposure = atts.mTimeExposureParams;
            MemberKind = atts.mType;
            // Only ELEMTYPE names that match an ELEM1DTYPE name are applied. Otherwise TryParse
            // leaves ElementType at its default, BAR.
            Enum.TryParse<ELEM1DTYPE>(type.ToString(), out ElementType);
        }
    }
}
