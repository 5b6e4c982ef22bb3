/*
 * Models the loads and reactions of a structural analysis model, the load groups and load cases
 * that gather them, and the load values they carry, all stored as IFC STEP records. Each class
 * writes its attributes by appending to base.BuildStringSTEP, and ParseStepFields reads them back
 * in the same order from a shared position after the base class has read its own. Several classes
 * switch on ReleaseVersion: before IFC4 they write an older entity name and drop or add fields,
 * and parsing skips or reads the matching fields. Constructors that take a load case and an item
 * also link the new activity into the model by creating a connecting relationship and adding the
 * activity to the case. The load case helpers build one activity per non-null member and collect
 * each new StepId into a caller's list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   /// <summary>
   /// IfcStructuralAction maps its global flag onto these two values; IfcStructuralCurveAction
   /// passes !local as that flag, so local gives LOCAL_COORDS.
   /// </summary>
   public enum IfcGlobalOrLocalEnum { GLOBAL_COORDS, LOCAL_COORDS }
   /// <summary>
   /// Curve and surface actions choose this from their projected flag: true gives PROJECTED_LENGTH
   /// and false gives TRUE_LENGTH.
   /// </summary>
   public enum IfcProjectedOrTrueLengthEnum { PROJECTED_LENGTH, TRUE_LENGTH }
   /// <summary>
   /// Curve actions write this only from IFC4 on. The field starts as CONST, but the parser is
   /// given NOTDEFINED as its default.
   /// </summary>
   public enum IfcStructuralCurveActivityTypeEnum { CONST, LINEAR, POLYGONAL, EQUIDISTANT, SINUS, PARABOLA, DISCRETE, USERDEFINED, NOTDEFINED }
   public enum IfcStructuralSurfaceActivityTypeEnum { CONST, BILINEAR, DISCRETE, ISOCONTOUR, USERDEFINED, NOTDEFINED }
   /// <summary>
   /// A group built from factors becomes LOAD_CASE or LOAD_COMBINATION, and IfcStructuralLoadCase
   /// always passes LOAD_CASE. The field initializer is LOAD_GROUP.
   /// </summary>
   public enum IfcLoadGroupTypeEnum { LOAD_GROUP, LOAD_CASE, LOAD_COMBINATION, USERDEFINED, NOTDEFINED }
   public enum IfcActionTypeEnum { PERMANENT_G, VARIABLE_Q, EXTRAORDINARY_A, USERDEFINED, NOTDEFINED }
   public enum IfcActionSourceTypeEnum { DEAD_LOAD_G, COMPLETION_G1, LIVE_LOAD_Q, SNOW_S, WIND_W, PRESTRESSING_P, SETTLEMENT_U, TEMPERATURE_T, EARTHQUAKE_E, FIRE, IMPULSE, IMPACT, TRANSPORT, ERECTION, PROPPING, SYSTEM_IMPERFECTION, SHRINKAGE, CREEP, LACK_OF_FIT, BUOYANCY, ICE, CURRENT, WAVE, RAIN, BRAKES, USERDEFINED, NOTDEFINED }

   /// <summary>A load (action) or reaction on a structural item.</summary>
   [Serializable]
   public abstract class IfcStructuralActivity : IfcProduct
   {
      /// <summary>
      /// The load values of this activity. The load case helpers pass one load object to every
      /// action they create, so many activities can reference the same load.
      /// </summary>
      internal IfcStructuralLoad mAppliedLoad = null;
      /// <summary>
      /// The default applies when no coordinate choice is given, for example on the parameterless
      /// construction path.
      /// </summary>
      internal IfcGlobalOrLocalEnum mGlobalOrLocal = IfcGlobalOrLocalEnum.GLOBAL_COORDS;
      /// <summary>
      /// Relationship to the structural item this activity acts on. There is no setter for it here,
      /// and DisposeWorker disposes it along with the activity.
      /// </summary>
      internal IfcRelConnectsStructuralActivity mAssignedToStructuralItem = null;
      public IfcStructuralLoad AppliedLoad { get { return mAppliedLoad; } set { mAppliedLoad = value; } }
      public IfcGlobalOrLocalEnum GlobalOrLocal { get { return mGlobalOrLocal; } set { mGlobalOrLocal = value; } }
      public IfcRelConnectsStructuralActivity AssignedToStructuralItem { get { return mAssignedToStructuralItem; } }

      protected IfcStructuralActivity() : base() { }
      /// <summary>
      /// Copies the activity into db, duplicating its applied load with the same options. The link
      /// to a structural item is not copied, so the copy starts unassigned.
      /// </summary>
      protected IfcStructuralActivity(DatabaseIfc db, IfcStructuralActivity a, DuplicateOptions options) : base(db, a, options)
      {
         mAppliedLoad = db.Factory.Duplicate(a.mAppliedLoad, options);
         mGlobalOrLocal = a.mGlobalOrLocal;
      }
      /// <summary>
      /// Takes its database from the load, so load must not be null; the activity and its load
      /// share one database.
      /// </summary>
      protected IfcStructuralActivity(IfcStructuralLoad load, IfcGlobalOrLocalEnum globalOrLocal) : base(load.Database)
      {
         mAppliedLoad = load;
         mGlobalOrLocal = globalOrLocal;
      }
      /// <summary>
      /// Appends the applied load and the coordinate choice after the base attributes.
      /// ParseStepFields must read them in this same order.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mAppliedLoad) + "," + E(mGlobalOrLocal); }
      /// <summary>
      /// Reads the base fields first, then the load link and the coordinate enum, advancing pos
      /// past each one.
      /// </summary>
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mAppliedLoad = link<IfcStructuralLoad>(value, ref pos, dictionary);
         mGlobalOrLocal = ParserSTEP.StripEnum(value, ref pos, IfcGlobalOrLocalEnum.GLOBAL_COORDS);
      }
      /// <summary>
      /// Disposes the connecting relationship before the base disposal so no link to the item is
      /// left behind; the children flag is passed through unchanged.
      /// </summary>
      protected override bool DisposeWorker(bool children)
      {
         if (mAssignedToStructuralItem != null)
            mAssignedToStructuralItem.Dispose(children);
         return base.DisposeWorker(children);
      }
   }

   /// <summary>A load on a structural item, assigned to a load case.</summary>
   [Serializable]
   public abstract partial class IfcStructuralAction : IfcStructuralActivity
   {
      /// <summary>
      /// Null means unset. IFC4 writes $ for null, while the IFC2x3 branch writes false for null
      /// because null == true evaluates to false.
      /// </summary>
      internal bool? mDestabilizingLoad = null;

      protected IfcStructuralAction() : base() { }
      /// <summary>
      /// Copies only the flag; the base constructor copies the load and the coordinate choice.
      /// </summary>
      protected IfcStructuralAction(DatabaseIfc db, IfcStructuralAction a, DuplicateOptions options) : base(db, a, options) { mDestabilizingLoad = a.mDestabilizingLoad; }
      /// <summary>
      /// The action of load in load case lc on item (if any), over the extent (if any), in global or
      /// local coordinates.
      /// </summary>
      protected IfcStructuralAction(IfcStructuralLoadCase lc, IfcStructuralActivityAssignmentSelect item, IfcStructuralLoad load, IfcRepresentation extent, bool global)
         : base(load, global ? IfcGlobalOrLocalEnum.GLOBAL_COORDS : IfcGlobalOrLocalEnum.LOCAL_COORDS)
      {
         // A representation is created only when an extent is given. Curve actions pass null, so
         // they get none.
         if (extent != null)
            Representation = new IfcProductDefinitionShape(extent);
         // Constructing the relationship is what connects this action to item; the new object is
         // not stored in this constructor.
         if (item != null)
            new IfcRelConnectsStructuralActivity(item, this);
         // Adds the action to the load case group. Without this step the action would not appear
         // among the case's related objects.
         if (lc != null)
            lc.AddRelated(this);
      }
      /// <summary>IFC2x3 adds CausedBy, left unset, and needs the destabilizing flag.</summary>
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // Example: with mDestabilizingLoad null and IFC2x3, this appends the BoolToString(false)
         // text and then ",$" for CausedBy.
         if (release < ReleaseVersion.IFC4)
            return base.BuildStringSTEP(release) + "," + ParserSTEP.BoolToString(mDestabilizingLoad == true) + ",$";
         // IFC4 has no CausedBy field, so only the destabilizing flag follows the base attributes.
         return base.BuildStringSTEP(release) + "," + (mDestabilizingLoad == null ? "$" : ParserSTEP.BoolToString(mDestabilizingLoad.Value));
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Reads the destabilizing flag as a logical, so an unset value can come back as null.
         mDestabilizingLoad = ParserSTEP.StripLogical(value, ref pos, job);
         // For IFC2x3 the CausedBy field is skipped so that pos lands on the first field of the
         // subtype.
         if (schema < ReleaseVersion.IFC4)
            skip(value, ref pos);
      }
   }

   /// <summary>A load along a curve member: constant, linear or given at discrete locations.</summary>
   [Serializable]
   public partial class IfcStructuralCurveAction : IfcStructuralAction
   {
      /// <summary>
      /// Written in every release; TRUE_LENGTH is the default when no projection is chosen.
      /// </summary>
      internal IfcProjectedOrTrueLengthEnum mProjectedOrTrue = IfcProjectedOrTrueLengthEnum.TRUE_LENGTH;
      /// <summary>
      /// Written only from IFC4 on; CONST is the default.
      /// </summary>
      internal IfcStructuralCurveActivityTypeEnum mPredefinedType = IfcStructuralCurveActivityTypeEnum.CONST;

      internal IfcStructuralCurveAction() : base() { }
      /// <summary>IFC2x3 cannot give loads at locations along a member.</summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4 || !(mAppliedLoad is IfcStructuralLoadConfiguration); }
      /// <summary>
      /// Copies the projection and the type; the base constructors copy the load, the coordinates
      /// and the destabilizing flag.
      /// </summary>
      internal IfcStructuralCurveAction(DatabaseIfc db, IfcStructuralCurveAction a, DuplicateOptions options) : base(db, a, options) { mProjectedOrTrue = a.mProjectedOrTrue; mPredefinedType = a.mPredefinedType; }
      /// <summary>The load on the member in load case lc, in member axes when local, per projected length when projected.</summary>
      public IfcStructuralCurveAction(IfcStructuralLoadCase lc, IfcStructuralCurveMember member, IfcStructuralLoad load, bool local, bool projected, IfcStructuralCurveActivityTypeEnum type)
         : base(lc, member, load, null, !local)
      {
         // Example: projected true gives PROJECTED_LENGTH. The constructor passes a null extent
         // and !local as the global flag, so local false becomes GLOBAL_COORDS.
         mProjectedOrTrue = projected ? IfcProjectedOrTrueLengthEnum.PROJECTED_LENGTH : IfcProjectedOrTrueLengthEnum.TRUE_LENGTH;
         mPredefinedType = type;
      }
      /// <summary>IFC2x3 has no curve action; its linear action carries the projection only.</summary>
      protected override string StepClassName(ReleaseVersion release) { return release < ReleaseVersion.IFC4 ? "IFCSTRUCTURALLINEARACTION" : base.StepClassName(release); }
      /// <summary>
      /// Example: for IFC4 this appends the projection and the type; for IFC2x3 it appends only the
      /// projection, matching the IFCSTRUCTURALLINEARACTION record.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mProjectedOrTrue) + (release < ReleaseVersion.IFC4 ? "" : "," + E(mPredefinedType)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Read in every schema, matching BuildStringSTEP.
         mProjectedOrTrue = ParserSTEP.StripEnum(value, ref pos, IfcProjectedOrTrueLengthEnum.TRUE_LENGTH);
         // The type field exists only from IFC4 on, so older files keep the CONST default.
         if (schema >= ReleaseVersion.IFC4)
            mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcStructuralCurveActivityTypeEnum.NOTDEFINED);
      }
   }
   /// <summary>A linear force constant along a curve member.</summary>
   [Serializable]
   public class IfcStructuralLinearAction : IfcStructuralCurveAction
   {
      internal IfcStructuralLinearAction() : base() { }
      /// <summary>
      /// Fixes the type to CONST and requires a linear force load; local and projected pass through
      /// to the curve action unchanged.
      /// </summary>
      public IfcStructuralLinearAction(IfcStructuralLoadCase lc, IfcStructuralCurveMember member, IfcStructuralLoadLinearForce load, bool local, bool projected) : base(lc, member, load, local, projected, IfcStructuralCurveActivityTypeEnum.CONST) { }
   }

   /// <summary>A load over a surface member.</summary>
   [Serializable]
   public class IfcStructuralSurfaceAction : IfcStructuralAction
   {
      /// <summary>
      /// Defaults to TRUE_LENGTH when no projection is chosen.
      /// </summary>
      internal IfcProjectedOrTrueLengthEnum mProjectedOrTrue = IfcProjectedOrTrueLengthEnum.TRUE_LENGTH;
      /// <summary>
      /// Written only from IFC4 on, as in the curve action.
      /// </summary>
      internal IfcStructuralSurfaceActivityTypeEnum mPredefinedType = IfcStructuralSurfaceActivityTypeEnum.CONST;

      internal IfcStructuralSurfaceAction() : base() { }
      /// <summary>
      /// Copies the projection and the type after the base copy.
      /// </summary>
      internal IfcStructuralSurfaceAction(DatabaseIfc db, IfcStructuralSurfaceAction a, DuplicateOptions options) : base(db, a, options) { mProjectedOrTrue = a.mProjectedOrTrue; mPredefinedType = a.mPredefinedType; }
      /// <summary>
      /// Delegates with a null extent, so the action has no representation and acts only on the
      /// item.
      /// </summary>
      public IfcStructuralSurfaceAction(IfcStructuralLoadCase lc, IfcStructuralActivityAssignmentSelect item, IfcStructuralLoad load, bool global, bool projected, IfcStructuralSurfaceActivityTypeEnum type) : this(lc, item, load, null, global, projected, type) { }
      /// <summary>
      /// Delegates with a null item, so the action is placed only by its face surface extent and no
      /// connecting relationship is created.
      /// </summary>
      public IfcStructuralSurfaceAction(IfcStructuralLoadCase lc, IfcStructuralLoad load, IfcFaceSurface extent, bool global, bool projected, IfcStructuralSurfaceActivityTypeEnum type) : this(lc, null, load, extent, global, projected, type) { }
      /// <summary>
      /// The extent, when given, is wrapped in a topology representation in the Axis subcontext of
      /// the load's database. This constructor takes global directly, unlike the curve action,
      /// which takes local.
      /// </summary>
      public IfcStructuralSurfaceAction(IfcStructuralLoadCase lc, IfcStructuralActivityAssignmentSelect item, IfcStructuralLoad load, IfcFaceSurface extent, bool global, bool projected, IfcStructuralSurfaceActivityTypeEnum type)
         : base(lc, item, load, extent == null ? null : new IfcTopologyRepresentation(load.Database.Factory.SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier.Axis), extent), global)
      {
         // projected true gives PROJECTED_LENGTH; false gives TRUE_LENGTH.
         mProjectedOrTrue = projected ? IfcProjectedOrTrueLengthEnum.PROJECTED_LENGTH : IfcProjectedOrTrueLengthEnum.TRUE_LENGTH;
         // Stored as given. Parsing uses NOTDEFINED as its default for this field.
         mPredefinedType = type;
      }
      /// <summary>IFC2x3 has only the planar action, which carries the projection only.</summary>
      protected override string StepClassName(ReleaseVersion release) { return release < ReleaseVersion.IFC4 ? "IFCSTRUCTURALPLANARACTION" : base.StepClassName(release); }
      /// <summary>
      /// Same layout as the curve action: the type is written only from IFC4 on, so an IFC2x3
      /// planar action record ends at the projection.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + E(mProjectedOrTrue) + (release < ReleaseVersion.IFC4 ? "" : "," + E(mPredefinedType)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Read in every schema, matching BuildStringSTEP.
         mProjectedOrTrue = ParserSTEP.StripEnum(value, ref pos, IfcProjectedOrTrueLengthEnum.TRUE_LENGTH);
         // Older schemas have no type field, so it is read only from IFC4 on.
         if (schema >= ReleaseVersion.IFC4)
            mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcStructuralSurfaceActivityTypeEnum.NOTDEFINED);
      }
   }

   /// <summary>
   /// Reactions add no fields; their STEP record is that of IfcStructuralActivity.
   /// </summary>
   [Serializable]
   public abstract class IfcStructuralReaction : IfcStructuralActivity
   {
      protected IfcStructuralReaction() : base() { }
      protected IfcStructuralReaction(DatabaseIfc db, IfcStructuralReaction r, DuplicateOptions options) : base(db, r, options) { }
      /// <summary>
      /// Passes the load and coordinates through; appliedLoad must not be null, since the activity
      /// takes its database from it.
      /// </summary>
      protected IfcStructuralReaction(IfcStructuralLoad appliedLoad, IfcGlobalOrLocalEnum globalOrLocal) : base(appliedLoad, globalOrLocal) { }
   }

   #region load groups
   /// <summary>A load group, load case or load combination of an analysis model.</summary>
   [Serializable]
   public class IfcStructuralLoadGroup : IfcGroup
   {
      /// <summary>
      /// LOAD_GROUP is the default; parsing uses NOTDEFINED as its default instead.
      /// </summary>
      internal IfcLoadGroupTypeEnum mPredefinedType = IfcLoadGroupTypeEnum.LOAD_GROUP;
      internal IfcActionTypeEnum mActionType = IfcActionTypeEnum.NOTDEFINED;
      internal IfcActionSourceTypeEnum mActionSource = IfcActionSourceTypeEnum.NOTDEFINED;
      /// <summary>
      /// NaN marks the coefficient as unset.
      /// </summary>
      internal double mCoefficient = double.NaN;
      /// <summary>
      /// Written after the coefficient; empty by default.
      /// </summary>
      internal string mPurpose = "";
      /// <summary>
      /// The analysis models this group serves. It is not part of this class's STEP record.
      /// </summary>
      internal SET<IfcStructuralAnalysisModel> mLoadGroupFor = new SET<IfcStructuralAnalysisModel>();
      public IfcLoadGroupTypeEnum PredefinedType { get { return mPredefinedType; } set { mPredefinedType = value; } }
      public IfcActionTypeEnum ActionType { get { return mActionType; } set { mActionType = value; } }
      public IfcActionSourceTypeEnum ActionSource { get { return mActionSource; } set { mActionSource = value; } }
      /// <summary>The groups combined in a load combination, with their factors.</summary>
      public IEnumerable<Tuple<IfcStructuralLoadGroup, double>> Combined { get { return mIsGroupedBy.SelectMany(r => r.RelatedObjects.OfType<IfcStructuralLoadGroup>().Select(g => Tuple.Create(g, r is IfcRelAssignsToGroupByFactor f ? f.Factor : 1.0))); } }

      internal IfcStructuralLoadGroup() : base() { }
      /// <summary>
      /// model must not be null because its database is used. Name and type are set before
      /// model.AddLoadGroup, so the group is complete when the model receives it.
      /// </summary>
      protected IfcStructuralLoadGroup(IfcStructuralAnalysisModel model, string name, IfcLoadGroupTypeEnum type) : base(model.Database)
      {
         Name = name;
         mPredefinedType = type;
         model.AddLoadGroup(this);
      }
      /// <summary>
      /// A group of the given groups, each assigned with its factor. It is a load combination, or a
      /// load case group when caseGroup is true.
      /// </summary>
      public IfcStructuralLoadGroup(IfcStructuralAnalysisModel model, string name, List<double> factors, List<IfcStructuralLoadGroup> items, bool caseGroup)
         : this(model, name, caseGroup ? IfcLoadGroupTypeEnum.LOAD_CASE : IfcLoadGroupTypeEnum.LOAD_COMBINATION)
      {
         // Factors pair with items by index, and a missing factor defaults to 1. A null item is
         // skipped but still uses its index, which keeps the later factors aligned. Example: items
         // [A, null, B] with factors [1.35, 1.5] assigns A with 1.35 and B with 1, since index 2
         // is past the two factors.
         for (int i = 0; i < items.Count; i++)
         {
            if (items[i] != null)
               new IfcRelAssignsToGroupByFactor(this, items[i], i < factors.Count ? factors[i] : 1);
         }
      }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // The order of type, action type, source, coefficient and purpose must match
         // ParseStepFields.
         return base.BuildStringSTEP(release) + "," + E(mPredefinedType) + "," + E(mActionType) + "," + E(mActionSource) + "," + D(mCoefficient) + "," + S(mPurpose);
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Reads the fields in the order BuildStringSTEP writes them, each with NOTDEFINED as its
         // parser default.
         mPredefinedType = ParserSTEP.StripEnum(value, ref pos, IfcLoadGroupTypeEnum.NOTDEFINED);
         mActionType = ParserSTEP.StripEnum(value, ref pos, IfcActionTypeEnum.NOTDEFINED);
         mActionSource = ParserSTEP.StripEnum(value, ref pos, IfcActionSourceTypeEnum.NOTDEFINED);
         // The coefficient and purpose come last, after the three enums.
         mCoefficient = dbl(value, ref pos);
         mPurpose = str(value, ref pos);
      }
   }
   /// <summary>A load case: the actions assigned to it and the self weight of the model.</summary>
   [Serializable]
   public class IfcStructuralLoadCase : IfcStructuralLoadGroup
   {
      /// <summary>
      /// Null means no self weight is given. When set, it holds exactly three values, one per
      /// global axis.
      /// </summary>
      internal List<double> mSelfWeightCoefficients = null;
      /// <summary>Gravity as a factor of g per global axis; Vector3d.Zero when none is given.</summary>
      public Vector3d SelfWeightVector
      {
         // Example: [0, 0, -1] gives the vector (0, 0, -1). A null list or one with fewer than
         // three values gives zero.
         get { return mSelfWeightCoefficients == null || mSelfWeightCoefficients.Count < 3 ? Vector3d.Zero : new Vector3d(mSelfWeightCoefficients[0], mSelfWeightCoefficients[1], mSelfWeightCoefficients[2]); }
         // A zero vector is stored as null, so the case then writes $ and no self weight.
         set { mSelfWeightCoefficients = value.IsZero ? null : new List<double>() { value.X, value.Y, value.Z }; }
      }

      internal IfcStructuralLoadCase() : base() { }
      public IfcStructuralLoadCase(IfcStructuralAnalysisModel model, string name) : base(model, name, IfcLoadGroupTypeEnum.LOAD_CASE) { }

      /// <summary>A point action of the force on each connection; the ids of the actions are added to content.</summary>
      internal void addLoad(string name, List<IfcStructuralPointConnection> points, IfcStructuralLoadSingleForce load, bool global, List<int> content)
      {
         // Null connections are skipped. Each connection gets its own point action that shares the
         // one load. The name is set after construction, when the action is already linked to this
         // case and the connection.
         foreach (IfcStructuralPointConnection pc in points.Where(x => x != null))
            content.Add(new IfcStructuralPointAction(this, pc, load, global) { Name = name }.StepId);
      }
      /// <summary>A curve action of the load on each member.</summary>
      internal void addLoad(string name, List<IfcStructuralCurveMember> members, IfcStructuralLoad load, bool global, bool projected, IfcStructuralCurveActivityTypeEnum type, List<int> content)
      {
         // !global becomes the local argument, which the curve action inverts again, so the global
         // choice reaches the base unchanged.
         foreach (IfcStructuralCurveMember m in members.Where(x => x != null))
            content.Add(new IfcStructuralCurveAction(this, m, load, !global, projected, type) { Name = name }.StepId);
      }
      /// <summary>A linear action of the linear force on each member.</summary>
      internal void addLoad(string name, List<IfcStructuralCurveMember> members, IfcStructuralLoadLinearForce load, bool global, bool projected, List<int> content)
      {
         // Same inversion as the curve helper; the type is fixed to CONST by
         // IfcStructuralLinearAction.
         foreach (IfcStructuralCurveMember m in members.Where(x => x != null))
            content.Add(new IfcStructuralLinearAction(this, m, load, !global, projected) { Name = name }.StepId);
      }
      /// <summary>A planar action of the planar force on each surface member.</summary>
      internal void insertMemberLoad(string name, List<IfcStructuralSurfaceMember> members, IfcStructuralLoadPlanarForce load, bool global, bool projected, List<int> content)
      {
         // Null members are skipped; global and projected are passed to each planar action as
         // given, and each new StepId is added to content.
         foreach (IfcStructuralSurfaceMember m in members.Where(x => x != null))
            content.Add(new IfcStructuralPlanarAction(this, m, load, global, projected) { Name = name }.StepId);
      }
      internal void insertMemberLoad(string name, List<IfcStructuralCurveMember> members, IfcStructuralLoad load, bool global, bool projected, IfcStructuralCurveActivityTypeEnum type, List<int> content)
      {
         // For curve members this forwards to addLoad with the same arguments.
         addLoad(name, members, load, global, projected, type, content);
      }

      /// <summary>IFC2x3 has no load case; it is written as a load group.</summary>
      protected override string StepClassName(ReleaseVersion release) { return release < ReleaseVersion.IFC4 ? "IFCSTRUCTURALLOADGROUP" : base.StepClassName(release); }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // The self weight field exists only from IFC4 on; IFC2x3 writes the record as a load
         // group with nothing after the purpose.
         return base.BuildStringSTEP(release) + (release < ReleaseVersion.IFC4 ? "" : "," + (mSelfWeightCoefficients == null ? "$" : ParserSTEP.ListDoubleToString(mSelfWeightCoefficients)));
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The self weight list is read whatever the schema.
         List<double> c = ParserSTEP.StripListDouble(value, ref pos, job);
         // Any list that does not have exactly three values is dropped, so SelfWeightVector then
         // returns zero.
         mSelfWeightCoefficients = c.Count == 3 ? c : null;
      }
   }
   #endregion

   #region loads
   /// <summary>
   /// Base of all load values. Its record holds only the name, and subclasses append their
   /// components after it.
   /// </summary>
   [Serializable]
   public abstract class IfcStructuralLoad : BaseClassIfc
   {
      protected IfcStructuralLoad() : base() { }
      protected IfcStructuralLoad(DatabaseIfc db) : base(db) { }
      protected IfcStructuralLoad(DatabaseIfc db, IfcStructuralLoad l) : base(db, l) { }
      /// <summary>
      /// Writes only the name; it does not add the base class fields.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mName); }
      /// <summary>
      /// Reads only the name, matching BuildStringSTEP.
      /// </summary>
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary) { mName = str(value, ref pos); }
   }
   /// <summary>Loads at locations along a member: one location for a point load, two for a linear load between them.</summary>
   [Serializable]
   public class IfcStructuralLoadConfiguration : IfcStructuralLoad
   {
      /// <summary>
      /// Parallel to mLocations: value i applies at location list i.
      /// </summary>
      internal List<IfcStructuralLoadOrResult> mValues = new List<IfcStructuralLoadOrResult>();
      internal List<List<double>> mLocations = new List<List<double>>();
      public List<IfcStructuralLoadOrResult> Values { get { return mValues; } }
      public List<List<double>> Locations { get { return mLocations; } }
      internal IfcStructuralLoadConfiguration() : base() { }
      /// <summary>
      /// Exists only from IFC4 on, which is why a curve action carrying one cannot be written to
      /// IFC2x3.
      /// </summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4; }
      /// <summary>The load at one location.</summary>
      public IfcStructuralLoadConfiguration(IfcStructuralLoadOrResult load, double location) : this(new List<IfcStructuralLoadOrResult>() { load }, new List<List<double>>() { new List<double>() { location } }) { }
      /// <summary>Two loads at two locations (a load varying between them); a null second load is left out.</summary>
      public IfcStructuralLoadConfiguration(IfcStructuralLoadOrResult start, double startLocation, IfcStructuralLoadOrResult end, double endLocation)
         : this(end == null ? new List<IfcStructuralLoadOrResult>() { start } : new List<IfcStructuralLoadOrResult>() { start, end }, end == null ? new List<List<double>>() { new List<double>() { startLocation } } : new List<List<double>>() { new List<double>() { startLocation }, new List<double>() { endLocation } }) { }
      /// <summary>
      /// loads must contain at least one element, since the database and name come from loads[0].
      /// The two lists are not checked for equal length.
      /// </summary>
      public IfcStructuralLoadConfiguration(List<IfcStructuralLoadOrResult> loads, List<List<double>> locations) : base(loads[0].Database)
      {
         mName = loads[0].Name;
         mValues.AddRange(loads);
         mLocations.AddRange(locations);
      }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // Each location list is written in its own parentheses inside an outer list, and no
         // locations give $. Example: locations [[0], [1]] give an outer list around two
         // one-number lists.
         return base.BuildStringSTEP(release) + "," + LL(mValues) + "," + (mLocations.Count == 0 ? "$" : "(" + string.Join(",", mLocations.Select(ParserSTEP.ListDoubleToString)) + ")");
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Appends to the lists, which are empty on a newly created instance.
         mValues.AddRange(links<IfcStructuralLoadOrResult>(value, ref pos, dictionary));
         // Splits the outer list into fields, then splits each field and parses each part as a
         // double.
         foreach (string f in ParserSTEP.SplitList(ParserSTEP.StripField(value, ref pos)))
            mLocations.Add(ParserSTEP.SplitList(f).Select(ParserSTEP.ParseDouble).ToList());
      }
   }
   /// <summary>
   /// Shared base of the load value classes; it adds no fields to the record.
   /// </summary>
   [Serializable]
   public abstract class IfcStructuralLoadOrResult : IfcStructuralLoad
   {
      protected IfcStructuralLoadOrResult() : base() { }
      protected IfcStructuralLoadOrResult(DatabaseIfc db) : base(db) { }
      protected IfcStructuralLoadOrResult(DatabaseIfc db, IfcStructuralLoadOrResult l) : base(db, l) { }
   }
   /// <summary>Three components of which any may be unset (NaN, written $); an unset one counts as zero.</summary>
   internal static class Components
   {
      /// <summary>
      /// Each NaN component becomes 0. Example: (NaN, 5, NaN) gives (0, 5, 0).
      /// </summary>
      internal static Vector3d Vector(double x, double y, double z) { return new Vector3d(double.IsNaN(x) ? 0 : x, double.IsNaN(y) ? 0 : y, double.IsNaN(z) ? 0 : z); }
   }
   [Serializable]
   public class IfcStructuralLoadSingleForce : IfcStructuralLoadStatic
   {
      /// <summary>
      /// All six start as NaN, meaning unset.
      /// </summary>
      internal double mForceX = double.NaN, mForceY = double.NaN, mForceZ = double.NaN, mMomentX = double.NaN, mMomentY = double.NaN, mMomentZ = double.NaN;
      /// <summary>
      /// The getter reads NaN as 0, but the setter stores the value as given, so setting 0 records
      /// an explicit zero rather than unset.
      /// </summary>
      public double ForceX { get { return double.IsNaN(mForceX) ? 0 : mForceX; } set { mForceX = value; } }
      public double ForceY { get { return double.IsNaN(mForceY) ? 0 : mForceY; } set { mForceY = value; } }
      public double ForceZ { get { return double.IsNaN(mForceZ) ? 0 : mForceZ; } set { mForceZ = value; } }
      /// <summary>
      /// The setter stores all three components, so even zero components stop being unset.
      /// </summary>
      public Vector3d Force { get { return Components.Vector(mForceX, mForceY, mForceZ); } set { mForceX = value.X; mForceY = value.Y; mForceZ = value.Z; } }
      public Vector3d Moment { get { return Components.Vector(mMomentX, mMomentY, mMomentZ); } set { mMomentX = value.X; mMomentY = value.Y; mMomentZ = value.Z; } }
      internal IfcStructuralLoadSingleForce() : base() { }
      /// <summary>
      /// Copies all six raw fields, so components that are unset stay unset.
      /// </summary>
      internal IfcStructuralLoadSingleForce(DatabaseIfc db, IfcStructuralLoadSingleForce l) : base(db, l)
      {
         mForceX = l.mForceX; mForceY = l.mForceY; mForceZ = l.mForceZ;
         mMomentX = l.mMomentX; mMomentY = l.mMomentY; mMomentZ = l.mMomentZ;
      }
      public IfcStructuralLoadSingleForce(DatabaseIfc db) : base(db) { }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // The three forces and then the three moments follow the name; ParseStepFields reads them
         // in the same order.
         return base.BuildStringSTEP(release) + "," + D(mForceX) + "," + D(mForceY) + "," + D(mForceZ) + "," + D(mMomentX) + "," + D(mMomentY) + "," + D(mMomentZ);
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Read in the order written: forces, then moments.
         mForceX = dbl(value, ref pos); mForceY = dbl(value, ref pos); mForceZ = dbl(value, ref pos);
         mMomentX = dbl(value, ref pos); mMomentY = dbl(value, ref pos); mMomentZ = dbl(value, ref pos);
      }
   }
   [Serializable]
   public class IfcStructuralLoadSingleDisplacement : IfcStructuralLoadStatic
   {
      /// <summary>
      /// The rotations are written and read but have no property here.
      /// </summary>
      internal double mDisplacementX = double.NaN, mDisplacementY = double.NaN, mDisplacementZ = double.NaN, mRotationalDisplacementRX = double.NaN, mRotationalDisplacementRY = double.NaN, mRotationalDisplacementRZ = double.NaN;
      /// <summary>
      /// The setter marks all three translations as set, even when they are zero.
      /// </summary>
      public Vector3d Displacement { get { return Components.Vector(mDisplacementX, mDisplacementY, mDisplacementZ); } set { mDisplacementX = value.X; mDisplacementY = value.Y; mDisplacementZ = value.Z; } }
      internal IfcStructuralLoadSingleDisplacement() : base() { }
      public IfcStructuralLoadSingleDisplacement(DatabaseIfc db) : base(db) { }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         return base.BuildStringSTEP(release) + "," + D(mDisplacementX) + "," + D(mDisplacementY) + "," + D(mDisplacementZ) + "," + D(mRotationalDisplacementRX) + "," + D(mRotationalDisplacementRY) + "," + D(mRotationalDisplacementRZ);
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Translations are read before rotations, as BuildStringSTEP writes them.
         mDisplacementX = dbl(value, ref pos); mDisplacementY = dbl(value, ref pos); mDisplacementZ = dbl(value, ref pos);
         mRotationalDisplacementRX = dbl(value, ref pos); mRotationalDisplacementRY = dbl(value, ref pos); mRotationalDisplacementRZ = dbl(value, ref pos);
      }
   }
   [Serializable]
   public class IfcStructuralLoadLinearForce : IfcStructuralLoadStatic
   {
      /// <summary>
      /// All six start as NaN (unset), as in the single force.
      /// </summary>
      internal double mLinearForceX = double.NaN, mLinearForceY = double.NaN, mLinearForceZ = double.NaN, mLinearMomentX = double.NaN, mLinearMomentY = double.NaN, mLinearMomentZ = double.NaN;
      /// <summary>
      /// The getter maps unset components to 0, and the setter stores all three components.
      /// </summary>
      public Vector3d LinearForce { get { return Components.Vector(mLinearForceX, mLinearForceY, mLinearForceZ); } set { mLinearForceX = value.X; mLinearForceY = value.Y; mLinearForceZ = value.Z; } }
      public Vector3d LinearMoment { get { return Components.Vector(mLinearMomentX, mLinearMomentY, mLinearMomentZ); } set { mLinearMomentX = value.X; mLinearMomentY = value.Y; mLinearMomentZ = value.Z; } }
      internal IfcStructuralLoadLinearForce() : base() { }
      public IfcStructuralLoadLinearForce(DatabaseIfc db) : base(db) { }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // Forces are written before moments; ParseStepFields mirrors this order.
         return base.BuildStringSTEP(release) + "," + D(mLinearForceX) + "," + D(mLinearForceY) + "," + D(mLinearForceZ) + "," + D(mLinearMomentX) + "," + D(mLinearMomentY) + "," + D(mLinearMomentZ);
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Read in the order written: linear forces, then linear moments.
         mLinearForceX = dbl(value, ref pos); mLinearForceY = dbl(value, ref pos); mLinearForceZ = dbl(value, ref pos);
         mLinearMomentX = dbl(value, ref pos); mLinearMomentY = dbl(value, ref pos); mLinearMomentZ = dbl(value, ref pos);
      }
   }
   [Serializable]
   public class IfcStructuralLoadPlanarForce : IfcStructuralLoadStatic
   {
      /// <summary>
      /// Three components per area, each starting as NaN (unset).
      /// </summary>
      internal double mPlanarForceX = double.NaN, mPlanarForceY = double.NaN, mPlanarForceZ = double.NaN;
      public Vector3d PlanarForce { get { return Components.Vector(mPlanarForceX, mPlanarForceY, mPlanarForceZ); } set { mPlanarForceX = value.X; mPlanarForceY = value.Y; mPlanarForceZ = value.Z; } }
      /// <summary>
      /// The getter reads NaN as 0, and setting it makes only the Z component explicit.
      /// </summary>
      public double PlanarForceZ { get { return double.IsNaN(mPlanarForceZ) ? 0 : mPlanarForceZ; } set { mPlanarForceZ = value; } }
      internal IfcStructuralLoadPlanarForce() : base() { }
      public IfcStructuralLoadPlanarForce(DatabaseIfc db) : base(db) { }
      /// <summary>
      /// Appends the three components after the name.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + D(mPlanarForceX) + "," + D(mPlanarForceY) + "," + D(mPlanarForceZ); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Read in the order BuildStringSTEP writes them.
         mPlanarForceX = dbl(value, ref pos); mPlanarForceY = dbl(value, ref pos); mPlanarForceZ = dbl(value, ref pos);
      }
   }
   #endregion
}
