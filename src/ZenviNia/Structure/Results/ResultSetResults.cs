namespace ZenviNia.Structure.Results
{
    /// <summary>Names and units the result sets are labelled with.</summary>
    internal static class ResultSetResults
    {
        internal const string Displacement = "Node Displacements";
        internal const string ExternalForces = "Node Reactions";
        internal const string ForceAxial = "Beam Forces";
        internal const string UnitForce = "N";
        internal const string UnitLength = "m";
    }
}
