using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia.Structure
{
    /// <summary>Strand7 text file versions the model can be written in.</summary>
    public enum Strand7Version
    {
        /// <summary>Text format 7.2: load cases of restraints, springs and loads unlabelled.</summary>
        V2449,
        /// <summary>Text format 7.3, the newest this program writes.</summary>
        latest
    }

    /// <summary>
    /// A Strand7 analysis model: its data, the text file it is read from (ParseLines, ImportFile)
    /// and written to (SaveBakeFile), and how it is drawn in the CAD document.
    /// </summary>
    public partial class StructureAnalysisModel : StructureModel
    {
        /// <summary>Start of the names of the layers and objects the model is drawn as.</summary>
        public static string LayerPrefix = "Strand7";
        private static int mFileId = 0;

        public class StringCache { }

        /// <summary>Title and subtitle the text file carries.</summary>
        public class Information
        {
            public string Title = "";
            public string SubTitle = "";
        }

        /// <summary>Where and how a model is written.</summary>
        public class BakeOptions
        {
            /// <summary>Path of the text file written.</summary>
            public string DocumentPath = "";
            /// <summary>Text file whose lines start the written file; none when empty.</summary>
            public string TemplatePath = "";
            /// <summary>Text file version (see GetVersion).</summary>
            public double Version = GetVersion(Strand7Version.latest);
            /// <summary>Lines written at the end of the file.</summary>
            public List<string> UserLines = new List<string>();
            public BakeOptions() { }
            public BakeOptions(BakeOptions other)
            {
                if (other == null)
                    return;
                DocumentPath = other.DocumentPath;
                TemplatePath = other.TemplatePath;
                Version = other.Version;
                UserLines = new List<string>(other.UserLines);
            }
        }

        public Information ModelInfo { get; } = new Information();
        /// <summary>Set when the model changed since it was last written.</summary>
        public bool IsDirty { get; set; }
        /// <summary>Direction gravity acts in; Y for models drawn Y up.</summary>
        internal DIRECTION LoadDirection = DIRECTION.Z;
        /// <summary>Largest difference of property numbers that still counts as the same section when members are joined.</summary>
        internal int MaxPropertyNumberDifference;

        public StructureAnalysisModel() : base(0.001) { }
        /// <summary>
        /// A model holding the same objects as the other one in collections of its own, so that
        /// adding to or removing from the copy leaves the other model as it is.
        /// </summary>
        public StructureAnalysisModel(StructureAnalysisModel other) : base(other.Data.Tolerance)
        {
            Data = new ModelData(this, other.Data);
            Scales.ForceScale = other.Scales.ForceScale;
            Scales.LengthScale = other.Scales.LengthScale;
            Scales.StressScale = other.Scales.StressScale;
            Scales.MomentScale = other.Scales.MomentScale;
            Scales.MassScale = other.Scales.MassScale;
            ModelInfo.Title = other.ModelInfo.Title;
            ModelInfo.SubTitle = other.ModelInfo.SubTitle;
            LengthTolerance = other.LengthTolerance;
            AngleTolerance = other.AngleTolerance;
            LoadDirection = other.LoadDirection;
            MaxPropertyNumberDifference = other.MaxPropertyNumberDifference;
            IsDirty = other.IsDirty;
        }

        /// <summary>The text format version number a Strand7 version writes.</summary>
        public static double GetVersion(Strand7Version version)
        {
            return version == Strand7Version.V2449 ? 7.2 : 7.3;
        }
        /// <summary>A file id not handed out before, for the Strand7 API.</summary>
        public static int getFileId() { return ++mFileId; }

        #region Reading
        /// <summary>
        /// Reads a Strand7 text file into the model. False when the file cannot be read; lines
        /// that cannot be read are reported as messages.
        /// </summary>
        public bool ImportFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            List<string> errors = new List<string>();
            ParseLines(FieldCleaner.Clean(File.ReadAllLines(path)), StructObj.STATUS.INITIALIZE, false, ref errors);
            foreach (string error in errors)
                ggBasic.printMessage(error);
            return true;
        }

        /// <summary>
        /// Reads the records of a Strand7 text file. Each record found is added with the given
        /// status; a line no reader takes, or one that fails to read, is reported in errors with
        /// its number. With stopOnError reading ends at the first such line. True when every line
        /// was read.
        /// </summary>
        public bool ParseLines(List<string> lines, StructObj.STATUS status, bool stopOnError, ref List<string> errors)
        {
            if (errors == null)
                errors = new List<string>();
            if (lines == null)
                return true;
            int errorCount = errors.Count;
            double version = GetVersion(Strand7Version.latest);
            using (NameResolver.Using(Data))
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    List<string> fields = FieldCleaner.SplitFields(lines[i]);
                    if (fields.Count == 0)
                        continue;
                    try
                    {
                        if (!parseRecord(fields, status, ref version))
                            errors.Add("Line " + (i + 1).ToString() + ": unknown record: " + lines[i]);
                    }
                    catch (Exception e)
                    {
                        errors.Add("Line " + (i + 1).ToString() + ": " + e.Message + ": " + lines[i]);
                    }
                    if (stopOnError && errors.Count > errorCount)
                        break;
                }
            }
            IsDirty = true;
            return errors.Count == errorCount;
        }

        private T added<T>(T obj, StructObj.STATUS status) where T : StructObj
        {
            if (obj != null)
                obj.Status = status;
            return obj;
        }
        /// <summary>The object a reader made from a record of its keyword; a reader answering none means the record is malformed.</summary>
        private T read<T>(T obj, StructObj.STATUS status) where T : StructObj
        {
            if (obj == null)
                throw new FormatException("record not readable");
            return added(obj, status);
        }
        /// <summary>Reads one record; false when no reader takes it.</summary>
        private bool parseRecord(List<string> fields, StructObj.STATUS status, ref double version)
        {
            switch (FieldCleaner.tidy(fields[0]).ToUpperInvariant())
            {
                case "VERSION":
                    version = double.Parse(fields[1], ggBasic.ni);
                    return true;
                case "TITLE":
                    ModelInfo.Title = fields.Count > 1 ? fields[1].Trim('"') : "";
                    return true;
                case "SUBTITLE":
                    ModelInfo.SubTitle = fields.Count > 1 ? fields[1].Trim('"') : "";
                    return true;
                case "NODE":
                    Data.AddNode(read(StrandNode.ParseFields(this, fields), status));
                    return true;
                case "RESTRAINT":
                case "SPRING":
                    if (StrandNode.ParseRestraintOrSupport(this, fields) == null)
                        throw new FormatException("no such node");
                    return true;
                case "PLATEPROPERTY":
                case "WALLPROPERTY":
                    Data.Props2d.Add(read(STRAND7Prop2d.parseFields(this, fields), status));
                    return true;
                case "LOAD_CASE":
                    return add(Data.LoadCases, read(StructLoadCase.FromFields(fields), status), status);
                case "LCC":
                    return add(Data.Combinations, read(StructLoadCaseCombination.ParseCombination(fields), status), status);
                case "LOAD_FORCE_FLOAT":
                    return add(Data.Loads, read(StructLoadNode.ParseNodeForce(fields, version, Scales), status), status);
                case "LOAD_MOMENT_STR":
                    return add(Data.Loads, read(StructLoadNode.ParseNodeMoment(fields, version, Scales), status), status);
                case "LDM":
                    return add(Data.Loads, read(STRAND7NodeNonStrMass.ParseNodeMass(fields, version, Scales), status), status);
                case "LDBM":
                    return add(Data.Loads, read(STRAND7BeamNonStrMass.ParseBeamMass(fields, version, Scales), status), status);
                case "LDPM":
                    return add(Data.Loads, read(STRAND7PlateNonStrMass.ParsePlateMass(fields, version, Scales), status), status);
            }
            // Readers that recognise their records themselves.
            StructElem beam = added(StructElem.FromStrings(fields, this), status);
            if (beam != null)
            {
                Data.AddCurve(beam);
                return true;
            }
            if (StructElem.TryApplyDefinition(this, fields))
                return true;
            if (add(Data.Sections, STRAND7Sect.ParseSection(this, fields), status))
                return true;
            Strand7AreaElement plate = added(Strand7AreaElement.ParseElement(fields, this, Scales.LengthScale), status);
            if (plate != null)
            {
                Data.AddArea(plate);
                return true;
            }
            if (add(Data.Materials, StructMaterialElasticIso.ParseIsotropic(fields), status))
                return true;
            if (add(Data.Loads, StructLoad2DFace.FromFields(fields, Scales), status))
                return true;
            return add(Data.Loads, StructLoadBeamPrestress.FromFields(fields, Scales), status);
        }
        private bool add<T, U>(StructureArray<T> items, U obj, StructObj.STATUS status) where T : StructObj where U : T
        {
            if (obj == null)
                return false;
            obj.Status = status;
            items.Add(obj);
            return true;
        }
        #endregion

        #region Writing
        /// <summary>Writes the model as a Strand7 text file of the given version.</summary>
        public bool BakeDocument(string filepath, Strand7Version version)
        {
            string error = "";
            bool ans = SaveBakeFile(new BakeOptions() { DocumentPath = filepath, Version = GetVersion(version) }, ref error);
            if (!ans)
                ggBasic.printMessage(error);
            return ans;
        }

        /// <summary>Writes the model as a Strand7 text file; on failure errorMessage says why.</summary>
        public bool SaveBakeFile(BakeOptions options, ref string errorMessage)
        {
            if (options == null || string.IsNullOrEmpty(options.DocumentPath))
            {
                errorMessage = "No path to write the model to";
                return false;
            }
            try
            {
                File.WriteAllLines(options.DocumentPath, BakeLines(options));
                IsDirty = false;
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            return false;
        }

        /// <summary>
        /// The lines of the text file: the template's, the version and titles, every record of
        /// the model (nodes first, as records of other objects refer to them) and the user's.
        /// </summary>
        internal List<string> BakeLines(BakeOptions options)
        {
            using (NameResolver.Using(Data))
                return bakeLines(options);
        }
        private List<string> bakeLines(BakeOptions options)
        {
            double version = options.Version;
            List<string> lines = new List<string>();
            if (!string.IsNullOrEmpty(options.TemplatePath) && File.Exists(options.TemplatePath))
                lines.AddRange(File.ReadAllLines(options.TemplatePath));
            lines.Add("VERSION " + version.ToString(ggBasic.niDOT));
            if (!string.IsNullOrEmpty(ModelInfo.Title))
                lines.Add("TITLE \"" + ModelInfo.Title + "\"");
            if (!string.IsNullOrEmpty(ModelInfo.SubTitle))
                lines.Add("SUBTITLE \"" + ModelInfo.SubTitle + "\"");
            write(lines, Data.Nodes, version);
            write(lines, Data.Axes, version);
            write(lines, Data.Sections, version);
            write(lines, Data.Props2d, version);
            write(lines, Data.Props3d, version);
            write(lines, Data.Springs, version);
            write(lines, Data.Beams, version);
            write(lines, Data.Plates, version);
            write(lines, Data.Solids, version);
            write(lines, Data.Constraints, version);
            write(lines, Data.Groups, version);
            write(lines, Data.Lists, version);
            write(lines, Data.Stages, version);
            write(lines, Data.Tables, version);
            write(lines, Data.FreedomCases, version);
            write(lines, Data.LoadCases, version);
            write(lines, Data.Loads, version);
            write(lines, Data.Combinations, version);
            write(lines, Data.SolverDataSets, version);
            write(lines, Data.Tasks, version);
            write(lines, Data.Analyses, version);
            if (options.UserLines != null)
                lines.AddRange(options.UserLines);
            return lines;
        }
        private static void write<T>(List<string> lines, StructureArray<T> items, double version) where T : StructObj
        {
            foreach (T item in items)
            {
                if (item == null)
                    continue;
                string text = item.ToString(version);
                if (!string.IsNullOrEmpty(text))
                    lines.AddRange(FieldCleaner.SplitLines(text));
            }
        }
        #endregion

        /// <summary>
        /// Fills the given lists (null ones are skipped) with the model's nodes, members, plates,
        /// materials, sections, plate properties, lists, load cases and combinations; answers
        /// their names in the same order.
        /// </summary>
        public List<List<string>> CollectModelLists(List<StructNode> nodes, List<IStructBeam> linElems, List<IStructFiniteElement> finElems, List<StructMaterial> mats, List<StructPropSec> sps, List<Struct2DProp> aps, List<StructList> lists, List<StructLoadCase> tasks, List<StructLoadCaseCombination> combinations)
        {
            return new List<List<string>>()
            {
                collect(Data.Nodes, nodes),
                collect(Data.Beams, linElems),
                collect(Data.Plates, finElems),
                collect(Data.Materials, mats),
                collect(Data.Sections, sps),
                collect(Data.Props2d, aps),
                collect(Data.Lists, lists),
                collect(Data.LoadCases, tasks),
                collect(Data.Combinations, combinations)
            };
        }
        private static List<string> collect<T, U>(StructureArray<T> items, List<U> into) where T : StructObj, U
        {
            List<string> names = new List<string>();
            foreach (T item in items)
            {
                if (item == null)
                    continue;
                into?.Add(item);
                names.Add(item.genName());
            }
            return names;
        }

        /// <summary>Deletes what the model is drawn as from the document; with removeLayers its layers too.</summary>
        public void RemoveModelLayer(RhinoDoc doc, bool removeLayers)
        {
            Data.deleteDrawn(doc);
            if (removeLayers)
                Layers.Remove(doc);
        }
    }
}
