using System;
using Rhino;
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
            takeAtts(line);
            StructLine sl = line as StructLine;
            if (sl?.m_nodeIDs != null)
                m_nodeIDs = (int[])sl.m_nodeIDs.Clone();
        }

        /// <summary>Draws the line between its nodes on the line layer, replacing the line drawn before.</summary>
        internal Guid BakeElements(RhinoDoc doc)
        {
            if (doc == null || Model == null || m_nodeIDs == null || m_nodeIDs.Length < 2)
                return Guid.Empty;
            StructNode a = Model.Data.Nodes[m_nodeIDs[0]], b = Model.Data.Nodes[m_nodeIDs[1]];
            if (a == null || b == null)
                return Guid.Empty;
            deleteObj(doc);
            LineCurve lc = new LineCurve(new Line(a.Point, b.Point));
            lc.Transform(GGRhino.GGRhino.mXformToCAD);
            mGuid = doc.Objects.AddCurve(lc, DrawAttributes(doc, StructureModel.Layers.LineLayer));
            return mGuid;
        }
        public override string ToString(double version) { return ""; }
    }
}
