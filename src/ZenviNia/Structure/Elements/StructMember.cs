using System.Collections.Generic;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Class used to store the StructMember used for design process control, and 1D element design</summary>
    public class StructMember : StructElem
    {
        /// <summary>MemberType differentiating elements that comprise the main structure from those that are not</summary>
        public enum MemberType
        {
            /// <summary>
            /// The 1D and 2D kinds are kept in one enum, and convert maps 2D element types onto the
            /// 2D entries.
            /// </summary>
            BEAM, COLUMN, GENERIC_1D, SLAB, WALL, GENERIC_2D, VOID_CUTTER_1D, VOID_CUTTER_2D
        }
        internal MemberType MemberKind = MemberType.GENERIC_1D;

        /// <summary>MeshOption convert between element and node mesh densitities</summary>
        public enum MeshOption
        {
            MESH, SELF, NONE
        }
        /// <summary>Class for Member mesh parameters</summary>
        public class MemberMeshParams
        {
            internal double TargetMeshSize;
            internal bool IsIntersector = true;
            /// <summary>Constructor with no parameters</summary>
            public MemberMeshParams() { }
            /// <summary>Constructor</summary>
            public MemberMeshParams(double targetMeshSize, bool isIntersector) { TargetMeshSize = targetMeshSize; IsIntersector = isIntersector; }
        }
        internal double MeshSize;
        internal MeshOption MeshSetting;
        /// <summary>
        /// Defaults to true, matching the MemberMeshParams default.
        /// </summary>
        internal bool IsIntersector = true;

        /// <summary>Class for Member fire parameters</summary>
        public class MemberFireParams
        {
            internal double FireResistance;
            internal double LimitingTemperature;
            /// <summary>Constructor with no parameters</summary>
            public MemberFireParams() { }
            /// <summary>Constructor</summary>
            public MemberFireParams(double fireResistance, double limitingTemperature) { FireResistance = fireResistance; LimitingTemperature = limitingTemperature; }
        }
        internal double FireResistance;
        internal double LimitingTemperature;

        /// <summary>Class for Member time exposure parameters</summary>
        public class MemberTimeExposureParams
        {
            /// <summary>Time in days that the element is created</summary>
            public int Creation;
            /// <summary>Time in days that drying should start</summary>
            public int DryingStart;
            /// <summary>Time in days that loading should start</summary>
            public int LoadingStart;
            /// <summary>Time in days that the element should end</summary>
            public int Destroyed;
            /// <summary>Applied only to moisture content</summary>
            public Exposure mExposure = Exposure.ALL;
            /// <summary>Constructor with no parameters</summary>
            public MemberTimeExposureParams() { }
            /// <summary>Constructor</summary>
            public MemberTimeExposureParams(int creation, int dryingStart, int loadingStart, int destroyed, Exposure exposure) { Creation = creation; DryingStart = dryingStart; LoadingStart = loadingStart; Destroyed = destroyed; mExposure = exposure; }
            /// <summary>Returns NULL ("40K404D4YENK4J")</summary>
            public static string NullString() { return "40K404D4YENK4J"; }
        /// <summary>
        /// Writes the four day values separated by commas. The exposure is not included.
        /// </summary>
        public override string ToString()
        { return Creation.ToString(ggBasic.ni) + ", " + DryingStart.ToString(ggBasic.ni)
                + ", " + LoadingStart.ToString(ggBasic.ni) + ", " + Destroyed.ToString(ggBasic.ni); }
        }
        internal MemberTimeExposureParams TimeExposure;

        /// <summary>Member Exposure</summary>
        public enum Exposure
        {
            /// <summary>(Default) The member has 4-sided exposure to drying</summary>
            ALL,
            /// <summary>The member has 3-sided exposure to drying (since 2012.2)</summary>
            THREE,
            /// <summary>The member has top and bottom exposure to drying</summary>
            TOP_BOT,
            /// <summary>The member has sides exposure to drying</summary>
            SIDES,
            /// <summary>The member has one side exposure to drying (since 2012.2)</summary>
            ONE,
            /// <summary>The member has zero side exposure to drying</summary>
            NONE
        }
        internal Exposure ExposureMode;
        private int mGroup = 1;
        /// <summary>Group reference</summary>
        public int Group { get { return mGroup; } set { mGroup = value; } }
        /// <summary>Constructor with no parameters</summary>
        public StructMember() { }
        internal StructMember(int id) : base(id) { }
        /// <summary>Converts a 2D element type to a member type</summary>
        protected static MemberType convert(StructMember2d.ELEM2DTYPE type)
        {
            if (type == StructMember2d.ELEM2DTYPE.SLAB)
                return MemberType.SLAB;
            if (type == StructMember2d.ELEM2DTYPE.WALL)
                return MemberType.WALL;
            if (type == StructMember2d.ELEM2DTYPE.VOID_CUTTER_2D)
                return MemberType.VOID_CUTTER_2D;
            // Any 2D type other than slab, wall or void cutter maps to GENERIC_2D.
            return MemberType.GENERIC_2D;
        }
        internal static new StructMember Parse(string str, StructureAnalysisModel model)
        {
            // The model argument is not used.
            return FromFields(getFields(str));
        }
        internal static StructMember FromFields(List<string> components)
        {
            // Always returns null, whatever components are passed.
            return null;
        }
        /// <summary>
        /// Most types keep their enum name. The generic and 2D void cutter types are renamed with a
        /// "1D"/"2D" prefix and a space, for example GENERIC_2D becomes "2D GENERIC".
        /// </summary>
        internal string GetMemberTypeName(MemberType type) { string ans = type.ToString();
            if (type == MemberType.GENERIC_2D)
       ans = "2D GENERIC";
  else if (type == MemberType.VOID_CUTTER_2D)
       ans = "2D VOID CUTTER";
  else if (type == MemberType.GENERIC_1D)
       ans = "1D GENERIC";
  return ans;}
    }
}
