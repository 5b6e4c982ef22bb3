using System.Collections.Generic;
using System.Text.RegularExpressions;
using Rhino;
using Rhino.DocObjects;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI;
using Rhino.Geometry;

namespace ZenviNia.Structure.Elements
{
    /// <summary>Base class for StructElement besides elements in StructMembers</summary>
    public abstract class StructElementBase : StructObj
    {
        /// <summary>
        /// The parameterless constructor replaces this with {-1, -2}, while the id constructor
        /// keeps {0, 0}.
        /// </summary>
        internal int[] NodeIds = new int[2];
        /// <summary>Node ID index at Low end of element, returns Node of Neg2End (RhinoGSA) for 1D and Pos2End, Pos1End and Neg1End for 2D elements (RhinoSTRAND7)</summary>
        public int NodeA { get { return NodeIds[0]; } set { if (NodeIds == null) NodeIds = new int[2]; NodeIds[0] = value; } }
        /// <summary>Node ID index at High end of element, returns Node of Pos1End (RhinoGSA) for 1D and Pos2End, Pos1End and Neg1End for 2D elements (RhinoSTRAND7)</summary>
        public int NodeB { get { return NodeIds[1]; } set { if (NodeIds == null) NodeIds = new int[2]; NodeIds[1] = value; } }
        internal int PropertyNumber;
        /// <summary>Property ID index refering to the property included in Model</summary>
        public int PropID { get { return PropertyNumber; } set { PropertyNumber = value; } }
        /// <summary>Group ID index</summary>
        public int GroupID { get { return mGroupID; } set { mGroupID = value; } }
        private double mRotationAngle;
        /// <summary>Rotation angle of the element, 0 if undefined</summary>
        public virtual double RotationAngle { get { if (!double.IsNaN(mRotationAngle)) return mRotationAngle; return 0; } set { InternalRotationAngle = value; if (this is StructElem) (this as StructElem).AlignRotation(); } }
        internal virtual double InternalRotationAngle { get { return mRotationAngle; } set { mRotationAngle = value; } }
        internal StructElementRelease[] Releases;
        /// <summary>Releases atr both ends of the element</summary>
        public StructElementRelease ReleaseA { get { if (Releases != null) return Releases[0]; return null;  } set { if (Releases == null) Releases = new StructElementRelease[] { new StructElementRelease(), new StructElementRelease() }; Releases[0] = value; } }
        /// <summary>Releases atr both ends of the element</summary>
        public StructElementRelease ReleaseB { get { if (Releases != null) return Releases[1]; return null; } set { if (Releases == null) Releases = new StructElementRelease[] { new StructElementRelease(), new StructElementRelease() }; Releases[1] = value; } }
        internal Vector3d[] AxisVectors;
        internal int OrientNodeIndex;
        /// <summary>Orient Node ID index</summary>
        public virtual int OrientNode { get { return OrientNodeIndex; } set { OrientNodeIndex = value; if (this is StructElem) (this as StructElem).AlignRotation(); } }
        internal bool GlobalOffsets = true;
        /// <summary>Constructor</summary>
        public StructElementBase()
        { NodeIds = new int[] { -1, -2 }; }
        internal StructElementBase(int id) { mID = id; }
        internal StructElementBase(StructElementBase other) : base(other)
        {
            PropertyNumber = other.PropertyNumber;
            // The node array is copied through a List, so the copy does not share it with the
            // source.
            NodeIds = new List<int>(other.NodeIds).ToArray();
            OrientNodeIndex = other.OrientNodeIndex;
            mRotationAngle = other.mRotationAngle;
            if (other.AxisVectors != null)
            {
                // GetUpperBound(0) is the last index, so the new array is sized len + 1 to match
                // the source length.
                int len = other.AxisVectors.GetUpperBound(0);
                AxisVectors = new Vector3d[len + 1];
                for (int i = 0; i <= len; i++)
                    AxisVectors[i] = new Vector3d( other.AxisVectors[i]);
            }
            if (other.Releases != null)
            {
                int len = other.Releases.GetUpperBound(0);
                Releases = new StructElementRelease[len + 1];
                for (int i = 0; i <= len; i++)
                    Releases[i] = other.Releases[i].Duplicate();
            }
        }
    }
    
}
