/*
 * Writes a structural model into a new St7API file, and separately imports an existing model file
 * into a new file, solves it and pulls results out. WriteModelToSt7 runs in a fixed order: nodes,
 * beam sections, plate properties, beams, faces built from beam polygons, load cases, loads, and
 * entity sets. That order matters because later stages use IDs and lookup tables filled by earlier
 * ones. ExportAnalysis chains ImportModelFile and RunSolverAndExtract on one file ID and closes
 * that ID before returning. API return codes are turned into text by GetErrorMessage and collected
 * in a ref string rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Rhino;
using Rhino.Geometry;

using ZenviNia.Structure;

using StructLoads = ZenviNia.Structure.StructLoads;
using Props = ZenviNia.Structure.Props;
using Elements = ZenviNia.Structure.Elements;
using Results = ZenviNia.Structure.Results;
using STRAND7 = ZenviNia.Structure.STRAND7;

/// <summary>
/// Holds no state of its own; every method works through an integer file ID passed to St7API, so
/// all calls for one file must use the same ID between St7NewFile and St7CloseFile.
/// </summary>
internal class St7Exporter
{
    /// <summary>
    /// Returns a fixed scratch folder under the user's temp path and creates it on first use. Both
    /// ExportAnalysis and WriteModelToSt7 hand this folder to St7NewFile.
    /// </summary>
    private string GetTempDirectory()
    {
        string directory = Path.Combine(Path.GetTempPath(), EmbeddedStringTable.LookupString(17542));
        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
        return directory;
    }

    /// <summary>
    /// Creates a model file next to filePath with the same base name and a fixed suffix, imports
    /// filePath into it, saves it, then solves it and appends one result list per extract. It
    /// returns false only when the import fails. A failing St7NewFile or solver run just adds text
    /// to errors and still returns true, so callers must check errors as well as the return value.
    /// </summary>
    internal bool ExportAnalysis(string filePath, List<Results.ResultsExtract> extracts, List<List<object>> results, ref string errors)
    {
        string name = Path.GetFileNameWithoutExtension(filePath);
        string directory = Path.GetDirectoryName(filePath);
        int fileId = StructureAnalysisModel.getFileId();
        string modelPath = Path.Combine(directory, name + EmbeddedStringTable.LookupString(17593));
        int code = St7API.St7.St7NewFile(fileId, modelPath, GetTempDirectory());
        // A creation error is recorded, but the import is still attempted on the same file ID.
        if (code != 0)
            errors = errors + GetErrorMessage(code);
        // On import failure the new file is closed before returning false, so the file ID is not
        // left open.
        if (!ImportModelFile(filePath, fileId, ref errors))
        {
            St7API.St7.St7CloseFile(fileId);
            return false;
        }
        // Saved before solving so the file at modelPath holds the imported data that
        // RunSolverAndExtract works on.
        St7API.St7.St7SaveFile(fileId);
        RunSolverAndExtract(fileId, modelPath, extracts, results, ref errors);
        St7API.St7.St7CloseFile(fileId);
        return true;
    }

    /// <summary>
    /// Builds an order-independent key for an undirected node pair by putting the smaller ID first,
    /// so EdgeKey(7, 3) and EdgeKey(3, 7) give the same string. WriteModelToSt7 uses it to tell
    /// whether a face edge already exists as a beam.
    /// </summary>
    private string EdgeKey(int nodeA, int nodeB)
    {
        if (nodeA < nodeB)
            return nodeA.ToString() + EmbeddedStringTable.LookupString(17473) + nodeB.ToString();
        return nodeB.ToString() + EmbeddedStringTable.LookupString(17473) + nodeA.ToString();
    }

    /// <summary>
    /// Imports filePath into the already created file fileId with fixed option values. On a nonzero
    /// code it assigns the message to error rather than appending it, which replaces any text the
    /// caller already had, and returns false.
    /// </summary>
    internal bool ImportModelFile(string filePath, int fileId, ref string error)
    {
        int[] options = new int[] { 1, 1 };
        int code = St7API.St7.St7ImportST7(fileId, filePath, options, 1);
        if (code != 0)
        {
            error = GetErrorMessage(code);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Places the result file in the model's folder with the model's base name and a fixed suffix,
    /// runs the solver, and on success opens that result file and asks each extract for its values.
    /// Lists are appended to results in the order of extracts, so results[i] matches extracts[i]
    /// only when results was empty on entry.
    /// </summary>
    internal void RunSolverAndExtract(int fileId, string modelPath, List<Results.ResultsExtract> extracts, List<List<object>> results, ref string errors)
    {
        string name = Path.GetFileNameWithoutExtension(modelPath);
        string resultPath = Path.Combine(Path.GetDirectoryName(modelPath), name + EmbeddedStringTable.LookupString(17494));
        St7API.St7.St7SetResultFileName(fileId, resultPath);
        int code = St7API.St7.St7RunSolver(fileId, 1, 2, 1);
        if (code != 0)
        {
            // On solver failure the message plus a fixed trailing text is appended, and results is
            // left untouched.
            errors = errors + GetErrorMessage(code) + EmbeddedStringTable.LookupString(17515);
            return;
        }
        int numPrimary = 0;
        int numSecondary = 0;
        // numPrimary is filled by the open call and is then handed to every extract.
        St7API.St7.St7OpenResultFile(fileId, resultPath, "", 1, ref numPrimary, ref numSecondary);
        foreach (Results.ResultsExtract extract in extracts)
            results.Add(extract.GetResultsByIndex(fileId, numPrimary));
    }

    /// <summary>
    /// Creates a new file at path and writes the whole model stage by stage, each stage with its
    /// own status-bar progress meter, then saves and closes the file. The stages share state:
    /// edgeBeams and lastEntity link beams to faces, and loadCaseNumberToProgramID links model load
    /// cases to file case numbers. The variable number is reused, first as a TryGetValue target and
    /// later as the file's load-case count. Null entries in any model list are counted for progress
    /// but otherwise skipped.
    /// </summary>
    internal void WriteModelToSt7(string path, StructureAnalysisModel model)
    {
        int fileId = StructureAnalysisModel.getFileId();
        int number = 0;
        string tempDirectory = GetTempDirectory();
        St7API.St7.St7NewFile(fileId, path, tempDirectory);

        // Each stage sizes its meter to its list count and calls RhinoApp.Wait so the status bar
        // can repaint.
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.Nodes.Count, EmbeddedStringTable.LookupString(17510), true,true);
        RhinoApp.Wait();
        int count = 0, done = 0;
        
        foreach (StrandNode structNode in model.Data.Nodes)
        {
            count++;
            done++;
            // count > 10 fires on the 11th item, so the meter advances every 11 nodes, while done
            // keeps the absolute position.
            if (count > 10)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (structNode != null)
            {
                Point3d point = structNode.Point;
                // Node IDs are written as the model gives them; the beams, faces and loads below
                // refer to these same IDs.
                St7API.St7.St7SetNodeXYZ(fileId, structNode.ID, new double[] { point.X, point.Y, point.Z });
                if (structNode.m_restraint != null)
                {
                    StructNodeRestraint str = structNode.m_restraint;
                    // A restraint record is written only when at least one of the six flags is
                    // set.
                    if (str.X || str.Y || str.Z || str.XX || str.YY || str.ZZ)
                    {
                        // Each flag becomes 1 when set and 0 otherwise, in the order X, Y, Z, XX,
                        // YY, ZZ; for example, only X, Y and Z set gives {1,1,1,0,0,0}. The six
                        // entries of value stay 0.
                        int[] restrained = new int[]{
                                str.X ? 1 : 0,
                                str.Y ? 1 : 0,
                                str.Z ? 1 : 0,
                                str.XX ? 1 : 0,
                                str.YY ? 1 : 0,
                                str.ZZ ? 1 : 0
                            };
                        double[] value = new double[6];
                        St7API.St7.St7SetNodeRestraint6(fileId, structNode.ID, 1, 1, restrained, value);
                    }
                }
            }
        }
        // Maps an EdgeKey node pair to the beam ID joining those nodes. The beam stage fills it
        // and the face stage extends it.
        Dictionary<string, int> edgeBeams = new Dictionary<string, int>();
        // Reset to 1 again before the beam stage. After that stage it holds the ID of the last
        // non-null beam written, and face-edge beams are numbered upward from there.
        int lastEntity = 1;
        Rhino.UI.StatusBar.HideProgressMeter();
        RhinoApp.Wait();
        
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.Sections.Count, EmbeddedStringTable.LookupString(17410), true,true);
        RhinoApp.Wait();
        count = 0; done = 0;
        foreach (STRAND7.STRAND7Sect STRAND7Sect in model.Data.Sections)
        {
            count++;
            done++;
            if (count > 10)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (STRAND7Sect != null)
            {
                // The section's ID is also used as the beam property number.
                int beamProperty = STRAND7Sect.ID;
                St7API.St7.St7NewBeamProperty(fileId, beamProperty, 6, STRAND7Sect.Name);
                StructMaterial item = null;
                // An mMatIndex of 0 or below means no material data is written for this property.
                if (STRAND7Sect.mMatIndex > 0)
                    item = model.Data.Materials[STRAND7Sect.mMatIndex];

                if (item != null)
                {
                    // Nine entries: elastic modulus, shear modulus, ν, ρ, α, a zero, damping, then
                    // two zeros.
                    double[] material = new double[]{
                                item.ElasticModulus,
                                item.ShearModulus,
                                item.ν,
                                item.ρ,
                                item.α,
                                0,
                                item.DampingValue,
                                0,
                                0
                            };
                    St7API.St7.St7SetBeamMaterialData(fileId, beamProperty, material);
                }

                Props.StructBaseProperties structProfileDim = STRAND7Sect.StructProperty;
                if (structProfileDim != null)
                {
                    // Only the four property kinds tested here get section geometry and calculated
                    // section properties; any other kind leaves the property without geometry.
                    if (structProfileDim is Props.StructRectProperties)
                    {
                        Props.StructRectProperties structSectBox = (Props.StructRectProperties)structProfileDim;
                        St7API.St7.St7SetBeamSectionGeometry(fileId, beamProperty, 3, new double[] { structSectBox.b, structSectBox.h, 0, 0, 0, 0 });
                        St7API.St7.St7CalculateBeamSectionProperties(fileId, beamProperty, 1);
                    }
                    else if (structProfileDim is Props.StructRHSProperties)
                    {
                        Props.StructRHSProperties structSectRhs = (Props.StructRHSProperties)structProfileDim;
                        // The RHS array is b, h, 0, tf, tw, 0.
                        St7API.St7.St7SetBeamSectionGeometry(fileId, beamProperty, 4, new double[] { structSectRhs.b, structSectRhs.h, 0, structSectRhs.tf, structSectRhs.tw, 0 });
                        St7API.St7.St7CalculateBeamSectionProperties(fileId, beamProperty, 1);
                    }
                    else if (structProfileDim is Props.StructCircProperties)
                    {
                        Props.StructCircProperties structSectCirc = (Props.StructCircProperties)structProfileDim;
                        // CHS is tested inside the circular branch. A CHS therefore gets both d
                        // and wall thickness t, while any other circular section gets only d.
                        if (structSectCirc is Props.StructCHSProperties)
                        {
                            Props.StructCHSProperties structSectCHS = (Props.StructCHSProperties)structSectCirc;
                            St7API.St7.St7SetBeamSectionGeometry(fileId, beamProperty, 2, new double[] { structSectCHS.d, 0, 0, structSectCHS.t, 0, 0 });
                        }
                        else
                        {
                            St7API.St7.St7SetBeamSectionGeometry(fileId, beamProperty, 1, new double[] { structSectCirc.d, 0, 0, 0, 0, 0 });
                        }
                        St7API.St7.St7CalculateBeamSectionProperties(fileId, beamProperty, 1);
                    }
                    else if (structProfileDim is Props.StructIProperties)
                    {
                        Props.StructIProperties structSectIBasic = (Props.StructIProperties)structProfileDim;
                        // The array is b, b, h, tf, tf, tw, so b and tf each fill two slots with
                        // the same value.
                        St7API.St7.St7SetBeamSectionGeometry(fileId, beamProperty, 7, new double[] { structSectIBasic.b, structSectIBasic.b, structSectIBasic.h, structSectIBasic.tf, structSectIBasic.tf, structSectIBasic.tw });
                        St7API.St7.St7CalculateBeamSectionProperties(fileId, beamProperty, 1);
                    }
                }
            }
        }
        count = 0;
        done = 0;
        Rhino.UI.StatusBar.HideProgressMeter();
        RhinoApp.Wait();
        
        
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.Props2d.Count, EmbeddedStringTable.LookupString(18351), true,true);
        RhinoApp.Wait();
        count = 0; done = 0;
        foreach (STRAND7.STRAND7Prop2d stprop in model.Data.Props2d)
        {
            count++;
            done++;
            if (count > 10)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                count = 0;
            }
            if (stprop != null)
            {
                // The plate property takes the Props2d entry's ID, and its thickness is passed as
                // {mThickness, mBendThickness}.
                St7API.St7.St7NewPlateProperty(fileId, stprop.ID, 4, 1, stprop.Name);
                St7API.St7.St7SetPlateThickness(fileId, stprop.ID, new double[] { stprop.mThickness, stprop.mBendThickness });
                StructMaterial item = null;
                if (stprop.mMatIndex > 0)
                    item = model.Data.Materials[stprop.mMatIndex];

                if (item != null)
                {

                    // Eight entries, with no shear modulus unlike the beam array: E, ν, ρ, α, a
                    // zero, damping, then two zeros.
                    double[] value = new double[]{
                                item.ElasticModulus,
                                item.ν,
                                item.ρ,
                                item.α,
                                0,
                                item.DampingValue,
                                0,
                                0
                            };
                    St7API.St7.St7SetPlateIsotropicMaterial(fileId, stprop.ID, value);
                }

            }
        }
        Rhino.UI.StatusBar.HideProgressMeter();
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.Beams.Count, EmbeddedStringTable.LookupString(18298), true,true);
        RhinoApp.Wait();
        count = 0;
        lastEntity = 1;
        done = 0;
        foreach (Elements.StructElem structElem in model.Data.Beams)
        {
            count++;
            done++;
            // The beam, face, load and entity-set stages advance the meter every 51 items instead
            // of every 11.
            if (count > 50)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (structElem != null)
            {
                int nodeA = structElem.NodeA;
                int nodeB = structElem.NodeB;
                // The connection array is {2, nodeA, nodeB}, and both the element ID and the
                // property come straight from the model.
                St7API.St7.St7SetElementConnection(fileId, 1, structElem.ID, structElem.PropID, new int[] { 2, nodeA, nodeB });
                // The reference angle is written only when it is nonzero.
                if (structElem.InternalRotationAngle != 0.0)
                {
                    St7API.St7.St7SetBeamReferenceAngle1(fileId, structElem.ID, new double[] { structElem.InternalRotationAngle });
                }
                Props.StructPropSec.Section_Analysis analysisSection = structElem.AnalysisSection;
                if (analysisSection != null)
                {
                    
                    // Seven factors in this order: shear 1, shear 2, area, bending 1, bending 2,
                    // torsion, mass.
                    double[] factors = new double[]{
                                analysisSection.Shear1Factor,
                                analysisSection.Shear2Factor,
                                analysisSection.AreaFactor,
                                analysisSection.Bending1Factor,
                                analysisSection.Bending2Factor,
                                analysisSection.TorsionFactor,
                                analysisSection.MassFactor
                            };
                    St7API.St7.St7SetBeamSectionFactor7(fileId, structElem.ID, factors);
                }
                // When not null, Releases must hold a start entry at [0] and an end entry at [1];
                // these are written to beam ends 1 and 2.
                if (structElem.Releases != null)
                {
                    Elements.StructElementRelease structElemRelease = structElem.Releases[0];
                    if (structElemRelease.x || structElemRelease.y || structElemRelease.z)
                    {
                        // Each entry is 0 when released and 1 when held, ordered y, z, x rather
                        // than x, y, z; for example, only x released gives {1, 1, 0}.
                        int[] dofs = new int[] { structElemRelease.y ? 0 : 1, structElemRelease.z ? 0 : 1, structElemRelease.x ? 0 : 1 };
                        St7API.St7.St7SetBeamTRelease3(fileId, structElem.ID, 1, dofs, new double[3]);
                    }
                    if (structElemRelease.xx || structElemRelease.yy || structElemRelease.zz)
                    {
                        // Rotations use the same mapping and the same yy, zz, xx order.
                        int[] dofr = new int[] { structElemRelease.yy ? 0 : 1, structElemRelease.zz ? 0 : 1, structElemRelease.xx ? 0 : 1 };
                        St7API.St7.St7SetBeamRRelease3(fileId, structElem.ID, 1, dofr, new double[3]);
                    }
                    Elements.StructElementRelease endRelease = structElem.Releases[1];
                    if (endRelease.x || endRelease.y || endRelease.z)
                    {
                        int[] dofs = new int[] { endRelease.y ? 0 : 1, endRelease.z ? 0 : 1, endRelease.x ? 0 : 1 };
                        St7API.St7.St7SetBeamTRelease3(fileId, structElem.ID, 2, dofs, new double[3]);
                    }
                    if (endRelease.xx || endRelease.yy || endRelease.zz)
                    {
                        int[] dofr = new int[] { endRelease.yy ? 0 : 1, endRelease.zz ? 0 : 1, endRelease.xx ? 0 : 1 };
                        St7API.St7.St7SetBeamRRelease3(fileId, structElem.ID, 2, dofr, new double[3]);
                    }
                }
                // Registered after the beam is written. If two beams join the same pair of nodes,
                // the later one replaces the earlier in edgeBeams.
                edgeBeams[EdgeKey(nodeA, nodeB)] = structElem.ID;
                lastEntity = structElem.ID;
            }
        }
        Rhino.UI.StatusBar.HideProgressMeter();
        Rhino.UI.StatusBar.ShowProgressMeter(0,model.Data.Areas.Count, EmbeddedStringTable.LookupString(18203), true,true);
        RhinoApp.Wait();
        count = 0;
        done = 0;
        foreach (StructArea area in model.Data.Areas)
        {
            count++;
            done++;
            if (count > 50)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (area != null)
            {
                // Starting from the last node makes the first edge close the polygon: node list
                // [4, 5, 6] gives edges 6-4, 4-5 and 5-6.
                int nodeCurrent = System.Linq.Enumerable.Last(area.NodeIds);
                List<int> edges = new List<int>();
                foreach (int nodeNext in area.NodeIds)
                {
                    string key = EdgeKey(nodeCurrent, nodeNext);
                    if (edgeBeams.TryGetValue(key, out number))
                    {
                        edges.Add(number);
                    }
                    else
                    {
                        // An edge with no beam gets a new beam with property 0 and the next ID
                        // above lastEntity. It is then recorded so that a neighbouring area
                        // sharing the edge reuses it; for example, last beam 20 and two missing
                        // edges give beams 21 and 22.
                        St7API.St7.St7SetElementConnection(fileId, 1, ++lastEntity, 0, new int[] { 2, nodeCurrent, nodeNext });
                        edges.Add(lastEntity);
                        edgeBeams[key] = lastEntity;
                    }
                    nodeCurrent = nodeNext;
                }
                // The area's edge beams are selected just before the face call, which builds face
                // area.ID with property area.PropertyNumber.
                foreach (int edgeBeamId in edges)
                    St7API.St7.St7SetEntitySelectState(fileId, 1, edgeBeamId, 0, 1);
                try
                {
                    St7API.St7.St7SetSourceAction(fileId, 0);
                    St7API.St7.St7SetKeepSelect(fileId, 0);
                    // A nonzero result only prints a message with the area ID, and the loop goes
                    // on. An exception ends the whole area stage, so the remaining areas are
                    // skipped.
                    if (St7API.St7.St7FaceFromBeamPolygon(fileId, area.ID, area.PropertyNumber, 5.0, 0, 0) != 0)
                        ZenviNia.ggBasic.printMessage(EmbeddedStringTable.LookupString(18231) + area.ID.ToString());
                }
                catch
                {
                    break;
                }
            }
        }
        Rhino.UI.StatusBar.HideProgressMeter();
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.LoadCases.Count, EmbeddedStringTable.LookupString(18596), true,true);
        RhinoApp.Wait();
        count = 0; done = 0;
        number = 0;
        Dictionary<int, int> loadCaseNumberToProgramID = new Dictionary<int, int>();
        // number becomes the count of load cases the new file already holds.
        St7API.St7.St7GetNumLoadCase(fileId, ref number);
        var lastIndex = number + 1;
        // When the file has exactly one case whose name matches a fixed name (ignoring case),
        // lastIndex drops to 1, so the first model case renames that case instead of adding one.
        // With a match, the model cases map to 1, 2, 3 and so on; with one case and no match, they
        // map to 2, 3, 4.
        if (number == 1)
        {
            StringBuilder stringBuilder = new StringBuilder();
            St7API.St7.St7GetLoadCaseName(fileId, 1, stringBuilder, 255);
            if (string.Compare(EmbeddedStringTable.LookupString(18510), stringBuilder.ToString(), true) == 0)
                lastIndex = 1;
        }
        foreach (StructLoads.StructLoadCase structLoadCase in model.Data.LoadCases)
        {
            count++;
            done++;
            if (count > 10)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (structLoadCase != null)
            {
                // Positions up to number rename existing cases, and later positions create new
                // ones.
                if (lastIndex <= number)
                {
                    St7API.St7.St7SetLoadCaseName(fileId, lastIndex, structLoadCase.Name);
                }
                else
                {
                    St7API.St7.St7NewLoadCase(fileId, structLoadCase.Name);
                }
                // Each non-null case's model ID maps to its file case number. Loads look up caseId
                // with the indexer, so a load whose LoadCaseId is absent, for example because its
                // case was null, throws KeyNotFoundException.
                loadCaseNumberToProgramID[structLoadCase.ID] = lastIndex++;
            }
        }
        // beamLoads holds the per beam-and-case counters for NextSequenceNumber. faceLoads and
        // facePressures sum face loads per (face ID, file case) so that each pair is written once
        // after the loop, and loads remembers the type names already reported.
        Dictionary<string, int> beamLoads = new Dictionary<string, int>();
        Dictionary<Tuple<int, int>, Vector3d> faceLoads = new Dictionary<Tuple<int, int>, Vector3d>();
        Dictionary<Tuple<int, int>, double> facePressures = new Dictionary<Tuple<int, int>, double>();
        HashSet<string> loads = new HashSet<string>();
        Rhino.UI.StatusBar.HideProgressMeter();
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.Loads.Count, EmbeddedStringTable.LookupString(18520), true,true);
        RhinoApp.Wait();
        count = 0; done = 0;
        foreach (StructLoads.StructLoad structLoad in model.Data.Loads)
        {
            count++;
            done++;
            if (count > 50)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (structLoad != null)
            {
                int caseId = loadCaseNumberToProgramID[structLoad.LoadCaseId];
                StructLoads.StructLoadNode structLoadNode = structLoad as StructLoads.StructLoadNode;
                if (structLoadNode != null)
                {
                    // Force and moment are each written only when valid and nonzero, so a node
                    // load carrying only a moment writes no force.
                    if (structLoadNode.force.IsValid && !structLoadNode.force.IsZero)
                    {
                        St7API.St7.St7SetNodeForce3(fileId, structLoadNode.mAppliedTo, caseId, new double[]{
                                structLoadNode.force.X,
                                structLoadNode.force.Y,
                                structLoadNode.force.Z
                            });
                    }
                    if (structLoadNode.moment.IsValid && !structLoadNode.moment.IsZero)
                    {
                        St7API.St7.St7SetNodeMoment3(fileId, structLoadNode.mAppliedTo, caseId, new double[]{
                                structLoadNode.moment.X,
                                structLoadNode.moment.Y,
                                structLoadNode.moment.Z
                            });
                    }
                }
                else
                {
                    StructLoads.StructLoad2DFace structLoad2DFace = structLoad as StructLoads.StructLoad2DFace;
                    if (structLoad2DFace != null)
                    {
                        Tuple<int, int> key = new Tuple<int, int>(structLoad.mAppliedTo, caseId);
                        Vector3d value = structLoad2DFace.LoadVector;
                        // Global face loads add up as full vectors, while any other axis reference
                        // keeps only the Z component, summed as a normal pressure. For example,
                        // global (0,0,-1) and (0,0,-2) on face 9 in case 1 become one vector
                        // (0,0,-3).
                        if (structLoad2DFace.mAxisRef == StructLoads.AxisReference.GLOBAL)
                        {
                            Vector3d vector;
                            if (faceLoads.TryGetValue(key, out vector))
                            {
                                faceLoads[key] = new Vector3d(vector.X + value.X, vector.Y + value.Y, vector.Z + value.Z);
                            }
                            else
                            {
                                faceLoads[key] = value;
                            }
                        }
                        else
                        {
                            double z;
                            if (facePressures.TryGetValue(key, out z))
                            {
                                facePressures[key] = z + value.Z;
                            }
                            else
                            {
                                facePressures[key] = value.Z;
                            }
                        }
                    }
                    else
                    {
                        StructLoads.StructLoadBeamUDL structLoadBeamUDL = structLoad as StructLoads.StructLoadBeamUDL;
                        if (structLoadBeamUDL != null)
                        {
                            // The sequence key uses the model LoadCaseId, and the counter is
                            // shared by UDL, variable and point loads on the same beam, so each of
                            // them gets its own load ID: 1, 2, 3 and so on.
                            int loadId = NextSequenceNumber(structLoadBeamUDL.mAppliedTo, structLoadBeamUDL.LoadCaseId, beamLoads);
                            // X, Y and Z map to 1 to 3, XX and YY to 4 and 5, and every other
                            // direction value becomes 6.
                            int direction = structLoadBeamUDL.direction == DIRECTION.X ? 1 : structLoadBeamUDL.direction == DIRECTION.Y ? 2 : structLoadBeamUDL.direction == DIRECTION.Z ? 3 : structLoadBeamUDL.direction == DIRECTION.XX ? 4 : structLoadBeamUDL.direction == DIRECTION.YY ? 5 : 6;
                            // Only the first slot carries the uniform load; the other five stay 0.
                            double[] values = new double[]{
                                    structLoadBeamUDL.load,
                                    0,
                                    0,
                                    0,
                                    0,
                                    0
                                };
                            // Directions 1 to 3 are forces. A global axis reference uses the
                            // global call with mProjected passed as a 0/1 flag, and any other
                            // reference uses the principal call, which takes no such flag.
                            // Directions 4 to 6 are always written as principal-axis moments.
                            if (direction <= 3)
                            {
                                int reactFlag = structLoadBeamUDL.mProjected ? 1 : 0;
                                if (structLoadBeamUDL.mAxisRef == StructLoads.AxisReference.GLOBAL)
                                    St7API.St7.St7SetBeamDistributedForceGlobal6ID(fileId, structLoadBeamUDL.mAppliedTo, direction, reactFlag, caseId, 0, loadId, values);
                                else
                                    St7API.St7.St7SetBeamDistributedForcePrincipal6ID(fileId, structLoadBeamUDL.mAppliedTo, direction, caseId, 0, loadId, values);
                            }
                            else
                            {
                                St7API.St7.St7SetBeamDistributedMomentPrincipal6ID(fileId, structLoadBeamUDL.mAppliedTo, direction, caseId, 0, loadId, values);
                            }
                        }
                        else
                        {
                            StructLoadDistributed structLoadBeamVariable = structLoad as StructLoadDistributed;
                            if (structLoadBeamVariable != null)
                            {
                                int loadId = NextSequenceNumber(structLoadBeamVariable.mAppliedTo, structLoadBeamVariable.LoadCaseId, beamLoads);
                                int direction = structLoadBeamVariable.LoadDirection == DIRECTION.X ? 1 : structLoadBeamVariable.LoadDirection == DIRECTION.Y ? 2 : structLoadBeamVariable.LoadDirection == DIRECTION.Z ? 3 : structLoadBeamVariable.LoadDirection == DIRECTION.XX ? 4 : structLoadBeamVariable.LoadDirection == DIRECTION.YY ? 5 : 6;
                                // Values are the start load, the second-point load (NaN becomes
                                // 0), two zeros, then the start and end offset ratios.
                                double[] values = new double[]{
                                structLoadBeamVariable.LoadAtStart,
                                double.IsNaN(structLoadBeamVariable.LoadAtSecondPoint) ? 0d : structLoadBeamVariable.LoadAtSecondPoint,
                                0,
                                0,
                                structLoadBeamVariable.StartOffsetRatio,
                                structLoadBeamVariable.EndOffsetRatio };
                                if (direction <= 3)
                                {
                                    int reactFlag = structLoadBeamVariable.mProjected ? 1 : 0;
                                    if (structLoadBeamVariable.mAxisRef == StructLoads.AxisReference.GLOBAL)
                                    {
                                        St7API.St7.St7SetBeamDistributedForceGlobal6ID(fileId, structLoadBeamVariable.mAppliedTo, direction, reactFlag, caseId, 0, loadId, values);
                                    }
                                    else
                                        St7API.St7.St7SetBeamDistributedForcePrincipal6ID(fileId, structLoad.mAppliedTo, direction, caseId, 0, loadId, values);
                                }
                                else
                                {
                                    St7API.St7.St7SetBeamDistributedMomentPrincipal6ID(fileId, structLoadBeamVariable.mAppliedTo, direction, caseId, 0, loadId, values);
                                }
                            }
                            else
                            {
                                StructLoads.StructLoadBeamPoint structLoadBeamPoint = structLoad as StructLoads.StructLoadBeamPoint;
                                if (structLoadBeamPoint != null)
                                {
                                    // The load ID is drawn before the size check, so a skipped
                                    // near-zero load still uses up a number in the beam-and-case
                                    // sequence.
                                    int loadId = NextSequenceNumber(structLoad.mAppliedTo, structLoad.LoadCaseId, beamLoads);
                                    Vector3d loadVector = structLoadBeamPoint.LoadVector;
                                    // Invalid vectors and vectors of length 1E-06 or less are not
                                    // written.
                                    if (loadVector.IsValid && loadVector.Length > 1E-06)
                                    {
                                        // Global X, Y, Z components followed by the position ratio
                                        // along the beam.
                                        double[] values = new double[] { loadVector.X, loadVector.Y, loadVector.Z, structLoadBeamPoint.PositionRatio };
                                        St7API.St7.St7SetBeamPointForceGlobal4ID(fileId, structLoad.mAppliedTo, caseId, loadId, values);
                                    }
                                }
                                else
                                {
                                    string typeName = structLoad.GetType().Name;
                                    // HashSet.Add returns false for a name already seen, so each
                                    // unsupported load type is reported only once per export.
                                    if (loads.Add(typeName))
                                    {
                                        ZenviNia.ggBasic.printMessage(EmbeddedStringTable.LookupString(18543) +  typeName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Written after all loads, so each (face, case) pair gets its summed vector in a single
        // call.
        foreach (KeyValuePair<Tuple<int, int>, Vector3d> keyValuePair in faceLoads)
        {
            Tuple<int, int> key = keyValuePair.Key;
            int faceId = key.Item1;
            int caseId = key.Item2;
            Vector3d value = keyValuePair.Value;
            St7API.St7.St7SetGeometryFaceGlobalPressure3S(fileId, faceId, 2, 0, caseId, new double[]{
                        value.X,
                        value.Y,
                        value.Z
                    });
        }
        // Likewise, one summed normal pressure is written per (face, case) pair.
        foreach (KeyValuePair<Tuple<int, int>, double> keyValuePair in facePressures)
        {
            Tuple<int, int> key = keyValuePair.Key;
            int faceId = key.Item1;
            int caseId = key.Item2;
            St7API.St7.St7SetGeometryFaceNormalPressure2(fileId, faceId, caseId, new double[] { keyValuePair.Value });
        }

        Rhino.UI.StatusBar.HideProgressMeter();
        Rhino.UI.StatusBar.ShowProgressMeter(0, model.Data.EntitySets.Count, EmbeddedStringTable.LookupString(18544), true,true);
        RhinoApp.Wait();
        count = 0; done = 0;
        // Starts at the file's existing set count and is raised before each new set is created,
        // and that value is passed as the set number to St7AddSelectedToEntitySet.
        int numberEntitySet = 0;
        St7API.St7.St7GetNumEntitySets(fileId, ref numberEntitySet);
        foreach (EntitySet EntitySet in model.Data.EntitySets)
        {
            count++;
            done++;
            if (count > 50)
            {
                Rhino.UI.StatusBar.UpdateProgressMeter(done, true);
                RhinoApp.Wait();
                count = 0;
            }
            if (EntitySet != null)
            {
                numberEntitySet++;
                St7API.St7.St7NewEntitySet(fileId, EntitySet.Name);
                if (EntitySet.NodeIds.Count > 0)
                {
                    // Nodes are selected as entity type 0 and beams further down as type 1; each
                    // selection is then added to the current set.
                    foreach (int nodeId in EntitySet.NodeIds)
                        St7API.St7.St7SetEntitySelectState(fileId, 0, nodeId, 0, 1);
                    try
                    {
                        St7API.St7.St7SetSourceAction(fileId, 0);
                        St7API.St7.St7SetKeepSelect(fileId, 0);
                        // A nonzero result here skips the rest of this set, including its beams.
                        // An exception in either block ends the entity-set stage.
                        if (St7API.St7.St7AddSelectedToEntitySet(fileId, 0, numberEntitySet) != 0)
                            continue;
                    }
                    catch
                    {
                        break;
                    }
                }
                if (EntitySet.BeamIds.Count > 0)
                {
                    foreach (int beamId in EntitySet.BeamIds)
                        St7API.St7.St7SetEntitySelectState(fileId, 1, beamId, 0, 1);
                    try
                    {
                        St7API.St7.St7SetSourceAction(fileId, 0);
                        St7API.St7.St7SetKeepSelect(fileId, 0);
                        St7API.St7.St7AddSelectedToEntitySet(fileId, 1, numberEntitySet);
                    }
                    catch
                    {
                        break;
                    }
                }
            }
        }
        Rhino.UI.StatusBar.HideProgressMeter();
        // Saving and closing end the use of this file ID; no API return codes from this method
        // reach the caller.
        St7API.St7.St7SaveFile(fileId);
        St7API.St7.St7CloseFile(fileId);
    }

    /// <summary>
    /// Keeps one counter per entity and load case in counters and returns 1 on the first call for a
    /// pair, then 2, 3 and so on. For example, calls for (12, 1), (12, 1), (12, 2) return 1, 2, 1.
    /// </summary>
    internal int NextSequenceNumber(int entity, int loadCase, Dictionary<string, int> counters)
    {
        string key = entity.ToString() + EmbeddedStringTable.LookupString(20718) + loadCase.ToString();
        int current;
        if (counters.TryGetValue(key, out current))
        {
            counters[key] = ++current;
            return current;
        }
        counters[key] = 1;
        return 1;
    }

    /// <summary>
    /// Turns an API return code into text. A code of 0 gives an empty string; otherwise the API
    /// error text is tried first and the solver error text second, each into a 255-character
    /// buffer. If neither call succeeds, the result is empty.
    /// </summary>
    internal string GetErrorMessage(int code)
    {
        if (code == 0)
            return "";
        StringBuilder message = new StringBuilder(255);
        if (St7API.St7.St7GetAPIErrorString(code, message, message.Capacity) == 0)
            return message.ToString();
        if (St7API.St7.St7GetSolverErrorString(code, message, message.Capacity) == 0)
            return message.ToString();
        return "";
    }
}
