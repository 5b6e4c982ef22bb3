using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace ZenviNia.Structure
{
    /// <summary>
    /// Area bounded by a polygon of nodes (NodeIds), with plate property PropertyNumber and its
    /// node loops (NodeLoops: the boundary first, then openings). It is meshed into plates by the
    /// analysis program, which builds it from the beam polygon.
    /// </summary>
    [Serializable]
    public class StructArea : StructObj
    {
        internal List<int> NodeIds = new List<int>();
        internal int PropertyNumber;
        internal List<List<int>> NodeLoops = new List<List<int>>();

        /// <summary>Whether any node of the area is among the ids.</summary>
        internal bool HasAnyNode(List<int> ids)
        {
            if (ids == null)
                return false;
            return NodeLoops.Any(loop => loop != null && loop.Any(ids.Contains));
        }
        private Polyline Outline()
        {
            if (Model == null || NodeIds == null || NodeIds.Count < 3)
                return null;
            Polyline pl = new Polyline();
            foreach (int id in NodeIds)
            {
                StructNode n = Model.Data.Nodes[id];
                if (n == null)
                    return null;
                pl.Add(n.Point);
            }
            pl.Add(pl[0]);
            return pl;
        }
        /// <summary>Draws the boundary of the area on the area layer, replacing the outline drawn before.</summary>
        internal Guid DrawBoundary(RhinoDoc doc)
        {
            Polyline pl = Outline();
            if (doc == null || pl == null)
                return Guid.Empty;
            deleteObj(doc);
            PolylineCurve c = new PolylineCurve(pl);
            c.Transform(GGRhino.GGRhino.mXformToCAD);
            mGuid = doc.Objects.AddCurve(c, DrawAttributes(doc, StructureModel.Layers.AreaLayer));
            return mGuid;
        }
        /// <summary>Draws the area as a surface, thickened by its plate property's thickness; answers the area's id.</summary>
        internal int DrawSolid(RhinoDoc doc)
        {
            Polyline pl = Outline();
            if (doc == null || pl == null)
                return mID;
            double tol = doc.ModelAbsoluteTolerance * GGRhino.GGRhino.mScaleFromCAD;
            Brep[] bs = Brep.CreatePlanarBreps(new PolylineCurve(pl), tol);
            if (bs == null || bs.Length == 0)
                return mID;
            Brep b = bs[0];
            Props.Struct2DProp prop = Model.Data.Props2d[PropertyNumber];
            if (prop != null && prop.mThickness > 0)
                b = Elements.PlateSolid.Thicken(b, prop.mThickness, tol) ?? b;
            b.Transform(GGRhino.GGRhino.mXformToCAD);
            doc.Objects.AddBrep(b, DrawAttributes(doc, StructureModel.Layers.AreaSolidLayer));
            return mID;
        }
        public override string ToString(double version) { return ""; }
    }
}
