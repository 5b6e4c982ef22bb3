/*
 * Builds and reads the top of an IFC model: a project with its unit assignment and representation
 * contexts, and the site, building and storey elements placed under it. Unit classes convert to
 * SI. ScaleSI on the assignment finds the named unit of a kind and asks for its SIFactor. An SI
 * unit derives that factor from its prefix and name, and a conversion-based unit from its
 * measure-with-unit. Each entity writes its attributes in schema order through BuildStringSTEP and
 * reads them back in the same order in ParseStepFields through the shared ref pos cursor, so the
 * two methods must stay aligned field for field. Sub-contexts and spatial elements keep
 * back-references on their parent or host in step with their own links.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   [Serializable]
   public partial class IfcProject : IfcContext
   {
      internal IfcProject() : base() { }
      /// <summary>A project in SI units (metre, newton, pascal, kilogram, second, radian, degree Celsius).</summary>
      public IfcProject(DatabaseIfc db, string name) : base(db)
      {
         Name = name;
         // Every new project starts with the SI units built by IfcUnitAssignment(db), so ScaleSI
         // gives 1 for each of those unit kinds.
         mUnitsInContext = new IfcUnitAssignment(db);
         // AddNew is given the factory's GeometricContext, so the project refers to that context
         // object rather than building a new one.
         mRepresentationContexts.AddNew(db.Factory.GeometricContext);
      }
      /// <summary>The first spatial element (site or building) the project is made of.</summary>
      public IfcSpatialElement RootElement() { return Parts.OfType<IfcSpatialElement>().FirstOrDefault(); }
   }

   public enum IfcUnitEnum { LENGTHUNIT, AREAUNIT, VOLUMEUNIT, PLANEANGLEUNIT, FORCEUNIT, PRESSUREUNIT, MASSUNIT, TIMEUNIT, THERMODYNAMICTEMPERATUREUNIT, USERDEFINED }
   /// <summary>
   /// There is no kilogram name: the kilogram is GRAM with prefix KILO, as the unit assignment
   /// constructor builds it.
   /// </summary>
   public enum IfcSIUnitName { METRE, SQUARE_METRE, CUBIC_METRE, RADIAN, NEWTON, PASCAL, GRAM, SECOND, DEGREE_CELSIUS, KELVIN }
   /// <summary>
   /// NONE stands for no prefix; BuildStringSTEP writes it as $ and ParseStepFields uses it as the
   /// default.
   /// </summary>
   public enum IfcSIPrefix { NONE, EXA, PETA, TERA, GIGA, MEGA, KILO, HECTO, DECA, DECI, CENTI, MILLI, MICRO, NANO, PICO, FEMTO, ATTO }

   [Serializable]
   public class IfcUnitAssignment : BaseClassIfc
   {
      /// <summary>
      /// Named units in the order they were added or read; ScaleSI takes the first of a kind, so a
      /// later unit of the same type is never consulted.
      /// </summary>
      internal SET<IfcNamedUnit> mUnits = new SET<IfcNamedUnit>();
      internal IfcUnitAssignment() : base() { }
      /// <summary>The SI units of a structural model.</summary>
      public IfcUnitAssignment(DatabaseIfc db) : base(db)
      {
         // Nine base units, all without prefix except mass; each one's SIFactor works out to 1, so
         // values in a model built this way are already SI.
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.LENGTHUNIT, IfcSIPrefix.NONE, IfcSIUnitName.METRE));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.AREAUNIT, IfcSIPrefix.NONE, IfcSIUnitName.SQUARE_METRE));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.VOLUMEUNIT, IfcSIPrefix.NONE, IfcSIUnitName.CUBIC_METRE));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.PLANEANGLEUNIT, IfcSIPrefix.NONE, IfcSIUnitName.RADIAN));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.FORCEUNIT, IfcSIPrefix.NONE, IfcSIUnitName.NEWTON));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.PRESSUREUNIT, IfcSIPrefix.NONE, IfcSIUnitName.PASCAL));
         // KILO of GRAM gives SIFactor 1e3 / 1000 = 1, which makes the kilogram the mass unit.
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.MASSUNIT, IfcSIPrefix.KILO, IfcSIUnitName.GRAM));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.TIMEUNIT, IfcSIPrefix.NONE, IfcSIUnitName.SECOND));
         mUnits.Add(new IfcSIUnit(db, IfcUnitEnum.THERMODYNAMICTEMPERATUREUNIT, IfcSIPrefix.NONE, IfcSIUnitName.DEGREE_CELSIUS));
      }
      /// <summary>SI value of one unit of the given kind; 1 when the file names none.</summary>
      public double ScaleSI(IfcUnitEnum unitType)
      {
         // A file with MILLI METRE as its length unit gives 0.001 here; a file with no length unit
         // falls back to 1, so its values are taken as SI.
         IfcNamedUnit unit = mUnits.FirstOrDefault(x => x.UnitType == unitType);
         return unit == null ? 1 : unit.SIFactor;
      }
      /// <summary>
      /// The whole assignment is written as one list of links to its units.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return LL(mUnits); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // Units read from the file are appended after any already in the set.
         mUnits.AddRange(links<IfcNamedUnit>(value, ref pos, dictionary));
      }
   }
   [Serializable]
   public abstract class IfcNamedUnit : BaseClassIfc
   {
      /// <summary>
      /// USERDEFINED until a constructor or parsing sets it; it is also the default passed to
      /// StripEnum when reading the type.
      /// </summary>
      internal IfcUnitEnum mUnitType = IfcUnitEnum.USERDEFINED;
      public IfcUnitEnum UnitType { get { return mUnitType; } }
      protected IfcNamedUnit() : base() { }
      protected IfcNamedUnit(DatabaseIfc db, IfcUnitEnum unitType) : base(db) { mUnitType = unitType; }
      /// <summary>SI value of one of this unit.</summary>
      internal abstract double SIFactor { get; }
   }
   [Serializable]
   public class IfcSIUnit : IfcNamedUnit
   {
      internal IfcSIPrefix mPrefix = IfcSIPrefix.NONE;
      internal IfcSIUnitName mUnitName = IfcSIUnitName.METRE;
      internal IfcSIUnit() : base() { }
      public IfcSIUnit(DatabaseIfc db, IfcUnitEnum unitType, IfcSIPrefix prefix, IfcSIUnitName name) : base(db, unitType) { mPrefix = prefix; mUnitName = name; }
      /// <summary>
      /// The prefix scales the unit; squared and cubed units scale by its square and cube, and
      /// the kilogram (prefix KILO of GRAM) is the SI mass unit.
      /// </summary>
      internal override double SIFactor
      {
         get
         {
            // f starts at 1, so NONE, which has no case, leaves the base unit unscaled.
            double f = 1;
            switch (mPrefix)
            {
               case IfcSIPrefix.EXA: f = 1e18; break;
               case IfcSIPrefix.PETA: f = 1e15; break;
               case IfcSIPrefix.TERA: f = 1e12; break;
               case IfcSIPrefix.GIGA: f = 1e9; break;
               case IfcSIPrefix.MEGA: f = 1e6; break;
               case IfcSIPrefix.KILO: f = 1e3; break;
               case IfcSIPrefix.HECTO: f = 1e2; break;
               case IfcSIPrefix.DECA: f = 1e1; break;
               case IfcSIPrefix.DECI: f = 1e-1; break;
               case IfcSIPrefix.CENTI: f = 1e-2; break;
               case IfcSIPrefix.MILLI: f = 1e-3; break;
               case IfcSIPrefix.MICRO: f = 1e-6; break;
               case IfcSIPrefix.NANO: f = 1e-9; break;
               case IfcSIPrefix.PICO: f = 1e-12; break;
               case IfcSIPrefix.FEMTO: f = 1e-15; break;
               case IfcSIPrefix.ATTO: f = 1e-18; break;
            }
            // Area scales by the square of the prefix: MILLI SQUARE_METRE gives 1e-3 × 1e-3 = 1e-6
            // square metres.
            if (mUnitName == IfcSIUnitName.SQUARE_METRE)
               return f * f;
            // Volume scales by the cube: CENTI CUBIC_METRE gives (1e-2)³ = 1e-6 cubic metres.
            if (mUnitName == IfcSIUnitName.CUBIC_METRE)
               return f * f * f;
            // GRAM is divided by 1000 because the SI mass unit is the kilogram: plain GRAM gives
            // 0.001 and KILO GRAM gives 1.
            if (mUnitName == IfcSIUnitName.GRAM)
               return f / 1000.0;
            // Every other name, such as RADIAN, NEWTON, PASCAL, SECOND, KELVIN and DEGREE_CELSIUS,
            // takes the prefix factor alone.
            return f;
         }
      }
      /// <summary>
      /// The dimensions are written as * and an absent prefix as $, giving the four fields
      /// ParseStepFields reads back.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return "*," + E(mUnitType) + "," + (mPrefix == IfcSIPrefix.NONE ? "$" : E(mPrefix)) + "," + E(mUnitName); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // Steps over the * dimensions field so that the unit type is the next field read.
         skip(value, ref pos);
         mUnitType = ParserSTEP.StripEnum(value, ref pos, IfcUnitEnum.USERDEFINED);
         // NONE is the default given for the prefix, the value BuildStringSTEP writes as $.
         mPrefix = ParserSTEP.StripEnum(value, ref pos, IfcSIPrefix.NONE);
         mUnitName = ParserSTEP.StripEnum(value, ref pos, IfcSIUnitName.METRE);
      }
   }
   /// <summary>A unit defined as a factor of another (foot, inch, kip); read from files only.</summary>
   [Serializable]
   public class IfcConversionBasedUnit : IfcNamedUnit
   {
      internal IfcMeasureWithUnit mConversionFactor = null;
      internal IfcConversionBasedUnit() : base() { }
      /// <summary>
      /// A conversion unit without a factor counts as 1. Otherwise it takes the factor's SIValue:
      /// value 25.4 with a MILLI METRE component gives 25.4 × 0.001 = 0.0254.
      /// </summary>
      internal override double SIFactor { get { return mConversionFactor == null ? 1 : mConversionFactor.SIValue; } }
      /// <summary>
      /// Dimensions are written unset as $, then the unit type, the name and the link to the
      /// conversion factor.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return "$," + E(mUnitType) + "," + S(mName) + "," + L(mConversionFactor); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         // Steps over the dimensions field written as $.
         skip(value, ref pos);
         mUnitType = ParserSTEP.StripEnum(value, ref pos, IfcUnitEnum.USERDEFINED);
         mName = str(value, ref pos);
         mConversionFactor = link<IfcMeasureWithUnit>(value, ref pos, dictionary);
      }
   }
   [Serializable]
   public class IfcMeasureWithUnit : BaseClassIfc
   {
      internal double mValue = 1;
      internal IfcNamedUnit mUnitComponent = null;
      internal IfcMeasureWithUnit() : base() { }
      /// <summary>
      /// The component may itself be a conversion-based unit, so its SIFactor can chain through
      /// further measures; a missing component counts as 1.
      /// </summary>
      internal double SIValue { get { return mValue * (mUnitComponent == null ? 1 : mUnitComponent.SIFactor); } }
      /// <summary>
      /// The value is written as a typed IFCREALMEASURE, followed by the link to its unit.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return "IFCREALMEASURE(" + ParserSTEP.DoubleToString(mValue) + ")," + L(mUnitComponent); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mValue = dbl(value, ref pos);
         mUnitComponent = link<IfcNamedUnit>(value, ref pos, dictionary);
      }
   }

   #region contexts
   [Serializable]
   public abstract class IfcRepresentationContext : BaseClassIfc
   {
      internal string mContextIdentifier = "", mContextType = "";
      public string ContextIdentifier { get { return mContextIdentifier; } }
      protected IfcRepresentationContext() : base() { }
      protected IfcRepresentationContext(DatabaseIfc db) : base(db) { }
      /// <summary>
      /// These two fields open every context's record; the geometric context appends its own fields
      /// after them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mContextIdentifier) + "," + S(mContextType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mContextIdentifier = str(value, ref pos);
         mContextType = str(value, ref pos);
      }
   }
   [Serializable]
   public class IfcGeometricRepresentationContext : IfcRepresentationContext
   {
      internal int mCoordinateSpaceDimension = 3;
      /// <summary>
      /// NaN stands for no precision given.
      /// </summary>
      internal double mPrecision = double.NaN;
      internal IfcAxis2Placement3D mWorldCoordinateSystem = null;
      /// <summary>
      /// Filled by the sub-context's ParentContext setter rather than by this class.
      /// </summary>
      internal SET<IfcGeometricRepresentationSubContext> mHasSubContexts = new SET<IfcGeometricRepresentationSubContext>();
      public double Precision { get { return mPrecision; } }
      public SET<IfcGeometricRepresentationSubContext> HasSubContexts { get { return mHasSubContexts; } }
      internal IfcGeometricRepresentationContext() : base() { }
      internal IfcGeometricRepresentationContext(DatabaseIfc db, string contextType, int dimension, double precision, IfcAxis2Placement3D wcs) : base(db)
      {
         mContextType = contextType;
         mCoordinateSpaceDimension = dimension;
         mPrecision = precision;
         mWorldCoordinateSystem = wcs;
      }
      /// <summary>
      /// The final attribute is always written unset as $, and ParseStepFields skips it.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + mCoordinateSpaceDimension + "," + D(mPrecision) + "," + L(mWorldCoordinateSystem) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mCoordinateSpaceDimension = ParserSTEP.StripInt(value, ref pos, job);
         mPrecision = dbl(value, ref pos);
         mWorldCoordinateSystem = link<IfcAxis2Placement3D>(value, ref pos, dictionary);
         skip(value, ref pos);
      }
   }
   public enum IfcGeometricProjectionEnum { MODEL_VIEW, GRAPH_VIEW, SKETCH_VIEW, PLAN_VIEW, ELEVATION_VIEW, SECTION_VIEW, REFLECTED_PLAN_VIEW, USERDEFINED, NOTDEFINED }
   [Serializable]
   public class IfcGeometricRepresentationSubContext : IfcGeometricRepresentationContext
   {
      /// <summary>
      /// The member's name becomes the context identifier string, Axis or Body.
      /// </summary>
      public enum SubContextIdentifier { Axis, Body }
      internal IfcGeometricRepresentationContext mParentContext = null;
      internal IfcGeometricProjectionEnum mTargetView = IfcGeometricProjectionEnum.MODEL_VIEW;
      internal IfcGeometricRepresentationSubContext() : base() { }
      /// <summary>
      /// Type, dimension, precision and world coordinate system are copied from the parent, so the
      /// sub-context reports the same values as its parent.
      /// </summary>
      internal IfcGeometricRepresentationSubContext(IfcGeometricRepresentationContext parent, SubContextIdentifier identifier) : base(parent.Database, parent.mContextType, parent.mCoordinateSpaceDimension, parent.mPrecision, parent.mWorldCoordinateSystem)
      {
         mContextIdentifier = identifier.ToString();
         ParentContext = parent;
         // Axis sub-contexts target GRAPH_VIEW; Body sub-contexts target MODEL_VIEW.
         mTargetView = identifier == SubContextIdentifier.Axis ? IfcGeometricProjectionEnum.GRAPH_VIEW : IfcGeometricProjectionEnum.MODEL_VIEW;
      }
      public IfcGeometricRepresentationContext ParentContext
      {
         get { return mParentContext; }
         set
         {
            // Removes this from the old parent's list before adding it to the new one, so a
            // sub-context is listed under one parent at a time; null only detaches it.
            if (mParentContext != null)
               mParentContext.mHasSubContexts.Remove(this);
            mParentContext = value;
            if (value != null)
               value.mHasSubContexts.Add(this);
         }
      }
      /// <summary>
      /// The four inherited attributes are written as * because they derive from the parent
      /// context; the user-defined view and the final attribute are written unset as $.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return S(mContextIdentifier) + "," + S(mContextType) + ",*,*,*,*," + L(mParentContext) + ",$," + E(mTargetView) + ",$"; }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         mContextIdentifier = str(value, ref pos);
         mContextType = str(value, ref pos);
         // Steps over the four * fields written for the inherited attributes.
         for (int i = 0; i < 4; i++)
            skip(value, ref pos);
         // Assigned through the property, so the parent's HasSubContexts gains this sub-context.
         ParentContext = link<IfcGeometricRepresentationContext>(value, ref pos, dictionary);
         skip(value, ref pos);
         mTargetView = ParserSTEP.StripEnum(value, ref pos, IfcGeometricProjectionEnum.NOTDEFINED);
         // The skipped inherited values are copied from the parent once it is known; without a
         // parent they keep their defaults of 3 dimensions and NaN precision.
         if (mParentContext != null)
         {
            mCoordinateSpaceDimension = mParentContext.mCoordinateSpaceDimension;
            mPrecision = mParentContext.mPrecision;
            mWorldCoordinateSystem = mParentContext.mWorldCoordinateSystem;
         }
      }
   }
   #endregion

   #region spatial structure
   public enum IfcElementCompositionEnum { COMPLEX, ELEMENT, PARTIAL }
   /// <summary>Site, building or storey; contains elements and is serviced by systems.</summary>
   [Serializable]
   public abstract class IfcSpatialElement : IfcProduct
   {
      internal string mLongName = "";
      internal IfcElementCompositionEnum mCompositionType = IfcElementCompositionEnum.ELEMENT;
      /// <summary>
      /// Containment relations that have this element as their structure; AddElement only ever adds
      /// to the first of them.
      /// </summary>
      internal SET<IfcRelContainedInSpatialStructure> mContainsElements = new SET<IfcRelContainedInSpatialStructure>();
      internal SET<IfcRelServicesBuildings> mServicedBySystems = new SET<IfcRelServicesBuildings>();

      protected IfcSpatialElement() : base() { }
      /// <summary>A spatial element within host (a spatial element or the project), placed relative to it at placement (the host's origin when null).</summary>
      protected IfcSpatialElement(IfcObjectDefinition host, string name, IfcAxis2Placement3D placement = null) : base(host.Database)
      {
         Name = name;
         IfcProduct hostProduct = host as IfcProduct;
         // A product host gives its own placement as the origin to place relative to. A project
         // host is not a product, so the placement has no parent. The factory's XYPlanePlacement
         // is used when no placement is passed.
         mObjectPlacement = new IfcLocalPlacement(hostProduct == null ? null : hostProduct.ObjectPlacement, placement ?? mDatabase.Factory.XYPlanePlacement);
         // Registers this element in the host's decomposition after its name and placement are
         // set.
         host.AddAggregated(this);
      }
      public void AddElement(IfcProduct product)
      {
         // The first element creates the containment relation, whose constructor adds it to
         // mContainsElements; later elements join that same relation, so all of them go through
         // one.
         if (mContainsElements.Count == 0)
            new IfcRelContainedInSpatialStructure(this, product);
         else
            mContainsElements[0].AddRelated(product);
      }
      internal override IfcStructuralAnalysisModel findStructAnalysisModel(HashSet<IfcObjectDefinition> visited)
      {
         // A structural analysis model that services this element directly is returned before any
         // base search.
         IfcRelServicesBuildings rsb = mServicedBySystems.FirstOrDefault(x => x.RelatingSystem is IfcStructuralAnalysisModel);
         if (rsb != null)
            return rsb.RelatingSystem as IfcStructuralAnalysisModel;
         // Otherwise the base search runs with the same visited set.
         return base.findStructAnalysisModel(visited);
      }
      /// <summary>
      /// The long name and composition type follow the base product's fields, in the order
      /// ParseStepFields reads them.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + S(mLongName) + "," + E(mCompositionType); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mLongName = str(value, ref pos);
         mCompositionType = ParserSTEP.StripEnum(value, ref pos, IfcElementCompositionEnum.ELEMENT);
      }
   }
   [Serializable]
   public class IfcSite : IfcSpatialElement
   {
      internal IfcSite() : base() { }
      public IfcSite(IfcProject project, string name) : base(project, name) { }
      /// <summary>
      /// Five trailing site attributes are always written unset as $.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + ",$,$,$,$,$"; }
   }
   [Serializable]
   public class IfcBuilding : IfcSpatialElement
   {
      internal IfcBuilding() : base() { }
      public IfcBuilding(IfcObjectDefinition host, string name) : base(host, name) { }
      /// <summary>
      /// Three trailing building attributes are always written unset as $.
      /// </summary>
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + ",$,$,$"; }
   }
   [Serializable]
   public class IfcBuildingStorey : IfcSpatialElement
   {
      internal double mElevation = double.NaN;
      /// <summary>
      /// An unset elevation (NaN) reads as 0, while BuildStringSTEP passes the stored value to D.
      /// </summary>
      public double Elevation { get { return double.IsNaN(mElevation) ? 0 : mElevation; } set { mElevation = value; } }
      internal IfcBuildingStorey() : base() { }
      /// <summary>
      /// The storey is placed at (0, 0, elevation) relative to its building's placement, so an
      /// elevation of 3.5 puts it 3.5 above the building origin; the same value is stored as the
      /// elevation attribute.
      /// </summary>
      public IfcBuildingStorey(IfcBuilding host, string name, double elevation) : base(host, name, new IfcAxis2Placement3D(new IfcCartesianPoint(host.Database, 0, 0, elevation))) { mElevation = elevation; }
      protected override string BuildStringSTEP(ReleaseVersion release) { return base.BuildStringSTEP(release) + "," + D(mElevation); }
      internal override void ParseStepFields(string value, ref int pos, ReleaseVersion schema, int job, ConcurrentDictionary<int, BaseClassIfc> dictionary)
      {
         base.ParseStepFields(value, ref pos, schema, job, dictionary);
         mElevation = dbl(value, ref pos);
      }
   }
   #endregion
}
