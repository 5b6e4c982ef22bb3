namespace ZenviNia.DSTV
{
    /// <summary>Kind of steel part in a DSTV product model.</summary>
    public enum ElementTypeEnum { BEAM }
}
