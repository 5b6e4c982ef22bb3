/*
 * Forms the base of the IFC entity classes: each instance may belong to a database and carries a
 * STEP id, and every level of the class chain adds its attributes to the STEP record after its
 * base's, in schema order. Reading runs the same chain: each ParseStepFields calls its base first,
 * then takes its own fields and moves the shared pos along the record, turning ids into entities
 * through a dictionary of those already made. Links to entities that the database's release lacks
 * are written unset. JSON output and input are layered the same way. ParserIfc turns Guids into
 * 22-character GlobalIds and back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   /// <summary>
   /// Base of every IFC entity instance: its database, its STEP id, and the hooks that write
   /// its attributes as a STEP record, read them back, and give them as JSON.
   /// </summary>
   [Serializable]
   public abstract class BaseClassIfc
   {
      /// <summary>
      /// Stays null for an entity made without a database; IsWritten then counts it as written and
      /// ToString formats it for IFC4.
      /// </summary>
      internal DatabaseIfc mDatabase = null;
      /// <summary>
      /// Written after '#' at the head of the record and used by LL for each linked entity; it
      /// starts at 0.
      /// </summary>
      internal int mStepId = 0;
      internal string mName = "";

      public int StepId { get { return mStepId; } }
      public DatabaseIfc Database { get { return mDatabase; } }
      /// <summary>
      /// The setter turns null into "", so code that reads mName after a set need not test for
      /// null.
      /// </summary>
      public virtual string Name { get { return mName; } set { mName = value ?? ""; } }

      protected BaseClassIfc() { }
      /// <summary>
      /// A null db leaves the entity outside any database, the same as the parameterless
      /// constructor.
      /// </summary>
      protected BaseClassIfc(DatabaseIfc db) { if (db != null) db.appendObject(this); }
      /// <summary>Copy of e in database db; the copy is recorded so references to e find it.</summary>
      protected BaseClassIfc(DatabaseIfc db, BaseClassIfc e) : this(db)
      {
         // Unlike the constructor above, this one needs a non-null db, because the copy is
         // recorded in that database's factory, keyed by the source entity.
         db.Factory.mDuplicated[e] = this;
         mName = e.mName;
      }

      /// <summary>Whether the release has this entity; one it lacks is not written, and links to it are written unset.</summary>
      internal virtual bool ExistsIn(ReleaseVersion release) { return true; }
      /// <summary>
      /// L and LL consult this, so an entity that the database's release lacks is never linked to;
      /// a detached entity always counts as written.
      /// </summary>
      internal bool IsWritten { get { return mDatabase == null || ExistsIn(mDatabase.mRelease); } }
      /// <summary>STEP entity name written for the release.</summary>
      protected virtual string StepClassName(ReleaseVersion release) { return GetType().Name.ToUpperInvariant(); }
      /// <summary>The attributes of the record, comma separated, in schema order.</summary>
      protected virtual string BuildStringSTEP(ReleaseVersion release) { return ""; }
      /// <summary>
      /// For example, an IfcGroup with step id 12 gives "#12=IFCGROUP(" followed by its attributes
      /// and ");", since the default class name is the .NET type name in upper case.
      /// </summary>
      internal string StringSTEP(ReleaseVersion release) { return "#" + mStepId + "=" + StepClassName(release) + "(" + BuildStringSTEP(release) + ");"; }
      /// <summary>Reads the attributes of the record from pos, in the order BuildStringSTEP writes them.</summary>
      internal virtual void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary) { }

      /// <summary>
      /// A detached entity has no release of its own, so IFC4 is assumed.
      /// </summary>
      public override string ToString() { return StringSTEP(mDatabase == null ? ReleaseVersion.IFC4 : mDatabase.mRelease); }

      #region JSON
      public class SetJsonOptions { }
      public JObject getJson(BaseClassIfc host, SetJsonOptions options)
      {
         JObject obj = new JObject();
         // The type and id are set before setJSON runs, so overrides add only their attributes,
         // each calling its base first.
         obj["type"] = GetType().Name;
         obj["id"] = mStepId;
         setJSON(obj, host, options);
         return obj;
      }
      protected virtual void setJSON(JObject obj, BaseClassIfc host, SetJsonOptions options)
      {
         // Name is left out when empty; ParseJSON then keeps the current name when the key is
         // absent.
         if (!string.IsNullOrEmpty(mName))
            obj["Name"] = mName;
      }
      internal virtual void ParseJSON(JObject obj)
      {
         JToken token = obj["Name"];
         if (token != null)
            mName = token.ToString();
      }
      #endregion

      /// <summary>Removes the entity from its database; children says whether owned entities go too.</summary>
      public bool Dispose(bool children) { return DisposeWorker(children); }
      /// <summary>
      /// Answers false and removes nothing when the entity is detached. Overrides unlink the entity
      /// from its relations first and call this last.
      /// </summary>
      protected virtual bool DisposeWorker(bool children)
      {
         if (mDatabase == null)
            return false;
         mDatabase.removeObject(this);
         return true;
      }

      #region STEP helpers
      /// <summary>
      /// A null entity, or one the release lacks, is passed on as null, so the attribute is written
      /// unset.
      /// </summary>
      protected static string L(BaseClassIfc obj) { return ParserSTEP.LinkToString(obj == null || !obj.IsWritten ? null : obj); }
      protected static string S(string str) { return ParserSTEP.StringOptionalToSTEP(str); }
      protected static string D(double d) { return ParserSTEP.DoubleOptionalToString(d); }
      protected static string E<T>(T value) where T : struct { return ParserSTEP.EnumToString(value); }
      /// <summary>
      /// Null and unwritten entries are dropped rather than written unset, so the written list can
      /// be shorter than the collection.
      /// </summary>
      protected static string LL<T>(IEnumerable<T> objs) where T : BaseClassIfc { return ParserSTEP.ListLinksToString(objs.Where(x => x != null && x.IsWritten).Select(x => x.StepId)); }
      protected static T link<T>(string value, ref int pos, ConcurrentDictionary<int, BaseClassIfc> dictionary) where T : class
      {
         BaseClassIfc obj;
         // Answers null when the id is not yet in the dictionary or its entity is not a T; the
         // position still moves past the field.
         return dictionary.TryGetValue(ParserSTEP.StripLink(value, ref pos, 0), out obj) ? obj as T : null;
      }
      protected static List<T> links<T>(string value, ref int pos, ConcurrentDictionary<int, BaseClassIfc> dictionary) where T : class
      {
         List<T> result = new List<T>();
         foreach (int i in ParserSTEP.StripListLink(value, ref pos, 0))
         {
            BaseClassIfc obj;
            // Ids not found or of another type are skipped, so the list can be shorter than the
            // one in the record.
            if (dictionary.TryGetValue(i, out obj) && obj is T t)
               result.Add(t);
         }
         return result;
      }
      protected static string str(string value, ref int pos) { return ParserSTEP.StripString(value, ref pos, 0); }
      protected static double dbl(string value, ref int pos) { return ParserSTEP.StripDouble(value, ref pos, 0); }
      protected static void skip(string value, ref int pos) { ParserSTEP.StripField(value, ref pos); }
      #endregion
   }

   /// <summary>The 22 character IFC GlobalId coding of a Guid.</summary>
   internal static class ParserIfc
   {
      /// <summary>
      /// Sixty-four symbols; the value of a GlobalId digit is the symbol's index in this text.
      /// </summary>
      private const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
      /// <summary>The 128 bits of the Guid, in its printed order, as 22 digits of 6 bits (the first has 2).</summary>
      internal static string EncodeGuid(Guid guid)
      {
         // The "N" format gives 32 hex digits without hyphens. Each becomes 4 bits, so 128 bits
         // follow the 4 leading zero bits, giving 132 bits, which is 22 groups of 6. For example,
         // a Guid whose first hex digit is 'a' (1010) starts with 000010, so its first digit is
         // chars[2].
         string hex = guid.ToString("N");
         StringBuilder bits = new StringBuilder("0000");
         foreach (char c in hex)
            bits.Append(Convert.ToString(Convert.ToInt32(c.ToString(), 16), 2).PadLeft(4, '0'));
         StringBuilder sb = new StringBuilder(22);
         for (int i = 0; i < 22; i++)
            sb.Append(chars[Convert.ToInt32(bits.ToString(i * 6, 6), 2)]);
         return sb.ToString();
      }
      internal static Guid DecodeGlobalID(string id)
      {
         // A wrong length or any symbol outside the alphabet gives Guid.Empty rather than
         // throwing.
         if (id == null || id.Length != 22)
            return Guid.Empty;
         StringBuilder bits = new StringBuilder();
         foreach (char c in id)
         {
            int v = chars.IndexOf(c);
            if (v < 0)
               return Guid.Empty;
            bits.Append(Convert.ToString(v, 2).PadLeft(6, '0'));
         }
         StringBuilder hex = new StringBuilder(32);
         // Starts at bit 4 to drop the padding added by EncodeGuid and reads 32 groups of 4 bits
         // back as hex. When the first symbol's index is above 3, its two high bits fall into the
         // dropped part and are lost.
         for (int i = 4; i < 132; i += 4)
            hex.Append(Convert.ToInt32(bits.ToString(i, 4), 2).ToString("x"));
         return new Guid(hex.ToString());
      }
   }

   [Serializable]
   public abstract class IfcRoot : BaseClassIfc
   {
      /// <summary>
      /// Each new instance gets a random id. Reading STEP or JSON and the copy constructor all
      /// replace it.
      /// </summary>
      internal string mGlobalId = ParserIfc.EncodeGuid(Guid.NewGuid());
      internal string mDescription = "";
      /// <summary>An empty Guid keeps the unique id already held.</summary>
      public Guid Guid { get { return ParserIfc.DecodeGlobalID(mGlobalId); } set { if (value != Guid.Empty) mGlobalId = ParserIfc.EncodeGuid(value); } }
      public string Description { get { return mDescription; } set { mDescription = value ?? ""; } }

      protected IfcRoot() : base() { }
      protected IfcRoot(DatabaseIfc db) : base(db) { }
      /// <summary>
      /// The copy keeps the source's GlobalId, so the original and its copy share one id across the
      /// two databases.
      /// </summary>
      protected IfcRoot(DatabaseIfc db, IfcRoot r, DuplicateOptions options) : base(db, r) { mGlobalId = r.mGlobalId; mDescription = r.mDescription; }

      /// <summary>
      /// The second IfcRoot attribute, OwnerHistory, is always written unset as $ and is skipped
      /// when read.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return ParserSTEP.StringToSTEP(mGlobalId) + ",$," + S(mName) + "," + S(mDescription); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mGlobalId = str(value, ref pos);
         skip(value, ref pos);
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
      }
      protected override void setJSON(JObject obj, BaseClassIfc host, SetJsonOptions options)
      {
         base.setJSON(obj, host, options);
         obj["GlobalId"] = mGlobalId;
         if (!string.IsNullOrEmpty(mDescription))
            obj["Description"] = mDescription;
      }
      internal override void ParseJSON(JObject obj)
      {
         base.ParseJSON(obj);
         // The JSON GlobalId is taken as it stands, without checking that it decodes.
         if (obj["GlobalId"] != null)
            mGlobalId = obj["GlobalId"].ToString();
         if (obj["Description"] != null)
            mDescription = obj["Description"].ToString();
      }
   }

   /// <summary>Anything a structural analysis model or a group can hold.</summary>
   [Serializable]
   public abstract class IfcObjectDefinition : IfcRoot
   {
      /// <summary>
      /// Relations that name this object as related; DisposeWorker takes the object out of each of
      /// them.
      /// </summary>
      internal SET<IfcRelAssigns> mHasAssignments = new SET<IfcRelAssigns>();
      internal SET<IfcRelAggregates> mIsDecomposedBy = new SET<IfcRelAggregates>();
      internal IfcRelAggregates mDecomposes = null;
      internal SET<IfcRelAssociates> mHasAssociations = new SET<IfcRelAssociates>();
      /// <summary>Objects this one is made of (IfcRelAggregates).</summary>
      public IEnumerable<IfcObjectDefinition> Parts { get { return mIsDecomposedBy.SelectMany(x => x.RelatedObjects); } }

      protected IfcObjectDefinition() : base() { }
      protected IfcObjectDefinition(DatabaseIfc db) : base(db) { }
      protected IfcObjectDefinition(DatabaseIfc db, IfcObjectDefinition o, DuplicateOptions options) : base(db, o, options) { }

      /// <summary>Adds o as a part of this one.</summary>
      public void AddAggregated(IfcObjectDefinition o)
      {
         // Only the first aggregation is reused, so all parts added here share one
         // IfcRelAggregates.
         if (mIsDecomposedBy.Count == 0)
            new IfcRelAggregates(this, o);
         else
            mIsDecomposedBy[0].AddRelated(o);
      }
      /// <summary>
      /// The analysis model that holds this object, its parts or (for spatial elements) that
      /// services it. Unless strict, any analysis model of the database is taken when none is
      /// related.
      /// </summary>
      public IfcStructuralAnalysisModel FindStructAnalysisModel(bool strict)
      {
         IfcStructuralAnalysisModel result = findStructAnalysisModel(new HashSet<IfcObjectDefinition>());
         if (result == null && !strict && mDatabase != null)
            result = mDatabase.Objects.OfType<IfcStructuralAnalysisModel>().FirstOrDefault();
         return result;
      }
      internal virtual IfcStructuralAnalysisModel findStructAnalysisModel(HashSet<IfcObjectDefinition> visited)
      {
         // The visited set stops the search from looping on cyclic aggregation. The search is
         // depth first: the object's own group assignments are checked before any of its parts.
         if (!visited.Add(this))
            return null;
         foreach (IfcRelAssignsToGroup rag in mHasAssignments.OfType<IfcRelAssignsToGroup>())
         {
            // The first assignment to an analysis model wins, even if there are others.
            if (rag.RelatingGroup is IfcStructuralAnalysisModel sam)
               return sam;
         }
         foreach (IfcObjectDefinition part in Parts)
         {
            IfcStructuralAnalysisModel sam = part.findStructAnalysisModel(visited);
            if (sam != null)
               return sam;
         }
         return null;
      }

      internal IfcMaterialSelect GetMaterialSelect()
      {
         // Only the first material association counts, even when there are several.
         IfcRelAssociatesMaterial ram = mHasAssociations.OfType<IfcRelAssociatesMaterial>().FirstOrDefault();
         return ram == null ? null : ram.RelatingMaterial;
      }
      internal void SetMaterialSelect(IfcMaterialSelect material)
      {
         // The object leaves every existing material association before the new one is made. The
         // ToList copy lets the loop go on even if RemoveRelated changes the set. A null material
         // only clears.
         foreach (IfcRelAssociatesMaterial old in mHasAssociations.OfType<IfcRelAssociatesMaterial>().ToList())
            old.RemoveRelated(this);
         if (material != null)
            material.Associate(this);
      }

      protected override bool DisposeWorker(bool children)
      {
         // The object is unlinked from its relations before the base removes it from the database.
         foreach (IfcRelAssigns ra in mHasAssignments)
            ra.mRelatedObjects.Remove(this);
         foreach (IfcRelAssociates ra in mHasAssociations)
            ra.mRelatedObjects.Remove(this);
         if (mDecomposes != null)
            mDecomposes.mRelatedObjects.Remove(this);
         return base.DisposeWorker(children);
      }
   }

   [Serializable]
   public abstract class IfcObject : IfcObjectDefinition
   {
      internal string mObjectType = "";
      internal IfcRelDefinesByType mIsTypedBy = null;
      internal SET<IfcRelDefinesByProperties> mIsDefinedBy = new SET<IfcRelDefinesByProperties>();
      public string ObjectType { get { return mObjectType; } set { mObjectType = value ?? ""; } }
      public IfcTypeObject RelatingType { get { return mIsTypedBy == null ? null : mIsTypedBy.RelatingType; } }

      protected IfcObject() : base() { }
      protected IfcObject(DatabaseIfc db) : base(db) { }
      protected IfcObject(DatabaseIfc db, IfcObject o, DuplicateOptions options) : base(db, o, options) { mObjectType = o.mObjectType; }

      /// <summary>
      /// ObjectType follows the four IfcRoot attributes; ParseStepFields reads it in that same
      /// place.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + S(mObjectType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mObjectType = str(value, ref pos);
      }
   }

   /// <summary>An object with a placement and a shape.</summary>
   [Serializable]
   public abstract class IfcProduct : IfcObject
   {
      internal IfcObjectPlacement mObjectPlacement = null;
      internal IfcProductDefinitionShape mRepresentation = null;
      internal IfcRelContainedInSpatialStructure mContainedInStructure = null;
      /// <summary>The assignment of the members that analyse this product (IfcRelAssignsToProduct).</summary>
      internal IfcRelAssignsToProduct mReferencedBy = null;
      public IfcObjectPlacement ObjectPlacement { get { return mObjectPlacement; } set { mObjectPlacement = value; } }
      public IfcProductDefinitionShape Representation { get { return mRepresentation; } set { mRepresentation = value; } }
      /// <summary>From the product's placement to world coordinates.</summary>
      internal Rhino.Geometry.Transform PlacementTransform { get { return mObjectPlacement == null ? Rhino.Geometry.Transform.Identity : mObjectPlacement.Transform; } }

      protected IfcProduct() : base() { }
      protected IfcProduct(DatabaseIfc db) : base(db) { }
      protected IfcProduct(DatabaseIfc db, IfcProduct p, DuplicateOptions options) : base(db, p, options)
      {
         mObjectPlacement = db.Factory.Duplicate(p.mObjectPlacement);
         mRepresentation = db.Factory.Duplicate(p.mRepresentation);
      }
      /// <summary>A product placed within host (a spatial element or another product).</summary>
      protected IfcProduct(IfcProduct host, IfcObjectPlacement placement) : base(host.Database)
      {
         // Only a spatial host records the product as contained; a product host supplies just the
         // database. The placement is kept as given, without being linked to the host's.
         if (host is IfcSpatialElement se)
            se.AddElement(this);
         mObjectPlacement = placement;
      }

      /// <summary>Every item of type T in the shape of the product, topology included.</summary>
      public List<T> Extract<T>() where T : IfcRepresentationItem
      {
         return mRepresentation == null ? new List<T>() : mRepresentation.Extract<T>();
      }

      /// <summary>
      /// Placement comes before representation, the order in which ParseStepFields reads them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mObjectPlacement) + "," + L(mRepresentation); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mObjectPlacement = link<IfcObjectPlacement>(value, ref pos, dictionary);
         mRepresentation = link<IfcProductDefinitionShape>(value, ref pos, dictionary);
      }
      protected override bool DisposeWorker(bool children)
      {
         if (mContainedInStructure != null)
            mContainedInStructure.mRelatedElements.Remove(this);
         // The shape is disposed with the product only when children is true; otherwise it stays
         // in the database.
         if (children && mRepresentation != null)
            mRepresentation.Dispose(children);
         return base.DisposeWorker(children);
      }
   }

   /// <summary>IfcGroup: a collection of objects, assigned through IfcRelAssignsToGroup.</summary>
   [Serializable]
   public partial class IfcGroup : IfcObject
   {
      internal SET<IfcRelAssignsToGroup> mIsGroupedBy = new SET<IfcRelAssignsToGroup>();
      /// <summary>Everything assigned to the group.</summary>
      public IEnumerable<IfcObjectDefinition> Related { get { return mIsGroupedBy.SelectMany(x => x.RelatedObjects); } }

      internal IfcGroup() : base() { }
      protected IfcGroup(DatabaseIfc db) : base(db) { }
      public IfcGroup(DatabaseIfc db, string name) : base(db) { Name = name; }

      public void AddRelated(IfcObjectDefinition related)
      {
         if (related == null)
            return;
         // Assignments by factor are passed over, so plain members gather in the first ordinary
         // IfcRelAssignsToGroup, and a new one is made when there is none. A null is ignored.
         IfcRelAssignsToGroup rag = mIsGroupedBy.FirstOrDefault(x => !(x is IfcRelAssignsToGroupByFactor));
         if (rag == null)
            new IfcRelAssignsToGroup(this, related);
         else
            rag.AddRelated(related);
      }
   }
   [Serializable]
   public abstract class IfcSystem : IfcGroup
   {
      internal SET<IfcRelServicesBuildings> mServicesBuildings = new SET<IfcRelServicesBuildings>();
      protected IfcSystem() : base() { }
      protected IfcSystem(DatabaseIfc db) : base(db) { }
   }

   /// <summary>Project or library: owns units and representation contexts, and declares types.</summary>
   [Serializable]
   public abstract class IfcContext : IfcObjectDefinition
   {
      internal string mObjectType = "", mLongName = "", mPhase = "";
      internal SET<IfcRepresentationContext> mRepresentationContexts = new SET<IfcRepresentationContext>();
      internal IfcUnitAssignment mUnitsInContext = null;
      internal SET<IfcRelDeclares> mDeclares = new SET<IfcRelDeclares>();
      public string LongName { get { return mLongName; } set { mLongName = value ?? ""; } }
      public SET<IfcRepresentationContext> RepresentationContexts { get { return mRepresentationContexts; } }
      public IfcUnitAssignment UnitsInContext { get { return mUnitsInContext; } set { mUnitsInContext = value; } }

      protected IfcContext() : base() { }
      protected IfcContext(DatabaseIfc db) : base(db) { }

      /// <summary>Declares a type within the project (IfcRelDeclares; not in IFC2x3).</summary>
      public void AddDeclared(IfcTypeObject type)
      {
         // Needs a database: a detached context throws here. Null types, and databases older than
         // IFC4, are ignored.
         if (type == null || mDatabase.mRelease < ReleaseVersion.IFC4)
            return;
         // The first IfcRelDeclares is reused. The type's mHasContext is set only when AddNew
         // reports that the type was added, so a repeat leaves it as it was.
         if (mDeclares.Count == 0)
            new IfcRelDeclares(this, type);
         else if (mDeclares[0].mRelatedDefinitions.AddNew(type))
            type.mHasContext = mDeclares[0];
      }

      /// <summary>
      /// IfcContext is not an IfcObject, so it keeps its own mObjectType and writes it right after
      /// the IfcRoot attributes, before LongName, Phase, contexts and units.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + S(mObjectType) + "," + S(mLongName) + "," + S(mPhase) + "," + LL(mRepresentationContexts) + "," + L(mUnitsInContext); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mObjectType = str(value, ref pos);
         mLongName = str(value, ref pos);
         mPhase = str(value, ref pos);
         // The contexts read are added to the set rather than replacing it.
         mRepresentationContexts.AddRange(links<IfcRepresentationContext>(value, ref pos, dictionary));
         mUnitsInContext = link<IfcUnitAssignment>(value, ref pos, dictionary);
      }
   }
}
