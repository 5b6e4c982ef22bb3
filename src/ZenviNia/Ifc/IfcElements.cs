/*
 * Defines IFC type objects (beam, column, member, slab and wall types) and the physical elements
 * that use them, with STEP writing and reading per release. Each class writes its fields by
 * appending to the base BuildStringSTEP, and reads them in the same order by calling the base
 * ParseStepFields first and then consuming its own fields from pos. Write order and read order
 * must therefore stay mirrored. Elements build their geometry when constructed: beams and columns
 * through setLinearShape, slabs from a brep through setPlanarShape, and walls through their own
 * rectangle extrusion. Each makes its placement, representations, material usage and type link,
 * and appends the ids of the new solid, representation and element to the caller's content list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   public enum IfcBeamTypeEnum { BEAM, JOIST, HOLLOWCORE, LINTEL, SPANDREL, T_BEAM, USERDEFINED, NOTDEFINED }
   public enum IfcColumnTypeEnum { COLUMN, PILASTER, USERDEFINED, NOTDEFINED }
   public enum IfcSlabTypeEnum { FLOOR, ROOF, LANDING, BASESLAB, USERDEFINED, NOTDEFINED }
   public enum IfcWallTypeEnum { MOVABLE, PARAPET, PARTITIONING, PLUMBINGWALL, SHEAR, SOLIDWALL, STANDARD, POLYGONAL, ELEMENTEDWALL, USERDEFINED, NOTDEFINED }
   public enum IfcMemberTypeEnum { BRACE, CHORD, COLLAR, MEMBER, MULLION, PLATE, POST, PURLIN, RAFTER, STRINGER, STRUT, STUD, USERDEFINED, NOTDEFINED }

   #region types
   [Serializable]
   public abstract class IfcTypeObject : IfcObjectDefinition
   {
      /// <summary>
      /// Read as a plain string; the next slot is always written as $ and skipped on read, so it
      /// does not round-trip.
      /// </summary>
      internal string mApplicableOccurrence = "";
      internal IfcRelDefinesByType mObjectTypeOf = null;
      internal IfcRelDeclares mHasContext = null;
      protected IfcTypeObject() : base() { }
      protected IfcTypeObject(DatabaseIfc db) : base(db) { }
      /// <summary>Types the object (IfcRelDefinesByType, one relationship for all its occurrences).</summary>
      internal void Define(IfcObject o)
      {
         // If no relationship is recorded yet, a new IfcRelDefinesByType is made for this type and
         // o; otherwise o is added to the recorded one.
         if (mObjectTypeOf == null)
            new IfcRelDefinesByType(this, o);
         else
            mObjectTypeOf.AddRelated(o);
      }
      /// <summary>
      /// The field order here must match ParseStepFields: applicable occurrence, then the $ slot.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + S(mApplicableOccurrence) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mApplicableOccurrence = str(value, ref pos);
         skip(value, ref pos);
      }
   }
   [Serializable]
   public abstract class IfcElementType : IfcTypeObject
   {
      internal string mTag = "", mElementType = "";
      public IfcMaterialSelect MaterialSelect { get { return GetMaterialSelect(); } set { SetMaterialSelect(value); } }
      protected IfcElementType() : base() { }
      protected IfcElementType(DatabaseIfc db, string name) : base(db) { Name = name; }
      /// <summary>
      /// The slot before the tag is always written as $ and skipped on read, so its content is
      /// neither kept nor written.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + ",$," + S(mTag) + "," + S(mElementType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         skip(value, ref pos);
         mTag = str(value, ref pos);
         mElementType = str(value, ref pos);
      }
   }
   /// <summary>Beam, column or member type: made of a profile set, or of a tapering from one to another.</summary>
   [Serializable]
   public abstract class IfcBuiltElementType : IfcElementType
   {
      /// <summary>Start profile set of a tapered type; its mTaperEnd is the end set.</summary>
      internal IfcMaterialProfileSet mTapering = null;
      protected IfcBuiltElementType() : base() { }
      protected IfcBuiltElementType(DatabaseIfc db, string name) : base(db, name) { }
      /// <summary>
      /// The type takes its database from the profile set, so both live in the same database.
      /// </summary>
      protected IfcBuiltElementType(string name, IfcMaterialProfileSet profileSet) : base(profileSet.Database, name) { MaterialSelect = profileSet; }
      /// <summary>
      /// A tapering start set wins over the material select; a material select that is not a
      /// profile set gives null.
      /// </summary>
      internal IfcMaterialProfileSet ProfileSet { get { return mTapering ?? GetMaterialSelect() as IfcMaterialProfileSet; } }
   }
   [Serializable]
   public class IfcBeamType : IfcBuiltElementType
   {
      internal IfcBeamTypeEnum mPredefinedType = IfcBeamTypeEnum.NOTDEFINED;
      internal IfcBeamType() : base() { }
      public IfcBeamType(DatabaseIfc db, string name, IfcBeamTypeEnum type) : base(db, name) { mPredefinedType = type; }
      public IfcBeamType(string name, IfcMaterialProfileSet profileSet, IfcBeamTypeEnum type) : base(name, profileSet) { mPredefinedType = type; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The predefined type is the last field of the record; NOTDEFINED is the fallback passed
         // to StripEnum.
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcBeamTypeEnum.NOTDEFINED);
      }
   }
   [Serializable]
   public class IfcColumnType : IfcBuiltElementType
   {
      internal IfcColumnTypeEnum mPredefinedType = IfcColumnTypeEnum.NOTDEFINED;
      internal IfcColumnType() : base() { }
      public IfcColumnType(DatabaseIfc db, string name, IfcColumnTypeEnum type) : base(db, name) { mPredefinedType = type; }
      public IfcColumnType(string name, IfcMaterialProfileSet profileSet, IfcColumnTypeEnum type) : base(name, profileSet) { mPredefinedType = type; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcColumnTypeEnum.NOTDEFINED);
      }
   }
   [Serializable]
   public class IfcMemberType : IfcBuiltElementType
   {
      internal IfcMemberTypeEnum mPredefinedType = IfcMemberTypeEnum.NOTDEFINED;
      internal IfcMemberType() : base() { }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcMemberTypeEnum.NOTDEFINED);
      }
   }
   [Serializable]
   public class IfcSlabType : IfcElementType
   {
      internal IfcSlabTypeEnum mPredefinedType = IfcSlabTypeEnum.NOTDEFINED;
      internal IfcSlabType() : base() { }
      public IfcSlabType(DatabaseIfc db, string name, IfcSlabTypeEnum type) : base(db, name) { mPredefinedType = type; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcSlabTypeEnum.NOTDEFINED);
      }
   }
   [Serializable]
   public class IfcWallType : IfcElementType
   {
      internal IfcWallTypeEnum mPredefinedType = IfcWallTypeEnum.NOTDEFINED;
      internal IfcWallType() : base() { }
      public IfcWallType(DatabaseIfc db, string name, IfcWallTypeEnum type) : base(db, name) { mPredefinedType = type; }
      /// <summary>
      /// The type takes its database from the layer set and uses that set as its material.
      /// </summary>
      public IfcWallType(string name, IfcMaterialLayerSet layerSet, IfcWallTypeEnum type) : base(layerSet.Database, name) { mPredefinedType = type; MaterialSelect = layerSet; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcWallTypeEnum.NOTDEFINED);
      }
   }
   #endregion

   #region elements
   /// <summary>A physical element; the structural members that analyse it are assigned to it.</summary>
   [Serializable]
   public abstract class IfcElement : IfcProduct, IfcStructuralActivityAssignmentSelect
   {
      internal string mTag = "";
      protected IfcElement() : base() { }
      protected IfcElement(IfcProduct host, IfcObjectPlacement placement) : base(host, placement) { }
      /// <summary>
      /// Relates the member that analyses this element: IfcRelAssignsToProduct, or in IFC2x3
      /// IfcRelConnectsStructuralElement.
      /// </summary>
      public void AddMember(IfcStructuralMember member)
      {
         // A null member is ignored.
         if (member == null)
            return;
         // IFC2x3 sorts before IFC4 in ReleaseVersion. Before IFC4, each call makes its own
         // IfcRelConnectsStructuralElement. From IFC4, the first call makes an
         // IfcRelAssignsToProduct and later calls add to mReferencedBy.
         if (mDatabase.mRelease < ReleaseVersion.IFC4)
         {
            new IfcRelConnectsStructuralElement(this, member);
            return;
         }
         if (mReferencedBy == null)
            new IfcRelAssignsToProduct(this, member);
         else
            mReferencedBy.AddRelated(member);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + S(mTag); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mTag = str(value, ref pos);
      }
   }
   /// <summary>Beam, column, slab or wall.</summary>
   [Serializable]
   public abstract class IfcBuiltElement : IfcElement
   {
      protected IfcBuiltElement() : base() { }
      /// <summary>
      /// No placement is passed to the base; the shape methods set mObjectPlacement themselves.
      /// </summary>
      protected IfcBuiltElement(IfcProduct host) : base(host, null) { }

      /// <summary>
      /// Shape of a member along axis: its profile set (from the type) extruded along the axis
      /// with the profile's y direction towards yAxis, moved so the cardinal point lies on the
      /// axis, with the axis line beside it.
      /// </summary>
      protected void setLinearShape(IfcBuiltElementType type, Line axis, Vector3d yAxis, IfcCardinalPointReference cardinalPoint, IfcObjectPlacement placement, List<int> content)
      {
         DatabaseIfc db = mDatabase;
         Vector3d z = axis.Direction;
         // The length is taken before unitizing, since the extrusion and axis line need the full
         // axis length.
         double length = z.Length;
         z.Unitize();
         // Removes from yAxis its part along the axis, e.g. z (0,0,1) and yAxis (0,1,1) give y
         // (0,1,0).
         Vector3d y = yAxis - (yAxis * z) * z;
         // When yAxis is zero or along the axis, nothing is left. Then y is built from world X for
         // a vertical axis (z (0,0,1) gives y (0,−1,0)) and from world Z otherwise (z (1,0,0)
         // gives y (0,1,0)).
         if (!y.Unitize())
         {
            y = Vector3d.CrossProduct(z.IsParallelTo(Vector3d.ZAxis, 1e-6) != 0 ? Vector3d.XAxis : Vector3d.ZAxis, z);
            y.Unitize();
         }
         // x = y × z makes x, y, z right-handed, so the placement plane's normal x × y is z. Local
         // Z therefore runs along the axis, and extruding by length in Z reaches the axis end.
         Vector3d x = Vector3d.CrossProduct(y, z);
         // A given placement is used as is in place of the frame built from axis; the shapes below
         // stay in local coordinates.
         mObjectPlacement = placement ?? new IfcLocalPlacement(null, new IfcAxis2Placement3D(db, new Plane(axis.From, x, y)));
         // The axis line runs in local coordinates from the origin to (0,0,length).
         IfcShapeRepresentation axisRep = new IfcShapeRepresentation(db.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), "Curve3D", new IfcPolyline(db, Point3d.Origin, new Point3d(0, 0, length)));
         Representation = new IfcProductDefinitionShape(axisRep);
         IfcMaterialProfileSet set = type == null ? null : type.ProfileSet;
         IfcMaterialProfile mp = set == null ? null : set.PrimaryProfile();
         // Without a profile set, or with a primary profile that has no profile, only the axis
         // representation is made.
         if (mp != null && mp.Profile != null)
         {
            IfcProfileDef profile = mp.Profile;
            // DEFAULT is treated as MID. Cardinal points are read as a 3×3 grid: (cp−1)%3 picks
            // −w/2, 0 or +w/2 across, and (cp−1)/3 picks −d/2, 0 or +d/2 up. For example, width
            // 200, depth 400 and cp 1 give px −100 and py −200, so the profile is shifted by (100,
            // 200).
            int cp = cardinalPoint == IfcCardinalPointReference.DEFAULT ? (int)IfcCardinalPointReference.MID : (int)cardinalPoint;
            double px = ((cp - 1) % 3 - 1) * profile.Width / 2, py = ((cp - 1) / 3 - 1) * profile.Depth / 2;
            // When both offsets are zero (the middle of the grid), no position is written.
            IfcAxis2Placement3D position = Math.Abs(px) + Math.Abs(py) > 0 ? new IfcAxis2Placement3D(new IfcCartesianPoint(db, -px, -py, 0)) : null;
            IfcExtrudedAreaSolid solid = new IfcExtrudedAreaSolid(profile, position, new IfcDirection(db, Vector3d.ZAxis), length);
            Representation.Representations.Add(new IfcShapeRepresentation(db.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Body), "SweptSolid", solid));
            content.Add(solid.StepId);
         }
         if (set != null)
         {
            // A profile set with a taper end gets a tapering usage from the start set to the end
            // set; otherwise it gets a plain usage.
            IfcMaterialProfileSetUsage usage = set.mTaperEnd != null ? new IfcMaterialProfileSetUsageTapering(set, cardinalPoint, set.mTaperEnd) : new IfcMaterialProfileSetUsage(set, cardinalPoint);
            usage.Associate(this);
         }
         if (type != null)
            type.Define(this);
         // The content order is solid (if any), then representation, then the element.
         content.Add(Representation.StepId);
         content.Add(StepId);
      }
      /// <summary>
      /// Shape of a plate element: the outline extruded across its plane by the thickness of the
      /// layer set, from offset on the reference plane in the direction sense.
      /// </summary>
      protected void setPlanarShape(IfcElementType type, Plane plane, List<Point3d> outline, double offset, bool positive, IfcLayerSetDirectionEnum direction, List<int> content)
      {
         DatabaseIfc db = mDatabase;
         // The element is placed on the given plane, so the outline and extrusion below are in
         // that plane's coordinates.
         mObjectPlacement = new IfcLocalPlacement(null, new IfcAxis2Placement3D(db, plane));
         IfcMaterialLayerSet layerSet = type == null ? null : type.MaterialSelect as IfcMaterialLayerSet;
         // With no layer set, the thickness is 0 and the extrusion depth falls back to Tolerance.
         double thickness = layerSet == null ? 0 : layerSet.TotalThickness;
         List<Point2d> pts = new List<Point2d>();
         foreach (Point3d p in outline)
         {
            double u, v;
            // Each outline point is projected onto the plane and kept as (u,v), so points off the
            // plane are flattened onto it.
            plane.ClosestParameter(p, out u, out v);
            pts.Add(new Point2d(u, v));
         }
         // A last point matching the first within Tolerance (sum of |du| and |dv|) is dropped, so
         // a closed 5-point square becomes 4 points.
         if (pts.Count > 1 && Math.Abs(pts[0].X - pts[pts.Count - 1].X) + Math.Abs(pts[0].Y - pts[pts.Count - 1].Y) < db.Tolerance)
            pts.RemoveAt(pts.Count - 1);
         IfcArbitraryClosedProfileDef profile = new IfcArbitraryClosedProfileDef(db, Name, pts);
         // The extrusion starts at offset along the plane normal and runs +Z or −Z by positive.
         // When there is no thickness, Tolerance is the depth, so the solid still has depth.
         IfcExtrudedAreaSolid solid = new IfcExtrudedAreaSolid(profile, new IfcAxis2Placement3D(new IfcCartesianPoint(db, 0, 0, offset)), new IfcDirection(db, positive ? Vector3d.ZAxis : -Vector3d.ZAxis), thickness > 0 ? thickness : db.Tolerance);
         Representation = new IfcProductDefinitionShape(new IfcShapeRepresentation(db.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Body), "SweptSolid", solid));
         if (layerSet != null)
            new IfcMaterialLayerSetUsage(layerSet, direction, positive ? IfcDirectionSenseEnum.POSITIVE : IfcDirectionSenseEnum.NEGATIVE, offset).Associate(this);
         if (type != null)
            type.Define(this);
         content.Add(solid.StepId);
         content.Add(Representation.StepId);
         content.Add(StepId);
      }
   }
   [Serializable]
   public abstract class IfcBeam : IfcBuiltElement
   {
      /// <summary>
      /// New beams default to BEAM, while reading falls back to NOTDEFINED.
      /// </summary>
      internal IfcBeamTypeEnum mPredefinedType = IfcBeamTypeEnum.BEAM;
      protected IfcBeam() : base() { }
      protected IfcBeam(IfcProduct host) : base(host) { }
      /// <summary>
      /// IFC2x3 beams have no predefined type field, so it is only written and read from IFC4 on.
      /// This keeps each release's field count.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + (release < ReleaseVersion.IFC4 ? "" : "," + E(mPredefinedType)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         if (schema >= ReleaseVersion.IFC4)
            mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcBeamTypeEnum.NOTDEFINED);
      }
   }
   /// <summary>A beam of constant profile along a straight axis (IfcBeam in IFC2x3).</summary>
   [Serializable]
   public class IfcBeamStandardCase : IfcBeam
   {
      internal IfcBeamStandardCase() : base() { }
      public IfcBeamStandardCase(IfcProduct host, IfcBeamType type, Line axis, Vector3d yAxis, IfcCardinalPointReference cardinalPoint, IfcObjectPlacement placement, List<int> content) : base(host)
      {
         setLinearShape(type, axis, yAxis, cardinalPoint, placement, content);
      }
      /// <summary>
      /// Before IFC4 the record is named IFCBEAM; EntityTypes maps that name back to this class
      /// when reading.
      /// </summary>
      protected override string StepClassName(ReleaseVersion release) { return release < ReleaseVersion.IFC4 ? "IFCBEAM" : base.StepClassName(release); }
   }
   [Serializable]
   public class IfcColumn : IfcBuiltElement
   {
      internal IfcColumnTypeEnum mPredefinedType = IfcColumnTypeEnum.COLUMN;
      internal IfcColumn() : base() { }
      public IfcColumn(IfcProduct host, IfcColumnType type, Line axis, Vector3d yAxis, IfcCardinalPointReference cardinalPoint, IfcObjectPlacement placement, List<int> content) : base(host)
      {
         setLinearShape(type, axis, yAxis, cardinalPoint, placement, content);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + (release < ReleaseVersion.IFC4 ? "" : "," + E(mPredefinedType)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         if (schema >= ReleaseVersion.IFC4)
            mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcColumnTypeEnum.NOTDEFINED);
      }
   }
   [Serializable]
   public class IfcSlab : IfcBuiltElement
   {
      internal IfcSlabTypeEnum mPredefinedType = IfcSlabTypeEnum.FLOOR;
      internal IfcSlab() : base() { }
      /// <summary>
      /// A slab on the first face of the planar brep, extruded from offset by the thickness of the
      /// type's layer set, upward when positive. Cutting planes are not applied.
      /// </summary>
      public IfcSlab(IfcProduct host, IfcSlabType type, Brep brep, double offset, bool positive, List<Plane> cuttingPlanes, IfcRepresentationItem.ConvertCurveOptions options, List<int> content) : base(host)
      {
         Polyline outline;
         Plane plane;
         // Returns with no placement or shape when the brep has no faces, its first face is not
         // planar within Tolerance, or its outer loop is not a polyline.
         if (brep.Faces.Count == 0 || !brep.Faces[0].TryGetPlane(out plane, mDatabase.Tolerance) || !brep.Faces[0].OuterLoop.To3dCurve().TryGetPolyline(out outline))
            return;
         // Moving the plane origin onto the first outline point makes the local outline start at
         // (0,0).
         plane.Origin = outline[0];
         setPlanarShape(type, plane, outline, offset, positive, IfcLayerSetDirectionEnum.AXIS3, content);
      }
      /// <summary>A slab of the faces gathered for a storey, shaped as a face based surface model.</summary>
      internal IfcSlab(IfcProduct host, IfcSlabType type, IfcConnectedFaceSet faces) : base(host)
      {
         // The faces are kept in the shared XY placement, so their coordinates stay as given.
         mObjectPlacement = new IfcLocalPlacement(null, mDatabase.Factory.XYPlanePlacement);
         Representation = new IfcProductDefinitionShape(new IfcShapeRepresentation(mDatabase.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Body), "SurfaceModel", new IfcFaceBasedSurfaceModel(faces)));
         if (type != null)
         {
            if (type.MaterialSelect is IfcMaterialLayerSet ls)
               new IfcMaterialLayerSetUsage(ls, IfcLayerSetDirectionEnum.AXIS3, IfcDirectionSenseEnum.POSITIVE, -ls.TotalThickness / 2).Associate(this);
            type.Define(this);
         }
      }
      /// <summary>
      /// Unlike beam, column and wall, the slab's predefined type is written and read in every
      /// release.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcSlabTypeEnum.NOTDEFINED);
      }
   }
   [Serializable]
   public class IfcWall : IfcBuiltElement
   {
      internal IfcWallTypeEnum mPredefinedType = IfcWallTypeEnum.STANDARD;
      internal IfcWall() : base() { }
      /// <summary>
      /// A wall standing on the base line with the given height; its layers start offset from the
      /// line, towards the wall's positive y side when positive. Cutting planes are not applied.
      /// </summary>
      public IfcWall(IfcProduct host, IfcWallType type, Line baseLine, double height, double offset, bool positive, List<Plane> cuttingPlanes, List<int> content) : base(host)
      {
         // The direction is flattened to horizontal; a vertical or zero-length base line falls
         // back to world X.
         Vector3d x = baseLine.Direction;
         x.Z = 0;
         if (!x.Unitize())
            x = Vector3d.XAxis;
         // y = Z × x is horizontal and left of the wall direction, so the plane's normal is world
         // Z; x (1,0,0) gives y (0,1,0).
         Plane plane = new Plane(baseLine.From, x, Vector3d.CrossProduct(Vector3d.ZAxis, x));
         IfcMaterialLayerSet layerSet = type == null ? null : type.MaterialSelect as IfcMaterialLayerSet;
         // The length is the base line's full 3D length; t is 0 when the type has no layer set.
         double t = layerSet == null ? 0 : layerSet.TotalThickness, length = baseLine.Length;
         mObjectPlacement = new IfcLocalPlacement(null, new IfcAxis2Placement3D(mDatabase, plane));
         IfcShapeRepresentation axisRep = new IfcShapeRepresentation(mDatabase.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), "Curve2D", new IfcPolyline(new List<IfcCartesianPoint>() { new IfcCartesianPoint(mDatabase, 0, 0), new IfcCartesianPoint(mDatabase, length, 0) }));
         Representation = new IfcProductDefinitionShape(axisRep);
         // With no thickness, the wall gets only its axis, with no body and no layer usage.
         if (t > 0)
         {
            IfcRectangleProfileDef profile = new IfcRectangleProfileDef(mDatabase, Name, t, length);
            // The body's centre lies half a thickness past offset on the sense side. With offset 0
            // and t 200, positive gives centre 100 (span 0..200) and negative gives −100 (span
            // −200..0).
            double centre = positive ? offset + t / 2 : offset - t / 2;
            IfcExtrudedAreaSolid solid = new IfcExtrudedAreaSolid(profile, new IfcAxis2Placement3D(new IfcCartesianPoint(mDatabase, length / 2, centre, 0)), new IfcDirection(mDatabase, Vector3d.ZAxis), height);
            Representation.Representations.Add(new IfcShapeRepresentation(mDatabase.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Body), "SweptSolid", solid));
            content.Add(solid.StepId);
            // The layer usage repeats the body's offset and sense along local y (AXIS2), so
            // material and body line up.
            new IfcMaterialLayerSetUsage(layerSet, IfcLayerSetDirectionEnum.AXIS2, positive ? IfcDirectionSenseEnum.POSITIVE : IfcDirectionSenseEnum.NEGATIVE, offset).Associate(this);
         }
         if (type != null)
            type.Define(this);
         content.Add(Representation.StepId);
         content.Add(StepId);
      }
      /// <summary>
      /// As for beams, the wall's predefined type is only written and read from IFC4 on.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + (release < ReleaseVersion.IFC4 ? "" : "," + E(mPredefinedType)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         if (schema >= ReleaseVersion.IFC4)
            mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcWallTypeEnum.NOTDEFINED);
      }
   }
   #endregion
}
