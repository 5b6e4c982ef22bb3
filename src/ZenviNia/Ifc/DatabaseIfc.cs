/*
 * Holds IFC entity instances in a list whose index is each one's STEP id. It writes them out as
 * ISO 10303-21 text, reads them back, and copies entities between databases. Entities join through
 * appendObject, which gives the next free id, or, while reading, through setObject, which uses the
 * file's id. Reading runs in two passes. First every record whose name maps to an entity class
 * gets an instance. Then each instance parses its argument text against a map from id to instance,
 * so references to later records resolve. FactoryIfc builds the shared origin, placement and
 * contexts once per database, and copies foreign entities through a copy constructor or through
 * their STEP record.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using ZenviNia.STEP;

namespace ZenviNia.Ifc
{
   /// <summary>IFC schema release of a database. Later releases compare greater.</summary>
   public enum ReleaseVersion { IFC2x3, IFC4 }
   /// <summary>Model view definition a database is written for.</summary>
   public enum ModelView { Ifc4DesignTransfer, Ifc2x3 }
   /// <summary>Options of FactoryIfc.Duplicate.</summary>
   public class DuplicateOptions
   {
      public DuplicateOptions() { }
   }
   public static class IfcDateTime
   {
      /// <summary>ISO 8601 date and time as the STEP header writes it, e.g. 2024-05-01T13:45:10.</summary>
      public static string FormatSTEP(DateTime dateTime) { return dateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture); }
   }

   /// <summary>
   /// A set of IFC entity instances, each with its STEP id. It is written as and read from an
   /// ISO 10303-21 (STEP) file.
   /// </summary>
   public partial class DatabaseIfc
   {
      /// <summary>
      /// The index equals the STEP id. The list starts with a null at index 0, so the first
      /// appended entity gets id 1. Removed entities leave a null slot rather than shifting later
      /// entries, so other ids stay put.
      /// </summary>
      private readonly List<BaseClassIfc> mObjects = new List<BaseClassIfc>() { null };
      /// <summary>
      /// The constructor sets this from the view, and ParseSTEP overwrites it when the file's
      /// FILE_SCHEMA names IFC2X3.
      /// </summary>
      internal ReleaseVersion mRelease = ReleaseVersion.IFC4;
      internal ModelView mModelView = ModelView.Ifc4DesignTransfer;
      /// <summary>
      /// This is the first IfcContext appended, or after reading, the first IfcProject (else the
      /// first context). ScaleSI, Project and the factory's geometric context read it.
      /// </summary>
      internal IfcContext mContext = null;
      private readonly FactoryIfc mFactory;
      /// <summary>Problems met while reading a file, one line each.</summary>
      internal List<string> mLog = new List<string>();

      public FactoryIfc Factory { get { return mFactory; } }
      /// <summary>Geometric tolerance in file length units.</summary>
      public double Tolerance { get; set; } = 0.0001;
      public IfcContext Context { get { return mContext; } }
      /// <summary>
      /// This is null when the context is not an IfcProject.
      /// </summary>
      public IfcProject Project { get { return mContext as IfcProject; } }
      public string FileName { get; private set; } = "";
      /// <summary>Metres per file length unit: 1 for metres, 0.001 for millimetres.</summary>
      public double ScaleSI
      {
         get
         {
            IfcUnitAssignment ua = mContext == null ? null : mContext.UnitsInContext;
            // With no context or no unit assignment, lengths are taken to be metres.
            return ua == null ? 1 : ua.ScaleSI(IfcUnitEnum.LENGTHUNIT);
         }
      }
      /// <summary>
      /// Zero, negative and too-large ids, and removed slots, all give null instead of throwing.
      /// </summary>
      public BaseClassIfc this[int id] { get { return id > 0 && id < mObjects.Count ? mObjects[id] : null; } }
      /// <summary>
      /// Skips removed and unfilled slots; entries come in ascending id, so ToSTEP writes its
      /// records in id order.
      /// </summary>
      internal IEnumerable<BaseClassIfc> Objects { get { return mObjects.Where(x => x != null); } }

      public DatabaseIfc(ModelView view)
      {
         mModelView = view;
         // Only the Ifc2x3 view gives the IFC2x3 release; any other view gives IFC4.
         mRelease = view == ModelView.Ifc2x3 ? ReleaseVersion.IFC2x3 : ReleaseVersion.IFC4;
         mFactory = new FactoryIfc(this);
      }
      /// <summary>Reads an IFC STEP file.</summary>
      public DatabaseIfc(string fileName) : this(ModelView.Ifc4DesignTransfer)
      {
         FileName = fileName;
         // The database starts as IFC4 design transfer; ParseSTEP switches release and view to
         // IFC2x3 if the header asks for it.
         ParseSTEP(File.ReadAllText(fileName));
      }

      /// <summary>
      /// Gives obj the list's count before the add as its id. For example, with null plus entities
      /// #1..#5 (count 6), obj becomes #6. The first IfcContext appended becomes the database
      /// context if none is set yet.
      /// </summary>
      internal void appendObject(BaseClassIfc obj)
      {
         obj.mDatabase = this;
         obj.mStepId = mObjects.Count;
         mObjects.Add(obj);
         if (mContext == null && obj is IfcContext context)
            mContext = context;
      }
      /// <summary>
      /// Puts obj at the file's id, padding with null slots for gaps, e.g. ids 1, 2 and 10 leave
      /// slots 3..9 null. A later record with the same id replaces the earlier one in the list.
      /// Unlike appendObject, this does not set mContext.
      /// </summary>
      private void setObject(int id, BaseClassIfc obj)
      {
         while (mObjects.Count <= id)
            mObjects.Add(null);
         obj.mDatabase = this;
         obj.mStepId = id;
         mObjects[id] = obj;
      }
      /// <summary>
      /// The slot is cleared only if it still holds this very instance, so an id that points
      /// elsewhere in this list is left alone. The id stored on obj is not reset.
      /// </summary>
      internal void removeObject(BaseClassIfc obj)
      {
         if (obj.mStepId > 0 && obj.mStepId < mObjects.Count && mObjects[obj.mStepId] == obj)
            mObjects[obj.mStepId] = null;
         if (mContext == obj)
            mContext = null;
      }

      #region STEP write
      /// <summary>
      /// Returns false instead of throwing when building or writing fails, and puts the message in
      /// mLog. FileName is set before writing, so it changes even when the write fails.
      /// </summary>
      public bool WriteFile(string filePath)
      {
         try
         {
            FileName = filePath;
            // The text is written with ASCII encoding; only the file name, not the folder, goes
            // into the header.
            File.WriteAllText(filePath, ToSTEP(Path.GetFileName(filePath)), Encoding.ASCII);
            return true;
         }
         catch (Exception ex)
         {
            mLog.Add(ex.Message);
            return false;
         }
      }
      /// <summary>
      /// Builds the header, then one line per entity for which ExistsIn is true in the current
      /// release; the others are left out of DATA. The header timestamp is the local time of
      /// writing.
      /// </summary>
      internal string ToSTEP(string fileName)
      {
         StringBuilder sb = new StringBuilder();
         sb.Append("ISO-10303-21;\r\nHEADER;\r\n");
         // The view definition text follows mModelView: a coordination view for Ifc2x3, a design
         // transfer view otherwise.
         sb.Append("FILE_DESCRIPTION((" + ParserSTEP.StringToSTEP(mModelView == ModelView.Ifc2x3 ? "ViewDefinition [CoordinationView_V2.0]" : "ViewDefinition [DesignTransferView]") + "),'2;1');\r\n");
         sb.Append("FILE_NAME(" + ParserSTEP.StringToSTEP(fileName) + "," + ParserSTEP.StringToSTEP(IfcDateTime.FormatSTEP(DateTime.Now)) + ",(''),(''),'ZenviNia','ZenviNia','');\r\n");
         sb.Append("FILE_SCHEMA(('" + (mRelease == ReleaseVersion.IFC2x3 ? "IFC2X3" : "IFC4") + "'));\r\nENDSEC;\r\n\r\nDATA;\r\n");
         foreach (BaseClassIfc obj in Objects.Where(x => x.ExistsIn(mRelease)))
            sb.Append(obj.StringSTEP(mRelease)).Append("\r\n");
         sb.Append("ENDSEC;\r\n\r\nEND-ISO-10303-21;\r\n");
         return sb.ToString();
      }
      #endregion

      #region STEP read
      private static Dictionary<string, Type> mTypes = null;
      /// <summary>Entity classes by upper case STEP name, with the IFC2x3 names of renamed entities.</summary>
      private static Dictionary<string, Type> EntityTypes
      {
         get
         {
            if (mTypes == null)
            {
               Dictionary<string, Type> types = new Dictionary<string, Type>();
               // Keys every concrete BaseClassIfc subclass in BaseClassIfc's own namespace by its
               // upper-case class name, so IfcWall is found as IFCWALL.
               foreach (Type t in typeof(BaseClassIfc).Assembly.GetTypes())
               {
                  if (!t.IsAbstract && t.IsSubclassOf(typeof(BaseClassIfc)) && t.Namespace == typeof(BaseClassIfc).Namespace)
                     types[t.Name.ToUpperInvariant()] = t;
               }
               // IfcBeam is abstract and so absent from the scan. IFCBEAM is therefore mapped to
               // IfcBeamStandardCase, which writes itself as IFCBEAM for IFC2x3, so beams read
               // back as the same class.
               types["IFCBEAMSTANDARDCASE"] = typeof(IfcBeamStandardCase);
               types["IFCBEAM"] = typeof(IfcBeamStandardCase);
               mTypes = types;
            }
            return mTypes;
         }
      }
      /// <summary>
      /// Reads the records of a STEP text: every instance is made first, then each reads its
      /// fields, so references in any order resolve. Unknown entities become null references.
      /// </summary>
      internal void ParseSTEP(string text)
      {
         List<ParserSTEP.Record> header;
         List<ParserSTEP.Record> records = ParserSTEP.ReadRecords(text, out header);
         foreach (ParserSTEP.Record h in header)
         {
            if (h.Name == "FILE_SCHEMA")
            {
               // Any schema text containing IFC2X3 selects IFC2x3; every other schema, or no
               // FILE_SCHEMA record at all, leaves or gives IFC4.
               string schema = h.Arguments.ToUpperInvariant();
               mRelease = schema.Contains("IFC2X3") ? ReleaseVersion.IFC2x3 : ReleaseVersion.IFC4;
               mModelView = mRelease == ReleaseVersion.IFC2x3 ? ModelView.Ifc2x3 : ModelView.Ifc4DesignTransfer;
            }
         }
         // Maps every record id to its instance, with null for id 0 and for names with no entity
         // class. A reference to an unsupported entity then reads as a null reference rather than
         // a missing key.
         ConcurrentDictionary<int, BaseClassIfc> dictionary = new ConcurrentDictionary<int, BaseClassIfc>();
         dictionary[0] = null;
         List<KeyValuePair<BaseClassIfc, ParserSTEP.Record>> parsed = new List<KeyValuePair<BaseClassIfc, ParserSTEP.Record>>(records.Count);
         foreach (ParserSTEP.Record r in records)
         {
            Type t;
            BaseClassIfc obj = null;
            if (EntityTypes.TryGetValue(r.Name, out t))
            {
               // The boolean lets Activator use non-public parameterless constructors, such as the
               // internal ones of the entity classes.
               obj = (BaseClassIfc)Activator.CreateInstance(t, true);
               setObject(r.Id, obj);
               parsed.Add(new KeyValuePair<BaseClassIfc, ParserSTEP.Record>(obj, r));
            }
            dictionary[r.Id] = obj;
         }
         // All instances exist before any parses its fields, so a reference to a later id finds
         // its target. A record that throws is logged with its id and name and keeps whatever
         // fields it had already set; the rest still parse.
         foreach (KeyValuePair<BaseClassIfc, ParserSTEP.Record> pair in parsed)
         {
            try
            {
               int pos = 0;
               pair.Key.ParseStepFields(pair.Value.Arguments, ref pos, mRelease, 0, dictionary);
            }
            catch (Exception ex)
            {
               mLog.Add("#" + pair.Value.Id + " " + pair.Value.Name + ": " + ex.Message);
            }
         }
         // setObject never sets mContext, so the context is chosen here, preferring an IfcProject
         // over any other IfcContext.
         mContext = Objects.OfType<IfcProject>().FirstOrDefault() ?? Objects.OfType<IfcContext>().FirstOrDefault();
         IfcGeometricRepresentationContext model = mContext == null ? null : mContext.RepresentationContexts.OfType<IfcGeometricRepresentationContext>().FirstOrDefault(x => !(x is IfcGeometricRepresentationSubContext));
         // The model context's precision replaces Tolerance only when it is positive and not NaN;
         // otherwise 0.0001 or the earlier value stays.
         if (model != null && !double.IsNaN(model.Precision) && model.Precision > 0)
            Tolerance = model.Precision;
      }
      #endregion

      #region JSON
      /// <summary>
      /// Maps JSON "id" values to the instances made from them, so repeated references to one id
      /// share one instance. It is kept across calls for the life of the database.
      /// </summary>
      private Dictionary<int, BaseClassIfc> mJsonIds = new Dictionary<int, BaseClassIfc>();
      public List<T> ExtractJArray<T>(JArray array) where T : BaseClassIfc
      {
         List<T> result = new List<T>();
         // A null array gives an empty list. Tokens that are not objects, or that ParseJsonObject
         // cannot make, are dropped.
         if (array == null)
            return result;
         foreach (JToken token in array)
         {
            T t = ParseJsonObject<T>(token as JObject);
            if (t != null)
               result.Add(t);
         }
         return result;
      }
      /// <summary>
      /// Makes the entity named by "type" and reads it; an "id" already read gives the same
      /// instance again.
      /// </summary>
      public T ParseJsonObject<T>(JObject obj) where T : BaseClassIfc
      {
         if (obj == null)
            return null;
         // A missing id counts as 0, which is never cached, so each such object becomes a new
         // instance.
         int id = obj["id"] != null ? (int)obj["id"] : 0;
         BaseClassIfc result;
         if (id > 0 && mJsonIds.TryGetValue(id, out result))
            return result as T;
         // Without "type", the name of T is used. An unknown name, or a class not assignable to T,
         // gives null, e.g. asking for IfcWall with "type" IfcSlab.
         string typeName = obj["type"] != null ? obj["type"].ToString().ToUpperInvariant() : typeof(T).Name.ToUpperInvariant();
         Type t;
         if (!EntityTypes.TryGetValue(typeName, out t) || !typeof(T).IsAssignableFrom(t))
            return null;
         result = (BaseClassIfc)Activator.CreateInstance(t, true);
         appendObject(result);
         // The id is registered before ParseJSON, so a nested object that refers back to this id
         // gets this same instance instead of a second copy.
         if (id > 0)
            mJsonIds[id] = result;
         result.ParseJSON(obj);
         return result as T;
      }
      #endregion
   }

   /// <summary>Makes the shared entities of a database (origin, axes, contexts) once, and duplicates entities into it.</summary>
   public partial class FactoryIfc
   {
      private readonly DatabaseIfc mDatabase;
      /// <summary>
      /// Maps a source entity to its copy in this database. duplicateRecord fills it, and Duplicate
      /// checks it before trying any constructor.
      /// </summary>
      internal Dictionary<BaseClassIfc, BaseClassIfc> mDuplicated = new Dictionary<BaseClassIfc, BaseClassIfc>();
      private IfcCartesianPoint mOrigin = null;
      private IfcAxis2Placement3D mPlacement = null;
      private IfcGeometricRepresentationContext mGeometricContext = null;
      private Dictionary<IfcGeometricRepresentationSubContext.SubContextIdentifier, IfcGeometricRepresentationSubContext> mSubContexts = new Dictionary<IfcGeometricRepresentationSubContext.SubContextIdentifier, IfcGeometricRepresentationSubContext>();

      internal FactoryIfc(DatabaseIfc db) { mDatabase = db; }

      /// <summary>
      /// Origin and XYPlanePlacement are made on first use and then reused for the factory's life.
      /// </summary>
      internal IfcCartesianPoint Origin { get { return mOrigin ?? (mOrigin = new IfcCartesianPoint(mDatabase, 0, 0, 0)); } }
      internal IfcAxis2Placement3D XYPlanePlacement { get { return mPlacement ?? (mPlacement = new IfcAxis2Placement3D(Origin)); } }
      /// <summary>The 3D 'Model' context of the project.</summary>
      public IfcGeometricRepresentationContext GeometricContext
      {
         get
         {
            // Reuses the project's first geometric context that is not a sub-context, so one read
            // from a file is found again. Only when none exists is a 3D "Model" context made with
            // the current Tolerance and added to the context. The result is cached, so later
            // changes to the project's contexts are not seen.
            if (mGeometricContext == null)
            {
               if (mDatabase.Context != null)
                  mGeometricContext = mDatabase.Context.RepresentationContexts.OfType<IfcGeometricRepresentationContext>().FirstOrDefault(x => !(x is IfcGeometricRepresentationSubContext));
               if (mGeometricContext == null)
               {
                  mGeometricContext = new IfcGeometricRepresentationContext(mDatabase, "Model", 3, mDatabase.Tolerance, XYPlanePlacement);
                  if (mDatabase.Context != null)
                     mDatabase.Context.RepresentationContexts.Add(mGeometricContext);
               }
            }
            return mGeometricContext;
         }
      }
      public IfcGeometricRepresentationSubContext SubContext(IfcGeometricRepresentationSubContext.SubContextIdentifier identifier)
      {
         IfcGeometricRepresentationSubContext result;
         // Checks the cache first, then the model context's sub-contexts by identifier name, and
         // only then makes a new one. Each identifier thus maps to one sub-context per factory.
         if (!mSubContexts.TryGetValue(identifier, out result))
         {
            result = GeometricContext.HasSubContexts.FirstOrDefault(x => x.ContextIdentifier == identifier.ToString());
            if (result == null)
               result = new IfcGeometricRepresentationSubContext(GeometricContext, identifier);
            mSubContexts[identifier] = result;
         }
         return result;
      }

      public T Duplicate<T>(T entity) where T : BaseClassIfc { return Duplicate(entity, new DuplicateOptions()); }
      /// <summary>
      /// Copies an entity of another database into this one through its copy constructor, once:
      /// a second call for the same entity gives the first copy.
      /// </summary>
      public T Duplicate<T>(T entity, DuplicateOptions options) where T : BaseClassIfc
      {
         if (entity == null)
            return null;
         // An entity already in this database is returned as is, with no copy.
         if (entity.mDatabase == mDatabase)
            return entity;
         BaseClassIfc result;
         if (mDuplicated.TryGetValue(entity, out result))
            return result as T;
         // Tries a constructor taking (DatabaseIfc, the entity's exact runtime type,
         // DuplicateOptions), then (DatabaseIfc, exact type), then the STEP round trip. A
         // constructor declared on a base type does not match. This method adds nothing to
         // mDuplicated on the constructor paths.
         Type t = entity.GetType();
         BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
         ConstructorInfo constructor = t.GetConstructor(flags, null, new Type[] { typeof(DatabaseIfc), t, typeof(DuplicateOptions) }, null);
         if (constructor != null)
            return (T)constructor.Invoke(new object[] { mDatabase, entity, options });
         constructor = t.GetConstructor(flags, null, new Type[] { typeof(DatabaseIfc), t }, null);
         if (constructor != null)
            return (T)constructor.Invoke(new object[] { mDatabase, entity });
         return (T)duplicateRecord(entity, options);
      }
      /// <summary>
      /// Copies an entity without a copy constructor through its STEP record: the entities it
      /// refers to are duplicated first, then the new instance reads the record.
      /// </summary>
      private BaseClassIfc duplicateRecord(BaseClassIfc entity, DuplicateOptions options)
      {
         // The copy is appended and recorded in mDuplicated before its references are copied, so a
         // reference that leads back to this entity finds the copy instead of recursing again.
         BaseClassIfc result = (BaseClassIfc)Activator.CreateInstance(entity.GetType(), true);
         mDatabase.appendObject(result);
         mDuplicated[entity] = result;
         ReleaseVersion release = entity.mDatabase.mRelease;
         string record = entity.StringSTEP(release);
         int open = record.IndexOf('(');
         // The argument text runs from after the first '(' up to the last two characters. For
         // example, "IFCX(#3,'a');" (length 13, '(' at 4) gives Substring(5, 6) = "#3,'a'".
         string arguments = record.Substring(open + 1, record.Length - open - 3);
         ConcurrentDictionary<int, BaseClassIfc> dictionary = new ConcurrentDictionary<int, BaseClassIfc>();
         dictionary[0] = null;
         // Quoted strings are blanked to '' first, so a "#12" inside text is not taken as a
         // reference. Each remaining #n is copied once from the source database, recursively, or
         // maps to null when that id is empty there.
         foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(System.Text.RegularExpressions.Regex.Replace(arguments, "'([^']|'')*'", "''"), "#(\\d+)"))
         {
            int id = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            BaseClassIfc source = entity.mDatabase[id];
            if (!dictionary.ContainsKey(id))
               dictionary[id] = source == null ? null : Duplicate(source, options);
         }
         int pos = 0;
         // Parsed with the source database's release, since the text was written in that release's
         // field layout.
         result.ParseStepFields(arguments, ref pos, release, 0, dictionary);
         return result;
      }
   }
}
