using System;

namespace ZenviNia.Structure
{
    /// <summary>Constraint between nodes or elements (links); each kind writes its own record.</summary>
    [Serializable]
    public abstract class StructConstraint : StructObj
    {
    }
}
