using System;
using Rhino.Geometry;

namespace ZenviNia.Structure
{
    /// <summary>Kind of axis system.</summary>
    public enum STRUCTAXISTYPE { CART }

    /// <summary>A user axis system of the model.</summary>
    public interface IStructAxis : IStructObj
    {
    }

    /// <summary>Axis system given by a plane (mPlane) in model units.</summary>
    [Serializable]
    public class StructAxis : StructObj, IStructAxis
    {
        internal STRUCTAXISTYPE mType = STRUCTAXISTYPE.CART;
        internal Plane mPlane = Plane.WorldXY;
        public StructAxis() { }
        internal StructAxis(int id, string name, STRUCTAXISTYPE type, Plane plane) : base(id, name ?? "")
        {
            mType = type;
            mPlane = plane;
        }
    }
}
