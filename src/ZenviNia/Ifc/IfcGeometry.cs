/*
 * Defines the IFC geometry classes: representation items such as points, directions, placements,
 * polylines, extruded solids, face-based surface models and styled items, plus the representations
 * that group them under a product. Each concrete class writes its fields to a STEP string in
 * BuildStringSTEP and reads them back in the same order in ParseStepFields, resolving references
 * through the parse dictionary. Placements turn into Rhino planes and transforms, and a local
 * placement multiplies in its parent's transform. A product representation gathers items of a
 * chosen type by walking every representation's items and their SubItems, with one visited set so
 * each item appears once. A styled item and the item it styles point at each other.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   #region representation items
   [Serializable]
   public abstract class IfcRepresentationItem : BaseClassIfc
   {
      /// <summary>
      /// Back-link to the styled item that styles this item, set by the IfcStyledItem constructor
      /// and by its ParseStepFields.
      /// </summary>
      internal IfcStyledItem mStyledByItem = null;
      /// <summary>Options for turning Rhino curves into IFC curves.</summary>
      public class ConvertCurveOptions
      {
         /// <summary>
         /// Database that converted curves are to be created in.
         /// </summary>
         internal DatabaseIfc mDatabase;
         public ConvertCurveOptions(DatabaseIfc db) { mDatabase = db; }
      }
      protected IfcRepresentationItem() : base() { }
      protected IfcRepresentationItem(DatabaseIfc db) : base(db) { }
      /// <summary>Items this one is built from, that Extract visits.</summary>
      internal virtual IEnumerable<IfcRepresentationItem> SubItems { get { return Enumerable.Empty<IfcRepresentationItem>(); } }
      /// <summary>
      /// Depth-first walk: visited.Add returns false for an item already seen, so an item shared by
      /// several parents is collected once and the recursion stops there. The item is tested before
      /// its SubItems are visited, so a parent comes before its sub-items in result.
      /// </summary>
      internal void extract<T>(List<T> result, HashSet<IfcRepresentationItem> visited) where T : IfcRepresentationItem
      {
         if (!visited.Add(this))
            return;
         if (this is T t)
            result.Add(t);
         foreach (IfcRepresentationItem item in SubItems)
            item.extract(result, visited);
      }
   }
   [Serializable]
   public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
   {
      protected IfcGeometricRepresentationItem() : base() { }
      protected IfcGeometricRepresentationItem(DatabaseIfc db) : base(db) { }
   }
   /// <summary>A point of 2 or 3 coordinates.</summary>
   [Serializable]
   public class IfcCartesianPoint : IfcGeometricRepresentationItem
   {
      /// <summary>
      /// A NaN mZ marks a 2D point; Location reads it as 0, and coordinatesSTEP leaves it out of
      /// the written list.
      /// </summary>
      internal double mX = 0, mY = 0, mZ = double.NaN;
      public Point3d Location { get { return new Point3d(mX, mY, double.IsNaN(mZ) ? 0 : mZ); } }
      internal IfcCartesianPoint() : base() { }
      /// <summary>
      /// Passing NaN for z gives a 2D point.
      /// </summary>
      public IfcCartesianPoint(DatabaseIfc db, double x, double y, double z) : base(db) { mX = x; mY = y; mZ = z; }
      public IfcCartesianPoint(DatabaseIfc db, Point3d p) : this(db, p.X, p.Y, p.Z) { }
      /// <summary>A 2D point, as a profile outline uses.</summary>
      internal IfcCartesianPoint(DatabaseIfc db, double x, double y) : base(db) { mX = x; mY = y; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return coordinatesSTEP(mX, mY, mZ); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary) { parseCoordinates(value, ref pos, job, out mX, out mY, out mZ); }
      /// <summary>The coordinate list of a point or direction: (x,y) when z is NaN, else (x,y,z).</summary>
      internal static string coordinatesSTEP(double x, double y, double z) { return "(" + ParserSTEP.DoubleToString(x) + "," + ParserSTEP.DoubleToString(y) + (double.IsNaN(z) ? "" : "," + ParserSTEP.DoubleToString(z)) + ")"; }
      /// <summary>
      /// Missing x or y read as 0 and a missing z as NaN, so a two-value list gives a 2D point;
      /// values past the third are ignored.
      /// </summary>
      internal static void parseCoordinates(string value, ref int pos, int job, out double x, out double y, out double z)
      {
         List<double> c = ParserSTEP.StripListDouble(value, ref pos, job);
         x = c.Count > 0 ? c[0] : 0;
         y = c.Count > 1 ? c[1] : 0;
         z = c.Count > 2 ? c[2] : double.NaN;
      }
   }
   [Serializable]
   public class IfcDirection : IfcGeometricRepresentationItem
   {
      /// <summary>
      /// Same NaN convention for z as IfcCartesianPoint; Vector reads a NaN z as 0.
      /// </summary>
      internal double mX = 0, mY = 0, mZ = double.NaN;
      public Vector3d Vector { get { return new Vector3d(mX, mY, double.IsNaN(mZ) ? 0 : mZ); } }
      internal IfcDirection() : base() { }
      /// <summary>
      /// Always 3D: z is copied from the vector even when it is 0.
      /// </summary>
      public IfcDirection(DatabaseIfc db, Vector3d v) : base(db) { mX = v.X; mY = v.Y; mZ = v.Z; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return IfcCartesianPoint.coordinatesSTEP(mX, mY, mZ); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary) { IfcCartesianPoint.parseCoordinates(value, ref pos, job, out mX, out mY, out mZ); }
   }
   [Serializable]
   public abstract class IfcPlacement : IfcGeometricRepresentationItem
   {
      internal IfcCartesianPoint mLocation = null;
      protected IfcPlacement() : base() { }
      /// <summary>
      /// The database comes from the location point, so location must not be null.
      /// </summary>
      protected IfcPlacement(IfcCartesianPoint location) : base(location.Database) { mLocation = location; }
   }
   /// <summary>2D position of a profile (location and x axis in the profile plane).</summary>
   [Serializable]
   public class IfcAxis2Placement2D : IfcPlacement
   {
      internal IfcDirection mRefDirection = null;
      internal IfcAxis2Placement2D() : base() { }
      internal IfcAxis2Placement2D(IfcCartesianPoint location) : base(location) { }
      /// <summary>
      /// Written in the order ParseStepFields reads the fields back.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mLocation) + "," + L(mRefDirection); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mLocation = link<IfcCartesianPoint>(value, ref pos, dictionary);
         mRefDirection = link<IfcDirection>(value, ref pos, dictionary);
      }
   }
   /// <summary>Location, Z axis and X direction of a local coordinate system.</summary>
   [Serializable]
   public class IfcAxis2Placement3D : IfcPlacement
   {
      internal IfcDirection mAxis = null, mRefDirection = null;
      internal IfcAxis2Placement3D() : base() { }
      /// <summary>
      /// Copies location, axis and reference direction into db through its factory, so the copy
      /// refers only to objects in the target database.
      /// </summary>
      internal IfcAxis2Placement3D(DatabaseIfc db, IfcAxis2Placement3D p, DuplicateOptions options) : base(db.Factory.Duplicate(p.mLocation, options))
      {
         mAxis = db.Factory.Duplicate(p.mAxis, options);
         mRefDirection = db.Factory.Duplicate(p.mRefDirection, options);
      }
      public IfcAxis2Placement3D(IfcCartesianPoint location) : base(location) { }
      /// <summary>The placement of a plane: Z along its normal, X along its X axis.</summary>
      public IfcAxis2Placement3D(DatabaseIfc db, Plane plane) : base(new IfcCartesianPoint(db, plane.Origin))
      {
         // IsParallelTo returns 1 only for parallel vectors that point the same way, so a plane
         // oriented like the world keeps mAxis and mRefDirection null and the Plane getter falls
         // back to the world axes. For example, WorldXY moved to (5,0,0) stores only its location.
         // A plane with the world axes flipped stores both directions.
         if (plane.ZAxis.IsParallelTo(Vector3d.ZAxis, 1e-9) != 1 || plane.XAxis.IsParallelTo(Vector3d.XAxis, 1e-9) != 1)
         {
            mAxis = new IfcDirection(db, plane.ZAxis);
            mRefDirection = new IfcDirection(db, plane.XAxis);
         }
      }
      /// <summary>The local coordinate system as a plane; missing axes are the world axes.</summary>
      public Plane Plane
      {
         get
         {
            Point3d o = mLocation == null ? Point3d.Origin : mLocation.Location;
            Vector3d z = mAxis == null ? Vector3d.ZAxis : mAxis.Vector, x = mRefDirection == null ? Vector3d.XAxis : mRefDirection.Vector;
            // z is unitized so that the projection on the next line removes exactly the part of x
            // along z.
            z.Unitize();
            // Makes x perpendicular to z even when the stored directions are not. Example: axis
            // (0,0,2) and ref (1,0,1) give z = (0,0,1) and x = (1,0,1) − 1·(0,0,1) = (1,0,0).
            x = x - (x * z) * z;
            // Unitize fails when x has no length left, meaning the stored x was parallel to z or
            // zero. Then world Y is used if z lies along world X either way, and world X
            // otherwise.
            if (!x.Unitize())
               x = z.IsParallelTo(Vector3d.XAxis, 1e-6) != 0 ? Vector3d.YAxis : Vector3d.XAxis;
            // The Y axis is z × x, so the plane is right-handed with normal z. In the example
            // above, y is (0,1,0).
            return new Plane(o, x, Vector3d.CrossProduct(z, x));
         }
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mLocation) + "," + L(mAxis) + "," + L(mRefDirection); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mLocation = link<IfcCartesianPoint>(value, ref pos, dictionary);
         mAxis = link<IfcDirection>(value, ref pos, dictionary);
         mRefDirection = link<IfcDirection>(value, ref pos, dictionary);
      }
   }
   [Serializable]
   public abstract class IfcObjectPlacement : BaseClassIfc
   {
      protected IfcObjectPlacement() : base() { }
      protected IfcObjectPlacement(DatabaseIfc db) : base(db) { }
      /// <summary>From local to world coordinates.</summary>
      internal abstract Transform Transform { get; }
   }
   [Serializable]
   public class IfcLocalPlacement : IfcObjectPlacement
   {
      internal IfcObjectPlacement mPlacementRelTo = null;
      internal IfcAxis2Placement3D mRelativePlacement = null;
      internal IfcLocalPlacement() : base() { }
      /// <summary>
      /// The parent placement is duplicated as well, so the whole chain is copied into db.
      /// </summary>
      internal IfcLocalPlacement(DatabaseIfc db, IfcLocalPlacement p, DuplicateOptions options) : base(db)
      {
         mPlacementRelTo = db.Factory.Duplicate(p.mPlacementRelTo, options);
         mRelativePlacement = db.Factory.Duplicate(p.mRelativePlacement, options);
      }
      public IfcLocalPlacement(IfcObjectPlacement relativeTo, IfcAxis2Placement3D placement) : base(placement.Database)
      {
         mPlacementRelTo = relativeTo;
         mRelativePlacement = placement;
      }
      internal override Transform Transform
      {
         get
         {
            // Maps world XY onto the relative plane. Local coordinates of the placement go to
            // their position in the parent's frame, and no relative placement means no change.
            Transform local = mRelativePlacement == null ? Transform.Identity : Transform.PlaneToPlane(Plane.WorldXY, mRelativePlacement.Plane);
            // The parent transform is on the left, so the local step is applied first and the
            // parent chain after it. Example: a parent that translates by (10,0,0) and a relative
            // placement at (0,5,0) with default axes send the local origin to (10,5,0).
            return mPlacementRelTo == null ? local : mPlacementRelTo.Transform * local;
         }
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mPlacementRelTo) + "," + L(mRelativePlacement); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mPlacementRelTo = link<IfcObjectPlacement>(value, ref pos, dictionary);
         mRelativePlacement = link<IfcAxis2Placement3D>(value, ref pos, dictionary);
      }
   }
   [Serializable]
   public abstract class IfcCurve : IfcGeometricRepresentationItem
   {
      protected IfcCurve() : base() { }
      protected IfcCurve(DatabaseIfc db) : base(db) { }
   }
   [Serializable]
   public class IfcPolyline : IfcCurve
   {
      internal List<IfcCartesianPoint> mPoints = new List<IfcCartesianPoint>();
      public List<IfcCartesianPoint> Points { get { return mPoints; } }
      internal IfcPolyline() : base() { }
      /// <summary>
      /// The database is taken from the first point, so an empty list throws.
      /// </summary>
      public IfcPolyline(List<IfcCartesianPoint> points) : base(points[0].Database) { mPoints.AddRange(points); }
      /// <summary>
      /// A two-point segment from start to end.
      /// </summary>
      public IfcPolyline(DatabaseIfc db, Point3d start, Point3d end) : this(new List<IfcCartesianPoint>() { new IfcCartesianPoint(db, start), new IfcCartesianPoint(db, end) }) { }
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mPoints); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // Appends to mPoints, so this expects an empty list, as on a freshly built object.
         mPoints.AddRange(links<IfcCartesianPoint>(value, ref pos, dictionary));
      }
   }
   /// <summary>A profile swept along a direction by a depth, positioned by a placement.</summary>
   [Serializable]
   public class IfcExtrudedAreaSolid : IfcGeometricRepresentationItem
   {
      internal IfcProfileDef mSweptArea = null;
      internal IfcAxis2Placement3D mPosition = null;
      internal IfcDirection mExtrudedDirection = null;
      internal double mDepth = 0;
      internal IfcExtrudedAreaSolid() : base() { }
      /// <summary>
      /// The database comes from the profile, and the solid uses the given position and direction
      /// objects as they are.
      /// </summary>
      public IfcExtrudedAreaSolid(IfcProfileDef profile, IfcAxis2Placement3D position, IfcDirection direction, double depth) : base(profile.Database)
      {
         mSweptArea = profile;
         mPosition = position;
         mExtrudedDirection = direction;
         mDepth = depth;
      }
      /// <summary>
      /// Written in schema order with the depth last as a plain number; ParseStepFields reads the
      /// same order.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mSweptArea) + "," + L(mPosition) + "," + L(mExtrudedDirection) + "," + ParserSTEP.DoubleToString(mDepth); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mSweptArea = link<IfcProfileDef>(value, ref pos, dictionary);
         mPosition = link<IfcAxis2Placement3D>(value, ref pos, dictionary);
         mExtrudedDirection = link<IfcDirection>(value, ref pos, dictionary);
         mDepth = dbl(value, ref pos);
      }
   }
   /// <summary>A surface model made of connected face sets (slab faces gathered per storey).</summary>
   [Serializable]
   public class IfcFaceBasedSurfaceModel : IfcGeometricRepresentationItem
   {
      internal SET<IfcConnectedFaceSet> mFbsmFaces = new SET<IfcConnectedFaceSet>();
      internal IfcFaceBasedSurfaceModel() : base() { }
      public IfcFaceBasedSurfaceModel(IfcConnectedFaceSet faces) : base(faces.Database) { mFbsmFaces.Add(faces); }
      /// <summary>
      /// Exposes the face sets so Extract reaches them and whatever they expose in turn.
      /// </summary>
      internal override IEnumerable<IfcRepresentationItem> SubItems { get { return mFbsmFaces; } }
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mFbsmFaces); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mFbsmFaces.AddRange(links<IfcConnectedFaceSet>(value, ref pos, dictionary));
      }
   }

   /// <summary>A presentation style that can be assigned to an item.</summary>
   public interface IfcStyleAssignmentSelect { }
   [Serializable]
   public class IfcStyledItem : IfcRepresentationItem
   {
      internal IfcRepresentationItem mItem = null;
      internal List<IfcStyleAssignmentSelect> mStyles = new List<IfcStyleAssignmentSelect>();
      internal IfcStyledItem() : base() { }
      /// <summary>
      /// Also sets the item's back-link; styling one item twice leaves it pointing at the last
      /// styled item.
      /// </summary>
      public IfcStyledItem(IfcRepresentationItem item, IfcStyleAssignmentSelect style) : base(item.Database)
      {
         mItem = item;
         item.mStyledByItem = this;
         mStyles.Add(style);
      }
      /// <summary>
      /// OfType writes only the styles that are BaseClassIfc instances. The name comes after the
      /// styles, matching the parse order.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mItem) + "," + LL(mStyles.OfType<BaseClassIfc>()) + "," + S(mName); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mItem = link<IfcRepresentationItem>(value, ref pos, dictionary);
         // The back-link is restored only when the item reference resolved.
         if (mItem != null)
            mItem.mStyledByItem = this;
         mStyles.AddRange(links<IfcStyleAssignmentSelect>(value, ref pos, dictionary));
         mName = str(value, ref pos);
      }
   }
   #endregion

   #region representations
   [Serializable]
   public abstract class IfcRepresentation : BaseClassIfc
   {
      internal IfcRepresentationContext mContextOfItems = null;
      internal string mRepresentationIdentifier = "", mRepresentationType = "";
      internal SET<IfcRepresentationItem> mItems = new SET<IfcRepresentationItem>();
      public SET<IfcRepresentationItem> Items { get { return mItems; } }
      public string RepresentationIdentifier { get { return mRepresentationIdentifier; } }
      protected IfcRepresentation() : base() { }
      /// <summary>
      /// The database comes from the context. The representation starts with exactly one item.
      /// </summary>
      protected IfcRepresentation(IfcRepresentationContext context, string identifier, string type, IfcRepresentationItem item) : base(context.Database)
      {
         mContextOfItems = context;
         mRepresentationIdentifier = identifier;
         mRepresentationType = type;
         mItems.Add(item);
      }
      /// <summary>
      /// Context, identifier, type and items, in the order ParseStepFields reads them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mContextOfItems) + "," + S(mRepresentationIdentifier) + "," + S(mRepresentationType) + "," + LL(mItems); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mContextOfItems = link<IfcRepresentationContext>(value, ref pos, dictionary);
         mRepresentationIdentifier = str(value, ref pos);
         mRepresentationType = str(value, ref pos);
         mItems.AddRange(links<IfcRepresentationItem>(value, ref pos, dictionary));
      }
      /// <summary>
      /// With children true, each item is disposed with false, so disposal stops at the items and
      /// does not reach their own sub-items. With false, only the base disposal runs.
      /// </summary>
      protected override bool DisposeWorker(bool children)
      {
         if (children)
         {
            foreach (IfcRepresentationItem item in mItems)
               item.Dispose(false);
         }
         return base.DisposeWorker(children);
      }
   }
   [Serializable]
   public class IfcShapeRepresentation : IfcRepresentation
   {
      internal IfcShapeRepresentation() : base() { }
      /// <summary>
      /// The representation identifier is taken from the sub-context's ContextIdentifier.
      /// </summary>
      public IfcShapeRepresentation(IfcGeometricRepresentationSubContext context, string type, IfcRepresentationItem item) : base(context, context.ContextIdentifier, type, item) { }
   }
   /// <summary>The topology (vertex, edge, face) of a structural item.</summary>
   [Serializable]
   public class IfcTopologyRepresentation : IfcRepresentation
   {
      internal IfcTopologyRepresentation() : base() { }
      /// <summary>
      /// The identifier is always "Reference", and the type follows the item's kind.
      /// </summary>
      public IfcTopologyRepresentation(IfcGeometricRepresentationSubContext context, IfcTopologicalRepresentationItem item) : base(context, "Reference", topologyType(item), item) { }
      internal static IfcTopologyRepresentation construct(IfcGeometricRepresentationSubContext context, IfcTopologicalRepresentationItem item) { return new IfcTopologyRepresentation(context, item); }
      /// <summary>
      /// Checks vertex, then edge, then face; any other topological item gives "Undefined".
      /// </summary>
      private static string topologyType(IfcTopologicalRepresentationItem item)
      {
         if (item is IfcVertex)
            return "Vertex";
         if (item is IfcEdge)
            return "Edge";
         if (item is IfcFace)
            return "Face";
         return "Undefined";
      }
   }
   [Serializable]
   public abstract class IfcProductRepresentation : BaseClassIfc
   {
      internal string mDescription = "";
      internal List<IfcRepresentation> mRepresentations = new List<IfcRepresentation>();
      public List<IfcRepresentation> Representations { get { return mRepresentations; } }
      protected IfcProductRepresentation() : base() { }
      protected IfcProductRepresentation(IfcRepresentation representation) : base(representation.Database) { mRepresentations.Add(representation); }
      /// <summary>Every item of type T in the representations, with the topology they are built from.</summary>
      public List<T> Extract<T>() where T : IfcRepresentationItem
      {
         // Items are visited representation by representation in list order. One visited set is
         // shared by all of them, so an item used by two representations is returned once.
         List<T> result = new List<T>();
         HashSet<IfcRepresentationItem> visited = new HashSet<IfcRepresentationItem>();
         foreach (IfcRepresentationItem item in mRepresentations.SelectMany(x => x.Items))
            item.extract(result, visited);
         return result;
      }
      /// <summary>
      /// Name, description and representations, in the order ParseStepFields reads them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mName) + "," + S(mDescription) + "," + LL(mRepresentations); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
         mRepresentations.AddRange(links<IfcRepresentation>(value, ref pos, dictionary));
      }
      /// <summary>
      /// Passes children on, so with true each representation also disposes its items.
      /// </summary>
      protected override bool DisposeWorker(bool children)
      {
         if (children)
         {
            foreach (IfcRepresentation r in mRepresentations)
               r.Dispose(children);
         }
         return base.DisposeWorker(children);
      }
   }
   [Serializable]
   public class IfcProductDefinitionShape : IfcProductRepresentation
   {
      internal IfcProductDefinitionShape() : base() { }
      /// <summary>
      /// The first representation goes through the base constructor and the rest are appended in
      /// order. The source must have at least one representation, or indexing it throws.
      /// </summary>
      internal IfcProductDefinitionShape(DatabaseIfc db, IfcProductDefinitionShape s, DuplicateOptions options) : base(db.Factory.Duplicate(s.mRepresentations[0], options))
      {
         for (int i = 1; i < s.mRepresentations.Count; i++)
            mRepresentations.Add(db.Factory.Duplicate(s.mRepresentations[i], options));
      }
      public IfcProductDefinitionShape(IfcRepresentation representation) : base(representation) { }
   }
   #endregion
}
