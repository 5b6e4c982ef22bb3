namespace ZenviNia.Structure.Elements
{
    /// <summary>A two-node member (beam, truss, cable, spring) of the model.</summary>
    public interface IStructBeam : IStructElement
    {
    }
}
