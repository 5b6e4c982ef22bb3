/*
 * Defines the IFC relationship entities that link objects. They cover assignments to groups and
 * products, aggregation, spatial containment, servicing, declaration, typing, properties and
 * materials, and the structural connections between members, connections, activities and elements.
 * Most relations keep the inverse side in step: when a constructor, setter, AddRelated or
 * ParseStepFields sets a relating or related object, that object's back-reference list or field is
 * updated as well. Several setters first remove the relation from the previous object's list, and
 * DisposeWorker overrides undo back-references before the base disposal runs. BuildStringSTEP
 * appends attributes after the IfcRoot fields in schema order, and ParseStepFields reads them back
 * in that same order from the shared pos cursor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   [Serializable]
   public abstract class IfcRelationship : IfcRoot
   {
      protected IfcRelationship() : base() { }
      protected IfcRelationship(DatabaseIfc db) : base(db) { }
      protected IfcRelationship(DatabaseIfc db, IfcRelationship r, DuplicateOptions options) : base(db, r, options) { }
   }

   #region assignments
   /// <summary>Assigns RelatedObjects to something; each related object lists it in HasAssignments.</summary>
   [Serializable]
   public abstract class IfcRelAssigns : IfcRelationship
   {
      /// <summary>
      /// Objects this relation assigns; each gets this relation in its mHasAssignments through
      /// AddRelated.
      /// </summary>
      internal SET<IfcObjectDefinition> mRelatedObjects = new SET<IfcObjectDefinition>();
      public SET<IfcObjectDefinition> RelatedObjects { get { return mRelatedObjects; } }
      protected IfcRelAssigns() : base() { }
      protected IfcRelAssigns(DatabaseIfc db, IEnumerable<IfcObjectDefinition> related) : base(db)
      {
         // Goes through AddRelated, so each object receives its back-reference as it is added.
         foreach (IfcObjectDefinition o in related)
            AddRelated(o);
      }
      public void AddRelated(IfcObjectDefinition o)
      {
         // The object's mHasAssignments gains this relation only when AddNew returns true, so the
         // back-reference is added only when the set itself accepts the object.
         if (mRelatedObjects.AddNew(o))
            o.mHasAssignments.Add(this);
      }
      /// <summary>
      /// The related objects are followed by the object type attribute, always written unset as $;
      /// ParseStepFields skips it.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + LL(mRelatedObjects) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         foreach (IfcObjectDefinition o in links<IfcObjectDefinition>(value, ref pos, dictionary))
            AddRelated(o);
         skip(value, ref pos);
      }
      protected override bool DisposeWorker(bool children)
      {
         // Every related object drops this relation from its assignments before the base disposal
         // runs, so no object keeps pointing at a disposed relation.
         foreach (IfcObjectDefinition o in mRelatedObjects)
            o.mHasAssignments.Remove(this);
         return base.DisposeWorker(children);
      }
   }
   [Serializable]
   public class IfcRelAssignsToGroup : IfcRelAssigns
   {
      internal IfcGroup mRelatingGroup = null;
      public IfcGroup RelatingGroup
      {
         get { return mRelatingGroup; }
         set
         {
            // Leaves the old group's mIsGroupedBy list before joining the new one, so a relation
            // is listed under one group at a time; assigning null only detaches it.
            if (mRelatingGroup != null)
               mRelatingGroup.mIsGroupedBy.Remove(this);
            mRelatingGroup = value;
            if (value != null)
               value.mIsGroupedBy.Add(this);
         }
      }
      internal IfcRelAssignsToGroup() : base() { }
      public IfcRelAssignsToGroup(IfcGroup group, IfcObjectDefinition related) : this(group, new List<IfcObjectDefinition>() { related }) { }
      /// <summary>
      /// The base constructor adds the related objects first; the group is then set through the
      /// property, which registers this relation on the group.
      /// </summary>
      public IfcRelAssignsToGroup(IfcGroup group, IEnumerable<IfcObjectDefinition> related) : base(group.Database, related) { RelatingGroup = group; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingGroup); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Set through the property, so the group read from the file lists this relation in
         // mIsGroupedBy.
         RelatingGroup = link<IfcGroup>(value, ref pos, dictionary);
      }
   }
   /// <summary>Group assignment with a factor, as a load case in a load combination.</summary>
   [Serializable]
   public class IfcRelAssignsToGroupByFactor : IfcRelAssignsToGroup
   {
      /// <summary>
      /// Stays 1 until a constructor or parsing sets it.
      /// </summary>
      internal double mFactor = 1;
      public double Factor { get { return mFactor; } set { mFactor = value; } }
      internal IfcRelAssignsToGroupByFactor() : base() { }
      public IfcRelAssignsToGroupByFactor(IfcGroup group, IfcObjectDefinition related, double factor) : base(group, related) { mFactor = factor; }
      /// <summary>
      /// Before IFC4 the relation is written under the plain group-assignment class name, so older
      /// files see an ordinary group assignment.
      /// </summary>
      protected override string StepClassName(ReleaseVersion release) { return release < ReleaseVersion.IFC4 ? "IFCRELASSIGNSTOGROUP" : base.StepClassName(release); }
      /// <summary>
      /// The factor is appended only from IFC4 on. With IFC4 the record ends with the factor as
      /// given by DoubleToString; for an earlier release it ends at the group link, matching the
      /// class name chosen above.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + (release < ReleaseVersion.IFC4 ? "" : "," + ParserSTEP.DoubleToString(mFactor)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The factor is the last field, after the group link read by the base.
         mFactor = dbl(value, ref pos);
      }
   }
   /// <summary>Assigns structural members to the building element they analyse.</summary>
   [Serializable]
   public class IfcRelAssignsToProduct : IfcRelAssigns
   {
      internal IfcProduct mRelatingProduct = null;
      public IfcProduct RelatingProduct { get { return mRelatingProduct; } }
      internal IfcRelAssignsToProduct() : base() { }
      /// <summary>
      /// The related object is added by the base constructor's AddRelated; setRelating then ties
      /// the relation to the product.
      /// </summary>
      public IfcRelAssignsToProduct(IfcProduct relating, IfcObjectDefinition related) : base(relating.Database, new List<IfcObjectDefinition>() { related }) { setRelating(relating); }
      private void setRelating(IfcProduct relating)
      {
         mRelatingProduct = relating;
         // The product's mReferencedBy is set only while empty, so the first relation made for a
         // product stays there and later ones are not recorded on it.
         if (relating != null && relating.mReferencedBy == null)
            relating.mReferencedBy = this;
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingProduct); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         setRelating(link<IfcProduct>(value, ref pos, dictionary));
      }
   }
   #endregion

   #region decomposition, containment, declaration
   [Serializable]
   public class IfcRelAggregates : IfcRelationship
   {
      internal IfcObjectDefinition mRelatingObject = null;
      internal SET<IfcObjectDefinition> mRelatedObjects = new SET<IfcObjectDefinition>();
      public SET<IfcObjectDefinition> RelatedObjects { get { return mRelatedObjects; } }
      internal IfcRelAggregates() : base() { }
      public IfcRelAggregates(IfcObjectDefinition relating, IfcObjectDefinition related) : base(relating.Database)
      {
         setRelating(relating);
         AddRelated(related);
      }
      private void setRelating(IfcObjectDefinition relating)
      {
         mRelatingObject = relating;
         // The relating object lists every aggregation it heads in mIsDecomposedBy; a null
         // relating object read from a file is stored without any back-reference.
         if (relating != null)
            relating.mIsDecomposedBy.Add(this);
      }
      public void AddRelated(IfcObjectDefinition o)
      {
         // mDecomposes holds one relation, so adding an object to a second aggregation makes it
         // point at the newer one.
         if (mRelatedObjects.AddNew(o))
            o.mDecomposes = this;
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingObject) + "," + LL(mRelatedObjects); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The relating object is read before the related list, the order BuildStringSTEP writes
         // them.
         setRelating(link<IfcObjectDefinition>(value, ref pos, dictionary));
         foreach (IfcObjectDefinition o in links<IfcObjectDefinition>(value, ref pos, dictionary))
            AddRelated(o);
      }
   }
   [Serializable]
   public class IfcRelContainedInSpatialStructure : IfcRelationship
   {
      internal SET<IfcProduct> mRelatedElements = new SET<IfcProduct>();
      internal IfcSpatialElement mRelatingStructure = null;
      internal IfcRelContainedInSpatialStructure() : base() { }
      public IfcRelContainedInSpatialStructure(IfcSpatialElement structure, IfcProduct element) : base(structure.Database)
      {
         mRelatingStructure = structure;
         // Registering here before the first element is added is what lets
         // IfcSpatialElement.AddElement find this relation at index 0 and reuse it.
         structure.mContainsElements.Add(this);
         AddRelated(element);
      }
      public void AddRelated(IfcProduct product)
      {
         // Each product holds one containing relation, so adding a product here replaces any
         // earlier containment it pointed at.
         if (mRelatedElements.AddNew(product))
            product.mContainedInStructure = this;
      }
      /// <summary>
      /// The schema puts the elements before the structure, the reverse of aggregation's order.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + LL(mRelatedElements) + "," + L(mRelatingStructure); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         foreach (IfcProduct p in links<IfcProduct>(value, ref pos, dictionary))
            AddRelated(p);
         mRelatingStructure = link<IfcSpatialElement>(value, ref pos, dictionary);
         // The structure's list is updated only when the link resolves to a spatial element.
         if (mRelatingStructure != null)
            mRelatingStructure.mContainsElements.Add(this);
      }
   }
   /// <summary>The structural analysis model (a system) services the building.</summary>
   [Serializable]
   public class IfcRelServicesBuildings : IfcRelationship
   {
      internal IfcSystem mRelatingSystem = null;
      internal SET<IfcSpatialElement> mRelatedBuildings = new SET<IfcSpatialElement>();
      public IfcSystem RelatingSystem { get { return mRelatingSystem; } }
      internal IfcRelServicesBuildings() : base() { }
      public IfcRelServicesBuildings(IfcSystem system, IfcSpatialElement building) : base(system.Database)
      {
         mRelatingSystem = system;
         // Both ends are registered: the system in mServicesBuildings and, below, the building in
         // mServicedBySystems, which IfcSpatialElement.findStructAnalysisModel searches.
         system.mServicesBuildings.Add(this);
         mRelatedBuildings.Add(building);
         building.mServicedBySystems.Add(this);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingSystem) + "," + LL(mRelatedBuildings); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mRelatingSystem = link<IfcSystem>(value, ref pos, dictionary);
         if (mRelatingSystem != null)
            mRelatingSystem.mServicesBuildings.Add(this);
         // Each linked building gets this relation in its mServicedBySystems, as the constructor
         // does for its single building.
         foreach (IfcSpatialElement se in links<IfcSpatialElement>(value, ref pos, dictionary))
         {
            mRelatedBuildings.Add(se);
            se.mServicedBySystems.Add(this);
         }
      }
   }
   [Serializable]
   public class IfcRelDeclares : IfcRelationship
   {
      internal IfcContext mRelatingContext = null;
      internal SET<IfcTypeObject> mRelatedDefinitions = new SET<IfcTypeObject>();
      internal IfcRelDeclares() : base() { }
      /// <summary>
      /// Declaration relations exist only in IFC4 and later releases.
      /// </summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4; }
      public IfcRelDeclares(IfcContext context, IfcTypeObject definition) : base(context.Database)
      {
         mRelatingContext = context;
         // The context's mDeclares gains this relation, and the type object's single mHasContext
         // is pointed at it below.
         context.mDeclares.Add(this);
         mRelatedDefinitions.Add(definition);
         definition.mHasContext = this;
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingContext) + "," + LL(mRelatedDefinitions); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mRelatingContext = link<IfcContext>(value, ref pos, dictionary);
         mRelatedDefinitions.AddRange(links<IfcTypeObject>(value, ref pos, dictionary));
      }
   }
   #endregion

   #region definitions
   [Serializable]
   public class IfcRelDefinesByType : IfcRelationship
   {
      internal SET<IfcObject> mRelatedObjects = new SET<IfcObject>();
      internal IfcTypeObject mRelatingType = null;
      public IfcTypeObject RelatingType { get { return mRelatingType; } }
      internal IfcRelDefinesByType() : base() { }
      public IfcRelDefinesByType(IfcTypeObject type, IfcObject related) : base(type.Database)
      {
         mRelatingType = type;
         // The type holds a single mObjectTypeOf, so a newer typing relation built for the same
         // type replaces the older one there.
         type.mObjectTypeOf = this;
         AddRelated(related);
      }
      public void AddRelated(IfcObject o)
      {
         if (mRelatedObjects.AddNew(o))
            o.mIsTypedBy = this;
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + LL(mRelatedObjects) + "," + L(mRelatingType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Objects are read before the type, following the order BuildStringSTEP writes.
         foreach (IfcObject o in links<IfcObject>(value, ref pos, dictionary))
            AddRelated(o);
         mRelatingType = link<IfcTypeObject>(value, ref pos, dictionary);
         // A type read from the file is pointed back at this relation, as the constructor does.
         if (mRelatingType != null)
            mRelatingType.mObjectTypeOf = this;
      }
   }
   [Serializable]
   public class IfcRelDefinesByProperties : IfcRelationship
   {
      internal SET<IfcObjectDefinition> mRelatedObjects = new SET<IfcObjectDefinition>();
      internal IfcPropertySet mRelatingPropertyDefinition = null;
      internal IfcRelDefinesByProperties() : base() { }
      public IfcRelDefinesByProperties(IfcObject related, IfcPropertySet pset) : base(pset.Database)
      {
         mRelatingPropertyDefinition = pset;
         mRelatedObjects.Add(related);
         // Only the object side is registered; nothing is added to the property set.
         related.mIsDefinedBy.Add(this);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + LL(mRelatedObjects) + "," + L(mRelatingPropertyDefinition); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         foreach (IfcObjectDefinition o in links<IfcObjectDefinition>(value, ref pos, dictionary))
         {
            mRelatedObjects.Add(o);
            // Only IfcObject instances carry mIsDefinedBy; any other object definition is listed
            // here without a back-reference.
            if (o is IfcObject obj)
               obj.mIsDefinedBy.Add(this);
         }
         mRelatingPropertyDefinition = link<IfcPropertySet>(value, ref pos, dictionary);
      }
   }
   [Serializable]
   public abstract class IfcRelAssociates : IfcRelationship
   {
      internal SET<IfcObjectDefinition> mRelatedObjects = new SET<IfcObjectDefinition>();
      protected IfcRelAssociates() : base() { }
      protected IfcRelAssociates(DatabaseIfc db) : base(db) { }
      public void AddRelated(IfcObjectDefinition o)
      {
         // The object's mHasAssociations gains this relation only when AddNew returns true.
         if (mRelatedObjects.AddNew(o))
            o.mHasAssociations.Add(this);
      }
      internal void RemoveRelated(IfcObjectDefinition o)
      {
         // Removes both sides without checking membership first.
         mRelatedObjects.Remove(o);
         o.mHasAssociations.Remove(this);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + LL(mRelatedObjects); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         foreach (IfcObjectDefinition o in links<IfcObjectDefinition>(value, ref pos, dictionary))
            AddRelated(o);
      }
   }
   [Serializable]
   public class IfcRelAssociatesMaterial : IfcRelAssociates
   {
      internal IfcMaterialSelect mRelatingMaterial = null;
      public IfcMaterialSelect RelatingMaterial { get { return mRelatingMaterial; } }
      internal IfcRelAssociatesMaterial() : base() { }
      public IfcRelAssociatesMaterial(IfcMaterialSelect material, IfcObjectDefinition related) : base((material as BaseClassIfc).Database)
      {
         mRelatingMaterial = material;
         AddRelated(related);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingMaterial as BaseClassIfc); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mRelatingMaterial = link<IfcMaterialSelect>(value, ref pos, dictionary);
         // A material definition or a material usage records this relation in its mAssociatedTo;
         // any other kind of material select gets no back-reference.
         if (mRelatingMaterial is IfcMaterialDefinition md)
            md.mAssociatedTo.Add(this);
         else if (mRelatingMaterial is IfcMaterialUsageDefinition mu)
            mu.mAssociatedTo.Add(this);
      }
   }
   #endregion

   #region structural connections
   /// <summary>Connects a structural member to a structural connection, with the member end's condition.</summary>
   [Serializable]
   public class IfcRelConnectsStructuralMember : IfcRelationship
   {
      internal IfcStructuralMember mRelatingStructuralMember = null;
      internal IfcStructuralConnection mRelatedStructuralConnection = null;
      internal IfcBoundaryCondition mAppliedCondition = null;
      /// <summary>
      /// NaN means no supported length is given.
      /// </summary>
      internal double mSupportedLength = double.NaN;
      internal IfcAxis2Placement3D mConditionCoordinateSystem = null;

      public IfcStructuralMember RelatingStructuralMember
      {
         get { return mRelatingStructuralMember; }
         set
         {
            // Leaves the old member's connectionSet first; the Contains check keeps a member from
            // listing the same relation twice when it is set again.
            if (mRelatingStructuralMember != null)
               mRelatingStructuralMember.connectionSet.Remove(this);
            mRelatingStructuralMember = value;
            if (value != null && !value.connectionSet.Contains(this))
               value.connectionSet.Add(this);
         }
      }
      public IfcStructuralConnection RelatedStructuralConnection
      {
         get { return mRelatedStructuralConnection; }
         set
         {
            // Same pattern as the member setter: leave the old connection's list, then join the
            // new one once.
            if (mRelatedStructuralConnection != null)
               mRelatedStructuralConnection.mConnectsStructuralMembers.Remove(this);
            mRelatedStructuralConnection = value;
            if (value != null && !value.mConnectsStructuralMembers.Contains(this))
               value.mConnectsStructuralMembers.Add(this);
         }
      }
      public IfcBoundaryCondition AppliedCondition { get { return mAppliedCondition; } set { mAppliedCondition = value; } }

      internal IfcRelConnectsStructuralMember() : base() { }
      internal IfcRelConnectsStructuralMember(DatabaseIfc db, IfcRelConnectsStructuralMember r, DuplicateOptions options) : base(db, r, options)
      {
         // The connection, applied condition and coordinate system are duplicated through the
         // database factory and the supported length is copied by value; the relating member is
         // not set by this constructor.
         RelatedStructuralConnection = db.Factory.Duplicate(r.mRelatedStructuralConnection, options);
         mAppliedCondition = db.Factory.Duplicate(r.mAppliedCondition, options);
         mSupportedLength = r.mSupportedLength;
         mConditionCoordinateSystem = db.Factory.Duplicate(r.mConditionCoordinateSystem, options);
      }
      public IfcRelConnectsStructuralMember(IfcStructuralMember member, IfcStructuralConnection connection) : base(member.Database)
      {
         // Assigned through the setters, so both the member and the connection list this relation.
         RelatingStructuralMember = member;
         RelatedStructuralConnection = connection;
      }

      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // The fourth attribute is always written unset as $ and skipped when read; the supported
         // length follows it.
         return base.BuildStringSTEP(release) + "," + L(mRelatingStructuralMember) + "," + L(mRelatedStructuralConnection) + "," + L(mAppliedCondition) + ",$," + D(mSupportedLength) + "," + L(mConditionCoordinateSystem);
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The setters register this relation on the member and on the connection as each link is
         // read.
         RelatingStructuralMember = link<IfcStructuralMember>(value, ref pos, dictionary);
         RelatedStructuralConnection = link<IfcStructuralConnection>(value, ref pos, dictionary);
         mAppliedCondition = link<IfcBoundaryCondition>(value, ref pos, dictionary);
         skip(value, ref pos);
         mSupportedLength = dbl(value, ref pos);
         mConditionCoordinateSystem = link<IfcAxis2Placement3D>(value, ref pos, dictionary);
      }
      protected override void setJSON(JObject obj, BaseClassIfc host, SetJsonOptions options)
      {
         base.setJSON(obj, host, options);
         // An end that is the host currently serializing this relation is left out, so a member
         // writing its connections does not get itself nested again inside each one.
         if (mRelatingStructuralMember != null && mRelatingStructuralMember != host)
            obj["RelatingStructuralMember"] = mRelatingStructuralMember.getJson(this, options);
         if (mRelatedStructuralConnection != null && mRelatedStructuralConnection != host)
            obj["RelatedStructuralConnection"] = mRelatedStructuralConnection.getJson(this, options);
         // The applied condition is written whenever present; unlike the two ends it is never
         // compared with the host.
         if (mAppliedCondition != null)
            obj["AppliedCondition"] = mAppliedCondition.getJson(this, options);
      }
      internal override void ParseJSON(JObject obj)
      {
         base.ParseJSON(obj);
         // Ends missing from the JSON, such as an end left out because it was the host, keep their
         // current values.
         if (obj["RelatingStructuralMember"] is JObject member)
            RelatingStructuralMember = mDatabase.ParseJsonObject<IfcStructuralMember>(member);
         if (obj["RelatedStructuralConnection"] is JObject connection)
            RelatedStructuralConnection = mDatabase.ParseJsonObject<IfcStructuralConnection>(connection);
         if (obj["AppliedCondition"] is JObject condition)
            mAppliedCondition = mDatabase.ParseJsonObject<IfcBoundaryCondition>(condition);
      }
      protected override bool DisposeWorker(bool children)
      {
         // Setting both ends to null through the setters removes this relation from the member's
         // and the connection's lists before the base disposal.
         RelatingStructuralMember = null;
         RelatedStructuralConnection = null;
         return base.DisposeWorker(children);
      }
   }
   /// <summary>A member connection whose member end lies off the connection point.</summary>
   [Serializable]
   public class IfcRelConnectsWithEccentricity : IfcRelConnectsStructuralMember
   {
      internal IfcConnectionPointEccentricity mConnectionConstraint = null;
      public IfcConnectionPointEccentricity ConnectionConstraint { get { return mConnectionConstraint; } }
      internal IfcRelConnectsWithEccentricity() : base() { }
      public IfcRelConnectsWithEccentricity(IfcStructuralMember member, IfcStructuralConnection connection, IfcConnectionPointEccentricity eccentricity) : base(member, connection) { mConnectionConstraint = eccentricity; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mConnectionConstraint); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The eccentricity link is the last field, after every base member-connection field.
         mConnectionConstraint = link<IfcConnectionPointEccentricity>(value, ref pos, dictionary);
      }
   }
   /// <summary>Offset of a member end from its connection point, in the connection's axes.</summary>
   [Serializable]
   public class IfcConnectionPointEccentricity : BaseClassIfc
   {
      internal IfcVertexPoint mPointOnRelatingElement = null;
      internal double mEccentricityInX = double.NaN, mEccentricityInY = double.NaN, mEccentricityInZ = double.NaN;
      /// <summary>
      /// Unset offsets (NaN) read as 0, while BuildStringSTEP passes the stored values to D.
      /// </summary>
      public double EccentricityInX { get { return double.IsNaN(mEccentricityInX) ? 0 : mEccentricityInX; } }
      public double EccentricityInY { get { return double.IsNaN(mEccentricityInY) ? 0 : mEccentricityInY; } }
      public double EccentricityInZ { get { return double.IsNaN(mEccentricityInZ) ? 0 : mEccentricityInZ; } }
      internal IfcConnectionPointEccentricity() : base() { }
      public IfcConnectionPointEccentricity(IfcVertexPoint point, double x, double y, double z) : base(point.Database)
      {
         mPointOnRelatingElement = point;
         mEccentricityInX = x;
         mEccentricityInY = y;
         mEccentricityInZ = z;
      }
      /// <summary>
      /// The second point attribute is always written unset as $, and ParseStepFields skips it.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mPointOnRelatingElement) + ",$," + D(mEccentricityInX) + "," + D(mEccentricityInY) + "," + D(mEccentricityInZ); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mPointOnRelatingElement = link<IfcVertexPoint>(value, ref pos, dictionary);
         skip(value, ref pos);
         mEccentricityInX = dbl(value, ref pos);
         mEccentricityInY = dbl(value, ref pos);
         mEccentricityInZ = dbl(value, ref pos);
      }
   }
   /// <summary>Connects an action or reaction to the structural item that carries it.</summary>
   [Serializable]
   public class IfcRelConnectsStructuralActivity : IfcRelationship
   {
      internal IfcStructuralActivityAssignmentSelect mRelatingElement = null;
      internal IfcStructuralActivity mRelatedStructuralActivity = null;
      public IfcStructuralActivityAssignmentSelect RelatingElement { get { return mRelatingElement; } }
      internal IfcRelConnectsStructuralActivity() : base() { }
      /// <summary>
      /// The relation follows its activity: it exists in a release when the activity does, and in
      /// every release when no activity is set.
      /// </summary>
      internal override bool ExistsIn(ReleaseVersion release) { return mRelatedStructuralActivity == null || mRelatedStructuralActivity.ExistsIn(release); }
      public IfcRelConnectsStructuralActivity(IfcStructuralActivityAssignmentSelect item, IfcStructuralActivity activity) : base(activity.Database)
      {
         setRelating(item);
         setRelated(activity);
      }
      private void setRelating(IfcStructuralActivityAssignmentSelect item)
      {
         mRelatingElement = item;
         // Only structural items keep a list of assigned activities; any other kind of relating
         // element gets no back-reference.
         if (item is IfcStructuralItem si)
            si.mAssignedStructuralActivity.Add(this);
      }
      private void setRelated(IfcStructuralActivity activity)
      {
         mRelatedStructuralActivity = activity;
         // Each activity holds one mAssignedToStructuralItem, so the latest relation built for an
         // activity replaces any earlier one.
         if (activity != null)
            activity.mAssignedToStructuralItem = this;
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingElement as BaseClassIfc) + "," + L(mRelatedStructuralActivity); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         setRelating(link<IfcStructuralActivityAssignmentSelect>(value, ref pos, dictionary));
         setRelated(link<IfcStructuralActivity>(value, ref pos, dictionary));
      }
      protected override bool DisposeWorker(bool children)
      {
         if (mRelatingElement is IfcStructuralItem si)
            si.mAssignedStructuralActivity.Remove(this);
         // The activity is cleared only if it still points at this relation, so disposing a
         // relation that has been replaced leaves the newer link in place.
         if (mRelatedStructuralActivity != null && mRelatedStructuralActivity.mAssignedToStructuralItem == this)
            mRelatedStructuralActivity.mAssignedToStructuralItem = null;
         return base.DisposeWorker(children);
      }
   }
   /// <summary>IFC2x3 link of a building element to the structural member that analyses it.</summary>
   [Serializable]
   public class IfcRelConnectsStructuralElement : IfcRelationship
   {
      internal IfcElement mRelatingElement = null;
      internal IfcStructuralMember mRelatedStructuralMember = null;
      public IfcElement RelatingElement { get { return mRelatingElement; } }
      internal IfcRelConnectsStructuralElement() : base() { }
      public IfcRelConnectsStructuralElement(IfcElement element, IfcStructuralMember member) : base(element.Database)
      {
         mRelatingElement = element;
         mRelatedStructuralMember = member;
         // The member's ElementConnection is pointed at this relation; the element side is not
         // registered by this class.
         member.ElementConnection = this;
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mRelatingElement) + "," + L(mRelatedStructuralMember); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mRelatingElement = link<IfcElement>(value, ref pos, dictionary);
         mRelatedStructuralMember = link<IfcStructuralMember>(value, ref pos, dictionary);
         if (mRelatedStructuralMember != null)
            mRelatedStructuralMember.ElementConnection = this;
      }
      protected override bool DisposeWorker(bool children)
      {
         // Cleared only while the member still points here, so a newer connection set on the
         // member survives this disposal.
         if (mRelatedStructuralMember != null && mRelatedStructuralMember.ElementConnection == this)
            mRelatedStructuralMember.ElementConnection = null;
         return base.DisposeWorker(children);
      }
   }
   #endregion
}
