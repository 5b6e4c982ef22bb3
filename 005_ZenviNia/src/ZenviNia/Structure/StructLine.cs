using System;
using System.Drawing;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace ZenviNia.Structure
{
    /// <summary>A geometric line between two nodes, from which members can be generated.</summary>
    public interface IStructLine : IStructObj
    {
    }

    /// <summary>
    /// Line between two nodes of the model (m_nodeIDs). It is construction geometry: it is drawn
    /// but writes no analysis record.
    /// </summary>
    [Serializable]
    public class StructLine : StructObj, IStructLine
    {
        internal int[] m_nodeIDs = new int[2];

        public StructLine() { }
        internal StructLine(int id) : base(id) { }
        internal StructLine(StructLine line) : base(line)
        {
            if (line?.m_nodeIDs != null)
                m_nodeIDs = (int[])line.m_nodeIDs.Clone();
        }
        internal StructLine(IStructLine line)
        {
            if (line == null)
                return;
            StructLine sl = line as StructLine;
            if (sl != null)
            {
                mID = sl.mID;
                mName = sl.mName;
                mColor = sl.mColor;
                mGroupID = sl.mGroupID;
                if (sl.m_nodeIDs != null)
                    m_nodeIDs = (int[])sl.m_nodeIDs.Clone();
            }
            else
            {
                mID = line.ID;
                mName = line.Name;
            }
        }

        /// <summary>Draws the line between its nodes on the line layer, replacing the line drawn before.</summary>
        internal Guid BakeElements(RhinoDoc doc)
        {
            if (doc == null || Model == null || m_nodeIDs == null || m_nodeIDs.Length < 2)
                return Guid.Empty;
            StructNode a = Model.Data.Nodes[m_nodeIDs[0]], b = Model.Data.Nodes[m_nodeIDs[1]];
            if (a == null || b == null)
                return Guid.Empty;
            if (mGuid != Guid.Empty)
                doc.Objects.Delete(mGuid, true);
            ObjectAttributes oa = doc.CreateDefaultAttributes();
            if (StructureModel.Layers.cqc != null)
                oa.LayerIndex = StructureModel.Layers.cqc.LayerIndex;
            csk(oa);
            if (mColor != Color.Empty)
            {
                oa.ObjectColor = mColor;
                oa.ColorSource = ObjectColorSource.ColorFromObject;
            }
            LineCurve lc = new LineCurve(new Line(a.Point, b.Point));
            lc.Transform(GGRhino.GGRhino.mXformToCAD);
            mGuid = doc.Objects.AddCurve(lc, oa);
            return mGuid;
        }
        public override string ToString(double version) { return ""; }
    }
}
