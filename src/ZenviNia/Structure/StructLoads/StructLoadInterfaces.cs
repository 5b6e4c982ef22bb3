namespace ZenviNia.Structure.StructLoads
{
    /// <summary>A load case or combination results can be read for.</summary>
    public interface IResultCase : IStructObj
    {
    }
    /// <summary>A load acting at a point (a node).</summary>
    public interface IStructPointLoad
    {
    }
    /// <summary>A load with a direction.</summary>
    public interface IStructLoadDirected
    {
    }
    /// <summary>A load spread over a member or a plate.</summary>
    public interface IStructDistributedLoad
    {
    }
}
namespace ZenviNia.Structure.StructLoads2d
{
    /// <summary>Non-structural mass on plates (the load itself is STRAND7PlateNonStrMass).</summary>
    public static class StructLoad2dNonStrMass
    {
        /// <summary>Help text of the offset of the mass.</summary>
        public const string mOffsetHelp = "(offset of the mass from the plate, in model units)";
    }
}
