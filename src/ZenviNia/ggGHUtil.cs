/*
 * Static entry points that read and change one shared StructureAnalysisModel, CurrentModel, which
 * is chosen from the Databases list by instance ID. The methods create, copy, bake into the Rhino
 * document and remove nodes, points, beams, lines, plates, solids, properties, lists, loads and
 * constraints. They also move models between files, meshes and IFC databases. Most allocate
 * methods first pass a license check that throws on failure, then take an ID from the matching
 * collection in CurrentModel.Data and add the new object there. Bake methods save the add-event
 * suspension state, start layer capture when it is not running, draw, and then restore that state.
 * Call changeDatabase before anything else, because every later call works on whatever model is
 * current at that moment.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using ZenviNia.Structure;
using ZenviNia.Ifc;
using ZenviNia.SolviFen;
using Rhino;
using ZenviNia.Structure.Results;
using ZenviNia.Structure.Elements;
using ZenviNia.Structure.Props;
using ZenviNia.Structure.STRAND7;
using ZenviNia.Structure.StructLists;
using ZenviNia.Structure.StructLoads;

namespace ZenviNia
{
    /// <summary>
    /// Static holder for the model registry and the operations on the current model. The nested
    /// CurvePointGrouper collects point indices that lie near a polyline.
    /// </summary>
    public class ggGHUtil
    {
        /// <summary>
        /// Every model created by changeDatabase, matched by InstanceId through a linear search.
        /// closeDatabase removes entries. The starting CurrentModel is not in this list.
        /// </summary>
        internal static List<StructureAnalysisModel> Databases = new List<StructureAnalysisModel>();
        /// <summary>
        /// The model almost every method here reads or writes. Only changeDatabase assigns it, so
        /// result extractors and allocations work on whichever instance is current when they are
        /// called.
        /// </summary>
        internal static StructureAnalysisModel CurrentModel = new StructureAnalysisModel();
        /// <summary>
        /// Starts true and is set to false only by LicenseError. The checks call LicenseError only
        /// while it is true, so the dialog appears at most once per process. The checks still throw
        /// on every failure.
        /// </summary>
        static bool STRAND7_DLL_Valid = true;

        /// <summary>
        /// Clears the flag first, so a second failure does not reach this method again. The dialog
        /// is skipped when bSuppressLicense is set. Its text joins two embedded strings around
        /// ProductInfo.LicenseMessage.
        /// </summary>
        static void LicenseError()
        {
            STRAND7_DLL_Valid = false;
            if (!ModelInformation.Instance.bSuppressLicense)
                System.Windows.Forms.MessageBox.Show(EmbeddedStringTable.LookupString(24861) + ProductInfo.LicenseMessage + EmbeddedStringTable.LookupString(25316), "Validation Error!", System.Windows.Forms.MessageBoxButtons.OK);
        }

        /// <summary>
        /// Reads and writes bSuppressLicense on the ModelInformation singleton. Setting it to true
        /// only silences the dialog in LicenseError; the license checks still throw or return
        /// failure.
        /// </summary>
        public static bool LicenseSuppression { get { return ModelInformation.Instance.bSuppressLicense; } set { ModelInformation.Instance.bSuppressLicense = value; } }

        /// <summary>
        /// Switches to the registered model with this ID, or creates, registers and selects a new
        /// one. For example, with models 5 and 7 registered, changeDatabase(9) adds a third model,
        /// and a later changeDatabase(9) returns that same instance.
        /// </summary>
        public static void changeDatabase(ulong id)
        {
            for (int i = 0; i < Databases.Count; i++)
            {
                if (Databases[i].InstanceId == id)
                {
                    CurrentModel = Databases[i];
                    return;
                }
            }
            // The new model is flagged dirty and stored under the requested ID, so later calls
            // with the same ID find it instead of creating another.
            CurrentModel = new StructureAnalysisModel();
            CurrentModel.IsDirty = true;
            CurrentModel.InstanceId = id;
            Databases.Add(CurrentModel);
        }
        /// <summary>
        /// Removes the model's layer from the active Rhino document and then drops the first entry
        /// with a matching ID. CurrentModel is not reassigned here, so a closed model can stay
        /// current until changeDatabase is called.
        /// </summary>
        public static void closeDatabase(ulong id)
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            for (int i = 0; i < Databases.Count; i++)
            {
                if (Databases[i].InstanceId == id)
                {
                    Databases[i].RemoveModelLayer(doc, false);
                    Databases.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// Throws when Licensing.Current.ValidateFree does not return FREE. The message joins the
        /// validator's error text with an embedded string and the license message. Callers depend
        /// on the throw to stop before the model is touched.
        /// </summary>
        static void validateLicense()
        {
            string sError = "";
            if (Licensing.Current.ValidateFree(ref sError) != Licensing.VALIDATE.FREE)
            {
                // The dialog appears only on the first failure; later failures just throw.
                if (STRAND7_DLL_Valid)
                    LicenseError();
                throw (new Exception(sError + EmbeddedStringTable.LookupString(25260) + ProductInfo.LicenseMessage));
            }
        }
        /// <summary>
        /// Same pattern as validateLicense, but checks ValidatePartial. TransformNode,
        /// TransformBeam and the geometry-based allocateSection use this check.
        /// </summary>
        private static void validatePartialLicense()
        {
            string sError = "";
            if (Licensing.Current.ValidatePartial(ref sError) != Licensing.VALIDATE.FREE)
            {
                if (STRAND7_DLL_Valid)
                    LicenseError();
                throw (new Exception(sError + EmbeddedStringTable.LookupString(25204) + ProductInfo.LicenseMessage));
            }
        }
        /// <summary>
        /// Returns list of element's orientation planes
        /// </summary>
        /// <param name="elements">List of element ids</param>
        public static List<Plane> getOrientations(List<int> elements)
        {
            // Builds one plane per requested ID, in input order. An ID with no beam gives
            // Plane.Unset, so the result always has the same count and order as the input.
            List<Plane> planes = new List<Plane>(elements.Count);
            for (int i = 0; i < elements.Count; i++)
            {
                StructElem elem = CurrentModel.Data.Beams[elements[i]];
                planes.Add(elem?.OrientationPlane() ?? Plane.Unset);
            }
            return planes;
        }

        /// <summary>
        /// Each result factory passes CurrentModel to its extractor at creation time, so the
        /// extractor is tied to the model that was current when it was created.
        /// </summary>
        public static ResultsExtract2dPrincipalStress createResult2dPrincipalStress(List<int> elements, IResultCase resultcase, Results2DOption opt)
        {
            return new ResultsExtract2dPrincipalStress(elements, resultcase, opt, CurrentModel);
        }
        public static ResultsExtractNodeDisplacement createResultNodeDisp(List<int> elements, IResultCase resultcase)
        {
            return new ResultsExtractNodeDisplacement(elements, resultcase, CurrentModel);
        }
        public static ResultsExtractNodeReactionF createResultNodeReactionF(List<int> ids, IResultCase resultcase)
        {
            return new ResultsExtractNodeReactionF(ids, resultcase, CurrentModel);
        }
        public static ResultsExtractNodeReactionM createResultNodeReactionM(List<int> ids, IResultCase resultcase)
        {
            return new ResultsExtractNodeReactionM(ids, resultcase, CurrentModel);
        }
        public static ResultsExtract1dForce createResultForce1d(List<int> elements, IResultCase resultcase, bool fx, bool fy, bool axial, bool mx, bool my, bool torque, Results1DOption opt)
        {
            return new ResultsExtract1dForce(elements, resultcase, fx, fy, axial, mx, my, torque, opt, CurrentModel);
        }
        public static ResultsExtract1dForces createResultForces1d(List<int> elements, IResultCase resultcase, Results1DOption opt)
        {
            return new ResultsExtract1dForces(elements, resultcase, opt, CurrentModel);
        }
        /// <summary>
        /// Passes the caller's lists to CollectModelLists, which receives them to fill, and returns
        /// the nested string lists it produces.
        /// </summary>
        public static List<List<string>> ModelDecompose(List<ZenviNia.Structure.StructNode> nodes, List<IStructBeam> linElems, List<IStructFiniteElement> finElems, List<StructMaterial> mats, List<StructPropSec> sps, List<Struct2DProp> aps, List<StructList> lists, List<StructLoadCase> tasks, List<StructLoadCaseCombination> combinations)
        {
            return CurrentModel.CollectModelLists(nodes, linElems, finElems, mats, sps, aps, lists, tasks, combinations);
        }

        /// <summary>
        /// An unknown list ID gives an empty list instead of null, so callers can iterate the
        /// result directly.
        /// </summary>
        public static List<StructObj> GetListElements(int id)
        {
            var list = CurrentModel.Data.Lists[id];
            if (list == null)
                return new List<StructObj>();
            return list.GetList();
        }
        /// <summary>
        /// Translates Strand7 Model into the StructuralAnalysisModel
        /// </summary>
        /// <param name="lines">Strand7 file as a list of string (read in with System.IO.File.ReadAllLines())</param>
        /// <param name="append">Append one database to another (true) or regenerate (false)</param>
        public static StructureAnalysisModel extractModel(List<string> lines, bool append, List<StructNode> nodes, List<IStructBeam> linElems, List<IStructFiniteElement> finElems, List<StructMaterial> mats, List<StructPropSec> sps, List<Struct2DProp> aps, List<StructList> lists, List<StructLoadCase> tasks, List<StructLoadCaseCombination> combinations, ref List<string> errors)
        {
            // Throws before any parsing when the license check fails.
            validateLicense();
            // With append, new records are parsed into the current model with status PROPOSED.
            // Without append, a separate model is parsed with status INITIALIZE, and the returned
            // model is not registered or made current.
            StructureAnalysisModel ret = append ? CurrentModel : new StructureAnalysisModel();
            // Lines go through FieldCleaner.Clean before ParseLines. Parse problems are added to
            // errors through the ref parameter.
            ret.ParseLines(FieldCleaner.Clean(lines.ToArray()), append ? StructObj.STATUS.PROPOSED : StructObj.STATUS.INITIALIZE, false, ref errors);
            ret.CollectModelLists(nodes, linElems, finElems, mats, sps, aps, lists, tasks, combinations);
            return ret;
        }

        /// <summary>
        /// Indexes the current model's nodes by ID, the same lookup that Node performs.
        /// </summary>
        public static StructNode RetrieveNode(int index)
        {
            return CurrentModel.Data.Nodes[index];
        }

        /// <summary>
        /// Read STRAND7 model from file and return corresponding IFC model
        /// </summary>
        public static IfcStructuralAnalysisModel FileToIFC(string filepath)
        {
            // Unlike most methods here, a failed license check prints the validator's log and
            // returns null instead of throwing.
            string log = "";
            if (Licensing.Current.ValidateFree(ref log) != Licensing.VALIDATE.FREE)
            {
                ggBasic.printMessage(log);
                return null;
            }
            // A fresh model is used, so CurrentModel is not affected. An import failure returns
            // null.
            StructureAnalysisModel model = new StructureAnalysisModel();
            if (!model.ImportFile(filepath))
                return null;
            // GenerateStructureAnalysis is switched on so the IFC output contains a structural
            // analysis model. FindStructAnalysisModel then picks it up from the project's root
            // element.
            StructureAnalysisModel.ConvertToIfcOptions options = new StructureAnalysisModel.ConvertToIfcOptions() { GenerateStructureAnalysis = true };
            return model.ConvertToIfc(ModelView.Ifc4DesignTransfer, options).Project.RootElement().FindStructAnalysisModel(false);
        }
        /// <summary>
        /// Read STRAND7 model from file and return a mesh of its plate elements
        /// </summary>
        public static Mesh FileToMesh(string filepath)
        {
            // Same license and import handling as FileToIFC: a failure prints the log or returns
            // null.
            string log = "";
            if (Licensing.Current.ValidateFree(ref log) != Licensing.VALIDATE.FREE)
            {
                ggBasic.printMessage(log);
                return null;
            }
            StructureAnalysisModel model = new StructureAnalysisModel();
            if (!model.ImportFile(filepath))
                return null;

            // Node coordinates are multiplied by mScaleToCAD, so the mesh is in document units.
            double scale = GGRhino.GGRhino.mScaleToCAD;
            // Maps node ID to mesh vertex index, so a node shared by several plates becomes one
            // vertex. For example, two quads sharing nodes 3 and 4 give six vertices, not eight.
            Dictionary<int, int> verts = new Dictionary<int, int>();
            Mesh ret = new Mesh();
            foreach (Strand7AreaElement elem in model.Data.Plates)
            {
                // Null entries in the plate collection are skipped.
                if (elem == null)
                    continue;
                List<int> faces = new List<int>();
                foreach (int id in elem.NodeIds)
                {
                    int index;
                    if (verts.TryGetValue(id, out index))
                        faces.Add(index);
                    else
                    {
                        int counter = ret.Vertices.Count;
                        verts[id] = counter;
                        ret.Vertices.Add(model.Data.Nodes[id].Point * scale);
                        faces.Add(counter);
                    }
                }
                // Four node IDs make a quad face. Any other count uses only the first three IDs as
                // a triangle.
                if (faces.Count == 4)
                    ret.Faces.AddFace(faces[0], faces[1], faces[2], faces[3]);
                else
                    ret.Faces.AddFace(faces[0], faces[1], faces[2]);
            }

            return ret; 
        }
        /// <summary>
        /// Returns database stored in IFC Model View format
        /// </summary>
        public static DatabaseIfc ExportToIFC(ModelView modelView)
        {
            // Converts the current model with default options and returns the IFC database without
            // writing a file.
            validateLicense();
            return CurrentModel.ConvertToIfc(modelView, new StructureAnalysisModel.ConvertToIfcOptions());
        }
        public static bool ExportToIFC(ModelView modelView, string path, StructureAnalysisModel.ConvertToIfcOptions options)
        {
            validateLicense();
            // Conversion runs before the path check, so it happens even if the user later cancels
            // the save dialog.
            DatabaseIfc obj = CurrentModel.ConvertToIfc(modelView, options);
            // An empty path opens a save-path prompt. A path that is still empty returns false
            // without writing.
            if (string.IsNullOrEmpty(path))
                path = UtilityIFC.SeekSavePath();           
            if (string.IsNullOrEmpty(path))
                return false;
            return obj.WriteFile(path);
        }

        /// <summary>
        /// Works on a separate model imported through ImportFile, so CurrentModel is not affected.
        /// Returns the path written, or an empty string after an import, path or write failure.
        /// </summary>
        public static string ExportToIFC(ModelView modelView, string strand7Text, string outputPath, StructureAnalysisModel.ConvertToIfcOptions options)
        {
            validateLicense();
            StructureAnalysisModel model = new StructureAnalysisModel();
            if (!model.ImportFile(strand7Text))
                return "";
            DatabaseIfc obj = model.ConvertToIfc(modelView, options);
            // When no output path is given, a save location is requested from the user. An empty
            // answer returns an empty string.
            if (string.IsNullOrEmpty(outputPath))
                outputPath = UtilityIFC.SeekSavePath();
            if (string.IsNullOrEmpty(outputPath))
                return "";
            else if (obj.WriteFile(outputPath))
                return outputPath;
            else
                return "";
        }
        /// <summary>
        /// Converts IFC Database to (appended) Strand7 model
        /// </summary>
        public static bool ConvertFromIFC(DatabaseIfc db, bool append, IfcStructuralAnalysisModel.ConvertFromIfcOptions options, ref string log)
        {
            // validateLicense throws on failure. The second ValidateFree call repeats the check to
            // fill log, so a failure there returns false.
            validateLicense();
            if (Licensing.Current.ValidateFree(ref log) != Licensing.VALIDATE.FREE)
                return false;

            // With append, IFC content is extracted into the current model. Otherwise it goes into
            // a new model that is not stored.
            StructureAnalysisModel model = append ? CurrentModel : new StructureAnalysisModel();
            // Sets a fixed tolerance of 0.001 on the target model before extraction.
            model.Data.Tolerance = 0.001;
            // The database context must be an IfcProject. Any other context returns false and
            // writes a message to log.
            IfcProject project = db.Context as IfcProject;
            if (project == null)
            {
                log = "Error in cast to IfcProject";
                return false;
            }
            project.extractStructureAnalysis(model, options);
            // The project Name and LongName become the model title and subtitle.
            model.ModelInfo.Title = project.Name;
            model.ModelInfo.SubTitle = project.LongName;
            return true;
        }
        public static bool BakeFromIFC(DatabaseIfc db, bool independent, string filePath, IfcStructuralAnalysisModel.ConvertFromIfcOptions options, ref string log)
        {
            // Continues when either ValidateFree or ValidateFallback returns FREE, and returns
            // false only when both fail.
            if (Licensing.Current.ValidateFree(ref log) != Licensing.VALIDATE.FREE && Licensing.Current.ValidateFallback() != Licensing.VALIDATE.FREE)
                return false;
            // An independent bake starts from an empty model. Otherwise the model is built by the
            // copy constructor from CurrentModel, and CurrentModel itself is not the target.
            StructureAnalysisModel model = independent ? new StructureAnalysisModel() : new StructureAnalysisModel(CurrentModel);
            model.Data.Tolerance = 0.001;
            IfcProject project = db.Context as IfcProject;
            if (project == null)
            {
                log = "Error in cast to IfcProject";

                return false;
            }

            project.extractStructureAnalysis(model, options);
            model.ModelInfo.Title = project.Name;
            model.ModelInfo.SubTitle = project.LongName;
            // When SaveUsingAPI is set, St7Exporter writes the file and the method reports true.
            // Otherwise SaveBakeFile writes to filePath, and its result and log are returned.
            if(options.SaveUsingAPI)
            {
                new St7Exporter().WriteModelToSt7(filePath, model);
                return true;
            }
            else
            {
                StructureAnalysisModel.BakeOptions bakeOptions = new StructureAnalysisModel.BakeOptions() { DocumentPath = filePath };
                return model.SaveBakeFile(bakeOptions, ref log);
            }
        }
        /// <summary>
        /// Writes the current model with the given options. An exception is printed and turned into
        /// a false result, and in that case errorMessage is not set by this method.
        /// </summary>
        public static bool bakeVirtual(StructureAnalysisModel.BakeOptions options, ref string errorMessage)
        {
            ggBasic.printMessage("bake virtual started");
            try
            {
                return CurrentModel.SaveBakeFile(options, ref errorMessage);
            }
            catch (Exception e)
            {
                ggBasic.printMessage("bake failed: " + e.Message);
            }
            return false;
        }
        /// <summary>
        /// Passes the Rhino object ID to the current model's data so the matching structural object
        /// is removed.
        /// </summary>
        public static void deleteRhinoStructureElement(RhinoDoc doc, Guid uuid)
        {
            CurrentModel.Data.RemoveRhinoUUID(doc, uuid);
        }
        /// <summary>
        /// Convenience overload that applies to CurrentModel.
        /// </summary>
        public static void releaseNode(int id) { releaseNode(CurrentModel, id); }
        /// <summary>
        /// Deletes the node with this ID from the given model when it exists. A missing ID does
        /// nothing. Exceptions are printed with their stack trace and not rethrown.
        /// </summary>
        public static void releaseNode(StructureAnalysisModel model, int id)
        {
            try
            {
                StrandNode el = model.Data.Nodes[id];
                if (el != null)
                    model.Data.DeleteNode(el);
            }
            catch (Exception e) { ggBasic.printMessage("releaseNode(" + id.ToString() + " )" + e.Message + " )" + e.StackTrace); }
        }
        /// <summary>
        /// Returns a copy that is not added to the model. The stored node is copied when it exists;
        /// otherwise the argument is copied.
        /// </summary>
        public static IStructNode duplicateNode(IStructNode node)
        {
            StrandNode ret = CurrentModel.Data.Nodes[node.ID];
            if(ret == null)
                return new StrandNode(node);
            return new StrandNode(ret);
        }
        /// <summary>
        /// Saves the current add-event suspension state and suspends add events while the node is
        /// baked. The original state is restored before returning.
        /// </summary>
        public static Guid bakeNode(RhinoDoc rhinoDoc, IStructNode node)
        {
            bool orig = GGRhinoUtil.Instance.EventWatcher.IsAddEventSuspended();
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvents();
            // Layer capture is started only when it is not already running.
            if (!StructureModel.Layers._bIsCapturingAddDelete)
                StructureModel.Layers.CaptureAddDeleteObject(rhinoDoc, CurrentModel, true, false);
            // A node missing from the model is created from the argument and added first, so the
            // returned Guid always belongs to a stored node.
            StrandNode n = CurrentModel.Data.Nodes[node.ID];
            if (n == null)
            {
                n = new StrandNode(node);
                CurrentModel.Data.AddNode(n);
            }
            // The stored point is overwritten with the argument's point, even when the node
            // already existed.
            n.Point = node.Point;
            n.Bake(rhinoDoc);
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvent = orig;
            return n.Guid;
        }
        /// <summary>
        /// Same lookup as RetrieveNode, returned as the interface type.
        /// </summary>
        public static IStructNode Node(int index)
        {
            return CurrentModel.Data.Nodes[index];
        }
        /// <summary>
        /// Removes constraints in list order. An exception ends the loop, and removals already done
        /// stay in place. The error is printed, not rethrown.
        /// </summary>
        public static void releaseConstraint(List<int> ids)
        {
            try
            {
                foreach (int id in ids)
                    CurrentModel.Data.Constraints.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseConstraint( List<int> )" + e.Message + "\n" + e.StackTrace); }
        }
        public static void releaseConstraint(int id)
        {
            try
            {
                CurrentModel.Data.Constraints.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseConstraint( " + id.ToString() + " ) " + e.Message + " ) " + e.StackTrace); }
        }
        /// <summary>
        /// Indexes the current model's plates by ID.
        /// </summary>
        public static IStructFiniteElement FE(int index)
        {
            return CurrentModel.Data.Plates[index];
        }
        /// <summary>
        /// Overload that applies to CurrentModel.
        /// </summary>
        public static StructNode allocateNode(Point3d pt, StructNodeAttributes atts, int loID, double tol, bool scaleToSI)
        {
            return allocateNode(pt, atts, loID, tol, scaleToSI, CurrentModel);
        }
        /// <summary>
        /// Finds a node within tolerance of pt or creates one, and returns it with its usage count
        /// increased by one. When scaleToSI is set, input coordinates and tolerance are in document
        /// units and are multiplied by mScaleFromCAD.
        /// </summary>
        public static StructNode allocateNode(Point3d pt, StructNodeAttributes atts, int loID, double tol, bool scaleToSI, StructureAnalysisModel model)
        {
            // An invalid input point leaves test at the default point, the origin, so the search
            // runs there.
            Point3d test = default(Point3d);
            if (pt.IsValid)
                test = new Point3d(pt.X, pt.Y, pt.Z) * (scaleToSI ? GGRhino.GGRhino.mScaleFromCAD : 1);
            // The search starts at loID, raised to at least 1, and NodeSearch can update it
            // through ref.
            int id = Math.Max(1, loID);
            bool bNew = false;
            // A negative tol is passed on as -1. A magnitude of 1e-6 or less uses 0.0005 without
            // scaling. Otherwise tol is scaled like the point; for example, tol 10 with a scale
            // factor of 0.001 gives 0.01.
            double dtol = 0.0005;
            if (tol < 0)
                dtol = -1;
            else if (Math.Abs(tol) > 0.000001)
                dtol = tol * (scaleToSI ? GGRhino.GGRhino.mScaleFromCAD : 1);
            StrandNode ret = model.Data.NodeSearch(test, ref id, dtol, out bNew);
            // The count is increased whether the node was found or newly created, so each
            // allocation counts one more use.
            ret.m_count++;
            // Attributes are applied only when given, replacing those already on a found node.
            if (atts != null)
                ret.setAtts(atts);
            return ret;
        }
        /// <summary>
        /// Deletes the point only when it has no connected axes and no connected curves; otherwise
        /// it is left in place. The while loop runs at most once, and a missing point skips it.
        /// Errors are printed.
        /// </summary>
        public static void releasePoint(int id)
        {
            try
            {
                StructNode a = CurrentModel.Data.Points[id];
                StructNode check = a;
                while (check != null)
                {
                    if (a.m_connectedAxes.Count == 0)
                        if (a.m_connectedCurves.Count == 0)
                        {
                            CurrentModel.Data.DeletePoint(a, false);
                            return;
                        }
                    break;
                }

            }
            catch (Exception e) { ggBasic.printMessage("releasePoint(" + id.ToString() + " )" + e.Message + " )" + e.StackTrace); }
        }
        /// <summary>
        /// Same test as releasePoint, applied to the node passed in: the node is deleted only when
        /// nothing references it as an axis or curve. Errors are printed and include the node ID
        /// when available.
        /// </summary>
        static void buildNodes(StructNode a)
        {
            try
            {
                StructNode check = a;
                while (check != null)
                {
                    if (a.m_connectedAxes.Count == 0)
                        if (a.m_connectedCurves.Count == 0)
                        {
                            CurrentModel.Data.DeletePoint(a, false);
                            return;
                        }
                    break;
                }
            }
            catch (Exception e) { ggBasic.printMessage("buildNodes() " + (a == null ? "Null node to buildNodes()" : a.ID.ToString()) + " " + e.Message + " " + e.StackTrace); }
        }

        /// <summary>
        /// Returns an unregistered copy, built from the stored point when one exists and from the
        /// argument otherwise.
        /// </summary>
        public static IStructNode duplicatePoint(IStructNode node)
        {
            StructNode ret = CurrentModel.Data.Points[node.ID];
            if (ret == null)
                return new StructNode(node);
            return new StructNode(ret);
        }
        /// <summary>
        /// Adds the point to the model when it is missing, copies the argument's coordinates onto
        /// it, bakes it, and restores the add-event suspension state recorded at entry. Unlike
        /// bakeNode, it does not suspend add events itself.
        /// </summary>
        public static Guid bakePoint(RhinoDoc rhinoDoc, IStructNode node)
        {
            bool orig = GGRhinoUtil.Instance.EventWatcher.IsAddEventSuspended();
            StructNode n = CurrentModel.Data.Points[node.ID];
            if (n == null)
            {
                n = new StructNode(node);
                CurrentModel.Data.AddPoint(n);
            }
            n.Point = node.Point;
            if (!StructureModel.Layers._bIsCapturingAddDelete)
                StructureModel.Layers.CaptureAddDeleteObject(rhinoDoc, CurrentModel, true, false);
            n.Bake(rhinoDoc);
            GGRhinoUtil.Instance.EventWatcher.SetAddEventSuspended(orig);

            return n.Guid;
        }
        /// <summary>
        /// Point version of allocateNode. The point goes through the full mXformFromCAD transform
        /// rather than a plain scale. tol is used unchanged, and attributes are always applied.
        /// </summary>
        public static IStructNode allocatePoint(Point3d pt, StructNodeAttributes atts, int loID, double tol)
        {
            Point3d test = default(Point3d);
            if (pt.IsValid)
            {
                double x = pt.X, y = pt.Y, z = pt.Z;
                test = new Point3d(x, y, z);
            }
            // This also runs when pt was invalid, so the origin is transformed and searched.
            test.Transform(GGRhino.GGRhino.mXformFromCAD);
            int id = Math.Max(1, loID);
            bool bNew = false;
            StructNode pt_node = CurrentModel.Data.PointSearch(test, ref id, tol, out bNew);
            pt_node.setAtts(atts);
            return pt_node;

        }
        /// <summary>
        /// Public wrapper that forwards every argument to AllocateBeamInternal.
        /// </summary>
        public static StructElem allocateBeam(StructElem.StructCurveElemAtts atts, int prop, int nodeIDOne, int nodeIDTwo, Point3d nPt1, Point3d nPt2, Curve cl, int nodeIDOrient, Point3d ptOrient, double angle)
        {
            return AllocateBeamInternal(atts, prop, nodeIDOne, nodeIDTwo, nPt1, nPt2, cl, nodeIDOrient, ptOrient, angle);
        }
        /// <summary>
        /// Creates a two-node beam. Each end comes from an existing node ID, from a point, or from
        /// the curve's start and end points. Ends are snapped to nodes within tolerance. Any offset
        /// between the requested end and the node it snapped to is kept as an axis vector. The beam
        /// is added to the current model, then its orientation and attributes are set. Throws when
        /// both ends resolve to the same node.
        /// </summary>
        internal static StructElem AllocateBeamInternal(StructElem.StructCurveElemAtts atts, int prop, int nodeIDOne, int nodeIDTwo, Point3d nPt1, Point3d nPt2, Curve cl, int nodeIDOrient, Point3d ptOrient, double angle)
        {
            validateLicense();
            double scale = GGRhino.GGRhino.lengthScaleCAD();
            // The beam ID is reserved starting at atts.mLowID, raised to at least 1. The Guid
            // comes from atts.mGlobalID.
            StructElem elem = new StructElem(CurrentModel.Data.Beams.reserveID(Math.Max(1, atts.mLowID)), -1, -2, -3);
            elem.Guid = atts.mGlobalID;
            int nodeOne = nodeIDOne, nodeTwo = nodeIDTwo, orientID = nodeIDOrient;
            Point3d endPoint = Point3d.Unset;
            // New end nodes are searched starting at atts.mLowNodeID, raised to at least 1.
            int lowNodeID = Math.Max(1, atts.mLowNodeID);
            double coincTol = atts.CoincTol;
            // A coincidence tolerance in [0, 1e-6) is replaced by a default written with
            // mScaleToCAD, because allocateNode later multiplies it by mScaleFromCAD. A negative
            // tolerance is passed on unchanged.
            if (coincTol >= 0 && coincTol < 0.000001)
                coincTol = 0.0005 * GGRhino.GGRhino.mScaleToCAD;
            Vector3d vn1 = Vector3d.Unset, vn2 = Vector3d.Unset;
            StrandNode node = null, node2 = null;
            // With no node ID but a set point, the end node is found or created near the point.
            // vn1 is set when the stored node lies more than 0.001 away from the scaled point.
            if (nodeIDOne <= 0)
            {
                if (nPt1 != Point3d.Unset)
                {
                    Point3d pt1 = scale * nPt1;
                    node = (StrandNode)allocateNode(nPt1, null, lowNodeID, coincTol, true);
                    nodeOne = node.ID;
                    Point3d test1 = node.Point;
                    if (test1.DistanceTo(pt1) > 0.001)
                        vn1 = pt1 - test1;
                }
            }
            else
            {
                // With an ID, the existing node is used and its usage count is increased when it
                // exists.
                node = CurrentModel.Data.Nodes[nodeOne];
                if (node != null)
                    node.m_count++;
            }

            // Same steps for the second end, except that the offset threshold is coincTol instead
            // of 0.001.
            if (nodeIDTwo <= 0)
            {
                if (nPt2 != Point3d.Unset)
                {
                    Point3d pt2 = scale * nPt2;
                    node2 = (StrandNode)allocateNode(nPt2, null, lowNodeID, coincTol, true);
                    nodeTwo = node2.ID;
                    Point3d test2 = node2.Point;
                    if (test2.DistanceTo(pt2) > coincTol)
                        vn2 = pt2 - test2;
                }
            }
            else
            {
                node2 = CurrentModel.Data.Nodes[nodeTwo];
                if (node2 != null)
                    node2.m_count++;
            }

            // A non-positive orientation node ID is stored as 0.
            if (nodeIDOrient <= 0)
                orientID = 0;
            // A curve overrides both ends. Its start and end points are snapped to nodes, and end
            // offsets are measured after scaling the curve points by mScaleFromCAD. Nodes already
            // counted in the branches above keep those counts.
            if (cl != null)
            {
                endPoint = cl.PointAtStart;
                node = (StrandNode)allocateNode(endPoint, null, lowNodeID, coincTol, true);
                nodeOne = node.ID;

                Point3d test2 = node.Point;
                endPoint *= GGRhino.GGRhino.mScaleFromCAD;
                if (test2.DistanceTo(endPoint) > coincTol)
                    vn1 = endPoint - test2;

                endPoint = cl.PointAtEnd;
                node2 = (StrandNode)allocateNode(endPoint, null, lowNodeID, coincTol, true);
                nodeTwo = node2.ID;

                test2 = node2.Point;
                endPoint *= GGRhino.GGRhino.mScaleFromCAD;
                if (test2.DistanceTo(endPoint) > coincTol)
                    vn2 = endPoint - test2;
            }

            // Both ends on one node is rejected. Both count increments are undone before the
            // exception, and its message includes the node ID and point.
            if(nodeOne == nodeTwo)
            {
                StructNode check = CurrentModel.Data.Nodes[nodeOne];
                string sCheck = "";
                if (check != null)
                    sCheck = check.Point.ToString();
                node.m_count--;
                node2.m_count--;
                throw new Exception("Node ID's are the same (" + nodeOne.ToString() + ") " + sCheck);
            }
            elem.PropertyNumber = prop;
            elem.OrientNodeIndex = orientID;
            // An end offset is stored only when it is valid and longer than the model's length
            // tolerance. A missing side is filled with Vector3d.Zero. For example, vn1 =
            // (0.002,0,0) with vn2 unset gives AxisVectors {vn1, Zero}.
            if(vn1.IsValid && vn1.Length > CurrentModel.LengthTolerance)
            {
                if (vn2.IsValid && vn2.Length > CurrentModel.LengthTolerance)
                {
                    if(elem.AxisVectors == null)
                        elem.AxisVectors = new Vector3d[] { vn1, vn2 };
                    else
                    {
                        // When AxisVectors already exists, the new offset is added to the stored
                        // one, and an invalid stored vector counts as zero.
                        elem.AxisVectors[0] = vn1 + (elem.AxisVectors[0].IsValid ? elem.AxisVectors[0] : Vector3d.Zero);
                        elem.AxisVectors[1] = vn2 + (elem.AxisVectors[1].IsValid ? elem.AxisVectors[1] : Vector3d.Zero);
                    }
                }
                else 
                {
                    if(elem.AxisVectors == null)
                        elem.AxisVectors = new Vector3d[] { vn1, Vector3d.Zero };
                    else
                        elem.AxisVectors[0] = vn1 + (elem.AxisVectors[0].IsValid ? elem.AxisVectors[0] : Vector3d.Zero);
                }
            }
            else if (vn2.IsValid && vn2.Length > CurrentModel.LengthTolerance)
            {
                if(elem.AxisVectors == null)
                    elem.AxisVectors = new Vector3d[] { Vector3d.Zero, vn2 };
                else
                    elem.AxisVectors[1] = vn2 + (elem.AxisVectors[1].IsValid ? elem.AxisVectors[1] : Vector3d.Zero);
            }
            // Node IDs are set before AddCurve, so the model registers the beam with both ends.
            elem.NodeIds = new int[] { nodeOne, nodeTwo };
            CurrentModel.Data.AddCurve(elem);
            // A valid orientation point is scaled to model units, and the beam is rotated toward
            // it plus angle. Without the point, angle is stored as the internal rotation.
            if (ptOrient.IsValid)
                elem.RotateToPoint(ptOrient * scale, angle);
            else
                elem.InternalRotationAngle = angle;
            // Attributes are applied last and can overwrite values set above.
            elem.setAtts(atts);
            return elem;
        }
        /// <summary>
        /// Returns an unregistered copy, taken from the stored beam when present and otherwise from
        /// the argument.
        /// </summary>
        public static IStructBeam duplicateBeam(IStructBeam elem)
        {
            StructElem ret = CurrentModel.Data.Beams[elem.ID];
            if (ret == null)
                return new StructElem(elem);
            return new StructElem(ret);
        }
        /// <summary>
        /// Moves a stored node into document space, applies xform, moves it back, and allocates a
        /// node at the result with the same color, module, support, name and restraint. The
        /// original node is not moved. Any exception, such as a missing node, returns null.
        /// </summary>
        public static StructNode TransformNode(IStructNode node, int loNode, Transform xform, double tol)
        {
            validatePartialLicense();
            try
            {
                StructNode ret = CurrentModel.Data.Nodes[node.ID];
                Point3d test = ret.Point;
                test.Transform(GGRhino.GGRhino.mXformToCAD);
                test.Transform(xform);
                test.Transform(GGRhino.GGRhino.mXformFromCAD);
                StructNodeAttributes atts = new StructNodeAttributes(ret.Color, ret.m_module, ret.m_support, ret.Name, ret.m_restraint, loNode);
                // scaleToSI is false because the point is already back in model units. tol is
                // therefore used unscaled.
                return allocateNode(test, atts, loNode, tol, false);
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Copies a beam under a new ID from loId and transforms its end nodes, and its orientation
        /// node if any, through TransformNode. The copy is added to the current model. A missing
        /// beam or end node, or any exception, returns null.
        /// </summary>
        public static IStructBeam TransformBeam(int id, int loId, int loNode, int group, Transform xform, double tol)
        {
            validatePartialLicense();
            StructElem ret;
            try
            {
                StructElem elem = CurrentModel.Data.Beams[id];
                if (elem == null)
                    return null;
                ret = new StructElem(elem);
                ret.ID = CurrentModel.Data.Beams.reserveID(loId);
                // Only a positive group replaces the copied group ID.
                if (group > 0)
                    ret.mGroupID = group;
                StructNode node = CurrentModel.Data.Nodes[ret.NodeIds[0]];
                if (node == null)
                    return null;
                // pt keeps the transformed position of the first end. It serves as the base for
                // the orientation vector below.
                Point3d pt1 = node.Point;
                pt1.Transform(GGRhino.GGRhino.mXformToCAD);
                pt1.Transform(xform);
                pt1.Transform(GGRhino.GGRhino.mXformFromCAD);
                Point3d pt = pt1;
                ret.NodeIds[0] = TransformNode(node, loNode, xform, tol).ID;
                node = CurrentModel.Data.Nodes[ret.NodeIds[1]];
                if (node == null)
                    return null;
                ret.NodeIds[1] = TransformNode(node, loNode, xform, tol).ID;
                CurrentModel.Data.AddCurve(ret);
                // With an orientation node, that node is transformed too and the copy points to
                // the result.
                if (ret.OrientNodeIndex > 0)
                {
                    node = CurrentModel.Data.Nodes[ret.OrientNodeIndex];
                    ret.OrientNodeIndex = TransformNode(node, loNode, xform, tol).ID;
                }
                else
                {
                    // Without one, a point one unit along the original plane's Z axis is scaled to
                    // document units, transformed, and scaled back. The vector from the
                    // transformed first end to that point sets the copy's rotation.
                    Plane bRef = elem.OrientationPlane();
                    pt1 = GGRhino.GGRhino.mScaleToCAD * (bRef.Origin + bRef.ZAxis);
                    pt1.Transform(xform);
                    pt1 = GGRhino.GGRhino.mScaleFromCAD * pt1;
                    Vector3d a = pt1 - pt;
                    ret.SetRotationFromVector(a, 0);
                }
            }
            catch (Exception) { return null; }
            return ret;
        }
        /// <summary>
        /// Bakes a beam and its end nodes. Add events are suspended for the whole bake and restored
        /// afterwards. A beam missing from the model is first created from the argument and added.
        /// </summary>
        public static Guid bakeElement(RhinoDoc rhinoDoc, IStructElement elem)
        {
            bool orig = GGRhinoUtil.Instance.EventWatcher.IsAddEventSuspended();
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvents();
            StructElem e = CurrentModel.Data.Beams[elem.ID];
            if (e == null)
            {
                e = new StructElem(elem);
                CurrentModel.Data.AddCurve(e);
            }
            if (!StructureModel.Layers._bIsCapturingAddDelete)
                StructureModel.Layers.CaptureAddDeleteObject(rhinoDoc, CurrentModel, true, false);
            // Only end nodes not yet marked m_BAKED go through bakeNode, so a node shared by
            // several beams is baked once.
            StrandNode node = CurrentModel.Data.Nodes[e.NodeIds[0]];
            if (node != null && !node.m_BAKED)
                bakeNode(rhinoDoc, node);
            node = CurrentModel.Data.Nodes[e.NodeIds[1]];
            if (node != null && !node.m_BAKED)
                bakeNode(rhinoDoc, node);
            // The centerline is always drawn on the frame layer.
            e.DrawCenterline(rhinoDoc, StructureModel.Layers.FrameLayer.LayerIndex);
            // A solid is drawn only when the 3D option is on. A section with the beam's property
            // number is created first if none exists, so DrawSolid has one to read.
            if (StructureModel.DocOptions.optDraw3D)
            {
                if (CurrentModel.Data.Sections[e.PropertyNumber] == null)
                {
                    STRAND7Sect s = new STRAND7Sect(e.PropertyNumber);
                    CurrentModel.Data.Sections.Add(s);
                }
                e.DrawSolid(rhinoDoc);
            }
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvent = orig;
            return e.Guid;
        }
        /// <summary>
        /// Deletes the beam and then runs releaseNode on each end node. Node IDs are collected
        /// before the beam is deleted. Errors are printed, not rethrown.
        /// </summary>
        public static void releaseElement(int id)
        {
            try
            {
                StructElem elem = CurrentModel.Data.Beams[id];
                List<int> ids = new List<int>();
                if (elem != null)
                {
                    ids.AddRange(elem.NodeIds);
                    CurrentModel.Data.DeleteCurve(elem, false);
                }
                foreach (int i in ids)
                    releaseNode(i);
            }
            catch (Exception e) { ggBasic.printMessage("releaseElement(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// Creates a line between two nodes or returns an existing one. Ends come from node IDs,
        /// points or a curve. Points are matched with NodeLookup, with no tolerance. Returns null
        /// for a degenerate line or after a printed exception.
        /// </summary>
        public static IStructLine allocateLine(int nodeIDOne, int nodeIDTwo, Point3d nPt1, Point3d nPt2, Curve cl, LineAttributes atts)
        {
            validateLicense();
            try
            {
                double scale = GGRhino.GGRhino.lengthScaleCAD();
                int nodeOne = nodeIDOne, nodeTwo = nodeIDTwo;
                int orientID = 0;
                // The node search starts at the ID reserved from atts.mLoNodeID.
                int lowNodeID = CurrentModel.Data.Nodes.reserveID(atts.mLoNodeID);
                bool bFound = false;
                // A point-based end is scaled with lengthScaleCAD, and the node's usage count goes
                // up.
                if (nodeIDOne <= 0 && nPt1 != Point3d.Unset)
                {
                    Point3d pt1 = new Point3d(nPt1.X * scale, nPt1.Y * scale, nPt1.Z * scale);
                    StrandNode node = CurrentModel.Data.NodeLookup(pt1, ref lowNodeID, out bFound);
                    nodeOne = node.ID;
                    node.m_count++;
                }
                if (nodeIDTwo <= 0 && nPt2 != Point3d.Unset)
                {
                    Point3d pt2 = new Point3d(nPt2.X * scale, nPt2.Y * scale, nPt2.Z * scale);
                    StrandNode node2 = CurrentModel.Data.NodeLookup(pt2, ref lowNodeID, out bFound);
                    nodeTwo = node2.ID;
                    node2.m_count++;
                }

                if (cl != null)
                {
                    // The curve is duplicated before its transform to model units, so the caller's
                    // curve is not modified.
                    Curve crv = cl.DuplicateCurve();
                    crv.Transform(GGRhino.GGRhino.mXformFromCAD);

                    StrandNode node = CurrentModel.Data.NodeLookup(crv.PointAtStart, ref lowNodeID, out bFound);
                    nodeOne = node.ID;
                    node.m_count++;
                    StrandNode node2 = CurrentModel.Data.NodeLookup(crv.PointAtEnd, ref lowNodeID, out bFound);
                    nodeTwo = node2.ID;
                    node2.m_count++;
                }
                // orientID stays 0 here. An end left at 0 (no ID, no point, no curve) or both ends
                // on one node returns null. For example, nodeIDOne = 0 with nPt1 unset and no
                // curve gives null.
                if (nodeOne == nodeTwo && orientID == 0)
                    return null;
                if (orientID == nodeOne || orientID == nodeTwo)
                    return null;
                // If the first node is already connected to the second through a line, that line
                // is returned and no duplicate is made.
                StructLine elem = CurrentModel.Data.Nodes[nodeOne].ConnectedTo(nodeTwo);
                if (elem != null)
                    return elem;
                // New line IDs are reserved starting at atts.mLoID, raised to at least 1.
                elem = new StructLine(CurrentModel.Data.Lines.reserveID(Math.Max(1, atts.mLoID)));
                elem.m_nodeIDs = new int[] { nodeOne, nodeTwo };
                CurrentModel.Data.AddLine(elem);
                return elem;
            }
            catch (Exception e) { ggBasic.printMessage(e.Message); }
            return null;
        }
        /// <summary>
        /// Returns an unregistered copy of the stored line, or of the argument when the ID is
        /// unknown.
        /// </summary>
        public static IStructLine duplicateLine(IStructLine line)
        {
            StructLine ret = CurrentModel.Data.Lines[line.ID];
            if (ret == null)
                return new StructLine(line);
            return new StructLine(ret);
        }
        /// <summary>
        /// Adds the line when it is missing, bakes its elements, and bakes both end nodes every
        /// time. Each bakeNode call saves and restores the suspension state itself. The state
        /// recorded here is restored at the end.
        /// </summary>
        public static Guid bakeLine(RhinoDoc rhinoDoc, IStructLine elem)
        {
            bool orig = GGRhinoUtil.Instance.EventWatcher.IsAddEventSuspended();
            StructLine e = CurrentModel.Data.Lines[elem.ID];
            if (e == null)
            {
                e = new StructLine(elem);
                CurrentModel.Data.AddLine(e);
            }
            if (!StructureModel.Layers._bIsCapturingAddDelete)
                StructureModel.Layers.CaptureAddDeleteObject(rhinoDoc, CurrentModel, true, false);
            e.BakeElements(rhinoDoc);
            StrandNode node = CurrentModel.Data.Nodes[e.m_nodeIDs[0]];
            if (node != null)
                bakeNode(rhinoDoc, node);
            node = CurrentModel.Data.Nodes[e.m_nodeIDs[1]];
            if (node != null)
                bakeNode(rhinoDoc, node);
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvent = orig;
            return e.Guid;
        }
        /// <summary>
        /// Removes the curve with this ID from the current model. Errors are printed.
        /// </summary>
        public static void releaseCurve(int id)
        {
            try
            {
                CurrentModel.Data.RemoveCurve(id);
            }
            catch (Exception e) { ggBasic.printMessage("releaseCurve(" + id.ToString() + " ) " + e.Message + " ) " + e.StackTrace); }
        }
        /// <summary>
        /// Bakes a plate. Add events are suspended, a missing plate is created from the argument
        /// and added, the centerline is drawn on the frame layer, and then every node in the
        /// plate's topology is baked.
        /// </summary>
        public static Guid bakeFE(RhinoDoc rhinoDoc, IStructFiniteElement elem)
        {
            bool orig = GGRhinoUtil.Instance.EventWatcher.IsAddEventSuspended();
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvents();
            Strand7AreaElement e = CurrentModel.Data.Plates[elem.ID];
            if (e == null)
            {
                e = new Strand7AreaElement(elem);
                CurrentModel.Data.AddArea(e);
            }
            if (!StructureModel.Layers._bIsCapturingAddDelete)
                StructureModel.Layers.CaptureAddDeleteObject(rhinoDoc, CurrentModel, true, false);
            e.DrawCenterline(rhinoDoc, StructureModel.Layers.FrameLayer.LayerIndex);
            // Nodes are looked up by ID and passed to bakeNode without a null check, so every node
            // ID must exist in the model.
            for (int i = 0; i <= e.NodeIds.GetUpperBound(0); i++)
            {
                StrandNode node = CurrentModel.Data.Nodes[e.NodeIds[i]];
                bakeNode(rhinoDoc, node);
            }
            // The solid is drawn only when the 2D extrusion option is on.
            if (StructureModel.DocOptions.optExtrude2d)
                e.DrawSolid(rhinoDoc);
            GGRhinoUtil.Instance.EventWatcher.SuspendAddEvent = orig;
            return e.Guid;
        }
        /// <summary>
        /// Turns every mesh vertex into a node and every mesh face into a plate through allocateFE.
        /// Returns the plates and, through nodes, the node for each vertex in vertex order.
        /// reshapedFaces collects a marker quad for each face that produced an extra element, or is
        /// null when there are none.
        /// </summary>
        public static List<IStructFiniteElement> MeshGenFE(List<int> propIDs, Mesh mesh, StructElem.StructFiniteElemAtts atts, out List<ZenviNia.Structure.StructNode> nodes, bool triangulate, List<Vector3d> orientations, List<double> rotAngles, IStructNode orientNode, out Mesh reshapedFaces)
        {
            validateLicense();
            // Out values are set first, so the early return still leaves an empty mesh and an
            // empty node list.
            reshapedFaces = new Mesh();
            nodes = new List<ZenviNia.Structure.StructNode>();
            // Without property IDs no plates are made and null is returned.
            if (propIDs == null || propIDs.Count == 0)
                return null;
            // Null per-face lists become empty lists, so each face falls back to angle 0 and an
            // unset orientation.
            List<double> localRotAngles = new List<double>();
            if (rotAngles != null)
                localRotAngles = rotAngles;
            List<Vector3d> localOrientations = new List<Vector3d>();
            if (orientations != null)
                localOrientations = orientations;

            // The node search starts from the low node ID in the attributes, at least 1.
            int lowNodeID = Math.Max(1, atts.mLowNodeID);
            // Vertices are scaled to model units and matched with NodeSearch within atts.mCoincTol
            // scaled the same way. Two vertices within tolerance map to the same node, which then
            // appears twice in nodes and has its count raised twice.
            int numVerts = mesh.Vertices.Count;
            int propID = propIDs[0];
            int[] ids = new int[numVerts];
            IStructFiniteElement extra;
            List<IStructFiniteElement> ret = new List<IStructFiniteElement>(mesh.Faces.Count);

            bool bNew = false;
            double scale = GGRhino.GGRhino.mScaleFromCAD;
            double tol = atts.mCoincTol * scale;
            for (int v = 0; v < numVerts; v++)
            {
                Point3f pt = mesh.Vertices[v];
                StrandNode node = CurrentModel.Data.NodeSearch(new Point3d(pt.X * scale, pt.Y * scale, pt.Z * scale), ref lowNodeID, tol, out bNew);
                node.m_count++;
                nodes.Add(node);
                ids[v] = node.ID;
            }

            // numVerts is reused as the face count.
            numVerts = mesh.Faces.Count;

            Vector3d vOrientation = Vector3d.Unset;
            for (int i = 0; i < numVerts; i++)
            {
                // Faces past the end of propIDs keep the last ID. For example, propIDs {3,5} with
                // four faces gives 3, 5, 5, 5.
                if (i < propIDs.Count)
                    propID = propIDs[i];

                // The angle is written into the caller's atts object for each face, so atts holds
                // the last face's angle afterwards.
                atts.mAngle = i < localRotAngles.Count ? localRotAngles[i] : 0;
                if (i < localOrientations.Count)
                    vOrientation = localOrientations[i];
                else
                    vOrientation = Vector3d.Unset;
                // A triangular RhinoCommon face repeats C as D, so ids[vFour] equals ids[vThree]
                // and allocateFE takes its triangle path.
                MeshFace topo = mesh.Faces.GetFace(i);
                int vOne = topo.A;
                int vTwo = topo.B;
                int vThree = topo.C;
                int vFour = topo.D;
                extra = null;
                // Corner points are Unset because all four corners are given as node IDs.
                ret.Add(allocateFE(propID, ids[vOne], ids[vTwo], ids[vThree], ids[vFour], Point3d.Unset, Point3d.Unset, 
                    Point3d.Unset, Point3d.Unset, orientNode, vOrientation, 0, ref extra, atts, triangulate));
                if (extra != null)
                {
                    ret.Add(extra);
                    Point3f p1 = mesh.Vertices[vOne], p2 = mesh.Vertices[vTwo], p3 = mesh.Vertices[vThree], p4 = mesh.Vertices[vFour];

                    // Shrinks the face to 90% about the average of its four vertices, in document
                    // units. For example, centroid (0,0,0) and vertex (10,0,0) give (9,0,0).
                    Transform shrink = Transform.Scale(new Point3f((p1.X + p2.X + p3.X + p4.X)/4.0f, (p1.Y + p2.Y + p3.Y + p4.Y)/4.0f, (p1.Z + p2.Z + p3.Z + p4.Z)/4.0f), 0.9);
                    Point3d point1 = new Point3d(p1.X, p1.Y, p1.Z), point2 = new Point3d(p2.X, p2.Y, p2.Z), point3 = new Point3d(p3.X, p3.Y, p3.Z), point4 = new Point3d(p4.X, p4.Y, p4.Z);
                    point1.Transform(shrink);
                    point2.Transform(shrink);
                    point3.Transform(shrink);
                    point4.Transform(shrink);
                    // Each marker quad gets four red vertex colors, matching the four vertices
                    // added for it.
                    System.Drawing.Color c = System.Drawing.Color.Red;
                    int count = reshapedFaces.Vertices.Count;
                    reshapedFaces.Vertices.Add(point1);
                    reshapedFaces.Vertices.Add(point2);
                    reshapedFaces.Vertices.Add(point3);
                    reshapedFaces.Vertices.Add(point4);
                    reshapedFaces.VertexColors.Add(c);
                    reshapedFaces.VertexColors.Add(c);
                    reshapedFaces.VertexColors.Add(c);
                    reshapedFaces.VertexColors.Add(c);

                    reshapedFaces.Faces.AddFace(count, count+1, count+2, count+3);
                }
            }
            // When no marker was added, null is returned instead of an empty mesh.
            if (reshapedFaces.Vertices.Count == 0)
                reshapedFaces = null;
            return ret;
        }
        /// <summary>
        /// Remeshes a faceted Brep and turns the mesh into plates with one property. Tolerances
        /// come from the active document when there is one. Otherwise 1e-5 and DEGREES_TO_RADIANS
        /// are used.
        /// </summary>
        public static List<IStructFiniteElement> MeshFacetedBrep(int propID, Brep facetedBrep, StructElem.StructFiniteElemAtts atts, List<Point3d> points, double edgeLength, out List<StructNode> nodes, bool allowNewVertex)
        {
            validateLicense();
            double tol = 0.00001;
            double angle = ggBasic.DEGREES_TO_RADIANS;
            string err = "";
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            if (doc != null)
            {
                tol = doc.ModelAbsoluteTolerance;
                angle = doc.ModelAngleToleranceRadians;
            }
            // The maximum edge length is one tenth of edgeLength. Remesh is switched on, and
            // AllowNewVertex comes from the caller.
            Mesh mesh = BrepMesher.GenerateRemesh(facetedBrep, points, edgeLength, new BrepMesher.BrepMesherOptions(tol)
                {
                    maxEdgeLength = edgeLength / 10,
                    mshAngleTol = angle,
                    AllowNewVertex = allowNewVertex,
                    Remesh = true
                }, ref err);
            // A failed remesh throws with the mesher's error text.
            if (mesh == null)
                throw new Exception(err);
            Mesh dummy = new Mesh();
            // No triangulation, orientations, angles or orientation node are passed. The marker
            // mesh from MeshGenFE is discarded.
            return MeshGenFE(new List<int>() { propID }, mesh, atts, out nodes, false, new List<Vector3d>(), new List<double>(), null, out dummy);
        }
        /// <summary>
        /// Creates one triangle or quad plate. Each corner comes from a node ID or a point. An ID
        /// of zero or less uses the point, which is matched by NodeLookup after scaling and then
        /// replaced by the node's stored point; with the point Unset, the ID stays at zero or less.
        /// Returns null for degenerate corners or any exception.
        /// </summary>
        public static IStructFiniteElement allocateFE(int propID, int nodeIDOne, int nodeIDTwo, int nodeIDThree, int nodeIDFour, Point3d pt1, Point3d pt2, Point3d pt3, Point3d pt4, IStructNode orientNode, Vector3d direction, double orientAngle, ref IStructFiniteElement triAdditional, StructElem.StructFiniteElemAtts atts, bool triangulate)
        {
            validateLicense();
            try
            {
                int nodeOne = nodeIDOne, nodeTwo = nodeIDTwo, nodeThree = nodeIDThree, nodeFour = nodeIDFour;
                double scale = GGRhino.GGRhino.mScaleFromCAD;
                int lowNodeID = atts.mLowNodeID;
                int lowElemID = atts.mLowID;
                int group = atts.mGroup;
                bool dummy = atts.mDummy;
                bool cornersFound = true;
                bool bFound = false;
                if (nodeIDOne <= 0)
                {
                    if (pt1 != Point3d.Unset)
                    {
                        Point3d pt = new Point3d(pt1.X * scale, pt1.Y * scale, pt1.Z * scale);
                        StrandNode node = CurrentModel.Data.NodeLookup(pt, ref lowNodeID, out bFound);
                        nodeOne = node.ID;
                        node.m_count++;
                        pt1 = node.Point;
                    }
                }
                else
                {
                    // A positive ID that is not in the model leaves the point unchanged and clears
                    // cornersFound.
                    StrandNode node = CurrentModel.Data.Nodes[nodeOne];
                    if (node != null)
                        pt1 = node.Point;
                    else
                        cornersFound = false;
                }

                if (nodeIDTwo <= 0)
                {
                    if (pt2 != Point3d.Unset)
                    {
                        Point3d pt = new Point3d(pt2.X * scale, pt2.Y * scale, pt2.Z * scale);
                        StrandNode node = CurrentModel.Data.NodeLookup(pt, ref lowNodeID, out bFound);
                        nodeTwo = node.ID;
                        node.m_count++;
                        pt2 = node.Point;
                    }
                }
                else
                {
                    StrandNode node = CurrentModel.Data.Nodes[nodeTwo];
                    if (node != null)
                        pt2 = node.Point;
                    else
                        cornersFound = false;
                }

                if (nodeIDThree <= 0)
                {
                    if (pt3 != Point3d.Unset)
                    {
                        Point3d pt = new Point3d(pt3.X * scale, pt3.Y * scale, pt3.Z * scale);
                        StrandNode node = CurrentModel.Data.NodeLookup(pt, ref lowNodeID, out bFound);
                        nodeThree = node.ID;
                        node.m_count++;
                        pt3 = node.Point;
                    }
                }
                else
                {
                    StrandNode node = CurrentModel.Data.Nodes[nodeThree];
                    if (node != null)
                        pt3 = node.Point;
                    else
                        cornersFound = false;
                }

                // The fourth corner is looked up by point only when its ID is zero or less and
                // differs from corners one and three. Otherwise it is read by ID, and a missing
                // node clears cornersFound.
                if (nodeFour <= 0 && nodeFour != nodeOne && nodeFour != nodeThree)
                {
                    if (pt4 != Point3d.Unset)
                    {
                        Point3d pt = new Point3d(pt4.X * scale, pt4.Y * scale, pt4.Z * scale);
                        StrandNode node = CurrentModel.Data.NodeLookup(pt, ref lowNodeID, out bFound);
                        nodeFour = node.ID;
                        node.m_count++;
                        pt4 = node.Point;
                    }
                }
                else
                {
                    StrandNode node = CurrentModel.Data.Nodes[nodeFour];
                    if (node != null)
                        pt4 = node.Point;
                    else
                        cornersFound = false;
                }


                // The extra element is always reset, so a caller never sees a value from an
                // earlier call.
                triAdditional = null;
                // A missing fourth corner, or one equal to the first or third, makes a triangle.
                // For example, IDs (4,5,6,6) give a triangle on 4,5,6. Repeated IDs among the
                // first three return null.
                if (nodeFour <= 0 || nodeThree == nodeFour || nodeOne == nodeFour)
                {//tri
                    if (nodeOne == nodeTwo || nodeOne == nodeThree || nodeTwo == nodeThree)
                        return null;
                    else
                    {
                        // The triangle ID is reserved starting at 1, while both quad paths start
                        // at atts.mLowID.
                        Strand7AreaElement elem = new Strand7AreaElement(CurrentModel.Data.Plates.reserveID(1), propID, new int[] { nodeOne, nodeTwo, nodeThree });
                        CurrentModel.Data.AddArea(elem);
                        // Orientation order: an orientation node with the angle; otherwise a valid
                        // direction vector plus the angle; otherwise the angle alone.
                        if (orientNode != null)
                        {
                            elem.OrientNodeIndex = orientNode.ID;
                            elem.InternalRotationAngle = orientAngle;
                        }
                        else if (direction.IsValid)
                            elem.SetRotationFromVector(direction, orientAngle);
                        else
                            elem.InternalRotationAngle = orientAngle;
                        // Group, dummy flag and face support are copied from atts in every branch.
                        elem.mGroupID = group;
                        elem.m_dummy = dummy;
                        elem.FaceSupport = atts.FaceSupport;
                        return elem;
                    }
                }
                else if (!triangulate)
                {
                    Strand7AreaElement elem = new Strand7AreaElement(CurrentModel.Data.Plates.reserveID(lowElemID), propID, new int[] { nodeOne, nodeTwo, nodeThree, nodeFour });
                    CurrentModel.Data.AddArea(elem);
                    if (orientNode != null)
                    {
                        elem.OrientNodeIndex = orientNode.ID;
                        elem.InternalRotationAngle = orientAngle;
                    }
                    else if (direction.IsValid)
                        elem.SetRotationFromVector(direction, orientAngle);
                    else
                        elem.InternalRotationAngle = orientAngle;
                    elem.mGroupID = group;
                    elem.m_dummy = dummy;
                    elem.FaceSupport = atts.FaceSupport;
                    return elem;
                }
                else
                {
                    int plateId = CurrentModel.Data.Plates.reserveID(lowElemID);
                    // cornersFound is false when a corner given by ID was not found in the model. The quad
                    // is still stored with those IDs.
                    if (!cornersFound)
                    {
                        Strand7AreaElement elem = new Strand7AreaElement(plateId, propID, new int[] { nodeOne, nodeTwo, nodeThree, nodeFour });
                        CurrentModel.Data.AddArea(elem);
                        if (orientNode != null)
                        {
                            elem.OrientNodeIndex = orientNode.ID;
                            elem.InternalRotationAngle = orientAngle;
                        }
                        else if (direction.IsValid)
                            elem.SetRotationFromVector(direction, orientAngle);
                        else
                            elem.InternalRotationAngle = orientAngle;
                        elem.mGroupID = group;
                        elem.m_dummy = dummy;
                        elem.FaceSupport = atts.FaceSupport;
                        return elem;
                    }
                    // When all corners are found, the element is also stored as one four-node quad
                    // under the reserved ID.
                    Strand7AreaElement quad = new Strand7AreaElement(plateId, propID, new int[] { nodeOne, nodeTwo, nodeThree, nodeFour });
                    CurrentModel.Data.AddArea(quad);
                    if (orientNode != null)
                    {
                        quad.OrientNodeIndex = orientNode.ID;
                        quad.InternalRotationAngle = orientAngle;
                    }
                    else if (direction.IsValid)
                        quad.SetRotationFromVector(direction, orientAngle);
                    else
                        quad.InternalRotationAngle = orientAngle;
                    quad.mGroupID = group;
                    quad.m_dummy = dummy;
                    quad.FaceSupport = atts.FaceSupport;
                    return quad;
                }
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Returns an unregistered copy of the stored plate, or of the argument when the ID is
        /// unknown.
        /// </summary>
        public static IStructFiniteElement duplicateFE(IStructFiniteElement elem)
        {
            Strand7AreaElement ret = CurrentModel.Data.Plates[elem.ID];
            if (ret == null)
                return new Strand7AreaElement(elem);
            return new Strand7AreaElement(ret);
        }
        /// <summary>
        /// Deletes the plate in two calls. The first passes false, and only then does releaseNode
        /// run for each of its former nodes. The second passes true. Node IDs are copied before the
        /// first delete.
        /// </summary>
        public static void releaseFE(int id)
        {
            try
            {
                Strand7AreaElement e = CurrentModel.Data.Plates[id];
                if (e != null)
                {
                    List<int> ids = e.NodeIds.ToList();
                    CurrentModel.Data.DeletePlate(e, false);
                    foreach (int i in ids)
                        releaseNode(i);
                    CurrentModel.Data.DeletePlate(e, true);
                }
            }
            catch (Exception p) { ggBasic.printMessage("releaseFE(" + id.ToString() + ") " + p.Message + ") " + p.StackTrace); }
        }
        /// <summary>
        /// Creates a Cartesian axis from a valid plane, with its ID reserved starting at loID
        /// raised to at least 2. An invalid plane or an exception returns null.
        /// </summary>
        public static IStructAxis allocateAxis(int loID, string name, Plane plane, STRUCTAXISTYPE type)
        {
            validateLicense();
            int lowAxisID = Math.Max(2, loID);
            try
            {
                if (plane.IsValid)
                {
                    CartesianAxis axis = new CartesianAxis(CurrentModel.Data.Axes.reserveID(lowAxisID), name, plane);
                    CurrentModel.Data.Axes.Add(axis);
                    return axis;
                }
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Removes the axis with this ID. No exception is caught here.
        /// </summary>
        public static void releaseAxis(int id)
        {
            CurrentModel.Data.Axes.Remove(id, false);
        }
        #region Groups
        /// <summary>
        /// The ID is reserved starting at loiD, raised to at least 1. Color.Empty is accepted, as
        /// subGroupExist passes it.
        /// </summary>
        public static StructGroup allocateGroup(int loiD, string name, System.Drawing.Color col)
        {
            validateLicense();
            int id = CurrentModel.Data.Groups.reserveID(Math.Max(1, loiD));
            StructGroup ret = new StructGroup()
            {
                ID = id,
                Name = name,
                Color = col
            };
            CurrentModel.Data.Groups.Add(ret);
            return ret;
        }
        public static void releaseGroup(int id)
        {
            CurrentModel.Data.Groups.Remove(id, false);
        }
        #endregion Groups
        #region Lists
        /// <summary>
        /// Creates a list from ID strings joined with "|". For example, {"1","4"} becomes "1|4".
        /// The list is unpacked before its color is set and before it is added. An empty name
        /// becomes "List-" plus the reserved ID.
        /// </summary>
        public static StructList allocateList(StructListType type, int loiD, string name, List<string> ids, System.Drawing.Color col)
        {
            validateLicense();
            int id = CurrentModel.Data.Lists.reserveID(Math.Max(1, loiD));
            string sName = name;
            if (name == "")
                sName = "List-" + id.ToString();
            string sIn = string.Join("|", ids);
            StructList lst = new StructList(id, sName, type, sIn, CurrentModel);
            lst.unpackList();
            lst.Color = col;
            CurrentModel.Data.Lists.Add(lst);
            return lst;
        }
        /// <summary>
        /// Expands the list against the current model's lists, so references to other lists resolve
        /// there.
        /// </summary>
        public static List<int> expandList(StructList list)
        {
            validateLicense();
            return list.expandList(CurrentModel.Data.Lists);
        }
        /// <summary>
        /// Adds a StructList rebuilt against CurrentModel with the stored list's ID, name, type and
        /// definition. An unknown ID does nothing.
        /// </summary>
        public static void bakeList(int id)
        {
            StructList list = CurrentModel.Data.Lists[id];
            if (list != null)
                CurrentModel.Data.Lists.Add(new StructList(list.ID, list.Name, list.Type, list.Def, CurrentModel));
        }
        public static void releaseList(int id)
        {
            try
            {
                CurrentModel.Data.Lists.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseList( " + id.ToString() + " ) " + e.Message + " ) " + e.StackTrace); }
        }
        #endregion Lists
        #region Loads
        /// <summary>
        /// Builds trib-area topology over the beams and computes node loads for the given load
        /// definitions and cases. The loads are numbered after the highest existing load ID, and
        /// the perimeter curves are returned in document units. tribAreaPerims must not be null,
        /// because its count is read after topology runs.
        /// </summary>
        public static List<StructLoad> tribAreaLoads(List<IStructBeam> elements, List<TribLoadDefinition> loadings, List<StructLoadCase> cases, int maxFaceEdgeCount, double SIscale, Vector3d optLoadDir, bool projected, List<double> areas, List<Curve> tribAreaPerims, double tol)
        {
            validateLicense();
            // A face edge limit of 2 or less means no limit.
            int maxEdgeCount = Int32.MaxValue;
            if (maxFaceEdgeCount > 2)
                maxEdgeCount = maxFaceEdgeCount;
            FE_Topo topo = new FE_Topo(elements, CurrentModel, false, true, true, maxEdgeCount);

            List<StructLoadNode> loadNodes = topo.tribAreaLoads(loadings, cases, optLoadDir, projected, SIscale, tribAreaPerims, areas, tol);
            List<StructLoad> loadNodesConverted = new List<StructLoad>(loadNodes.Count);
            // Loads get consecutive IDs after Loads.Last. For example, Last = 10 with three loads
            // gives 11, 12, 13.
            int maxID = CurrentModel.Data.Loads.Last + 1;
            for (int i = 0; i < loadNodes.Count; i++)
            {
                StructLoadNode n = loadNodes[i];
                n.ID = maxID++;
                CurrentModel.Data.Loads.Add(n);
                loadNodesConverted.Add(n);
            }
            // The perimeter curves in the caller's list are transformed in place to document
            // units; null entries are skipped.
            for (int i = 0; i < tribAreaPerims.Count; i++)
            {
                Curve crv = tribAreaPerims[i];
                if (crv != null)
                {
                    crv.Transform(GGRhino.GGRhino.mXformToCAD);
                    tribAreaPerims[i] = crv;
                }
            }
            return loadNodesConverted;
        }
        /// <summary>
        /// The case's own ID, raised to at least 1, is the starting value for reserveID.
        /// </summary>
        public static int allocateLoadCase(StructLoadCase lc)
        {
            validateLicense();

            // The ID is assigned to the caller's object.
            lc.ID = CurrentModel.Data.LoadCases.reserveID(Math.Max(lc.ID, 1));
            CurrentModel.Data.LoadCases.Add(lc);
            return lc.ID;
        }
        /// <summary>
        /// The ID is reserved from the case's own ID, raised to at least 1. The case is appended to
        /// its task's AnalysisCases when that task exists, and is always added to Analyses.
        /// </summary>
        public static int allocateAnalysisCase(StructAnalysisCase ac)
        {
            validateLicense();
            ac.ID = CurrentModel.Data.Analyses.reserveID(Math.Max(1, ac.ID));
            StructTask task = CurrentModel.Data.Tasks[ac.TaskId];
            if (task != null)
                task.AnalysisCases.Add(ac);
            CurrentModel.Data.Analyses.Add(ac);
            return ac.ID;
        }
        public static void releaseAnalysisCase(int id)
        {
            CurrentModel.Data.Analyses.Remove(id, false);
        }
        public static void releaseLoadCase(int id)
        {
            try
            {
                CurrentModel.Data.LoadCases.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseLoadCase(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// The combination ID is reserved starting at loID, raised to at least 1. The case and
        /// factor lists go to the constructor unchanged.
        /// </summary>
        public static StructLoadCaseCombination allocateCaseCombination(int loID, string name, List<int> cases, List<double> factors)
        {
            validateLicense();
            StructLoadCaseCombination ch = new StructLoadCaseCombination(CurrentModel.Data.Combinations.reserveID(Math.Max(1, loID)), name, cases, factors);
            CurrentModel.Data.Combinations.Add(ch);
            return ch;
        }
        public static void releaseCaseCombination(int id)
        {
            try
            {
                CurrentModel.Data.Combinations.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseCaseCombination(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// Resets the current model's data. The model stays current and registered.
        /// </summary>
        public static void resetDatabase()
        {
            CurrentModel.Data.reset(false);
        }

        /// <summary>
        /// Removes loads in list order. An exception stops the loop, leaves earlier removals in
        /// place, and is printed.
        /// </summary>
        public static void clearLoads(List<int> existing)
        {
            try
            {
                foreach (int i in existing)
                    CurrentModel.Data.Loads.Remove(i, false);
            }
            catch (Exception e) { ggBasic.printMessage("foreach(int i in existing) " + e.Message + "" + e.StackTrace); }
        }
        #endregion Loads
        /// <summary>
        /// Looks a section up by name in the current model.
        /// </summary>
        public static STRAND7Sect findSection(string name)
        {
            return CurrentModel.Data.Sections.getByName(name);
        }
        /// <summary>
        /// Looks a material up by name in the current model.
        /// </summary>
        public static StructMaterial findMaterial(string name)
        {
            return CurrentModel.Data.Materials.getByName(name);
        }
        /// <summary>
        /// Creates a section from a profile object. With no name, the profile's title is used. A
        /// name starting with "cp\" or "global\" is parsed, and the parsed title replaces it when
        /// parsing succeeds.
        /// </summary>
        public static STRAND7Sect allocateSection(StructBaseProperties profile, string name, StructMaterial material, StructPropSec.Parameters prms)
        {
            validateLicense();

            if (string.IsNullOrEmpty(name))
                name = profile.Title;
            else if (name.StartsWith("cp\\") || name.StartsWith("global\\"))
            {
                StructBaseProperties bp = StructBaseProperties.Parse(name);
                if (bp != null)
                    name = bp.Title;
            }
            // The property ID is reserved from prms.UserProID.
            STRAND7Sect prop = new STRAND7Sect(CurrentModel.Data.Sections.reserveProID(prms.UserProID), name, material, prms);
            // A given profile is attached directly. Without one, setSectionProperties must
            // succeed, or null is returned and nothing is added.
            if (profile != null)
                prop.StructProperty = profile;
            else if (!prop.setSectionProperties(profile, name, 1))
                return null;
            CurrentModel.Data.Sections.Add(prop);
            return prop;
        }

        /// <summary>
        /// Creates a section from a profile string. An empty profile makes base properties from
        /// name. Otherwise the string is parsed, and it also becomes the name when name is empty.
        /// </summary>
        public static STRAND7Sect allocateSection(string profile, string name, StructMaterial material, StructPropSec.Parameters prms)
        {
            validateLicense();
            int id = CurrentModel.Data.Sections.reserveProID(prms.UserProID);
            StructBaseProperties sectionProfile = null;
            if (string.IsNullOrEmpty(profile))
                sectionProfile = new StructBaseProperties(name);
            else
            {
                sectionProfile = StructBaseProperties.Parse(profile);
                if (sectionProfile != null && string.IsNullOrEmpty(name))
                    name = profile;
            }
            // Throws when neither argument gives a name.
            if (string.IsNullOrEmpty(name))
                throw new Exception("Both 'name' and 'profile' cannot be null");
            if (name.StartsWith("cp\\") || name.StartsWith("global\\"))
            {
                StructBaseProperties bp = StructBaseProperties.Parse(name);
                if (bp != null)
                    name = bp.Title;
            }
            // A profile string that does not parse returns null without adding a section.
            if (sectionProfile == null)
                return null;

            STRAND7Sect ret = new STRAND7Sect(id, name, material, prms);
            ret.Name = name;
            ret.StructProperty = sectionProfile;
            // The section is marked as not integrated, and its definition is set to the final
            // name.
            ret.m_integrated = false;
            ret.Def = name;
            CurrentModel.Data.Sections.Add(ret);
            return ret;
        }

        /// <summary>
        /// Creates a section by measuring a Rhino geometry profile. The profile is duplicated, so
        /// the caller's object is not changed. A failed measurement returns null and adds nothing.
        /// </summary>
        public static STRAND7Sect allocateSection(GeometryBase profile, string name, StructMaterial material, StructPropSec.Parameters prms)
        {
            validatePartialLicense();

            STRAND7Sect ret = new STRAND7Sect(CurrentModel.Data.Sections.reserveProID(prms.UserProID), name, material, prms);

            GeometryBase toSI = profile.Duplicate();
            // A user tolerance below 1e-9 becomes 0.0001. The angle tolerance comes from the
            // active document when one is open.
            double tol = prms.UserTolerance;
            if (tol < 0.000000001)
                tol = 0.0001;
            double angleTol = ggBasic.DEGREES_TO_RADIANS;
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            if (doc != null)
                angleTol = doc.ModelAngleToleranceRadians;
            if (!ret.setSectionPropertiesUsingRhino(toSI, tol, angleTol))
                return null;
            CurrentModel.Data.Sections.Add(ret);
            return ret;
        }
        /// <summary>
        /// When id equals the section count, the last section is removed. Any other id adds a dummy
        /// section with that ID. For example, with five sections, id 5 removes index 4 and id 3
        /// adds a dummy for 3. Errors are printed.
        /// </summary>
        public static void releaseSectionProperty(int id)
        {
            try
            {
                if (id == CurrentModel.Data.Sections.Count)
                    CurrentModel.Data.Sections.RemoveAt(id - 1);
                else
                {
                    STRAND7Sect deleted = new STRAND7Sect(id);
                    deleted.m_dummy = true;
                    CurrentModel.Data.Sections.Add(deleted);
                }
            }
            catch (Exception e) { ggBasic.printMessage("releaseSectionProperty(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// Applies the single-ID rule in list order, reading the count again for each ID. For
        /// example, with five sections, {5,4} removes 5, which makes the count 4, and then removes
        /// 4 too.
        /// </summary>
        public static void releaseSectionProperty(List<int> ids)
        {
            try
            {
                for(int i = 0; i < ids.Count; i++)
                {
                    int id = ids[i];
                    if (id == CurrentModel.Data.Sections.Count)
                        CurrentModel.Data.Sections.RemoveAt(id - 1);
                    else
                    {
                        STRAND7Sect deleted = new STRAND7Sect(id);
                        deleted.m_dummy = true;
                        CurrentModel.Data.Sections.Add(deleted);
                    }
                }
            }
            catch (Exception e) { ggBasic.printMessage("releaseSectionProperty(List<int> ids) " + e.Message + "" + e.StackTrace); }
        }
        /// <summary>
        /// Matrix spring. loid goes to reserveID unclamped, and an empty name becomes "Spring-"
        /// plus the ID.
        /// </summary>
        public static StructObj allocateSpringProp(int loid, string name, System.Drawing.Color col, int axis, StructSpringMatrix matrix, double damping)
        {
            validateLicense();
            int id = CurrentModel.Data.Springs.reserveID(loid);
            StructPropSpring ret = new StructPropSpring(id, string.IsNullOrEmpty(name) ? "Spring-" + id.ToString() : name, col, axis, matrix, damping);
            CurrentModel.Data.Springs.Add(ret);
            return ret;
        }
        /// <summary>
        /// Lockup spring built with type LOCKUP. Default name "Lockup-" plus the ID.
        /// </summary>
        public static StructObj allocateSpringProp(int loid, string name, System.Drawing.Color col, int axis, double posLockUP, double negLockUp, double stiffness, double damping)
        {
            validateLicense();
            int id = CurrentModel.Data.Springs.reserveID(loid);
            StructPropSpring ret = new StructPropSpring(id, string.IsNullOrEmpty(name) ? "Lockup-" + id.ToString() : name, col, axis, StructPropSpring.TYPE.LOCKUP, posLockUP, negLockUp, stiffness, damping);
            CurrentModel.Data.Springs.Add(ret);
            return ret;
        }
        public static StructObj allocateSpringProp(int loid, string name, System.Drawing.Color col, int axis, StructPropSpring.AXIALTYPE type, double stiffness, double damping)
        {
            validateLicense();
            int id = CurrentModel.Data.Springs.reserveID(loid);
            StructPropSpring.TYPE sType;
            // Axial type mapping: TENSION_COMPRESSION stays as it is, COMPRESSION becomes
            // COMPRESSION_ONLY, and any other value becomes TENSION_ONLY.
            if (type == StructPropSpring.AXIALTYPE.TENSION_COMPRESSION)
                sType = StructPropSpring.TYPE.TENSION_COMPRESSION;
            else if (type == StructPropSpring.AXIALTYPE.COMPRESSION)
                sType = StructPropSpring.TYPE.COMPRESSION_ONLY;
            else
                sType = StructPropSpring.TYPE.TENSION_ONLY;
            StructPropSpring ret = new StructPropSpring(id, string.IsNullOrEmpty(name) ? "Axial-" + id.ToString() : name, col, axis, sType, stiffness, damping);
            CurrentModel.Data.Springs.Add(ret);
            return ret;
        }
        /// <summary>
        /// Uncoupled spring with translational or rotational x, y and z values. Default name
        /// "Uncoupled-" plus the ID.
        /// </summary>
        public static StructObj allocateSpringProp(int loid, string name, System.Drawing.Color col, int axis, bool translational, double x, double y, double z, double damping)
        {
            validateLicense();
            int id = CurrentModel.Data.Springs.reserveID(loid);
            StructPropSpring ret = new StructPropSpring(id, string.IsNullOrEmpty(name) ? "Uncoupled-" + id.ToString() : name, col, axis, translational, 0, x, 0, y, 0, z, damping);
            CurrentModel.Data.Springs.Add(ret);
            return ret;
        }
        /// <summary>
        /// General coupled spring with three translational and three rotational values. Default
        /// name "Coupled-" plus the ID.
        /// </summary>
        public static StructObj allocateSpringPropGeneral(int loid, string name, System.Drawing.Color col, int axis, double x, double y, double z, double xx, double yy, double zz, double damping)
        {
            validateLicense();

            int id = CurrentModel.Data.Springs.reserveID(loid);
            StructPropSpring ret = new StructPropSpring(id, string.IsNullOrEmpty(name) ? "Coupled-" + id.ToString() : name, col, axis, StructPropSpring.TYPE.GENERAL, x, 0, y, 0, z, 0, xx, 0, yy, 0, zz, 0, damping);
            CurrentModel.Data.Springs.Add(ret);
            return ret;
        }
        /// <summary>
        /// Registers a caller-built spring. Its ID is reserved from its own ID, raised to at least
        /// 1, and written back onto it.
        /// </summary>
        public static StructObj allocateSpringProp(StructPropSpring spring)
        {
            validateLicense();
            spring.ID = CurrentModel.Data.Springs.reserveID(Math.Max(1, spring.ID));
            CurrentModel.Data.Springs.Add(spring);
            return spring;
        }

        /// <summary>
        /// Removes the spring property with this ID. Errors are printed.
        /// </summary>
        public static void releaseSpringProperty(int id)
        {
            try
            {
                CurrentModel.Data.Springs.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseSectionProperty(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// An ID of 0 is replaced by one reserved from 1. Any other ID is kept as given. A
        /// reference material is marked EXTERNAL after it is added.
        /// </summary>
        public static int allocateMaterial(StructMaterial sm, bool isReference = false)
        {
            validateLicense();
            if (sm.ID == 0)
            {
                sm.ID = CurrentModel.Data.Materials.reserveID(1);
            }
            CurrentModel.Data.Materials.Add(sm);
            if (isReference)
                sm.Status = StructObj.STATUS.EXTERNAL;
            return sm.ID;
        }
        public static void releaseMaterial(int id)
        {
            try
            {
                CurrentModel.Data.Materials.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("releaseMaterial(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }

        /// <summary>
        /// Writes the reserved ID onto the property and returns it. loID goes to reserveID
        /// unclamped.
        /// </summary>
        public static int allocate2dProp(STRAND7Prop2d p, int loID)
        {
            validateLicense();
            int id = CurrentModel.Data.Props2d.reserveID(loID);
            p.ID = id;
            CurrentModel.Data.Props2d.Add(p);
            return id;
        }
        /// <summary>
        /// Keeps a non-zero ID as given; only 0 is replaced by one reserved from 1.
        /// </summary>
        public static void allocate2dProp(STRAND7Prop2d p)
        {
            validateLicense();
            if (p.ID == 0)
                p.ID = CurrentModel.Data.Props2d.reserveID(1);
            CurrentModel.Data.Props2d.Add(p);
        }
        /// <summary>
        /// Creates a named placeholder property marked EXTERNAL, with its ID reserved from 1.
        /// </summary>
        public static STRAND7Prop2d allocate2dPropByRef(string name)
        {
            validateLicense();
            STRAND7Prop2d ret = new STRAND7Prop2d(CurrentModel.Data.Props2d.reserveID(1), name);
            ret.Status = StructObj.STATUS.EXTERNAL;
            CurrentModel.Data.Props2d.Add(ret);
            return ret;
        }
        /// <summary>
        /// Removes the 2D property with this ID. Errors are printed.
        /// </summary>
        public static void release2dProp(int id)
        {
            try
            {
                CurrentModel.Data.Props2d.Remove(id, false);
            }
            catch (Exception e) { ggBasic.printMessage("release2dProp(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// Removes the 3D property with this ID, with no exception handling.
        /// </summary>
        public static void release3dProp(int id)
        {
            CurrentModel.Data.Props3d.Remove(id, false);
        }
        /// <summary>
        /// Deletes the solid, then deletes each of its former nodes directly with DeleteNode rather
        /// than through releaseNode. DeleteSolid is called again with true afterwards. Errors are
        /// printed.
        /// </summary>
        public static void releaseSolid(int id)
        {
            try
            {
                Strand7SolidElement s = CurrentModel.Data.Solids[id];
                List<int> ids = new List<int>();
                if (s != null)
                {
                    ids.AddRange(s.NodeIds);
                    CurrentModel.Data.DeleteSolid(s, false);
                    foreach (int i in ids)
                    {
                        StrandNode node = CurrentModel.Data.Nodes[i];
                        if (node != null)
                            CurrentModel.Data.DeleteNode(node);
                    }
                }
                CurrentModel.Data.DeleteSolid(s, true);
            }
            catch (Exception e) { ggBasic.printMessage("releaseSolid(" + id.ToString() + ") " + e.Message + ") " + e.StackTrace); }
        }
        /// <summary>
        /// Creates one node load for the node and load case and returns it in a one-item list. Its
        /// ID is reserved from 1.
        /// </summary>
        public static List<StructLoadNode> allocateLoadNode(IStructNode node, StructLoadCase lc, Vector3d dir, Vector3d moment, string name = "")
        {
            validateLicense();

            List<StructLoadNode> ret = new List<StructLoadNode>();
            int counter = CurrentModel.Data.Loads.reserveID(1);

            StructLoadNode load = new StructLoadNode(node.ID, lc.ID, 0, dir, moment);
            load.ID = counter;
            ret.Add(load);
            CurrentModel.Data.Loads.Add(load);
            return ret;
        }
        /// <summary>
        /// Expands the definition as a NODE list and creates one load per node ID. After each add,
        /// the next ID is reserved starting from the one just used.
        /// </summary>
        public static List<StructLoadNode> allocateLoadNode(StructList nodes, StructLoadCase lc, Vector3d dir, Vector3d moment, string name = "")
        {
            validateLicense();
            List<StructLoadNode> ret = new List<StructLoadNode>();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            StructList actual = new StructList(0, "", StructListType.NODE, nodes.Def, CurrentModel);
            List<int> ids = actual.expandList(CurrentModel.Data.Lists);
            foreach (int i in ids)
            {
                StructLoadNode load = new StructLoadNode(i, lc.ID, 0, dir, moment);
                load.ID = counter;
                ret.Add(load);
                CurrentModel.Data.Loads.Add(load);
                counter = CurrentModel.Data.Loads.reserveID(counter);
            }
            return ret;
        }

        /// <summary>
        /// Single plate pressure load with an ID reserved from 1. This overload has no license
        /// check.
        /// </summary>
        public static StructLoad allocateLoad2dFace(IStructFiniteElement area, StructLoadCase lc, double pressure)
        {
            int counter = CurrentModel.Data.Loads.reserveID(1);

            StructLoad2DFace load = new StructLoad2DFace(lc.ID, area.ID, pressure);
            load.ID = counter;
            CurrentModel.Data.Loads.Add(load);
            counter = CurrentModel.Data.Loads.reserveID(counter);
            return load;
        }
        /// <summary>
        /// One pressure load per expanded element ID. Each ID is reserved starting from the
        /// previous one, beginning at 1.
        /// </summary>
        public static List<StructLoad> allocateLoad2dFace(StructList elems, StructLoadCase lc, double pressure)
        {
            List<StructLoad> ret = new List<StructLoad>();
            int counter = 1;
            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            foreach (int i in ids)
            {
                StructLoad2DFace load = new StructLoad2DFace(lc.ID, i, pressure);
                load.ID = counter = CurrentModel.Data.Loads.reserveID(counter);
                ret.Add(load);
                CurrentModel.Data.Loads.Add(load);
            }
            return ret;
        }
        /// <summary>
        /// Checks ValidateBasic instead of validateLicense, and throws with its own message on
        /// failure.
        /// </summary>
        public static List<StructLoad> allocateLoadBeamUDL(StructList elems, StructLoadCase lc, AxisReference axis, DIRECTION dir, double load, bool projected)
        {
            if (Licensing.Current.ValidateBasic() != Licensing.VALIDATE.FREE)
            {
                if (STRAND7_DLL_Valid)
                    LicenseError();
                throw new Exception(EmbeddedStringTable.LookupString(16441) + ProductInfo.LicenseMessage);
            }

            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            int counter = 1;
            List<StructLoad> ret = new List<StructLoad>();
            for (int i = 0; i < ids.Count; i++)
            {
                // The LOCAL axis reference becomes the local flag. Each load ID is reserved from
                // the previous one.
                StructLoadBeamUDL l = new StructLoadBeamUDL(ids[i], lc, axis == AxisReference.LOCAL, projected, dir, load);
                l.ID = counter = CurrentModel.Data.Loads.reserveID(counter);
                CurrentModel.Data.Loads.Add(l);
                ret.Add(l);
            }
            return ret;
        }

        /// <summary>
        /// Single UDL with an ID reserved from 1 and the given name.
        /// </summary>
        public static StructLoad allocateLoadBeamUDL(IStructBeam elem, StructLoadCase lc, AxisReference axis, DIRECTION dir, double load, bool projected, string name = "")
        {
            validateLicense();

            int counter = CurrentModel.Data.Loads.reserveID(1);

            StructLoadBeamUDL l = new StructLoadBeamUDL(elem.ID, lc, axis == AxisReference.LOCAL, projected, dir, load);
            l.ID = counter;
            l.Name = name;
            CurrentModel.Data.Loads.Add(l);
            return l;
        }


        /// <summary>
        /// Single patch load on one beam, with its ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadBeamPatch(IStructBeam elem, StructLoadCase lc, bool local, bool projected, DIRECTION dir, double loadStart, double pos1, double load1, double pos2, double load2, double loadEnd)
        {
            validateLicense();

            int counter = CurrentModel.Data.Loads.reserveID(1);

            StructLoadDistributed ret = new StructLoadDistributed(elem.ID, lc.ID, local, projected, dir, loadStart, pos1, load1, load2, pos2, loadEnd);
            ret.ID = counter;
            CurrentModel.Data.Loads.Add(ret);
            return ret;
        }

        /// <summary>
        /// One patch load per expanded ID. The temporary list is built without a model argument,
        /// and each new ID is reserved from 1 after the previous load is added.
        /// </summary>
        public static List<StructLoad> allocateLoadBeamPatch(StructList elems, StructLoadCase lc, bool local, bool projected, DIRECTION dir, double loadStart, double pos1, double load1, double pos2, double load2, double loadEnd)
        {
            validateLicense();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            List<StructLoad> ret = new List<StructLoad>();
            StructList list = new StructList(elems.ID, elems.Name, elems.Type, elems.Def);
            List<int> generic = list.expandList(CurrentModel.Data.Lists);
            for (int i = 0; i < generic.Count; i++)
            {
                StructLoadDistributed l = new StructLoadDistributed(generic[i], lc.ID, local, projected, dir, loadStart, pos1, load1, load2, pos2, loadEnd);
                l.ID = counter;
                CurrentModel.Data.Loads.Add(l);
                ret.Add(l);
                counter = CurrentModel.Data.Loads.reserveID(1);
            }
            return ret;
        }
        /// <summary>
        /// Expands the given list itself, not a rebuilt copy. Prestress load IDs are reserved in
        /// sequence starting at 1.
        /// </summary>
        public static List<StructLoadBeamPrestress> allocateLoadBeamPrestress(StructList elems, StructLoadCase lc, double load)
        {
            validateLicense();
            List<int> generic = elems.expandList(CurrentModel.Data.Lists);
            List<StructLoadBeamPrestress> ret = new List<StructLoadBeamPrestress>();
            int counter = 1;
            foreach (int id in generic)
            {
                StructLoadBeamPrestress p = new StructLoadBeamPrestress(id, lc.ID, load);
                p.ID = counter = CurrentModel.Data.Loads.reserveID(counter);
                CurrentModel.Data.Loads.Add(p);
                ret.Add(p);
            }
            return ret;
        }
        /// <summary>
        /// Single prestress load with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadBeamPrestress(IStructBeam beam, StructLoadCase lc, double load)
        {
            validateLicense();

            StructLoad p = new StructLoadBeamPrestress(beam.ID, lc.ID, load);
            p.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(p);
            return p;
        }
        /// <summary>
        /// One strain load per expanded ID, with IDs reserved in sequence from 1.
        /// </summary>
        public static List<StructLoad> allocateLoadBeamStrain(StructList elems, StructLoadCase lc, double load)
        {
            validateLicense();

            List<int> generic = elems.expandList(CurrentModel.Data.Lists);
            List<StructLoad> ret = new List<StructLoad>();
            int counter = 1;
            foreach (int id in generic)
            {
                StructLoadBeamStrain p = new StructLoadBeamStrain(id, lc.ID, load);
                p.ID = counter = CurrentModel.Data.Loads.reserveID(counter);
                CurrentModel.Data.Loads.Add(p);
                ret.Add(p);
            }
            return ret;
        }
        /// <summary>
        /// Single strain load with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadBeamStrain(IStructBeam beam, StructLoadCase lc, double load)
        {
            validateLicense();

            StructLoadBeamStrain p = new StructLoadBeamStrain(beam.ID, lc.ID, load);
            p.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(p);
            return p;
        }
        /// <summary>
        /// One temperature load per expanded ID. Each ID is reserved from 1 after the previous load
        /// is added.
        /// </summary>
        public static List<StructLoad> allocateLoadBeamThermal(StructList elems, StructLoadCase lc, StructLoadBeamTemp.TYPE type, double load)
        {
            validateLicense();

            List<int> generic = elems.expandList(CurrentModel.Data.Lists);
            List<StructLoad> ret = new List<StructLoad>();
            foreach (int id in generic)
            {
                StructLoad p = new StructLoadBeamTemp(id, lc.ID, type, load);
                p.ID = CurrentModel.Data.Loads.reserveID(1);
                CurrentModel.Data.Loads.Add(p);
                ret.Add(p);
            }
            return ret;
        }
        /// <summary>
        /// Single temperature load with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadBeamThermal(IStructBeam beam, StructLoadCase lc, StructLoadBeamTemp.TYPE type, double load)
        {
            validateLicense();

            StructLoad ret = new StructLoadBeamTemp(beam.ID, lc.ID, type, load);
            ret.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(ret);
            return ret;
        }
        #region Exports
        /// <summary>
        /// Writes the current model to filepath in the requested format version.
        /// </summary>
        public static bool saveModel(string filepath, Strand7Version version)
        {
            validateLicense();
            return CurrentModel.BakeDocument(filepath, version);
        }
        /// <summary>
        /// Runs each extractor against the results at path and appends one entry per extractor. For
        /// 1D forces and node reaction forces, a single result object is wrapped in a list. Always
        /// returns true.
        /// </summary>
        public static bool query(string path, List<ResultsExtract> extractResults, List<List<object>> results, ref string log)
        {
            foreach (ResultsExtract extract in extractResults)
            {
                if (extract is ResultsExtract1dForces)
                    results.Add(new List<object>() { extract.GetResultObject(path, log) });
                else if (extract is ResultsExtractNodeReactionF)
                    results.Add(new List<object>() { extract.GetResultObject(path, log) });
                else
                    results.Add(extract.GetResultObjects(path, log));
            }
            // Every geometry result in the list is transformed to document units in place,
            // including entries that were already in the list before this call.
            for (int i = 0; i < results.Count; i++)
                foreach (object o in results[i])
                {
                    GeometryBase g = o as GeometryBase;
                    if (g != null)
                        g.Transform(GGRhino.GGRhino.mXformToCAD);
                }
            return true;

        }
        #endregion Exports
        /// <summary>
        /// Generate STRAND7AttachmentLink's for beam elements and nodes with a distance within a threshold
        /// </summary>
        public static List<STRAND7AttachmentLink> generateAttachmentLinkBeams(List<IStructBeam> elements, List<StructNode> nodes, STRAND7AttachmentLink.Connectivity connectivity, double seekThreshold)
        {
            List<Point3d> testnodes = nodes.ConvertAll(x => x.Point);
            List<STRAND7AttachmentLink> ret = new List<STRAND7AttachmentLink>();
            int counter = 0;
            StructureArray<StructConstraint> cons = CurrentModel.Data.Constraints;
            // Squared distances are compared so no square root is needed for each pair.
            double seekThresholdsq = seekThreshold * seekThreshold;
            foreach (IStructBeam elem in elements)
            {
                Line line = (elem as StructElem).GetAxisLine();
                double length = line.Length;
                int nodeOne = elem.NodeA;
                int nodeTwo = elem.NodeB;
                for (int i = 0; i < nodes.Count; i++)
                {
                    int nodeID = nodes[i].ID;
                    if (nodeID == nodeOne) continue;
                    if (nodeID == nodeTwo) continue;
                    Point3d test = testnodes[i];
                    // The closest point is kept on the finite segment.
                    Point3d closest = line.ClosestPoint(test, true);
                    if (closest.DistanceToSquared(test) < seekThresholdsq)
                    {
                        // Constraint IDs are reserved starting at 0 for the first link and from
                        // the last ID used after that.
                        int id = cons.reserveID(counter);

                        double d = closest.DistanceTo(line.From);
                        // The position along the beam is mapped to [-1, 1]: start -1, middle 0,
                        // end 1. For example, length 10 and distance 2.5 from the start give -0.5.
                        double loc = -1 + 2 * (d / length);

                        STRAND7AttachmentLink rel = new STRAND7AttachmentLink(id, nodeID, elem.ID, loc, connectivity);
                        ret.Add(rel);
                        cons.Add(rel);
                        counter = id;
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Removes each constraint ID in order. No exception is caught.
        /// </summary>
        public static void releaseAttachmentLinks(List<int> ids)
        {
            foreach (int id in ids)
                CurrentModel.Data.Constraints.Remove(id, false);
        }
        /// <summary>
        /// Rigid link between two nodes in the given plane. The ID is reserved from 1, and any
        /// exception returns null.
        /// </summary>
        public static StructObj allocateRigidConstraint(int nodeA, int nodeB, STRAND7LinkPlane plane, int group)
        {
            validateLicense();
            try
            {
                Strand7LinkConstraint rigid = new Strand7LinkConstraint(nodeA, nodeB, plane, group);
                rigid.ID = CurrentModel.Data.Constraints.reserveID(1);
                CurrentModel.Data.Constraints.Add(rigid);
                return rigid;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Master-slave link with one fix type per freedom. The ID is reserved from 1, and any
        /// exception returns null.
        /// </summary>
        public static StructObj allocateMasterSlaveConstraint(int master, int slave, STRAND7FixType DXtype, STRAND7FixType DYtype, STRAND7FixType DZtype, STRAND7FixType RXtype, STRAND7FixType RYtype, STRAND7FixType RZtype, int group)
        {
            validateLicense();
            try
            {
                Strand7MasterSlaveLink shell = new Strand7MasterSlaveLink(master, slave, DXtype, DYtype, DZtype, RXtype, RYtype, RZtype, group);
                shell.ID = CurrentModel.Data.Constraints.reserveID(1);
                CurrentModel.Data.Constraints.Add(shell);
                return shell;
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Same as the master-slave link but for several slave nodes in one constraint.
        /// </summary>
        public static StructObj allocateMasterSlaveConstraintMulti(int master, List<int> slaves, STRAND7FixType DXtype, STRAND7FixType DYtype, STRAND7FixType DZtype, STRAND7FixType RXtype, STRAND7FixType RYtype, STRAND7FixType RZtype, int group)
        {
            validateLicense();
            try
            {
                MasterSlaveLink2 multi = new MasterSlaveLink2(master, slaves, DXtype, DYtype, DZtype, RXtype, RYtype, RZtype, group);
                multi.ID = CurrentModel.Data.Constraints.reserveID(1);
                CurrentModel.Data.Constraints.Add(multi);
                return multi;
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Returns the IDs of named lists whose names are not in lists, each preceded by a newline.
        /// For example, lists A (ID 1) and B (ID 2) with input {"A"} give "\n2". A null input
        /// returns all named lists.
        /// </summary>
        public static string ListDiff(List<string> lists)
        {
            StructureArray<StructList> data = CurrentModel.Data.Lists;
            string ret = "";
            if (lists != null)
            {
                foreach (StructList l in data)
                    if (l != null && l.Name != null && !lists.Contains(l.Name))
                        ret += "\n" + l.ID.ToString();
            }
            else
            {
                foreach (StructList l in data)
                    if (l != null && l.Name != null)
                        ret += "\n" + l.ID.ToString();
            }
            return ret;
        }
        /// <summary>
        /// nametest must contain a backslash. The group name is the text between the first
        /// backslash and the next one, so "a\b\c" gives "b". When no group has exactly that name
        /// (case-sensitive), a group is created with Color.Empty. An empty name skips the search
        /// and still creates one.
        /// </summary>
        public static void subGroupExist(string nametest)
        {
            bool bIs = false;
            string name = nametest.Split('\\')[1];
            if (name != "")
            {
                foreach (StructGroup group in CurrentModel.Data.Groups.OfType<StructGroup>())
                {
                    if (string.Compare(group.Name, name, false) == 0)
                    {
                        bIs = true;
                        break;
                    }
                }
            }
            if (!bIs)
                allocateGroup(1, name, System.Drawing.Color.Empty);
        }

        /// <summary>
        /// Keeps the stage's ID unless it is zero or less or already used; in those cases a new ID
        /// is reserved from 1.
        /// </summary>
        public static int allocateStage(StructStage st)
        {
            validateLicense();
            if (st.ID <= 0 || CurrentModel.Data.Stages[st.ID] != null)
                st.ID = CurrentModel.Data.Stages.reserveID(1);
            CurrentModel.Data.Stages.Add(st);
            return st.ID;
        }
        public static void releaseStage(int id)
        {
            CurrentModel.Data.Stages.Remove(id, false);
        }
        #region Spectral
        /// <summary>
        /// Spectral direction load with an ID reserved from 1, added to the loads collection.
        /// </summary>
        public static StructLoad allocateLoadSpectralDirectionVector(string name, Vector3d vector, STRAND7Table table)
        {
            validateLicense();

            STRAND7SpectralDirectionVector load = new STRAND7SpectralDirectionVector(name, vector, table);
            load.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(load);
            return load;
        }

        /// <summary>
        /// Spectral load factors for the given cases and tables, with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadSpectralLoadFactor(string name, List<int> loadCases, List<STRAND7Table> tables)
        {
            validateLicense();
            STRAND7SpectralLoadFactor load = new STRAND7SpectralLoadFactor(name, loadCases, tables);
            load.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(load);
            return load;
        }

        /// <summary>
        /// Non-structural mass on one plate, with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoad2dNonStrMass(IStructFiniteElement area, StructLoadCase lc, double mass, double dynFactor, Vector3d offset)
        {
            validateLicense();

            STRAND7PlateNonStrMass load = new STRAND7PlateNonStrMass(area.ID, lc.ID, mass, dynFactor, offset);
            load.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(load);
            return load;
        }
        /// <summary>
        /// One plate mass load per expanded element ID. Each next ID is reserved from the one just
        /// used.
        /// </summary>
        public static List<StructLoad> allocateLoad2dNonStrMass(StructList elems, StructLoadCase lc, double mass, double dynFactor, Vector3d offset)
        {
            validateLicense();

            List<StructLoad> ret = new List<StructLoad>();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            foreach (int i in ids)
            {
                STRAND7PlateNonStrMass load = new STRAND7PlateNonStrMass(i, lc.ID, mass, dynFactor, offset);
                load.ID = counter;
                ret.Add(load);
                CurrentModel.Data.Loads.Add(load);
                counter = CurrentModel.Data.Loads.reserveID(counter);
            }
            return ret;
        }
        /// <summary>
        /// Vector pressure on one plate, with the projected flag. This overload has no license
        /// check.
        /// </summary>
        public static StructLoad allocateLoad2dFace(IStructFiniteElement area, StructLoadCase lc, Vector3d pressure, bool projected)
        {
            StructLoad2DFace load = new StructLoad2DFace(lc.ID, area.ID, projected, pressure);
            load.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(load);
            return load;
        }
        /// <summary>
        /// One vector pressure load per expanded element ID, with IDs reserved in sequence from 1.
        /// </summary>
        public static List<StructLoad> allocateLoad2dFace(StructList elems, StructLoadCase lc, Vector3d pressure, bool projected)
        {
            List<StructLoad> ret = new List<StructLoad>();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            foreach (int i in ids)
            {
                StructLoad2DFace load = new StructLoad2DFace(lc.ID, i, projected, pressure);
                load.ID = counter;
                ret.Add(load);
                CurrentModel.Data.Loads.Add(load);
                counter = CurrentModel.Data.Loads.reserveID(counter);
            }
            return ret;
        }
        /// <summary>
        /// The orientNode flag is true when the plate's shapeName equals "xyz", ignoring case.
        /// </summary>
        public static StructLoad allocatePatchType(IStructFiniteElement area, STRAND7PlatePatchType.PATCHTYPE patchType, STRAND7PlatePatchType.EDGESELECT edgeSelect, double[] edgeFactors)
        {
            bool orientNode = string.Compare(CurrentModel.Data.Plates.getByID(area.ID).shapeName, "xyz", true) == 0;

            STRAND7PlatePatchType load = new STRAND7PlatePatchType(area.ID, patchType, edgeSelect, orientNode, edgeFactors);
            load.ID = CurrentModel.Data.Loads.reserveID(1);
            CurrentModel.Data.Loads.Add(load);
            return load;
        }
        /// <summary>
        /// Applies the patch type to every expanded element ID. The "xyz" test is made for each
        /// plate separately.
        /// </summary>
        public static List<StructLoad> allocatePatchType(StructList elems, STRAND7PlatePatchType.PATCHTYPE patchType, STRAND7PlatePatchType.EDGESELECT edgeSelect, double[] edgeFactors)
        {
            List<StructLoad> ret = new List<StructLoad>();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            foreach (int i in ids)
            {
                bool orientNode = string.Compare(CurrentModel.Data.Plates.getByID(i).shapeName, "xyz", true) == 0;
                STRAND7PlatePatchType load = new STRAND7PlatePatchType(i, patchType, edgeSelect, orientNode, edgeFactors);
                load.ID = counter;
                ret.Add(load);
                CurrentModel.Data.Loads.Add(load);
                counter = CurrentModel.Data.Loads.reserveID(counter);
            }
            return ret;
        }
        /// <summary>
        /// ValidateBasic check. One point force at (u, v) per expanded element ID, with IDs
        /// reserved in sequence.
        /// </summary>
        public static List<StructLoad> allocateLoad2dPoint(StructList elems, StructLoadCase lc, Vector3d force, double u, double v)
        {
            if (Licensing.Current.ValidateBasic() != Licensing.VALIDATE.FREE)
            {
                if (STRAND7_DLL_Valid)
                    LicenseError();
                throw new Exception(EmbeddedStringTable.LookupString(17268) + ProductInfo.LicenseMessage);
            }

            List<StructLoad> ret = new List<StructLoad>();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            foreach (int i in ids)
            {
                StructLoadDistributionVector load = new StructLoadDistributionVector(lc.ID, i, force, u, v);
                load.ID = counter;
                ret.Add(load);
                CurrentModel.Data.Loads.Add(load);
                counter = CurrentModel.Data.Loads.reserveID(counter);
            }
            return ret;
        }
        /// <summary>
        /// Single-plate version. The result is still returned as a one-item list.
        /// </summary>
        public static List<StructLoad> allocateLoad2dPoint(IStructFiniteElement area, StructLoadCase lc, Vector3d force, double u, double v)
        {
            if (Licensing.Current.ValidateBasic() != Licensing.VALIDATE.FREE)
            {
                if (STRAND7_DLL_Valid)
                    LicenseError();
                throw new Exception(EmbeddedStringTable.LookupString(10008) + ProductInfo.LicenseMessage);
            }
            List<StructLoad> ret = new List<StructLoad>();
            int counter = CurrentModel.Data.Loads.reserveID(1);
            StructLoadDistributionVector load = new StructLoadDistributionVector(lc.ID, area.ID, force, u, v);
            load.ID = counter;
            ret.Add(load);
            CurrentModel.Data.Loads.Add(load);
            counter = CurrentModel.Data.Loads.reserveID(counter);
            return ret;
        }

        /// <summary>
        /// Node mass loads. A new ID is reserved from 1 inside the loop for each node.
        /// </summary>
        public static List<StructLoad> allocateLoadNodeNonStrMass(StructList nodes, StructLoadCase lc, double mass, double dynFactor, Vector3d offset)
        {
            validateLicense();

            StructList list = new StructList(0, "", StructListType.NODE, nodes.Def, CurrentModel);

            List<int> ids = list.expandList(CurrentModel.Data.Lists);
            List<StructLoad> ret = new List<StructLoad>();
            foreach (int i in ids)
            {
                int counter = CurrentModel.Data.Loads.reserveID(1);
                STRAND7NodeNonStrMass load = new STRAND7NodeNonStrMass(i, lc.ID, mass, dynFactor, offset);
                load.ID = counter;
                CurrentModel.Data.Loads.Add(load);
                ret.Add(load);
            }
            return ret;
        }
        /// <summary>
        /// Single node mass load with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadNodeNonStrMass(StructNode node, StructLoadCase lc, double mass, double dynFactor, Vector3d offset)
        {
            validateLicense();

            int counter = CurrentModel.Data.Loads.reserveID(1);
            STRAND7NodeNonStrMass load = new STRAND7NodeNonStrMass(node.ID, lc.ID, mass, dynFactor, offset);
            load.ID = counter;
            CurrentModel.Data.Loads.Add(load);
            return load;
        }
        /// <summary>
        /// Beam mass loads for each expanded ID, with each ID reserved from 1 inside the loop.
        /// </summary>
        public static List<StructLoad> allocateLoadBeamNonStrMass(StructList elems, StructLoadCase lc, STRAND7BeamNonStrMass.NSMASSTYPE massType, double massP1, double massPA, double massPB, double massP2, double a, double b, double dynFactor, Vector3d offset)
        {
            validateLicense();

            StructList list = new StructList(0, "", StructListType.ELEMENT, elems.Def, CurrentModel);
            List<int> ids = list.expandList(CurrentModel.Data.Lists);

            List<StructLoad> ret = new List<StructLoad>();
            foreach (int i in ids)
            {
                int counter = CurrentModel.Data.Loads.reserveID(1);

                STRAND7BeamNonStrMass load = new STRAND7BeamNonStrMass(i, lc.ID, massType, massP1, massPA, massPB, massP2, a, b, dynFactor, offset);
                load.ID = counter;
                CurrentModel.Data.Loads.Add(load);
                ret.Add(load);
            }
            return ret;
        }
        /// <summary>
        /// Single beam mass load with an ID reserved from 1.
        /// </summary>
        public static StructLoad allocateLoadBeamNonStrMass(IStructBeam elem, StructLoadCase lc, STRAND7BeamNonStrMass.NSMASSTYPE massType, double massP1, double massPA, double massPB, double massP2, double a, double b, double dynFactor, Vector3d offset)
        {
            validateLicense();

            int counter = CurrentModel.Data.Loads.reserveID(1);

            STRAND7BeamNonStrMass load = new STRAND7BeamNonStrMass(elem.ID, lc.ID, massType, massP1, massPA, massPB, massP2, a, b, dynFactor, offset);
            load.ID = counter;
            CurrentModel.Data.Loads.Add(load);
            return load;

        }

        #region STRAND7Table
        /// <summary>
        /// The table ID is reserved from lowID. An empty name becomes the type name, a dash and the
        /// ID.
        /// </summary>
        public static STRAND7Table allocateTable(int lowID, string name, STRAND7Table.STRAND7TABLETYPE type, List<Tuple<double, double>> values)
        {
            validateLicense();
            int id = CurrentModel.Data.Tables.reserveID(lowID);
            if (string.IsNullOrEmpty(name))
                name = type.ToString() + "-" + id.ToString();
            STRAND7Table t = new STRAND7Table(id, name, type, values);
            CurrentModel.Data.Tables.Add(t);
            return t;
        }
        public static void releaseTable(int id)
        {
            CurrentModel.Data.Tables.Remove(id, false);
        }
        #endregion STRAND7Table
        #region Analysis Freedom case
        /// <summary>
        /// Creates and registers a freedom case with its ID reserved from lowID.
        /// </summary>
        public static FreedomCase allocateFreedomCase(int lowID, string name)
        {
            validateLicense();
            FreedomCase t = new FreedomCase(CurrentModel.Data.FreedomCases.reserveID(lowID), name);
            CurrentModel.Data.FreedomCases.Add(t);
            return t;
        }
        public static void releaseFreedomCase(int id)
        {
            CurrentModel.Data.FreedomCases.Remove(id, false);
        }
        #endregion Analysis Freedom case
        #region Solver
        /// <summary>
        /// Any ID already on the solver data is replaced by one reserved from 1.
        /// </summary>
        public static int allocateSolverData(SolverData solverData)
        {
            validateLicense();
            solverData.ID = CurrentModel.Data.SolverDataSets.reserveID(1);
            CurrentModel.Data.SolverDataSets.Add(solverData);
            return solverData.ID;
        }

        public static void releaseSolverData(int id)
        {
            CurrentModel.Data.SolverDataSets.Remove(id, false);
        }
        #endregion Solver

        #endregion Spectral
        /// <summary>
        /// Connection property with force and moment values. The ID is reserved from loID, and
        /// there is no license check.
        /// </summary>
        public static STRAND7Sect allocateConnectionProp(string name, StructMaterial material, int loID, Vector3d force, Vector3d moment)
        {
            STRAND7Sect ret = new STRAND7ConnectionProp(CurrentModel.Data.Sections.reserveProID(loID), name, material, force, moment);
            CurrentModel.Data.Sections.Add(ret);
            return ret;
        }
        /// <summary>
        /// Point contact property with its ID reserved from loID.
        /// </summary>
        public static STRAND7Sect allocatePointContactProp(string name, int loID)
        {
            STRAND7Sect ret = new STRAND7PointContactProp(CurrentModel.Data.Sections.reserveProID(loID), name);
            CurrentModel.Data.Sections.Add(ret);
            return ret;
        }
        /// <summary>
        /// Cable property. The diameter is stored as CableLength and is also used to build a
        /// circular section profile.
        /// </summary>
        public static STRAND7Sect allocatePropCable(string name, StructMaterial material, double diameter, bool prestrainChangesMass, StructPropSec.Parameters prms)
        {
            STRAND7Sect prop = new STRAND7Sect(CurrentModel.Data.Sections.reserveProID(prms.UserProID), name, material, prms)
            {
                mPropType = STRAND7Sect.PropType.CableProp
            };
            prop.CableLength = diameter;
            prop.CableFlag = prestrainChangesMass;
            prop.StructProperty = new StructCircProperties(name, diameter);
            CurrentModel.Data.Sections.Add(prop);
            return prop;
        }
        /// <summary>
        /// Spring section property holding axial, lateral and torsion stiffness and damper values.
        /// </summary>
        public static STRAND7Sect allocatePropSpring(string name, StructMaterial material, double axialStiff, double lateralStiff, double torsionStiff, double axialDamper, double lateralDamper, double torsionDamper, StructPropSec.Parameters prms)
        {
            STRAND7Sect prop = new STRAND7Sect(CurrentModel.Data.Sections.reserveProID(prms.UserProID), name, material, prms)
            {
                mPropType = STRAND7Sect.PropType.SpringProp
            };
            prop.AxialStiffness = axialStiff;
            prop.LateralStiffness = lateralStiff;
            prop.TorsionStiffness = torsionStiff;
            prop.AxialDamper = axialDamper;
            prop.LateralDamper = lateralDamper;
            prop.TorsionDamper = torsionDamper;
            CurrentModel.Data.Sections.Add(prop);
            return prop;
        }

        /// <summary>
        /// ValidateBasic check that throws on failure. Returns the reserved 3D property ID.
        /// </summary>
        public static int allocate3dProp(string name, int loid, StructMaterial material, System.Drawing.Color col)
        {
            if (Licensing.Current.ValidateBasic() != Licensing.VALIDATE.FREE)
            {
                if (STRAND7_DLL_Valid)
                    LicenseError();
                throw new Exception(EmbeddedStringTable.LookupString(10491) + ProductInfo.LicenseMessage);
            }
            int id = CurrentModel.Data.Props3d.reserveID(loid);
            ColouredStructProp s = new ColouredStructProp(id, name, material, col);
            CurrentModel.Data.Props3d.Add(s);
            return id;
        }
        /// <summary>
        /// Unlike the other checks, a failed license returns 0 instead of throwing. 0 also signals
        /// an exception, so a valid solid always has a non-zero return.
        /// </summary>
        public static int allocateSolid(int prop, int group, int lowElemID, int[] topo)
        {
            if (Licensing.Current.ValidateBasic() != Licensing.VALIDATE.FREE)
            {
                if (STRAND7_DLL_Valid)
                    LicenseError();
                return 0;
            }

            try
            {
                Strand7SolidElement s = new Strand7SolidElement(CurrentModel.Data.Solids.reserveID(lowElemID), prop, topo);
                s.mGroupID = group;
                CurrentModel.Data.AddSolid(s);
                return s.ID;
            }
            catch (Exception) { }
            return 0;
        }
        /// <summary>
        /// Execute analysis using Strand7 API
        /// </summary>
        public static bool SolveAPI(StructureAnalysisModel.BakeOptions options, List<ResultsExtract> extractResults, List<List<object>> results, ref string errorMessage)
        {
            // The model is written to the document path first and then analysed from that path.
            // A failed bake stops here with false.
            if (!bakeVirtual(options, ref errorMessage))
                return false;
            // The file written by bakeVirtual at options.DocumentPath is handed to ExportAnalysis
            // together with the extractors and the caller's results list.
            St7Exporter solverModel = new St7Exporter();
            return solverModel.ExportAnalysis(options.DocumentPath, extractResults, results, ref errorMessage);
        }

        /// <summary>
        /// Groups point indices near a polyline. pointGroups and groupIndices are parallel lists,
        /// so entry i of each belongs to group i. A group opens on the first accepted point after a
        /// reset. For example: reset, AddPoint(0), AddPoint(1), reset, AddPoint(2) gives groups
        /// {0,1} and {2}.
        /// </summary>
        internal class CurvePointGrouper
        {
            internal PolylineCurve Curve;
            private double mTolerance;
            internal List<List<int>> pointGroups = new List<List<int>>();
            internal List<List<int>> groupIndices = new List<List<int>>();
            /// <summary>
            /// -1 means no group is open.
            /// </summary>
            private int mCurrentGroup = -1;

            internal CurvePointGrouper(PolylineCurve curve, double tolerance)
            {
                mTolerance = tolerance;
                Curve = curve;
            }
            internal bool ResetCurrentGroup()
            {
                mCurrentGroup = -1;
                return true;
            }
            /// <summary>
            /// Returns false and records nothing when the polyline's closest point is farther than
            /// mTolerance. Otherwise the point joins the open group, and a new group pair is
            /// created first when none is open.
            /// </summary>
            internal bool AddPoint(int index, Point3d point)
            {
                double t;
                if (!Curve.ClosestPoint(point, out t, mTolerance))
                    return false;
                if (mCurrentGroup == -1)
                {
                    groupIndices.Add(new List<int>());
                    mCurrentGroup = groupIndices.Count - 1;
                    pointGroups.Add(new List<int>());
                }
                pointGroups[mCurrentGroup].Add(index);
                return true;
            }
            /// <summary>
            /// Requires an open group; with mCurrentGroup at -1 the indexer throws.
            /// </summary>
            internal bool AddToCurrentGroup(int index)
            {
                groupIndices[mCurrentGroup].Add(index);
                return true;
            }
            /// <summary>
            /// Writes one message for no groups and another for exactly one group. For more groups
            /// it writes the count and then, for each group, its number, point indices and group
            /// indices, with separators from the string table.
            /// </summary>
            internal bool PrintGroups()
            {
                if (groupIndices.Count < 1)
                {
                    RhinoApp.Write(EmbeddedStringTable.LookupString(25150));
                    return true;
                }
                if (groupIndices.Count == 1)
                {
                    RhinoApp.Write(EmbeddedStringTable.LookupString(25539));
                    return true;
                }
                RhinoApp.Write(EmbeddedStringTable.LookupString(25552) + groupIndices.Count.ToString() + EmbeddedStringTable.LookupString(25582));
                for (int i = 0; i < groupIndices.Count; i++)
                {
                    string points = "";
                    string indices = "";
                    List<int> group = groupIndices[i];
                    for (int j = 0; j < group.Count; j++)
                        indices = indices + group[j].ToString() + EmbeddedStringTable.LookupString(25500);
                    group = pointGroups[i];
                    for (int j = 0; j < group.Count; j++)
                        points = points + group[j].ToString() + EmbeddedStringTable.LookupString(25500);
                    RhinoApp.Write(i.ToString() + EmbeddedStringTable.LookupString(25490) + points + EmbeddedStringTable.LookupString(25490) + indices + EmbeddedStringTable.LookupString(25490));
                }
                return true;
            }
        }
    }
}
