namespace ZenviNia.Structure
{
    /// <summary>Element keywords of the Strand7 text format.</summary>
    internal static class StructConstants
    {
        /// <summary>Label of a plate without drilling freedom.</summary>
        internal const string STRAND7_PLATE_DRILL_DOFF = "0";
        internal const string STRAND7_TOPOLOGY_BEAM3 = "Beam3";
        internal const string STRAND7_TOPOLOGY_TET4 = "Tetra4";
        internal const string STRAND7_TOPOLOGY_WEDGE6 = "Wedge6";
        internal const string STRAND7_TOPOLOGY_TET10 = "Tetra10";
        internal const string STRAND7_TOPOLOGY_WEDGE15 = "Wedge15";
        internal const string STRAND7_TOPOLOGY_HEXA8 = "Hexa8";
        internal const string STRAND7_TOPOLOGY_HEXA20 = "Hexa20";
    }
}
