/*
 * Models IFC topology as a chain of entities: vertices at cartesian points, edges, oriented edges,
 * loops, face bounds, faces and connected face sets. Each entity holds references to the level
 * below, and SubItems gives those references back as representation items. BuildStringSTEP writes
 * an entity's STEP arguments in its field order. ParseStepFields reads the same fields in the same
 * order from a shared position in the record text, so the two methods of a class must stay in
 * step. Loops turn their corners into closed Rhino polylines, and the IfcFace constructor builds a
 * whole face from an ordered list of vertex points.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   [Serializable]
   public abstract class IfcTopologicalRepresentationItem : IfcRepresentationItem
   {
      protected IfcTopologicalRepresentationItem() : base() { }
      protected IfcTopologicalRepresentationItem(DatabaseIfc db) : base(db) { }
   }
   [Serializable]
   public abstract class IfcVertex : IfcTopologicalRepresentationItem
   {
      protected IfcVertex() : base() { }
      protected IfcVertex(DatabaseIfc db) : base(db) { }
   }
   /// <summary>A topological vertex at a cartesian point; shared by the members meeting there.</summary>
   [Serializable]
   public class IfcVertexPoint : IfcVertex
   {
      /// <summary>
      /// The point the vertex stands at; while it is null, Location gives Point3d.Unset instead of
      /// failing.
      /// </summary>
      internal IfcCartesianPoint mVertexGeometry = null;
      public Point3d Location { get { return mVertexGeometry == null ? Point3d.Unset : mVertexGeometry.Location; } }
      internal IfcVertexPoint() : base() { }
      /// <summary>
      /// The database is taken from the point, so point must not be null. The reference is stored
      /// as given, so vertices built on one point share it.
      /// </summary>
      public IfcVertexPoint(IfcCartesianPoint point) : base(point.Database) { mVertexGeometry = point; }
      /// <summary>
      /// Each call makes a new IfcCartesianPoint, so two vertices made at equal coordinates do not
      /// share a point entity.
      /// </summary>
      public IfcVertexPoint(DatabaseIfc db, Point3d point) : this(new IfcCartesianPoint(db, point)) { }
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mVertexGeometry); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // The point is the only argument of this entity, so this one read consumes the whole
         // record.
         mVertexGeometry = link<IfcCartesianPoint>(value, ref pos, dictionary);
      }
   }
   [Serializable]
   public class IfcEdge : IfcTopologicalRepresentationItem
   {
      /// <summary>
      /// Both ends stay null after the parameterless constructor until ParseStepFields sets them.
      /// </summary>
      internal IfcVertex mEdgeStart = null, mEdgeEnd = null;
      /// <summary>
      /// Virtual so that IfcOrientedEdge can answer from its edge element, since it leaves its own
      /// inherited end fields null.
      /// </summary>
      public virtual IfcVertex EdgeStart { get { return mEdgeStart; } }
      public virtual IfcVertex EdgeEnd { get { return mEdgeEnd; } }
      internal IfcEdge() : base() { }
      protected IfcEdge(DatabaseIfc db) : base(db) { }
      public IfcEdge(IfcVertex start, IfcVertex end) : base(start.Database) { mEdgeStart = start; mEdgeEnd = end; }
      /// <summary>
      /// The array may hold null for an end not yet set; the Where filter keeps nulls out of the
      /// enumeration.
      /// </summary>
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return new IfcRepresentationItem[] { mEdgeStart, mEdgeEnd }.Where(x => x != null); } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mEdgeStart) + "," + L(mEdgeEnd); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // Start is read before end because the fields come in that order; swapping these two
         // lines would reverse every edge read from a file.
         mEdgeStart = link<IfcVertex>(value, ref pos, dictionary);
         mEdgeEnd = link<IfcVertex>(value, ref pos, dictionary);
      }
   }
   /// <summary>An edge used in a loop, in the direction its orientation gives.</summary>
   [Serializable]
   public class IfcOrientedEdge : IfcEdge
   {
      /// <summary>
      /// The edge this one walks along. With orientation true its start and end are kept; with
      /// false they are swapped.
      /// </summary>
      internal IfcEdge mEdgeElement = null;
      internal bool mOrientation = true;
      internal IfcOrientedEdge() : base() { }
      /// <summary>
      /// Only the element and orientation are stored; the inherited end fields stay null, and the
      /// overridden properties answer from the element instead.
      /// </summary>
      public IfcOrientedEdge(IfcEdge edge, bool orientation) : base(edge.Database)
      {
         mEdgeElement = edge;
         mOrientation = orientation;
      }
      /// <summary>The ends of the edge element, read when asked so that the element's record may come later in a file.</summary>
      public override IfcVertex EdgeStart { get { return mEdgeElement == null ? null : mOrientation ? mEdgeElement.EdgeStart : mEdgeElement.EdgeEnd; } }
      /// <summary>
      /// Example: for an element running A to B with orientation false, EdgeStart gives B and
      /// EdgeEnd gives A, so a loop walks it from B to A.
      /// </summary>
      public override IfcVertex EdgeEnd { get { return mEdgeElement == null ? null : mOrientation ? mEdgeElement.EdgeEnd : mEdgeElement.EdgeStart; } }
      /// <summary>
      /// Only the element is listed; its vertices are reached through the element's own SubItems.
      /// </summary>
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return mEdgeElement == null ? Enumerable.Empty<IfcRepresentationItem>() : new IfcRepresentationItem[] { mEdgeElement }; } }
      /// <summary>
      /// The two inherited end attributes are written as *, the STEP mark for a derived value,
      /// followed by the element and the orientation.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return "*,*," + L(mEdgeElement) + "," + ParserSTEP.BoolToString(mOrientation); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // The two * fields are stepped over so that pos reaches the element field in the order it
         // was written.
         skip(value, ref pos);
         skip(value, ref pos);
         mEdgeElement = link<IfcEdge>(value, ref pos, dictionary);
         mOrientation = ParserSTEP.StripBool(value, ref pos, job);
      }
   }
   /// <summary>A closed loop: the polygon of its vertices.</summary>
   [Serializable]
   public abstract class IfcLoop : IfcTopologicalRepresentationItem
   {
      protected IfcLoop() : base() { }
      protected IfcLoop(DatabaseIfc db) : base(db) { }
      /// <summary>Corner points in loop order, without repeating the first.</summary>
      internal abstract List<Point3d> Corners { get; }
      /// <summary>The closed polyline of the loop; corners closer than tol to the previous are dropped.</summary>
      public Polyline Polyline(double tol)
      {
         Polyline pl = new Polyline();
         foreach (Point3d p in Corners)
         {
            // A corner within tol of the last kept point is dropped, so repeated points collapse;
            // the first corner is always kept.
            if (pl.Count == 0 || pl[pl.Count - 1].DistanceTo(p) > tol)
               pl.Add(p);
         }
         // A last corner lying within tol of the first is a repeat of the start and is removed
         // before closing. Example with tol 0.01: corners (0,0), (1,0), (1,0.005), (0,0.001) keep
         // (0,0) and (1,0), drop (1,0.005), keep (0,0.001), then remove it here.
         if (pl.Count > 1 && pl[0].DistanceTo(pl[pl.Count - 1]) <= tol)
            pl.RemoveAt(pl.Count - 1);
         // An empty corner list gives an empty polyline; otherwise the first point is appended, so
         // the example above ends as (0,0), (1,0), (0,0).
         if (pl.Count > 0)
            pl.Add(pl[0]);
         return pl;
      }
      /// <summary>The loop as a closed polyline curve.</summary>
      public Curve ToCurve(double tol) { return new PolylineCurve(Polyline(tol)); }
   }
   [Serializable]
   public class IfcEdgeLoop : IfcLoop
   {
      internal List<IfcOrientedEdge> mEdgeList = new List<IfcOrientedEdge>();
      public List<IfcOrientedEdge> EdgeList { get { return mEdgeList; } }
      internal IfcEdgeLoop() : base() { }
      /// <summary>The loop through the vertices in order, closed back to the first.</summary>
      public IfcEdgeLoop(List<IfcVertexPoint> vertices) : base(vertices[0].Database)
      {
         // Edge i runs from vertex i to vertex i+1, and the modulo sends the last edge back to
         // vertex 0: three vertices give 0→1, 1→2 and 2→0. Every edge is new, so faces built this
         // way share vertices but not edges. vertices must not be empty, since the base call reads
         // vertices[0].
         for (int i = 0; i < vertices.Count; i++)
            mEdgeList.Add(new IfcOrientedEdge(new IfcEdge(vertices[i], vertices[(i + 1) % vertices.Count]), true));
      }
      /// <summary>
      /// Each oriented edge's start already accounts for its orientation. OfType drops starts that
      /// are null or not IfcVertexPoint, so the list can be shorter than the edge list.
      /// </summary>
      internal List<IfcVertexPoint> Vertices { get { return mEdgeList.Select(x => x.EdgeStart).OfType<IfcVertexPoint>().ToList(); } }
      /// <summary>
      /// A vertex without a point contributes Point3d.Unset here.
      /// </summary>
      internal override List<Point3d> Corners { get { return Vertices.Select(x => x.Location).ToList(); } }
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return mEdgeList; } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mEdgeList); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // AddRange appends, so edges already in the list are kept ahead of the parsed ones.
         mEdgeList.AddRange(links<IfcOrientedEdge>(value, ref pos, dictionary));
      }
   }
   [Serializable]
   public class IfcPolyLoop : IfcLoop
   {
      internal List<IfcCartesianPoint> mPolygon = new List<IfcCartesianPoint>();
      internal IfcPolyLoop() : base() { }
      /// <summary>
      /// Points are used as listed; a closing point equal to the first is left to Polyline, which
      /// removes it within tolerance.
      /// </summary>
      internal override List<Point3d> Corners { get { return mPolygon.Select(x => x.Location).ToList(); } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mPolygon); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mPolygon.AddRange(links<IfcCartesianPoint>(value, ref pos, dictionary));
      }
   }
   [Serializable]
   public class IfcFaceBound : IfcTopologicalRepresentationItem
   {
      internal IfcLoop mBound = null;
      internal bool mOrientation = true;
      public IfcLoop Bound { get { return mBound; } }
      internal IfcFaceBound() : base() { }
      /// <summary>
      /// The database is taken from the loop, so bound must not be null.
      /// </summary>
      public IfcFaceBound(IfcLoop bound, bool orientation) : base(bound.Database) { mBound = bound; mOrientation = orientation; }
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return mBound == null ? Enumerable.Empty<IfcRepresentationItem>() : new IfcRepresentationItem[] { mBound }; } }
      /// <summary>
      /// Writes the loop, then the orientation, which is the order read back below.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mBound) + "," + ParserSTEP.BoolToString(mOrientation); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mBound = link<IfcLoop>(value, ref pos, dictionary);
         mOrientation = ParserSTEP.StripBool(value, ref pos, job);
      }
   }
   [Serializable]
   public class IfcFaceOuterBound : IfcFaceBound
   {
      /// <summary>
      /// Adds no fields; it differs from IfcFaceBound only by type, which IfcFace.OuterBound looks
      /// for.
      /// </summary>
      internal IfcFaceOuterBound() : base() { }
      public IfcFaceOuterBound(IfcLoop bound, bool orientation) : base(bound, orientation) { }
   }
   /// <summary>A face bounded by loops; a plate of an analysis model is one face.</summary>
   [Serializable]
   public class IfcFace : IfcTopologicalRepresentationItem
   {
      /// <summary>
      /// Bounds added through Add or AddRange are not checked for duplicates; only SET.AddNew skips
      /// them.
      /// </summary>
      internal SET<IfcFaceBound> mBounds = new SET<IfcFaceBound>();
      public SET<IfcFaceBound> Bounds { get { return mBounds; } }
      /// <summary>The outer bound of the face (the first bound when none is marked outer).</summary>
      public IfcFaceBound OuterBound { get { return mBounds.OfType<IfcFaceOuterBound>().FirstOrDefault() ?? mBounds.FirstOrDefault(); } }
      internal IfcFace() : base() { }
      /// <summary>The face through the vertices; the step ids of the new entities are added to content.</summary>
      public IfcFace(List<IfcVertexPoint> vertices, List<int> content) : base(vertices[0].Database)
      {
         // The loop and its edges are built first, so that their step ids exist to be read below.
         IfcEdgeLoop loop = new IfcEdgeLoop(vertices);
         IfcFaceOuterBound bound = new IfcFaceOuterBound(loop, true);
         mBounds.Add(bound);
         // For each oriented edge, the id of its plain edge goes in before the oriented edge's
         // own. A triangle adds 6 ids here and 3 below, 9 in all; vertex ids are not added.
         content.AddRange(loop.EdgeList.SelectMany(x => new int[] { x.mEdgeElement.StepId, x.StepId }));
         content.Add(loop.StepId);
         content.Add(bound.StepId);
         // The face's id goes last, after every entity it refers to.
         content.Add(StepId);
      }
      /// <summary>The vertices of the outer bound, in order.</summary>
      internal List<IfcVertexPoint> OuterVertices { get { IfcFaceBound b = OuterBound; return b != null && b.Bound is IfcEdgeLoop el ? el.Vertices : new List<IfcVertexPoint>(); } }
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return mBounds; } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mBounds); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mBounds.AddRange(links<IfcFaceBound>(value, ref pos, dictionary));
      }
   }
   /// <summary>A face with the surface it lies on.</summary>
   [Serializable]
   public class IfcFaceSurface : IfcFace
   {
      internal IfcGeometricRepresentationItem mFaceSurface = null;
      internal bool mSameSense = true;
      internal IfcFaceSurface() : base() { }
      /// <summary>
      /// Bounds come first, then the surface and the sense, the order ParseStepFields reads them
      /// in.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mFaceSurface) + "," + ParserSTEP.BoolToString(mSameSense); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // Base parsing must run first, so that pos is past the bounds list before the surface
         // link is read.
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mFaceSurface = link<IfcGeometricRepresentationItem>(value, ref pos, dictionary);
         mSameSense = ParserSTEP.StripBool(value, ref pos, job);
      }
   }
   [Serializable]
   public class IfcConnectedFaceSet : IfcTopologicalRepresentationItem
   {
      internal SET<IfcFace> mCfsFaces = new SET<IfcFace>();
      public SET<IfcFace> CfsFaces { get { return mCfsFaces; } }
      internal IfcConnectedFaceSet() : base() { }
      /// <summary>
      /// The database is taken from faces[0], so the list must not be empty.
      /// </summary>
      public IfcConnectedFaceSet(List<IfcFace> faces) : base(faces[0].Database) { mCfsFaces.AddRange(faces); }
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return mCfsFaces; } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mCfsFaces); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // AddRange appends without the duplicate check of AddNew.
         mCfsFaces.AddRange(links<IfcFace>(value, ref pos, dictionary));
      }
   }
}
