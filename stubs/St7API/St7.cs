// Stands in for the Strand7 API (St7API, a host program's API that is not served here): the St7
// functions and constants the project calls, over one in-memory model per file id. St7Init always
// answers that the API is not licensed; the other calls work without it. No solver: St7RunSolver
// answers a solver error and the result calls answer that there are no results.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace St7API
{
    public static class St7
    {
        public const int rtNodeDisp = 1, rtNodeReact = 5;

        const int ERR7_NoError = 0, ERR7_APINotLicensed = -2, ERR7_FileNotOpen = 1, ERR7_FileAlreadyOpen = 2,
            ERR7_CantOpenFile = 3, ERR7_CantWriteFile = 4, ERR7_InvalidEntityNumber = 5, ERR7_InvalidSelection = 6,
            ERR7_InvalidSectionType = 7, ERR7_ResultFileNotOpen = 8, ERR7_CantOpenResultFile = 9, ERR7_UnknownError = 10;
        const int SE_NoSolverAvailable = 100;

        static readonly Dictionary<int, string> apiErrors = new Dictionary<int, string>
        {
            { ERR7_APINotLicensed, "API not licensed: this Strand7 API stand-in has no licence" },
            { ERR7_FileNotOpen, "No model file is open under this file id" },
            { ERR7_FileAlreadyOpen, "A model file is already open under this file id" },
            { ERR7_CantOpenFile, "Cannot open the file" },
            { ERR7_CantWriteFile, "Cannot write the file" },
            { ERR7_InvalidEntityNumber, "No such entity in the model" },
            { ERR7_InvalidSelection, "The selected beams do not form one closed polygon" },
            { ERR7_InvalidSectionType, "Section properties are not calculated for this section type" },
            { ERR7_ResultFileNotOpen, "No result file is open: there are no results" },
            { ERR7_CantOpenResultFile, "Cannot open the result file: no solver ran here, so there are no results" },
        };
        static readonly Dictionary<int, string> solverErrors = new Dictionary<int, string>
        {
            { SE_NoSolverAvailable, "No solver is available: this Strand7 API stand-in does not solve models" },
        };

        static readonly Dictionary<int, St7Model> files = new Dictionary<int, St7Model>();

        /// <summary>Runs action on the model open under uID; ERR7_FileNotOpen when there is none.</summary>
        static int On(int uID, Func<St7Model, int> action)
        {
            St7Model m;
            lock (files)
                if (!files.TryGetValue(uID, out m))
                    return ERR7_FileNotOpen;
            lock (m)
                return action(m);
        }
        static int Fill(Dictionary<int, string> texts, int code, StringBuilder text, int maxLen)
        {
            if (!texts.TryGetValue(code, out string s))
                return ERR7_UnknownError;
            Put(text, s, maxLen);
            return ERR7_NoError;
        }
        /// <summary>Hands text back in the caller's buffer of maxLen characters (one kept for the terminator).</summary>
        static void Put(StringBuilder buffer, string s, int maxLen) { buffer.Clear().Append(s.Length < maxLen ? s : s.Substring(0, Math.Max(0, maxLen - 1))); }
        static bool FileError(Exception e) { return e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException; }
        static double[] Copy(double[] v, int n) { double[] r = new double[n]; Array.Copy(v, r, Math.Min(n, v.Length)); return r; }

        public static int St7Init() { return ERR7_APINotLicensed; }
        public static int St7GetAPIErrorString(int ErrorCode, StringBuilder ErrorString, int MaxStringLen) { return Fill(apiErrors, ErrorCode, ErrorString, MaxStringLen); }
        public static int St7GetSolverErrorString(int ErrorCode, StringBuilder ErrorString, int MaxStringLen) { return Fill(solverErrors, ErrorCode, ErrorString, MaxStringLen); }

        // ---- files ----
        public static int St7NewFile(int uID, string FileName, string ScratchPath)
        {
            lock (files)
            {
                if (files.ContainsKey(uID))
                    return ERR7_FileAlreadyOpen;
                files[uID] = new St7Model(FileName, ScratchPath);
            }
            return ERR7_NoError;
        }
        public static int St7CloseFile(int uID)
        {
            lock (files)
                return files.Remove(uID) ? ERR7_NoError : ERR7_FileNotOpen;
        }
        static int WriteTo(St7Model m, string path)
        {
            try { m.Write(path); return ERR7_NoError; }
            catch (Exception e) when (FileError(e)) { return ERR7_CantWriteFile; }
        }
        public static int St7SaveFile(int uID) { return On(uID, m => WriteTo(m, m.Path)); }
        public static int St7ExportST7(int uID, string FileName, int Version, int Mode) { return On(uID, m => WriteTo(m, FileName)); }
        public static int St7ImportST7(int uID, string FileName, int[] Integers, int Mode)
        {
            return On(uID, m =>
            {
                try { m.Read(FileName); return ERR7_NoError; }
                catch (Exception e) when (FileError(e)) { return ERR7_CantOpenFile; }
            });
        }
        public static int St7ImportRhino(int uID, string FileName, int[] Integers, double[] Doubles, int Mode)
        {
            return On(uID, m =>
            {
                try { return File.Exists(FileName) && St7Rhino.Import(m, FileName, Integers, Doubles) ? ERR7_NoError : ERR7_CantOpenFile; }
                catch (Exception e) when (e is IOException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException || e is OverflowException) { return ERR7_CantOpenFile; }
            });
        }
        public static int St7SurfaceMesh(int uID, int[] Integers, double[] Doubles, int Mode) { return On(uID, m => { m.MeshFaces(); return ERR7_NoError; }); }

        // ---- solver and results ----
        public static int St7SetResultFileName(int uID, string FileName) { return On(uID, m => { m.ResultPath = FileName; return ERR7_NoError; }); }
        public static int St7RunSolver(int uID, int Solver, int Mode, int Wait) { return On(uID, m => SE_NoSolverAvailable); }
        public static int St7OpenResultFile(int uID, string FileName, string SpectralName, int Combinations, ref int NumPrimary, ref int NumSecondary)
        {
            NumPrimary = NumSecondary = 0;
            return On(uID, m => ERR7_CantOpenResultFile);
        }
        public static int St7GetNodeResult(int uID, int ResultType, int NodeNum, int ResultCase, double[] NodeRes) { return On(uID, m => ERR7_ResultFileNotOpen); }
        public static int St7GetBeamResultEndPos(int uID, int ResultType, int ResultSubType, int BeamNum, int ResultCase, ref int NumColumns, double[] BeamResult)
        {
            NumColumns = 0;
            return On(uID, m => ERR7_ResultFileNotOpen);
        }

        // ---- nodes ----
        public static int St7SetNodeXYZ(int uID, int NodeNum, double[] XYZ) { return On(uID, m => { m.Nodes[NodeNum] = Copy(XYZ, 3); return ERR7_NoError; }); }
        public static int St7SetNodeRestraint6(int uID, int NodeNum, int FreedomCaseNum, int UCSId, int[] Status, double[] Doubles)
        {
            return On(uID, m =>
            {
                if (!m.Nodes.ContainsKey(NodeNum))
                    return ERR7_InvalidEntityNumber;
                m.Restraints[(NodeNum, FreedomCaseNum)] = new St7Restraint { Ucs = UCSId, Status = (int[])Status.Clone(), Values = Copy(Doubles, 6) };
                return ERR7_NoError;
            });
        }
        static int NodeLoad(int uID, int node, int lc, double[] v, bool moment)
        {
            return On(uID, m =>
            {
                if (!m.Nodes.ContainsKey(node) || lc < 1 || lc > m.Cases.Count)
                    return ERR7_InvalidEntityNumber;
                (moment ? m.Moments : m.Forces)[(node, lc)] = Copy(v, 3);
                return ERR7_NoError;
            });
        }
        public static int St7SetNodeForce3(int uID, int NodeNum, int CaseNum, double[] Doubles) { return NodeLoad(uID, NodeNum, CaseNum, Doubles, false); }
        public static int St7SetNodeMoment3(int uID, int NodeNum, int CaseNum, double[] Doubles) { return NodeLoad(uID, NodeNum, CaseNum, Doubles, true); }

        // ---- elements ----
        public static int St7SetElementConnection(int uID, int Entity, int EltNum, int PropNum, int[] Connection)
        {
            return On(uID, m =>
            {
                if (Entity != St7Model.tyBEAM && Entity != St7Model.tyPLATE)
                    return ERR7_InvalidEntityNumber;
                (Entity == St7Model.tyBEAM ? m.Beams : m.Plates)[EltNum] = new St7Elem { Prop = PropNum, Nodes = Connection.Skip(1).Take(Connection[0]).ToArray() };
                return ERR7_NoError;
            });
        }
        static int OnBeam(int uID, int beam, Action<St7Model> action)
        {
            return On(uID, m =>
            {
                if (!m.Beams.ContainsKey(beam))
                    return ERR7_InvalidEntityNumber;
                action(m);
                return ERR7_NoError;
            });
        }
        public static int St7SetBeamReferenceAngle1(int uID, int BeamNum, double[] Doubles) { return OnBeam(uID, BeamNum, m => m.BeamAngles[BeamNum] = Doubles[0]); }
        public static int St7SetBeamSectionFactor7(int uID, int BeamNum, double[] Doubles) { return OnBeam(uID, BeamNum, m => m.BeamFactors[BeamNum] = Copy(Doubles, 7)); }
        public static int St7SetBeamTRelease3(int uID, int BeamNum, int BeamEnd, int[] Status, double[] Doubles) { return OnBeam(uID, BeamNum, m => m.Releases[(BeamNum, BeamEnd, 'T')] = ((int[])Status.Clone(), Copy(Doubles, 3))); }
        public static int St7SetBeamRRelease3(int uID, int BeamNum, int BeamEnd, int[] Status, double[] Doubles) { return OnBeam(uID, BeamNum, m => m.Releases[(BeamNum, BeamEnd, 'R')] = ((int[])Status.Clone(), Copy(Doubles, 3))); }

        // ---- properties ----
        public static int St7NewBeamProperty(int uID, int PropNum, int BeamType, string PropName)
        {
            return On(uID, m =>
            {
                m.BeamProps[PropNum] = new St7BeamProp { Type = BeamType, Name = PropName ?? "" };
                return ERR7_NoError;
            });
        }
        static int OnBeamProp(int uID, int prop, Func<St7BeamProp, int> action)
        {
            return On(uID, m => m.BeamProps.TryGetValue(prop, out St7BeamProp p) ? action(p) : ERR7_InvalidEntityNumber);
        }
        public static int St7SetBeamMaterialData(int uID, int PropNum, double[] Doubles) { return OnBeamProp(uID, PropNum, p => { p.Material = Copy(Doubles, 9); return ERR7_NoError; }); }
        public static int St7SetBeamSectionGeometry(int uID, int PropNum, int SectionType, double[] Doubles)
        {
            return OnBeamProp(uID, PropNum, p => { p.SectionType = SectionType; p.Section = Copy(Doubles, 6); p.Properties = null; return ERR7_NoError; });
        }
        /// <summary>
        /// Area, the two second moments of area and the torsion constant {A, I11, I22, J} from the
        /// section geometry {D1, D2, D3, T1, T2, T3}: 1 solid circle, 2 hollow circle, 3 solid
        /// rectangle, 4 hollow rectangle, 7 I section.
        /// </summary>
        public static int St7CalculateBeamSectionProperties(int uID, int PropNum, int Mode)
        {
            return OnBeamProp(uID, PropNum, p =>
            {
                if (p.Section == null)
                    return ERR7_InvalidSectionType;
                double[] s = p.Section;
                double d1 = s[0], d2 = s[1], d3 = s[2], t1 = s[3], t2 = s[4], t3 = s[5];
                switch (p.SectionType)
                {
                    case 1:
                    {
                        double i = Math.PI * Math.Pow(d1, 4) / 64;
                        p.Properties = new[] { Math.PI * d1 * d1 / 4, i, i, 2 * i };
                        break;
                    }
                    case 2:
                    {
                        double di = d1 - 2 * t1, i = Math.PI * (Math.Pow(d1, 4) - Math.Pow(di, 4)) / 64;
                        p.Properties = new[] { Math.PI * (d1 * d1 - di * di) / 4, i, i, 2 * i };
                        break;
                    }
                    case 3:
                    {
                        double a = Math.Max(d1, d2), b = Math.Min(d1, d2);
                        double j = a == 0 ? 0 : a * b * b * b * (1.0 / 3 - 0.21 * b / a * (1 - Math.Pow(b / a, 4) / 12));
                        p.Properties = new[] { d1 * d2, d1 * d2 * d2 * d2 / 12, d2 * d1 * d1 * d1 / 12, j };
                        break;
                    }
                    case 4:
                    {
                        // d1 wide, d2 deep, flanges t1 thick, webs t2 thick; torsion of the closed thin-walled box.
                        double bi = d1 - 2 * t2, hi = d2 - 2 * t1, bm = d1 - t2, hm = d2 - t1;
                        double j = hm * t1 + bm * t2 == 0 ? 0 : 2 * t1 * t2 * bm * bm * hm * hm / (hm * t1 + bm * t2);
                        p.Properties = new[] { d1 * d2 - bi * hi, (d1 * Math.Pow(d2, 3) - bi * Math.Pow(hi, 3)) / 12, (d2 * Math.Pow(d1, 3) - hi * Math.Pow(bi, 3)) / 12, j };
                        break;
                    }
                    case 7:
                    {
                        // d1 top flange width, d2 bottom flange width, d3 depth, t1/t2 flange thicknesses, t3 web.
                        double hw = d3 - t1 - t2;
                        double[] b = { d2, t3, d1 }, h = { t2, hw, t1 }, y = { t2 / 2, t2 + hw / 2, d3 - t1 / 2 };
                        double area = Enumerable.Range(0, 3).Sum(k => b[k] * h[k]);
                        double yc = area == 0 ? 0 : Enumerable.Range(0, 3).Sum(k => b[k] * h[k] * y[k]) / area;
                        double i11 = Enumerable.Range(0, 3).Sum(k => b[k] * Math.Pow(h[k], 3) / 12 + b[k] * h[k] * Math.Pow(y[k] - yc, 2));
                        double i22 = Enumerable.Range(0, 3).Sum(k => h[k] * Math.Pow(b[k], 3) / 12);
                        p.Properties = new[] { area, i11, i22, (d1 * Math.Pow(t1, 3) + d2 * Math.Pow(t2, 3) + hw * Math.Pow(t3, 3)) / 3 };
                        break;
                    }
                    default:
                        return ERR7_InvalidSectionType;
                }
                return ERR7_NoError;
            });
        }
        public static int St7NewPlateProperty(int uID, int PropNum, int PlateType, int MaterialType, string PropName)
        {
            return On(uID, m =>
            {
                m.PlateProps[PropNum] = new St7PlateProp { Type = PlateType, MaterialType = MaterialType, Name = PropName ?? "" };
                return ERR7_NoError;
            });
        }
        static int OnPlateProp(int uID, int prop, Action<St7PlateProp> action)
        {
            return On(uID, m =>
            {
                if (!m.PlateProps.TryGetValue(prop, out St7PlateProp p))
                    return ERR7_InvalidEntityNumber;
                action(p);
                return ERR7_NoError;
            });
        }
        public static int St7SetPlateThickness(int uID, int PropNum, double[] Doubles) { return OnPlateProp(uID, PropNum, p => p.Thickness = Copy(Doubles, 2)); }
        public static int St7SetPlateIsotropicMaterial(int uID, int PropNum, double[] Doubles) { return OnPlateProp(uID, PropNum, p => p.Material = Copy(Doubles, 8)); }

        // ---- load cases and loads ----
        public static int St7GetNumLoadCase(int uID, ref int NumCases)
        {
            int n = 0;
            int code = On(uID, m => { n = m.Cases.Count; return ERR7_NoError; });
            NumCases = n;
            return code;
        }
        public static int St7GetLoadCaseName(int uID, int CaseNum, StringBuilder CaseName, int MaxStringLen)
        {
            return On(uID, m =>
            {
                if (CaseNum < 1 || CaseNum > m.Cases.Count)
                    return ERR7_InvalidEntityNumber;
                Put(CaseName, m.Cases[CaseNum - 1], MaxStringLen);
                return ERR7_NoError;
            });
        }
        public static int St7SetLoadCaseName(int uID, int CaseNum, string CaseName)
        {
            return On(uID, m =>
            {
                if (CaseNum < 1 || CaseNum > m.Cases.Count)
                    return ERR7_InvalidEntityNumber;
                m.Cases[CaseNum - 1] = CaseName ?? "";
                return ERR7_NoError;
            });
        }
        public static int St7NewLoadCase(int uID, string CaseName) { return On(uID, m => { m.Cases.Add(CaseName ?? ""); return ERR7_NoError; }); }

        static int BeamLoad(int uID, string kind, int beam, int dir, int proj, int lc, int dist, int id, double[] v)
        {
            return On(uID, m =>
            {
                if (!m.Beams.ContainsKey(beam) || lc < 1 || lc > m.Cases.Count)
                    return ERR7_InvalidEntityNumber;
                m.SetBeamLoad(new St7BeamLoad { Kind = kind, Beam = beam, Dir = dir, Proj = proj, Case = lc, Dist = dist, Id = id, Values = (double[])v.Clone() });
                return ERR7_NoError;
            });
        }
        public static int St7SetBeamDistributedForceGlobal6ID(int uID, int BeamNum, int Dir, int ProjFlag, int CaseNum, int DistType, int ID, double[] Doubles) { return BeamLoad(uID, "DFG", BeamNum, Dir, ProjFlag, CaseNum, DistType, ID, Copy(Doubles, 6)); }
        public static int St7SetBeamDistributedForcePrincipal6ID(int uID, int BeamNum, int Dir, int CaseNum, int DistType, int ID, double[] Doubles) { return BeamLoad(uID, "DFP", BeamNum, Dir, 0, CaseNum, DistType, ID, Copy(Doubles, 6)); }
        public static int St7SetBeamDistributedMomentPrincipal6ID(int uID, int BeamNum, int Dir, int CaseNum, int DistType, int ID, double[] Doubles) { return BeamLoad(uID, "DMP", BeamNum, Dir, 0, CaseNum, DistType, ID, Copy(Doubles, 6)); }
        public static int St7SetBeamPointForceGlobal4ID(int uID, int BeamNum, int CaseNum, int ID, double[] Doubles) { return BeamLoad(uID, "PFG", BeamNum, 0, 0, CaseNum, 0, ID, Copy(Doubles, 4)); }

        static int FaceLoad(int uID, string kind, int face, int surface, int proj, int lc, double[] v)
        {
            return On(uID, m =>
            {
                if (!m.Faces.ContainsKey(face) || lc < 1 || lc > m.Cases.Count)
                    return ERR7_InvalidEntityNumber;
                m.SetFaceLoad(new St7FaceLoad { Kind = kind, Face = face, Surface = surface, Proj = proj, Case = lc, Values = v });
                return ERR7_NoError;
            });
        }
        public static int St7SetGeometryFaceGlobalPressure3S(int uID, int FaceNum, int Surface, int ProjectFlag, int CaseNum, double[] Doubles) { return FaceLoad(uID, "GLOBAL", FaceNum, Surface, ProjectFlag, CaseNum, Copy(Doubles, 3)); }
        public static int St7SetGeometryFaceNormalPressure2(int uID, int FaceNum, int CaseNum, double[] Doubles) { return FaceLoad(uID, "NORMAL", FaceNum, 0, 0, CaseNum, (double[])Doubles.Clone()); }

        // ---- selection, faces from beams, entity sets ----
        public static int St7SetEntitySelectState(int uID, int Entity, int EntityNum, int EndEdgeFace, int Selected)
        {
            // EndEdgeFace is ignored, so each selection is recorded per whole entity as an
            // (Entity, EntityNum) pair. In Strand7 that argument picks a beam end or a plate edge
            // or face.
            return On(uID, m =>
            {
                if (Selected != 0)
                    m.Selected.Add((Entity, EntityNum));
                else
                    m.Selected.Remove((Entity, EntityNum));
                return ERR7_NoError;
            });
        }
        public static int St7SetSourceAction(int uID, int Action) { return On(uID, m => { m.SourceAction = Action; return ERR7_NoError; }); }
        public static int St7SetKeepSelect(int uID, int KeepSelect) { return On(uID, m => { m.KeepSelect = KeepSelect; return ERR7_NoError; }); }
        /// <summary>A face numbered FaceNum (next free number when 0) from the selected beams; EdgeTol and the loop flags are not used.</summary>
        public static int St7FaceFromBeamPolygon(int uID, int FaceNum, int PropNum, double EdgeTol, int BeamPropAsLoop, int BeamGroupAsLoop)
        {
            return On(uID, m =>
            {
                bool made = m.FaceFromBeams(FaceNum, PropNum);
                if (m.KeepSelect == 0)
                    m.Selected.Clear();
                return made ? ERR7_NoError : ERR7_InvalidSelection;
            });
        }
        public static int St7GetNumEntitySets(int uID, ref int NumSets)
        {
            int n = 0;
            int code = On(uID, m => { n = m.Sets.Count; return ERR7_NoError; });
            NumSets = n;
            return code;
        }
        public static int St7NewEntitySet(int uID, string SetName) { return On(uID, m => { m.Sets.Add(new St7EntitySet { Name = SetName ?? "" }); return ERR7_NoError; }); }
        public static int St7AddSelectedToEntitySet(int uID, int Entity, int SetNum)
        {
            return On(uID, m =>
            {
                if (SetNum < 1 || SetNum > m.Sets.Count)
                    return ERR7_InvalidEntityNumber;
                St7EntitySet set = m.Sets[SetNum - 1];
                foreach (var s in m.Selected.Where(s => s.type == Entity).OrderBy(s => s.id))
                    if (!set.Members.Any(e => e[0] == Entity && e[1] == s.id))
                        set.Members.Add(new[] { Entity, s.id });
                if (m.KeepSelect == 0)
                    m.Selected.RemoveWhere(s => s.type == Entity);
                return ERR7_NoError;
            });
        }
    }
}
