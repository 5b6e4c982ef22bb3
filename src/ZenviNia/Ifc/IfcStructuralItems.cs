/*
 * Models the entities of a structural analysis model: the model itself, its items and connections,
 * curve and surface members, and the node boundary conditions. Each class writes its STEP
 * attributes by appending them to the base class's string, and reads them back in the same order
 * after letting the base class consume its own. The model is built first, because each item
 * constructed against it takes its shared placement and is passed to its AddRelated. A curve
 * member builds an edge between two point connections and one connection relationship per end.
 * Node restraints are kept as six numbers, and each one is mapped to a different STEP form
 * depending on the release.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.Geometry;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   /// <summary>What a structural action or reaction can be assigned to.</summary>
   public interface IfcStructuralActivityAssignmentSelect { }
   public enum IfcAnalysisModelTypeEnum { IN_PLANE_LOADING_2D, OUT_PLANE_LOADING_2D, LOADING_3D, USERDEFINED, NOTDEFINED }
   public enum IfcStructuralCurveMemberTypeEnum { RIGID_JOINED_MEMBER, PIN_JOINED_MEMBER, CABLE, TENSION_MEMBER, COMPRESSION_MEMBER, USERDEFINED, NOTDEFINED }
   public enum IfcStructuralSurfaceMemberTypeEnum { BENDING_ELEMENT, MEMBRANE_ELEMENT, SHELL, USERDEFINED, NOTDEFINED }

   /// <summary>
   /// The structural analysis model: a system grouping members, connections and actions (by
   /// IfcRelAssignsToGroup), loaded by its load groups and servicing a building.
   /// </summary>
   [Serializable]
   public partial class IfcStructuralAnalysisModel : IfcSystem
   {
      /// <summary>
      /// Defaults to LOADING_3D when built in code; parsing passes NOTDEFINED to StripEnum instead.
      /// </summary>
      internal IfcAnalysisModelTypeEnum mPredefinedType = IfcAnalysisModelTypeEnum.LOADING_3D;
      internal IfcAxis2Placement3D mOrientationOf2DPlane = null;
      internal SET<IfcStructuralLoadGroup> mLoadedBy = new SET<IfcStructuralLoadGroup>();
      internal IfcObjectPlacement mSharedPlacement = null;
      /// <summary>Point connections made for the model, and their locations for search by position.</summary>
      internal List<IfcStructuralPointConnection> mPoints = new List<IfcStructuralPointConnection>();
      internal PointOctree mOcTree = new PointOctree();

      internal DatabaseIfc db { get { return mDatabase; } }
      public SET<IfcStructuralLoadGroup> LoadedBy { get { return mLoadedBy; } }

      internal IfcStructuralAnalysisModel() : base() { }
      /// <summary>A 3D analysis model servicing the building.</summary>
      public IfcStructuralAnalysisModel(IfcSpatialElement building, string name, IfcAnalysisModelTypeEnum type) : base(building.Database)
      {
         Name = name;
         mPredefinedType = type;
         // Kept so that every item later constructed against this model copies the same placement
         // (see the IfcStructuralItem constructor).
         mSharedPlacement = building.ObjectPlacement;
         // The relationship object is created only for its links to this model and the building;
         // nothing here holds a reference to it.
         new IfcRelServicesBuildings(this, building);
      }
      internal void AddLoadGroup(IfcStructuralLoadGroup group)
      {
         // The back-link is added only when AddNew reports the group as new, so adding the same
         // group twice does not list the model twice in the group's mLoadGroupFor.
         if (mLoadedBy.AddNew(group))
            group.mLoadGroupFor.Add(this);
      }

      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // After the base fields come the predefined type, the 2D plane orientation and the load
         // groups, written as "$" when there are none. A fixed "$" follows for an attribute that
         // is never set, which ParseStepFields skips. The shared placement is written only from
         // IFC4 on.
         return base.BuildStringSTEP(release) + "," + E(mPredefinedType) + "," + L(mOrientationOf2DPlane) + "," + (mLoadedBy.Count == 0 ? "$" : LL(mLoadedBy)) + ",$" + (release < ReleaseVersion.IFC4 ? "" : "," + L(mSharedPlacement));
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcAnalysisModelTypeEnum.NOTDEFINED);
         mOrientationOf2DPlane = link<IfcAxis2Placement3D>(value, ref pos, dictionary);
         foreach (IfcStructuralLoadGroup g in links<IfcStructuralLoadGroup>(value, ref pos, dictionary))
            AddLoadGroup(g);
         // Consumes the always-unset attribute written as "$" in BuildStringSTEP, so that the
         // shared placement is read from the right position.
         skip(value, ref pos);
         // Releases before IFC4 do not have this attribute, so reading it there would run past the
         // record.
         if (schema >= ReleaseVersion.IFC4)
            mSharedPlacement = link<IfcObjectPlacement>(value, ref pos, dictionary);
      }
   }

   /// <summary>A member or connection of an analysis model. ID is the id of the model element it stands for.</summary>
   [Serializable]
   public abstract class IfcStructuralItem : IfcProduct, IfcStructuralActivityAssignmentSelect
   {
      /// <summary>
      /// Zero unless a constructor is given an id; duplicates copy the id of their source.
      /// </summary>
      internal int ID = 0;
      internal SET<IfcRelConnectsStructuralActivity> mAssignedStructuralActivity = new SET<IfcRelConnectsStructuralActivity>();

      protected IfcStructuralItem() : base() { }
      protected IfcStructuralItem(DatabaseIfc db, IfcStructuralItem i, DuplicateOptions options) : base(db, i, options) { ID = i.ID; }
      protected IfcStructuralItem(IfcStructuralAnalysisModel sm) : base(sm.Database)
      {
         // Items share the model's placement object rather than getting one of their own.
         mObjectPlacement = sm.mSharedPlacement;
         sm.AddRelated(this);
      }
      protected IfcStructuralItem(IfcStructuralAnalysisModel sm, int id) : this(sm) { ID = id; }

      /// <summary>The building element the item analyses (IfcRelAssignsToProduct).</summary>
      internal virtual IfcElement GetHostElement()
      {
         // Returns the first assignment whose relating product is an IfcElement, or null when
         // there is none; later matching assignments are ignored.
         foreach (IfcRelAssignsToProduct rap in mHasAssignments.OfType<IfcRelAssignsToProduct>())
         {
            if (rap.RelatingProduct is IfcElement e)
               return e;
         }
         return null;
      }
      protected override bool DisposeWorker(bool children)
      {
         // Iterates a copy of the set, so that disposing each relation does not walk the live set
         // while it may be changing.
         foreach (IfcRelConnectsStructuralActivity rcsa in mAssignedStructuralActivity.ToList())
            rcsa.Dispose(children);
         return base.DisposeWorker(children);
      }
   }

   [Serializable]
   public abstract class IfcStructuralConnection : IfcStructuralItem
   {
      internal IfcBoundaryCondition mAppliedCondition = null;
      internal SET<IfcRelConnectsStructuralMember> mConnectsStructuralMembers = new SET<IfcRelConnectsStructuralMember>();
      public IfcBoundaryCondition AppliedCondition { get { return mAppliedCondition; } set { mAppliedCondition = value; } }

      protected IfcStructuralConnection() : base() { }
      /// <summary>
      /// The boundary condition is duplicated through the factory together with the connection.
      /// </summary>
      protected IfcStructuralConnection(DatabaseIfc db, IfcStructuralConnection c, DuplicateOptions options) : base(db, c, options) { mAppliedCondition = db.Factory.Duplicate(c.mAppliedCondition, options); }
      protected IfcStructuralConnection(IfcStructuralAnalysisModel sm) : base(sm) { }
      protected IfcStructuralConnection(IfcStructuralAnalysisModel sm, int id) : base(sm, id) { }

      /// <summary>
      /// The applied condition is the only attribute added after the item's base fields;
      /// ParseStepFields reads it at the same position.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mAppliedCondition); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mAppliedCondition = link<IfcBoundaryCondition>(value, ref pos, dictionary);
      }
      protected override bool DisposeWorker(bool children)
      {
         // Same copy-then-dispose pattern as in IfcStructuralItem, applied to the member
         // relationships, before the base class disposes its own.
         foreach (IfcRelConnectsStructuralMember r in mConnectsStructuralMembers.ToList())
            r.Dispose(children);
         return base.DisposeWorker(children);
      }
   }

   /// <summary>A member along an edge between two point connections.</summary>
   [Serializable]
   public partial class IfcStructuralCurveMember : IfcStructuralMember
   {
      /// <summary>Condition and offset of one end of the member.</summary>
      public class ExtremityAttributes
      {
         public IfcBoundaryNodeCondition BoundaryCondition { get; set; }
         /// <summary>Offset of the member end from the connection point; null for none.</summary>
         public Tuple<double, double, double> Eccentricity { get; set; }
      }
      /// <summary>
      /// Defaults to RIGID_JOINED_MEMBER when built in code; parsing falls back to NOTDEFINED.
      /// </summary>
      internal IfcStructuralCurveMemberTypeEnum mPredefinedType = IfcStructuralCurveMemberTypeEnum.RIGID_JOINED_MEMBER;
      internal IfcDirection mAxis = null;
      public IfcStructuralCurveMemberTypeEnum PredefinedType { get { return mPredefinedType; } set { mPredefinedType = value; } }
      /// <summary>Direction of the local z axis of the member.</summary>
      public Vector3d Axis { get { return mAxis == null ? Vector3d.Unset : mAxis.Vector; } }

      internal IfcStructuralCurveMember() : base() { }
      internal IfcStructuralCurveMember(DatabaseIfc db, IfcStructuralCurveMember m, DuplicateOptions options) : base(db, m, options) { mPredefinedType = m.mPredefinedType; mAxis = db.Factory.Duplicate(m.mAxis, options); }
      /// <summary>
      /// The member on the edge from start to end, made of the material profile, with its local z
      /// axis along axis. Each end is connected to its point connection with the end's condition,
      /// and with its eccentricity when it has one.
      /// </summary>
      public IfcStructuralCurveMember(IfcStructuralAnalysisModel sm, IfcStructuralPointConnection start, ExtremityAttributes startAttributes, IfcStructuralPointConnection end, ExtremityAttributes endAttributes, IfcMaterialProfile profile, Vector3d axis, int id)
         : base(sm, profile, id)
      {
         DatabaseIfc db = sm.Database;
         // The edge reuses the vertices of the point connections, so the member's ends share
         // topology with the connections.
         IfcEdge edge = new IfcEdge(start.Vertex, end.Vertex);
         Representation = new IfcProductDefinitionShape(new IfcTopologyRepresentation(db.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), edge));
         if (db.mRelease >= ReleaseVersion.IFC4)
            mAxis = new IfcDirection(db, axis.IsValid && !axis.IsZero ? axis : Vector3d.ZAxis);
         // The start is connected before the end, so the start relationship is created first.
         connect(start, startAttributes);
         connect(end, endAttributes);
      }
      private void connect(IfcStructuralPointConnection connection, ExtremityAttributes attributes)
      {
         // A missing attributes object and a missing eccentricity both lead to a plain connection.
         Tuple<double, double, double> e = attributes == null ? null : attributes.Eccentricity;
         IfcRelConnectsStructuralMember rel;
         // An eccentric relationship is used only when some offset component is non-zero. For
         // example, (0,0,0.2) gives IfcRelConnectsWithEccentricity anchored at the connection's
         // vertex, while (0,0,0) gives a plain IfcRelConnectsStructuralMember.
         if (e != null && (Math.Abs(e.Item1) > 0 || Math.Abs(e.Item2) > 0 || Math.Abs(e.Item3) > 0))
            rel = new IfcRelConnectsWithEccentricity(this, connection, new IfcConnectionPointEccentricity(connection.Vertex, e.Item1, e.Item2, e.Item3));
         else
            rel = new IfcRelConnectsStructuralMember(this, connection);
         // The condition is copied even when it is null, so the relationship's condition can end
         // up unset.
         if (attributes != null)
            rel.AppliedCondition = attributes.BoundaryCondition;
      }
      /// <summary>Start and end vertices of the member's edge.</summary>
      internal IfcVertexPoint[] EndVertices
      {
         get
         {
            // IfcOrientedEdge is a subtype of IfcEdge that wraps another edge, so it is skipped in
            // favour of the first plain edge found.
            IfcEdge edge = Extract<IfcEdge>().FirstOrDefault(x => !(x is IfcOrientedEdge));
            if (edge == null)
               return null;
            // The `as` casts give null for vertices that are not IfcVertexPoint; Line checks for
            // this.
            return new IfcVertexPoint[] { edge.EdgeStart as IfcVertexPoint, edge.EdgeEnd as IfcVertexPoint };
         }
      }
      /// <summary>The member axis in world coordinates scaled to metres; Line.Unset when shorter than tol.</summary>
      public Line Line(double tol)
      {
         IfcVertexPoint[] v = EndVertices;
         if (v == null || v[0] == null || v[1] == null)
            return Rhino.Geometry.Line.Unset;
         // Vertex locations are local to the placement, so they are transformed into world
         // coordinates before the distance is measured.
         Transform xf = PlacementTransform;
         Point3d p0 = xf * v[0].Location, p1 = xf * v[1].Location;
         // tol is compared against the distance in model units, before the SI scaling is applied.
         if (p0.DistanceTo(p1) < tol)
            return Rhino.Geometry.Line.Unset;
         double scale = mDatabase.ScaleSI;
         return new Line(p0 * scale, p1 * scale);
      }
      /// <summary>
      /// Same layout as the curve constructor: the axis attribute exists only from IFC4 on.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType) + (release < ReleaseVersion.IFC4 ? "" : "," + L(mAxis)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcStructuralCurveMemberTypeEnum.NOTDEFINED);
         if (schema >= ReleaseVersion.IFC4)
            mAxis = link<IfcDirection>(value, ref pos, dictionary);
      }
   }

   /// <summary>A plate of an analysis model: a face with a thickness.</summary>
   [Serializable]
   public partial class IfcStructuralSurfaceMember : IfcStructuralMember
   {
      /// <summary>Horizontal faces gathered per storey (mStorey) and per plate property id (mFacesByProperty), for the slabs of a storey.</summary>
      internal class StoreyFaces
      {
         internal IfcBuildingStorey mStorey;
         /// <summary>
         /// Each key maps to a single face set, so faces of the same storey and property id share
         /// it.
         /// </summary>
         internal Dictionary<int, IfcConnectedFaceSet> mFacesByProperty = new Dictionary<int, IfcConnectedFaceSet>();
         internal StoreyFaces(IfcBuildingStorey storey) { mStorey = storey; }
      }
      internal IfcStructuralSurfaceMemberTypeEnum mPredefinedType = IfcStructuralSurfaceMemberTypeEnum.SHELL;
      /// <summary>
      /// NaN marks a thickness that was never given; the Thickness property reports it as 0.
      /// </summary>
      internal double mThickness = double.NaN;
      /// <summary>Ids of the plates a face of more than four corners was split into when read; empty otherwise.</summary>
      internal List<int> Triangles = new List<int>();
      public double Thickness { get { return double.IsNaN(mThickness) ? 0 : mThickness; } set { mThickness = value; } }

      internal IfcStructuralSurfaceMember() : base() { }
      internal IfcStructuralSurfaceMember(DatabaseIfc db, IfcStructuralSurfaceMember m, DuplicateOptions options) : base(db, m, options) { mPredefinedType = m.mPredefinedType; mThickness = m.mThickness; }
      /// <summary>The member on the face; the ids of the new entities are added to content.</summary>
      public IfcStructuralSurfaceMember(IfcStructuralAnalysisModel sm, IfcFace face, IfcStructuralSurfaceMemberTypeEnum type, double thickness, IfcMaterial material, int id, List<int> content) : base(sm, material, id)
      {
         mPredefinedType = type;
         mThickness = thickness;
         IfcTopologyRepresentation tr = new IfcTopologyRepresentation(mDatabase.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), face);
         Representation = new IfcProductDefinitionShape(tr);
         // Step ids are added in creation order: the topology representation, the product shape,
         // and then this member.
         content.Add(tr.StepId);
         content.Add(Representation.StepId);
         content.Add(StepId);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mPredefinedType) + "," + D(mThickness); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcStructuralSurfaceMemberTypeEnum.NOTDEFINED);
         // The thickness is read straight after the type, matching the order written by
         // BuildStringSTEP.
         mThickness = dbl(value, ref pos);
      }
   }

   #region boundary conditions
   [Serializable]
   public abstract class IfcBoundaryCondition : BaseClassIfc
   {
      protected IfcBoundaryCondition() : base() { }
      protected IfcBoundaryCondition(DatabaseIfc db) : base(db) { }
   }
   /// <summary>
   /// Restraint of the six freedoms of a node or member end. Each value is NaN when not given,
   /// PositiveInfinity when rigid, 0 when free, and otherwise a spring stiffness.
   /// </summary>
   [Serializable]
   public partial class IfcBoundaryNodeCondition : IfcBoundaryCondition
   {
      /// <summary>
      /// The indices follow translation X, Y, Z and then rotation X, Y, Z. All six start as NaN,
      /// meaning not given.
      /// </summary>
      internal double[] mStiffness = new double[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN };
      /// <summary>
      /// Index 2 is the translation along Z.
      /// </summary>
      public double TranslationalStiffnessZ { get { return mStiffness[2]; } set { mStiffness[2] = value; } }
      /// <summary>
      /// Index 3 is the first rotational value, the rotation about X.
      /// </summary>
      public double RotationalStiffnessX { get { return mStiffness[3]; } set { mStiffness[3] = value; } }

      internal IfcBoundaryNodeCondition() : base() { }
      public IfcBoundaryNodeCondition(DatabaseIfc db, string name, double tx, double ty, double tz, double rx, double ry, double rz) : base(db)
      {
         mName = name;
         mStiffness = new double[] { tx, ty, tz, rx, ry, rz };
      }
      /// <summary>
      /// IFC4 writes IFCBOOLEAN(.T.) for rigid, IFCBOOLEAN(.F.) for free and a stiffness measure
      /// otherwise; IFC2x3 writes the plain measure with -1 for rigid.
      /// </summary>
      private static string stiffnessToSTEP(double value, bool rotational, ReleaseVersion release)
      {
         // A value that was not given is always written as "$", whatever the release.
         if (double.IsNaN(value))
            return "$";
         if (release < ReleaseVersion.IFC4)
            return ParserSTEP.DoubleToString(double.IsPositiveInfinity(value) ? -1 : value);
         if (double.IsPositiveInfinity(value))
            return "IFCBOOLEAN(.T.)";
         // From IFC4 on, zero means free and is written as the boolean false rather than as a zero
         // stiffness.
         if (value == 0)
            return "IFCBOOLEAN(.F.)";
         // Any other value is wrapped in the measure type that matches the freedom; for example,
         // 5000 on index 4 becomes a rotational stiffness measure.
         return (rotational ? "IFCROTATIONALSTIFFNESSMEASURE(" : "IFCLINEARSTIFFNESSMEASURE(") + ParserSTEP.DoubleToString(value) + ")";
      }
      private static double stiffnessFromSTEP(string field)
      {
         string typeName;
         string inner = ParserSTEP.untype(field, out typeName);
         // A value typed as IFCBOOLEAN, or an untyped value starting with a dot, is read as a
         // logical: true becomes PositiveInfinity, false becomes 0, and anything else, such as
         // unknown, becomes NaN.
         if (typeName == "IFCBOOLEAN" || inner.StartsWith("."))
         {
            bool? b = ParserSTEP.ParseLogical(inner);
            return b == true ? double.PositiveInfinity : (b == false ? 0 : double.NaN);
         }
         double d = ParserSTEP.ParseDouble(inner);
         // Only an untyped -1, the pre-IFC4 form of rigid, is turned into PositiveInfinity; a
         // typed measure of -1 stays -1.
         return typeName.Length == 0 && d == -1 ? double.PositiveInfinity : d;
      }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         string result = S(mName);
         for (int i = 0; i < 6; i++)
            result += "," + stiffnessToSTEP(mStiffness[i], i > 2, release);
         return result;
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         // Reads exactly six fields in the stored index order, each decoded on its own by
         // stiffnessFromSTEP.
         for (int i = 0; i < 6; i++)
            mStiffness[i] = stiffnessFromSTEP(ParserSTEP.StripField(value, ref pos));
      }
   }
   #endregion
}
