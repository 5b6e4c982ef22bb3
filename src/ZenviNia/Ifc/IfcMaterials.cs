/*
 * Models materials, layer and profile sets, their usage in elements, and the property sets and
 * values attached to them, each written to and read from a STEP record body whose fields depend on
 * the schema release. Every BuildStringSTEP writes fields in the order its ParseStepFields reads
 * them. Each release check on one side has a matching check on the other, so an IFC2x3 record
 * simply ends earlier. Materials and usages are tied to objects through the one static associate
 * helper, which keeps a single IfcRelAssociatesMaterial per select. Property sets register
 * themselves in their material's or profile's mHasProperties, which Property then searches by
 * name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   /// <summary>Anything that can be associated to an object as its material.</summary>
   public interface IfcMaterialSelect
   {
      /// <summary>The material the select is made of (the first one of a set).</summary>
      IfcMaterial PrimaryMaterial();
      /// <summary>Associates this material to o (IfcRelAssociatesMaterial).</summary>
      void Associate(IfcObjectDefinition o);
   }

   /// <summary>
   /// Base of single materials, layers, layer sets, profiles and profile sets: each subclass names
   /// a primary material, and all of them share one association path.
   /// </summary>
   [Serializable]
   public abstract class IfcMaterialDefinition : BaseClassIfc, IfcMaterialSelect
   {
      /// <summary>
      /// Filled by associate. Only the first entry is ever extended, so one material keeps one
      /// relation however many objects it is associated to.
      /// </summary>
      internal SET<IfcRelAssociatesMaterial> mAssociatedTo = new SET<IfcRelAssociatesMaterial>();
      protected IfcMaterialDefinition() : base() { }
      protected IfcMaterialDefinition(DatabaseIfc db) : base(db) { }
      public abstract IfcMaterial PrimaryMaterial();
      /// <summary>
      /// Calls the static helper so that usage definitions, which do not derive from this class,
      /// use the same association logic.
      /// </summary>
      public void Associate(IfcObjectDefinition o) { associate(this, mAssociatedTo, o); }
      /// <summary>A material select the release lacks (IFC2x3 has no profile sets) associates its primary material instead.</summary>
      internal static void associate(IfcMaterialSelect material, SET<IfcRelAssociatesMaterial> associatedTo, IfcObjectDefinition o)
      {
         // When IsWritten is false for this select, its primary material is associated in its
         // place; a null primary associates nothing. The cast works because both implementing base
         // classes derive from BaseClassIfc.
         if (!((BaseClassIfc)material).IsWritten)
         {
            // The primary material's own Associate runs this helper again, this time with the
            // IfcMaterial's own relation set.
            IfcMaterial primary = material.PrimaryMaterial();
            if (primary != null)
               primary.Associate(o);
            return;
         }
         // The first object creates the relation and every later object is added to it. For
         // example, three objects give one relation holding three related objects.
         if (associatedTo.Count == 0)
            associatedTo.Add(new IfcRelAssociatesMaterial(material, o));
         else
            associatedTo[0].AddRelated(o);
      }
   }

   /// <summary>
   /// A single named material, which is its own primary material.
   /// </summary>
   [Serializable]
   public class IfcMaterial : IfcMaterialDefinition
   {
      /// <summary>
      /// Description and category are written and read only from IFC4 on.
      /// </summary>
      internal string mDescription = "", mCategory = "";
      /// <summary>
      /// Filled by IfcMaterialProperties when it is built or parsed with this material, and
      /// searched by Property.
      /// </summary>
      internal SET<IfcMaterialProperties> mHasProperties = new SET<IfcMaterialProperties>();
      /// <summary>
      /// A null value is stored as an empty string, so BuildStringSTEP never receives null.
      /// </summary>
      public string Description { get { return mDescription; } set { mDescription = value ?? ""; } }
      public string Category { get { return mCategory; } set { mCategory = value ?? ""; } }
      internal IfcMaterial() : base() { }
      public IfcMaterial(DatabaseIfc db, string name) : base(db) { Name = name; }
      public override IfcMaterial PrimaryMaterial() { return this; }

      /// <summary>
      /// Writes the mechanical properties as the property sets Pset_MaterialMechanical and
      /// Pset_MaterialCommon (IFC4); the ids of the new entities are added to content. A zero
      /// dynamic viscosity is left out.
      /// </summary>
      public void SetMechanical(double dynamicViscosity, double youngModulus, double shearModulus, double poissonRatio, double thermalExpansionCoefficient, double massDensity, List<int> content)
      {
         // Before IFC4 the method returns without creating entities or touching content, because
         // material property sets do not exist in that release.
         if (mDatabase.mRelease < ReleaseVersion.IFC4)
            return;
         List<IfcProperty> mechanical = new List<IfcProperty>();
         // Only a strictly positive viscosity is added; a negative value is left out as well.
         if (dynamicViscosity > 0)
            mechanical.Add(new IfcPropertySingleValue(mDatabase, "DynamicViscosity", new IfcMeasureValue("IFCDYNAMICVISCOSITYMEASURE", dynamicViscosity)));
         mechanical.Add(new IfcPropertySingleValue(mDatabase, "YoungModulus", new IfcMeasureValue("IFCMODULUSOFELASTICITYMEASURE", youngModulus)));
         mechanical.Add(new IfcPropertySingleValue(mDatabase, "ShearModulus", new IfcMeasureValue("IFCMODULUSOFELASTICITYMEASURE", shearModulus)));
         mechanical.Add(new IfcPropertySingleValue(mDatabase, "PoissonRatio", new IfcMeasureValue("IFCPOSITIVERATIOMEASURE", poissonRatio)));
         mechanical.Add(new IfcPropertySingleValue(mDatabase, "ThermalExpansionCoefficient", new IfcMeasureValue("IFCTHERMALEXPANSIONCOEFFICIENTMEASURE", thermalExpansionCoefficient)));
         // Constructing the set adds it to this material's mHasProperties, so
         // Property("YoungModulus") can find the value afterwards.
         IfcMaterialProperties mp = new IfcMaterialProperties("Pset_MaterialMechanical", mechanical, this);
         // The property ids go in before the set's id. With a viscosity that is five ids and then
         // the set; without one, four ids and then the set.
         content.AddRange(mechanical.Select(x => x.StepId));
         content.Add(mp.StepId);
         // Mass density goes into its own set, Pset_MaterialCommon, not into the mechanical one.
         IfcPropertySingleValue density = new IfcPropertySingleValue(mDatabase, "MassDensity", new IfcMeasureValue("IFCMASSDENSITYMEASURE", massDensity));
         IfcMaterialProperties common = new IfcMaterialProperties("Pset_MaterialCommon", new List<IfcProperty>() { density }, this);
         content.Add(density.StepId);
         content.Add(common.StepId);
      }
      /// <summary>A numeric material property by name from any of its property sets; NaN when not given.</summary>
      internal double Property(string name) { return IfcExtendedProperties.Property(mHasProperties, name); }

      /// <summary>
      /// The name comes first; IFC4 appends description and category, the same fields that
      /// ParseStepFields reads after its release check.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return ParserSTEP.StringToSTEP(mName) + (release < ReleaseVersion.IFC4 ? "" : "," + S(mDescription) + "," + S(mCategory)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         // An IFC2x3 record holds only the name.
         if (schema < ReleaseVersion.IFC4)
            return;
         mDescription = str(value, ref pos);
         mCategory = str(value, ref pos);
      }
   }
   /// <summary>A named set of properties of a material or a profile (IFC4).</summary>
   [Serializable]
   public abstract class IfcExtendedProperties : BaseClassIfc
   {
      /// <summary>
      /// Shared by material and profile property sets; written between the name and the property
      /// list.
      /// </summary>
      internal string mDescription = "";
      internal SET<IfcProperty> mProperties = new SET<IfcProperty>();
      protected IfcExtendedProperties() : base() { }
      /// <summary>
      /// The given properties are added to mProperties; the list itself is not kept.
      /// </summary>
      protected IfcExtendedProperties(DatabaseIfc db, string name, List<IfcProperty> properties) : base(db)
      {
         mName = name;
         mProperties.AddRange(properties);
      }
      /// <summary>
      /// The entity does not exist before IFC4.
      /// </summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4; }
      /// <summary>A numeric property by name from any of the sets; NaN when not given.</summary>
      internal static double Property(IEnumerable<IfcExtendedProperties> sets, string name)
      {
         // The sets are searched in order. The first set whose first matching single value holds a
         // measure supplies the result.
         foreach (IfcExtendedProperties set in sets)
         {
            // The name comparison ignores case, so "poissonratio" matches "PoissonRatio". Only the
            // first match in a set is checked; if it holds text, the search moves on to the next
            // set.
            IfcPropertySingleValue psv = set.mProperties.OfType<IfcPropertySingleValue>().FirstOrDefault(x => string.Compare(x.Name, name, true) == 0);
            if (psv != null && psv.NominalValue is IfcMeasureValue mv)
               return mv.Measure;
         }
         // NaN marks an absent value; callers test it with double.IsNaN rather than comparing to
         // zero.
         return double.NaN;
      }
      /// <summary>
      /// Name, description, then the property list, in the order ParseStepFields reads them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mName) + "," + S(mDescription) + "," + LL(mProperties); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
         mProperties.AddRange(links<IfcProperty>(value, ref pos, dictionary));
      }
   }
   /// <summary>A property set of a material (IFC4).</summary>
   [Serializable]
   public class IfcMaterialProperties : IfcExtendedProperties
   {
      /// <summary>
      /// The owning definition, written as the last field after the base fields.
      /// </summary>
      internal IfcMaterialDefinition mMaterial = null;
      internal IfcMaterialProperties() : base() { }
      /// <summary>
      /// material.Database is read before anything else, so material must not be null.
      /// </summary>
      public IfcMaterialProperties(string name, List<IfcProperty> properties, IfcMaterialDefinition material) : base(material.Database, name, properties) { setMaterial(material); }
      private void setMaterial(IfcMaterialDefinition material)
      {
         mMaterial = material;
         // Only a single IfcMaterial keeps the back-link; other definitions are referenced through
         // mMaterial only.
         if (material is IfcMaterial m)
            m.mHasProperties.Add(this);
      }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mMaterial); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // The material reference follows the name, description and property fields read by the
         // base.
         setMaterial(link<IfcMaterialDefinition>(value, ref pos, dictionary));
      }
   }

   /// <summary>
   /// One layer of a layered material: a material and a thickness.
   /// </summary>
   [Serializable]
   public class IfcMaterialLayer : IfcMaterialDefinition
   {
      internal IfcMaterial mMaterial = null;
      /// <summary>
      /// Thickness in the database's length units; it is summed by
      /// IfcMaterialLayerSet.TotalThickness.
      /// </summary>
      internal double mLayerThickness = 0;
      internal string mDescription = "", mCategory = "";
      public IfcMaterial Material { get { return mMaterial; } }
      public double LayerThickness { get { return mLayerThickness; } }
      internal IfcMaterialLayer() : base() { }
      public IfcMaterialLayer(DatabaseIfc db, double thickness, string name) : base(db) { mLayerThickness = thickness; mName = name; }
      /// <summary>
      /// Chains to the database constructor and then sets the material. The database constructor
      /// alone leaves mMaterial null.
      /// </summary>
      public IfcMaterialLayer(IfcMaterial material, double thickness, string name) : this(material.Database, thickness, name) { mMaterial = material; }
      /// <summary>
      /// Null for a layer made without a material.
      /// </summary>
      public override IfcMaterial PrimaryMaterial() { return mMaterial; }
      protected override string BuildStringSTEP(ReleaseVersion release)
      {
         // Material, thickness, then an unset field. IFC4 appends name, description, category and
         // another unset field, so the layer name is written only from IFC4 on.
         return L(mMaterial) + "," + ParserSTEP.DoubleToString(mLayerThickness) + ",$" + (release < ReleaseVersion.IFC4 ? "" : "," + S(mName) + "," + S(mDescription) + "," + S(mCategory) + ",$");
      }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mMaterial = link<IfcMaterial>(value, ref pos, dictionary);
         mLayerThickness = dbl(value, ref pos);
         // Passes over the unset third field so that pos reaches the IFC4 name.
         skip(value, ref pos);
         // An IFC2x3 layer ends after three fields.
         if (schema < ReleaseVersion.IFC4)
            return;
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
         mCategory = str(value, ref pos);
      }
   }
   /// <summary>
   /// An ordered list of layers with a name; the first layer supplies the primary material.
   /// </summary>
   [Serializable]
   public class IfcMaterialLayerSet : IfcMaterialDefinition
   {
      internal List<IfcMaterialLayer> mMaterialLayers = new List<IfcMaterialLayer>();
      internal string mDescription = "";
      /// <summary>
      /// The sum of the layer thicknesses, for example 0.1 and 0.2 give 0.3; an empty set gives 0.
      /// </summary>
      public double TotalThickness { get { return mMaterialLayers.Sum(x => x.LayerThickness); } }
      internal IfcMaterialLayerSet() : base() { }
      /// <summary>
      /// A set always starts with one layer and takes its database from that layer.
      /// </summary>
      public IfcMaterialLayerSet(IfcMaterialLayer layer, string name) : base(layer.Database) { mMaterialLayers.Add(layer); mName = name; }
      /// <summary>
      /// Null for an empty set or for a first layer that has no material.
      /// </summary>
      public override IfcMaterial PrimaryMaterial() { return mMaterialLayers.Count == 0 ? null : mMaterialLayers[0].Material; }
      /// <summary>
      /// The layer list and name are written in every release; the description is added from IFC4.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mMaterialLayers) + "," + S(mName) + (release < ReleaseVersion.IFC4 ? "" : "," + S(mDescription)); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mMaterialLayers.AddRange(links<IfcMaterialLayer>(value, ref pos, dictionary));
         mName = str(value, ref pos);
         if (schema >= ReleaseVersion.IFC4)
            mDescription = str(value, ref pos);
      }
   }
   /// <summary>A material in the shape of a profile (IFC4).</summary>
   [Serializable]
   public class IfcMaterialProfile : IfcMaterialDefinition
   {
      /// <summary>
      /// Written as the second and the last field; an unset field sits between the profile and the
      /// category.
      /// </summary>
      internal string mDescription = "", mCategory = "";
      internal IfcMaterial mMaterial = null;
      internal IfcProfileDef mProfile = null;
      public IfcMaterial Material { get { return mMaterial; } }
      public IfcProfileDef Profile { get { return mProfile; } }
      internal IfcMaterialProfile() : base() { }
      /// <summary>
      /// Only IFC4 and later; in IFC2x3 association falls back to the primary material through
      /// associate.
      /// </summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4; }
      /// <summary>
      /// The database comes from profile, so profile must not be null; material may be null.
      /// </summary>
      public IfcMaterialProfile(string name, IfcMaterial material, IfcProfileDef profile) : base(profile.Database)
      {
         mName = name;
         mMaterial = material;
         mProfile = profile;
      }
      public override IfcMaterial PrimaryMaterial() { return mMaterial; }
      /// <summary>
      /// Name, description, material, profile, unset field and category, matching the reads below,
      /// where skip passes over the unset field.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mName) + "," + S(mDescription) + "," + L(mMaterial) + "," + L(mProfile) + ",$," + S(mCategory); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
         mMaterial = link<IfcMaterial>(value, ref pos, dictionary);
         mProfile = link<IfcProfileDef>(value, ref pos, dictionary);
         skip(value, ref pos);
         mCategory = str(value, ref pos);
      }
   }
   /// <summary>
   /// An ordered list of material profiles; the first one supplies the primary material.
   /// </summary>
   [Serializable]
   public class IfcMaterialProfileSet : IfcMaterialDefinition
   {
      internal string mDescription = "";
      internal List<IfcMaterialProfile> mMaterialProfiles = new List<IfcMaterialProfile>();
      /// <summary>Profile set at the end of a tapered member; null for a uniform one. Not an attribute of the set.</summary>
      internal IfcMaterialProfileSet mTaperEnd = null;
      internal IfcMaterialProfileSet() : base() { }
      /// <summary>
      /// Only IFC4 and later.
      /// </summary>
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4; }
      /// <summary>
      /// The set starts with one profile and takes its database from it.
      /// </summary>
      public IfcMaterialProfileSet(string name, IfcMaterialProfile profile) : base(profile.Database) { mName = name; mMaterialProfiles.Add(profile); }
      /// <summary>The first (primary) material profile.</summary>
      internal IfcMaterialProfile PrimaryProfile() { return mMaterialProfiles.FirstOrDefault(); }
      /// <summary>
      /// Null for an empty set or for a first profile without a material.
      /// </summary>
      public override IfcMaterial PrimaryMaterial() { IfcMaterialProfile mp = PrimaryProfile(); return mp == null ? null : mp.Material; }
      /// <summary>
      /// The trailing unset field is written but not read back, so parsing stops after the profile
      /// list.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mName) + "," + S(mDescription) + "," + LL(mMaterialProfiles) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
         mMaterialProfiles.AddRange(links<IfcMaterialProfile>(value, ref pos, dictionary));
      }
   }

   /// <summary>How an element uses a layer or profile set.</summary>
   [Serializable]
   public abstract class IfcMaterialUsageDefinition : BaseClassIfc, IfcMaterialSelect
   {
      /// <summary>
      /// Plays the same role as the relation set in IfcMaterialDefinition; associate extends only
      /// its first entry.
      /// </summary>
      internal SET<IfcRelAssociatesMaterial> mAssociatedTo = new SET<IfcRelAssociatesMaterial>();
      protected IfcMaterialUsageDefinition() : base() { }
      protected IfcMaterialUsageDefinition(DatabaseIfc db) : base(db) { }
      public abstract IfcMaterial PrimaryMaterial();
      /// <summary>
      /// Uses the same IsWritten check, so an unwritten usage associates its set's primary material
      /// instead.
      /// </summary>
      public void Associate(IfcObjectDefinition o) { IfcMaterialDefinition.associate(this, mAssociatedTo, o); }
   }
   /// <summary>
   /// Direction of the layer thickness relative to the element.
   /// </summary>
   public enum IfcLayerSetDirectionEnum { AXIS1, AXIS2, AXIS3 }
   /// <summary>
   /// Whether the layers stack along or against the direction.
   /// </summary>
   public enum IfcDirectionSenseEnum { POSITIVE, NEGATIVE }
   /// <summary>
   /// How an element places a layer set: direction, sense and an offset from the reference line.
   /// </summary>
   [Serializable]
   public class IfcMaterialLayerSetUsage : IfcMaterialUsageDefinition
   {
      internal IfcMaterialLayerSet mForLayerSet = null;
      /// <summary>
      /// The defaults AXIS3 and POSITIVE are also passed to StripEnum when parsing.
      /// </summary>
      internal IfcLayerSetDirectionEnum mLayerSetDirection = IfcLayerSetDirectionEnum.AXIS3;
      internal IfcDirectionSenseEnum mDirectionSense = IfcDirectionSenseEnum.POSITIVE;
      internal double mOffsetFromReferenceLine = 0;
      internal IfcMaterialLayerSetUsage() : base() { }
      public IfcMaterialLayerSetUsage(IfcMaterialLayerSet layerSet, IfcLayerSetDirectionEnum direction, IfcDirectionSenseEnum sense, double offset) : base(layerSet.Database)
      {
         mForLayerSet = layerSet;
         mLayerSetDirection = direction;
         mDirectionSense = sense;
         mOffsetFromReferenceLine = offset;
      }
      /// <summary>
      /// Null when no layer set is set, or through the set when it has no primary material.
      /// </summary>
      public override IfcMaterial PrimaryMaterial() { return mForLayerSet == null ? null : mForLayerSet.PrimaryMaterial(); }
      /// <summary>
      /// The same four fields in every release; IFC4 appends an unset field.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mForLayerSet) + "," + E(mLayerSetDirection) + "," + E(mDirectionSense) + "," + ParserSTEP.DoubleToString(mOffsetFromReferenceLine) + (release < ReleaseVersion.IFC4 ? "" : ",$"); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mForLayerSet = link<IfcMaterialLayerSet>(value, ref pos, dictionary);
         mLayerSetDirection = ParserSTEP.StripEnum(value, ref pos, IfcLayerSetDirectionEnum.AXIS3);
         mDirectionSense = ParserSTEP.StripEnum(value, ref pos, IfcDirectionSenseEnum.POSITIVE);
         mOffsetFromReferenceLine = dbl(value, ref pos);
      }
   }
   /// <summary>Insertion point of a profile on the member axis (IFC4 cardinal points 1 to 9).</summary>
   public enum IfcCardinalPointReference { DEFAULT = 0, BOTLEFT = 1, BOTMID = 2, BOTRIGHT = 3, MIDLEFT = 4, MID = 5, MIDRIGHT = 6, TOPLEFT = 7, TOPMID = 8, TOPRIGHT = 9 }
   /// <summary>
   /// Places a profile set on a member at a cardinal point.
   /// </summary>
   [Serializable]
   public class IfcMaterialProfileSetUsage : IfcMaterialUsageDefinition
   {
      internal IfcMaterialProfileSet mForProfileSet = null;
      /// <summary>
      /// DEFAULT (0) stands for an unset cardinal point.
      /// </summary>
      internal IfcCardinalPointReference mCardinalPoint = IfcCardinalPointReference.DEFAULT;
      public IfcMaterialProfileSet ForProfileSet { get { return mForProfileSet; } }
      internal IfcMaterialProfileSetUsage() : base() { }
      internal override bool ExistsIn(ReleaseVersion release) { return release >= ReleaseVersion.IFC4; }
      public IfcMaterialProfileSetUsage(IfcMaterialProfileSet profileSet, IfcCardinalPointReference cardinalPoint) : base(profileSet.Database) { mForProfileSet = profileSet; mCardinalPoint = cardinalPoint; }
      public override IfcMaterial PrimaryMaterial() { return mForProfileSet == null ? null : mForProfileSet.PrimaryMaterial(); }
      /// <summary>
      /// DEFAULT is written as unset and any other point as its number; MID, for example, is
      /// written as 5.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return L(mForProfileSet) + "," + (mCardinalPoint == IfcCardinalPointReference.DEFAULT ? "$" : ((int)mCardinalPoint).ToString()) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mForProfileSet = link<IfcMaterialProfileSet>(value, ref pos, dictionary);
         // The integer read is cast straight to the enum.
         mCardinalPoint = (IfcCardinalPointReference)ParserSTEP.StripInt(value, ref pos, job);
         // Passes over the trailing unset field written by BuildStringSTEP.
         skip(value, ref pos);
      }
   }
   /// <summary>Profile set usage of a tapered member: start and end profile sets.</summary>
   [Serializable]
   public class IfcMaterialProfileSetUsageTapering : IfcMaterialProfileSetUsage
   {
      /// <summary>
      /// The profile set at the member's end; the start set is held in the inherited
      /// mForProfileSet.
      /// </summary>
      internal IfcMaterialProfileSet mForProfileEndSet = null;
      internal IfcMaterialProfileSetUsageTapering() : base() { }
      /// <summary>
      /// The base constructor takes its database and cardinal point from the start set.
      /// </summary>
      public IfcMaterialProfileSetUsageTapering(IfcMaterialProfileSet start, IfcCardinalPointReference cardinalPoint, IfcMaterialProfileSet end) : base(start, cardinalPoint) { mForProfileEndSet = end; }
      /// <summary>
      /// After the base fields come the end set and the cardinal point again, so start and end
      /// share one point.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + L(mForProfileEndSet) + "," + (mCardinalPoint == IfcCardinalPointReference.DEFAULT ? "$" : ((int)mCardinalPoint).ToString()); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // The base reads the start set, the cardinal point and the unset field; only the end set
         // follows. The trailing end cardinal point is not read back.
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mForProfileEndSet = link<IfcMaterialProfileSet>(value, ref pos, dictionary);
      }
   }

   #region properties
   /// <summary>A value of a property: a measure written as IFCTYPENAME(value).</summary>
   public abstract class IfcValue
   {
      /// <summary>
      /// Gives the typed value text, for example IFCLENGTHMEASURE(...).
      /// </summary>
      internal abstract string ToSTEP();
      /// <summary>
      /// Turns one raw field into a typed value, or null when it has no type name.
      /// </summary>
      internal static IfcValue Parse(string field)
      {
         string typeName;
         // inner receives the text inside the type wrapper, and typeName receives the type
         // keyword.
         string inner = ParserSTEP.untype(field, out typeName);
         // Without a type name the nominal value stays null, and it is written back as unset.
         if (string.IsNullOrEmpty(typeName))
            return null;
         // A quoted value is decoded and kept as text.
         if (inner.StartsWith("'"))
            return new IfcTextValue(typeName, ParserSTEP.ParseString(inner));
         // An enumeration value keeps its dots as is and is written back unchanged.
         if (inner.StartsWith("."))
            return new IfcTextValue(typeName, inner);
         // Ratio measures become IfcRatioMeasure and any other type becomes a plain
         // IfcMeasureValue. For example, IFCLENGTHMEASURE(2.5) gives measure 2.5 with type
         // IFCLENGTHMEASURE.
         return typeName == "IFCRATIOMEASURE" ? new IfcRatioMeasure(ParserSTEP.ParseDouble(inner)) : new IfcMeasureValue(typeName, ParserSTEP.ParseDouble(inner));
      }
   }
   public class IfcMeasureValue : IfcValue
   {
      /// <summary>
      /// The type keyword written around the number; it is kept as given.
      /// </summary>
      internal string mTypeName;
      internal double mMeasure;
      public double Measure { get { return mMeasure; } }
      internal IfcMeasureValue(string typeName, double measure) { mTypeName = typeName; mMeasure = measure; }
      /// <summary>
      /// For example, a Poisson ratio of 0.3 is written as IFCPOSITIVERATIOMEASURE with 0.3
      /// formatted by DoubleToString.
      /// </summary>
      internal override string ToSTEP() { return mTypeName + "(" + ParserSTEP.DoubleToString(mMeasure) + ")"; }
   }
   /// <summary>
   /// The same as a measure value but typed IFCRATIOMEASURE.
   /// </summary>
   public class IfcRatioMeasure : IfcMeasureValue
   {
      public IfcRatioMeasure(double value) : base("IFCRATIOMEASURE", value) { }
   }
   /// <summary>
   /// Text and enumeration values. Property skips them, because it accepts only IfcMeasureValue.
   /// </summary>
   internal class IfcTextValue : IfcValue
   {
      internal string mTypeName, mText;
      internal IfcTextValue(string typeName, string text) { mTypeName = typeName; mText = text; }
      /// <summary>
      /// Enumeration text is written verbatim; any other text passes through StringToSTEP.
      /// </summary>
      internal override string ToSTEP() { return mTypeName + "(" + (mText.StartsWith(".") ? mText : ParserSTEP.StringToSTEP(mText)) + ")"; }
   }
   /// <summary>
   /// A named property; subclasses append their own fields after name and description.
   /// </summary>
   [Serializable]
   public abstract class IfcProperty : BaseClassIfc
   {
      internal string mDescription = "";
      protected IfcProperty() : base() { }
      protected IfcProperty(DatabaseIfc db, string name) : base(db) { mName = name; }
      /// <summary>
      /// Name and description, the two fields ParseStepFields reads.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return ParserSTEP.StringToSTEP(mName) + "," + S(mDescription); }
      /// <summary>
      /// Subclasses call this first and then read their own fields.
      /// </summary>
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mName = str(value, ref pos);
         mDescription = str(value, ref pos);
      }
   }
   [Serializable]
   public class IfcPropertySingleValue : IfcProperty
   {
      /// <summary>
      /// Null when the record's value was unset or untyped.
      /// </summary>
      internal IfcValue mNominalValue = null;
      public IfcValue NominalValue { get { return mNominalValue; } }
      internal IfcPropertySingleValue() : base() { }
      public IfcPropertySingleValue(DatabaseIfc db, string name, IfcValue value) : base(db, name) { mNominalValue = value; }
      /// <summary>
      /// A null value is written as unset. A trailing unset field follows, which ParseStepFields
      /// does not read.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + (mNominalValue == null ? "$" : mNominalValue.ToSTEP()) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         // Takes the next raw field whole and lets IfcValue.Parse decide its type.
         mNominalValue = IfcValue.Parse(ParserSTEP.StripField(value, ref pos));
      }
   }
   /// <summary>A named set of properties defining an object (IfcRelDefinesByProperties).</summary>
   [Serializable]
   public class IfcPropertySet : IfcRoot
   {
      /// <summary>
      /// The properties written after the IfcRoot fields.
      /// </summary>
      internal SET<IfcProperty> mHasProperties = new SET<IfcProperty>();
      internal IfcPropertySet() : base() { }
      /// <summary>
      /// related is read for its database, so it must not be null. The set is attached to related
      /// at once through a new IfcRelDefinesByProperties.
      /// </summary>
      public IfcPropertySet(IfcObject related, string name, List<IfcProperty> properties) : base(related.Database)
      {
         Name = name;
         mHasProperties.AddRange(properties);
         new IfcRelDefinesByProperties(related, this);
      }
      /// <summary>
      /// The IfcRoot fields come first, then the property list.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + LL(mHasProperties); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mHasProperties.AddRange(links<IfcProperty>(value, ref pos, dictionary));
      }
   }
   #endregion
}
