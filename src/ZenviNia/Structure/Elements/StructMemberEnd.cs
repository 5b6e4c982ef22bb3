namespace ZenviNia.Structure.Elements
{
    /// <summary>End of a design member.</summary>
    public class StructMemberEnd
    {
        /// <summary>How the end of a member is held for its design lengths.</summary>
        public enum Restraint { Free, Pinned, Fixed }
    }
    /// <summary>Two-dimensional design member (slab, wall, opening).</summary>
    public class StructMember2d : StructMember
    {
        public enum ELEM2DTYPE { GENERIC_2D, SLAB, WALL, VOID_CUTTER_2D }
    }
}
