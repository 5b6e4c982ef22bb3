using System;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Structure
{
    /// <summary>
    /// Everything a model holds, each kind in its own id-indexed collection, with the node
    /// search that merges points closer than a tolerance and the bookkeeping of what is attached
    /// to each node.
    /// </summary>
    internal class ModelData
    {
        private readonly StructureAnalysisModel mModel;

        internal StructureArray<StrandNode> Nodes;
        /// <summary>Construction points (not analysis nodes).</summary>
        internal StructureArray<StructNode> Points;
        internal StructureArray<StructElem> Beams;
        internal StructureArray<Strand7AreaElement> Plates;
        internal StructureArray<Strand7SolidElement> Solids;
        internal StructureArray<StructLine> Lines;
        /// <summary>Areas bounded by lines.</summary>
        internal StructureArray<StructArea> Areas;
        internal StructureArray<STRAND7Sect> Sections;
        internal StructureArray<STRAND7Prop2d> Props2d;
        internal StructureArray<StructProp> Props3d;
        internal StructureArray<StructMaterial> Materials;
        internal StructureArray<StructPropSpring> Springs;
        internal StructureArray<StructConstraint> Constraints;
        internal StructureArray<StructList> Lists;
        internal StructureArray<StructGroup> Groups;
        internal StructureArray<StructStage> Stages;
        internal StructureArray<StructAxis> Axes;
        internal StructureArray<StructLoadCase> LoadCases;
        internal StructureArray<StructLoad> Loads;
        internal StructureArray<StructLoadCaseCombination> Combinations;
        internal StructureArray<StructAnalysisCase> Analyses;
        internal StructureArray<StructTask> Tasks;
        internal StructureArray<FreedomCase> FreedomCases;
        internal StructureArray<SolverData> SolverDataSets;
        internal StructureArray<STRAND7Table> Tables;
        /// <summary>Named sets of nodes and beams written with the model.</summary>
        internal StructureArray<EntitySet> EntitySets;
        /// <summary>Points closer than this (model units) are one node.</summary>
        internal double Tolerance = 0.001;

        internal ModelData(StructureAnalysisModel model)
        {
            mModel = model;
            reset(false);
        }
        /// <summary>A data set holding the same objects in new collections.</summary>
        internal ModelData(StructureAnalysisModel model, ModelData other) : this(model)
        {
            Tolerance = other.Tolerance;
            copy(other.Nodes, Nodes); copy(other.Points, Points); copy(other.Beams, Beams); copy(other.Plates, Plates);
            copy(other.Solids, Solids); copy(other.Lines, Lines); copy(other.Areas, Areas); copy(other.Sections, Sections);
            copy(other.Props2d, Props2d); copy(other.Props3d, Props3d); copy(other.Materials, Materials); copy(other.Springs, Springs);
            copy(other.Constraints, Constraints); copy(other.Lists, Lists); copy(other.Groups, Groups); copy(other.Stages, Stages);
            copy(other.Axes, Axes); copy(other.LoadCases, LoadCases); copy(other.Loads, Loads); copy(other.Combinations, Combinations);
            copy(other.Analyses, Analyses); copy(other.Tasks, Tasks); copy(other.FreedomCases, FreedomCases);
            copy(other.SolverDataSets, SolverDataSets); copy(other.Tables, Tables); copy(other.EntitySets, EntitySets);
        }
        private static void copy<T>(StructureArray<T> from, StructureArray<T> to) where T : StructObj
        {
            foreach (T item in from)
            {
                if (item == null)
                    continue;
                StructureAnalysisModel owner = item.Model;
                to.Add(item);
                item.Model = owner;
            }
        }

        /// <summary>Empties every collection; with deleteObjects the drawn CAD objects are deleted first.</summary>
        internal void reset(bool deleteObjects)
        {
            if (deleteObjects && Nodes != null)
                deleteDrawn(RhinoDoc.ActiveDoc);
            Nodes = new StructureArray<StrandNode>(mModel);
            Points = new StructureArray<StructNode>(mModel);
            Beams = new StructureArray<StructElem>(mModel);
            Plates = new StructureArray<Strand7AreaElement>(mModel);
            Solids = new StructureArray<Strand7SolidElement>(mModel);
            Lines = new StructureArray<StructLine>(mModel);
            Areas = new StructureArray<StructArea>(mModel);
            Sections = new StructureArray<STRAND7Sect>(mModel);
            Props2d = new StructureArray<STRAND7Prop2d>(mModel);
            Props3d = new StructureArray<StructProp>(mModel);
            Materials = new StructureArray<StructMaterial>(mModel);
            Springs = new StructureArray<StructPropSpring>(mModel);
            Constraints = new StructureArray<StructConstraint>(mModel);
            Lists = new StructureArray<StructList>(mModel);
            Groups = new StructureArray<StructGroup>(mModel);
            Stages = new StructureArray<StructStage>(mModel);
            Axes = new StructureArray<StructAxis>(mModel);
            LoadCases = new StructureArray<StructLoadCase>(mModel);
            Loads = new StructureArray<StructLoad>(mModel);
            Combinations = new StructureArray<StructLoadCaseCombination>(mModel);
            Analyses = new StructureArray<StructAnalysisCase>(mModel);
            Tasks = new StructureArray<StructTask>(mModel);
            FreedomCases = new StructureArray<FreedomCase>(mModel);
            SolverDataSets = new StructureArray<SolverData>(mModel);
            Tables = new StructureArray<STRAND7Table>(mModel);
            EntitySets = new StructureArray<EntitySet>(mModel);
        }

        /// <summary>Deletes the CAD objects the model's nodes, points, members and plates are drawn as.</summary>
        internal void deleteDrawn(RhinoDoc doc)
        {
            if (doc == null)
                return;
            foreach (StrandNode n in Nodes) { if (n != null) { n.deleteObj(doc); n.m_BAKED = false; } }
            foreach (StructNode p in Points) p?.deleteObj(doc);
            foreach (StructElem e in Beams) e?.deleteObj(doc, true);
            foreach (Strand7AreaElement e in Plates) e?.deleteObj(doc, true);
            foreach (Strand7SolidElement e in Solids) e?.deleteObj(doc, true);
            foreach (StructLine l in Lines) l?.deleteObj(doc);
        }

        #region Nodes and points
        internal void AddNode(StrandNode node) { Nodes.Add(node); }
        /// <summary>
        /// Counts one use of the node off; the node is removed when no use is left and no member,
        /// plate or line is attached to it. Answers whether it was removed.
        /// </summary>
        internal bool DeleteNode(StrandNode node)
        {
            if (node == null)
                return false;
            if (node.m_count > 0)
                node.m_count--;
            if (node.m_count > 0 || node.m_connectedBeams.Count > 0 || node.m_orientedBeams.Count > 0 || node.m_connectedPlates.Count > 0 || node.m_connectedCurves.Count > 0)
                return false;
            return Nodes.Remove(node.ID, true);
        }
        internal void AddPoint(StructNode point) { Points.Add(point); }
        internal bool DeletePoint(StructNode point, bool deleteObj)
        {
            return point != null && Points.Remove(point.ID, deleteObj);
        }

        /// <summary>
        /// The node within tol of the point (the nearest), else a new node there with the lowest
        /// free id at or above id. A negative tol takes the model tolerance. id answers the node's id.
        /// </summary>
        internal StrandNode NodeSearch(Point3d pt, ref int id, double tol, out bool bNew)
        {
            return search(Nodes, pt, ref id, tol, out bNew, i => new StrandNode(i, pt), AddNode);
        }
        /// <summary>As NodeSearch with the model tolerance; bFound tells whether the node was there.</summary>
        internal StrandNode NodeLookup(Point3d pt, ref int lowNodeID, out bool bFound)
        {
            bool bNew;
            StrandNode node = NodeSearch(pt, ref lowNodeID, Tolerance, out bNew);
            bFound = !bNew;
            return node;
        }
        /// <summary>As NodeSearch, over the construction points.</summary>
        internal StructNode PointSearch(Point3d pt, ref int id, double tol, out bool bNew)
        {
            return search(Points, pt, ref id, tol, out bNew, i => new StructNode(i, pt), AddPoint);
        }
        private T search<T>(StructureArray<T> items, Point3d pt, ref int id, double tol, out bool bNew, Func<int, T> create, Action<T> add) where T : StructNode
        {
            if (tol < 0)
                tol = Tolerance;
            T best = null;
            double bestDistance = double.MaxValue;
            foreach (T n in items)
            {
                if (n == null || !n.Point.IsValid)
                    continue;
                double d = n.Point.DistanceTo(pt);
                if (d <= tol && d < bestDistance)
                {
                    best = n;
                    bestDistance = d;
                }
            }
            bNew = best == null;
            if (bNew)
            {
                best = create(items.reserveID(id));
                add(best);
            }
            id = best.ID;
            return best;
        }
        #endregion

        #region Members, plates, solids and lines
        /// <summary>Adds a member and attaches it to its end nodes and its orientation node.</summary>
        internal void AddCurve(StructElem elem)
        {
            Beams.Add(elem);
            attach(elem.NodeIds, elem.ID, n => n.m_connectedBeams);
            if (elem.OrientNodeIndex > 0)
                attach(new int[] { elem.OrientNodeIndex }, elem.ID, n => n.m_orientedBeams);
        }
        internal bool DeleteCurve(StructElem elem, bool deleteObj)
        {
            if (elem == null)
                return false;
            detach(elem.NodeIds, elem.ID, n => n.m_connectedBeams);
            detach(new int[] { elem.OrientNodeIndex }, elem.ID, n => n.m_orientedBeams);
            return remove(Beams, elem, deleteObj);
        }
        internal void AddArea(Strand7AreaElement plate)
        {
            Plates.Add(plate);
            attach(plate.NodeIds, plate.ID, n => n.m_connectedPlates);
        }
        internal bool DeletePlate(Strand7AreaElement plate, bool deleteObj)
        {
            if (plate == null)
                return false;
            detach(plate.NodeIds, plate.ID, n => n.m_connectedPlates);
            return remove(Plates, plate, deleteObj);
        }
        internal void AddSolid(Strand7SolidElement solid) { Solids.Add(solid); }
        internal bool DeleteSolid(Strand7SolidElement solid, bool deleteObj)
        {
            return solid != null && remove(Solids, solid, deleteObj);
        }
        /// <summary>
        /// Takes the object out of its collection if it is still there; with deleteObj its CAD
        /// object is deleted too, also when it was taken out before.
        /// </summary>
        private static bool remove<T>(StructureArray<T> items, T item, bool deleteObj) where T : StructObj
        {
            if (deleteObj)
                item.deleteObj(RhinoDoc.ActiveDoc, true);
            return items[item.ID] == item && items.Remove(item.ID, false);
        }
        internal void AddLine(StructLine line)
        {
            Lines.Add(line);
            attach(line.m_nodeIDs, line.ID, n => n.m_connectedCurves);
        }
        /// <summary>Removes the line with this id and its CAD object.</summary>
        internal bool RemoveCurve(int id)
        {
            StructLine line = Lines[id];
            if (line == null)
                return false;
            detach(line.m_nodeIDs, id, n => n.m_connectedCurves);
            return Lines.Remove(id, true);
        }
        private void attach(int[] nodeIds, int id, Func<StructNode, List<int>> list)
        {
            if (nodeIds == null)
                return;
            foreach (int n in nodeIds)
            {
                StrandNode node = Nodes[n];
                if (node != null && !list(node).Contains(id))
                    list(node).Add(id);
            }
        }
        private void detach(int[] nodeIds, int id, Func<StructNode, List<int>> list)
        {
            if (nodeIds == null)
                return;
            foreach (int n in nodeIds)
            {
                StrandNode node = Nodes[n];
                if (node != null)
                    list(node).Remove(id);
            }
        }
        #endregion

        /// <summary>Load kinds whose applied-to id is a member id.</summary>
        private static readonly Type[] MemberLoadTypes = { typeof(StructLoadBeamUDL), typeof(StructLoadBeamPoint), typeof(StructLoadDistributed), typeof(StructLoadBeamPrestress), typeof(StructLoadBeamStrain), typeof(StructLoadBeamTemp), typeof(STRAND7BeamNonStrMass) };
        /// <summary>Load kinds whose applied-to id is a plate id.</summary>
        private static readonly Type[] PlateLoadTypes = { typeof(StructLoad2DFace), typeof(StructLoadDistributionVector), typeof(StructLoad2DTemp), typeof(STRAND7PlatePatchType), typeof(STRAND7PlateNonStrMass) };
        /// <summary>Removes the loads of these kinds applied to this element id.</summary>
        private void removeLoads(int id, Type[] kinds)
        {
            foreach (StructLoad l in Loads)
                if (l != null && l.mAppliedTo == id && Array.IndexOf(kinds, l.GetType()) >= 0)
                    Loads.Remove(l.ID, false);
        }
        /// <summary>
        /// Drops the model object drawn as this CAD object (the CAD object is already gone):
        /// a member or plate (with its loads), solid or line is removed, a node or point is only
        /// marked undrawn.
        /// </summary>
        internal bool RemoveRhinoUUID(RhinoDoc doc, Guid uuid)
        {
            if (uuid == Guid.Empty)
                return false;
            foreach (StrandNode n in Nodes)
            {
                if (n != null && n.Guid == uuid)
                {
                    n.Guid = Guid.Empty;
                    n.m_BAKED = false;
                    return true;
                }
            }
            foreach (StructNode p in Points)
            {
                if (p != null && p.Guid == uuid)
                {
                    p.Guid = Guid.Empty;
                    return true;
                }
            }
            foreach (StructElem e in Beams)
            {
                if (e != null && e.Guid == uuid)
                {
                    // The loads on the member go with it.
                    removeLoads(e.ID, MemberLoadTypes);
                    return DeleteCurve(e, false);
                }
            }
            foreach (Strand7AreaElement e in Plates)
                if (e != null && e.Guid == uuid)
                {
                    removeLoads(e.ID, PlateLoadTypes);
                    return DeletePlate(e, false);
                }
            foreach (Strand7SolidElement e in Solids)
                if (e != null && e.Guid == uuid)
                    return DeleteSolid(e, false);
            foreach (StructLine l in Lines)
            {
                if (l != null && l.Guid == uuid)
                {
                    detach(l.m_nodeIDs, l.ID, n => n.m_connectedCurves);
                    return Lines.Remove(l.ID, false);
                }
            }
            return false;
        }
    }
}
