namespace ZenviNia
{
    /// <summary>Global axis; a gravity direction is stored as its ordinal (X = 0, Y = 1, Z = 2).</summary>
    public enum AXIS { X, Y, Z }
}
namespace ZenviNia.Structure
{
    /// <summary>Direction of a load: three translations and the three rotations about them.</summary>
    public enum DIRECTION { X, Y, Z, XX, YY, ZZ }
}
