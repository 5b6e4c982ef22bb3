using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.Geometry;

namespace ZenviNia.Structure
{
    /// <summary>A numbered point of the model.</summary>
    public interface IStructNode : IStructObj
    {
        /// <summary>Position in model units.</summary>
        Point3d Point { get; }
    }

    /// <summary>Fixed freedoms of a node.</summary>
    [Serializable]
    public class StructNodeRestraint
    {
        public bool X, Y, Z, XX, YY, ZZ;
        public StructNodeRestraint() { }
        public StructNodeRestraint(bool x, bool y, bool z, bool xx, bool yy, bool zz)
        {
            X = x; Y = y; Z = z; XX = xx; YY = yy; ZZ = zz;
        }
        internal StructNodeRestraint Duplicate() { return new StructNodeRestraint(X, Y, Z, XX, YY, ZZ); }
    }

    /// <summary>Spring stiffness of a node's support per freedom (force per length, moment per radian).</summary>
    [Serializable]
    public class StructNodeSupport
    {
        public double X, Y, Z, XX, YY, ZZ;
        public StructNodeSupport() { }
        public StructNodeSupport(double x, double y, double z, double xx, double yy, double zz)
        {
            X = x; Y = y; Z = z; XX = xx; YY = yy; ZZ = zz;
        }
        internal StructNodeSupport Duplicate() { return new StructNodeSupport(X, Y, Z, XX, YY, ZZ); }
    }

    /// <summary>What allocateNode gives a node it finds or makes; a null member leaves the node's own value.</summary>
    public class StructNodeAttributes
    {
        public Color Color = Color.Empty;
        /// <summary>Axis id of the node's freedoms, 0 for the global axes.</summary>
        public int mAxis;
        public StructNodeSupport SupportStiffness;
        public string Name = "";
        public StructNodeRestraint Restraint;
        public int mLowID = 1;
        public StructNodeAttributes() { }
        public StructNodeAttributes(Color color, int axis, StructNodeSupport support, string name, StructNodeRestraint restraint, int lowID)
        {
            Color = color;
            mAxis = axis;
            SupportStiffness = support;
            Name = name;
            Restraint = restraint;
            mLowID = lowID;
        }
    }

    /// <summary>
    /// Node of the model: position, restraint, springs and the ids of what is attached to it
    /// (members by end in m_connectedBeams, members by orientation in m_orientedBeams, plates in m_connectedPlates, lines in
    /// m_connectedCurves, axes in m_connectedAxes).
    /// </summary>
    [Serializable]
    public class StructNode : StructObj, IStructNode
    {
        private Point3d mPoint = Point3d.Unset;
        public Point3d Point { get { return mPoint; } set { mPoint = value; } }
        internal StructNodeRestraint m_restraint;
        internal StructNodeSupport m_support;
        /// <summary>Load case (freedom case) the restraint and spring records are written for.</summary>
        internal int m_freedomCase;
        /// <summary>Axis id of the node's freedoms.</summary>
        internal int m_module;
        /// <summary>How many allocations use this node; the release methods count down on it.</summary>
        internal int m_count;
        internal bool m_BAKED;
        internal List<int> m_connectedBeams = new List<int>();
        internal List<int> m_orientedBeams = new List<int>();
        internal List<int> m_connectedPlates = new List<int>();
        internal List<int> m_connectedCurves = new List<int>();
        internal List<int> m_connectedAxes = new List<int>();
        internal Ifc.IfcStructuralPointConnection mIFCStructuralPointConnection;

        public StructNode() { }
        internal StructNode(int id) : base(id) { }
        internal StructNode(int id, Point3d p) : base(id) { mPoint = p; }
        /// <summary>Copy of position, restraint, springs and attributes; the attachments are not copied.</summary>
        internal StructNode(StructNode node) : base(node) { copyNode(node); }
        internal StructNode(IStructNode node)
        {
            if (node == null)
                return;
            takeAtts(node);
            StructNode sn = node as StructNode;
            if (sn != null)
                copyNode(sn);
            mPoint = node.Point;
        }
        private void copyNode(StructNode node)
        {
            mPoint = node.mPoint;
            m_restraint = node.m_restraint?.Duplicate();
            m_support = node.m_support?.Duplicate();
            m_freedomCase = node.m_freedomCase;
            m_module = node.m_module;
        }

        /// <summary>Applies the attributes that are given; colour only when not empty, name only when not empty.</summary>
        internal void setAtts(StructNodeAttributes atts)
        {
            if (atts == null)
                return;
            if (atts.Color != Color.Empty)
                mColor = atts.Color;
            if (!string.IsNullOrEmpty(atts.Name))
                mName = atts.Name;
            if (atts.Restraint != null)
                m_restraint = atts.Restraint.Duplicate();
            if (atts.SupportStiffness != null)
                m_support = atts.SupportStiffness.Duplicate();
            if (atts.mAxis > 0)
                m_module = atts.mAxis;
        }

        /// <summary>The line of the model that joins this node to the other one, null when none does.</summary>
        internal StructLine ConnectedTo(int otherNode)
        {
            if (Model == null)
                return null;
            foreach (int id in m_connectedCurves)
            {
                StructLine line = Model.Data.Lines[id];
                if (line != null && line.m_nodeIDs != null && Array.IndexOf(line.m_nodeIDs, mID) >= 0 && Array.IndexOf(line.m_nodeIDs, otherNode) >= 0)
                    return line;
            }
            return null;
        }

        /// <summary>Draws the node as a point on the node layer, replacing the point drawn before.</summary>
        internal Guid Bake(RhinoDoc doc)
        {
            if (doc == null || !mPoint.IsValid)
                return Guid.Empty;
            deleteObj(doc);
            Point3d p = mPoint;
            p.Transform(GGRhino.GGRhino.mXformToCAD);
            mGuid = doc.Objects.AddPoint(p, DrawAttributes(doc, StructureModel.Layers.NodeLayer));
            m_BAKED = mGuid != Guid.Empty;
            return mGuid;
        }

        public override string genNamePref() { return StructureAnalysisModel.LayerPrefix + " Node"; }
    }
}
