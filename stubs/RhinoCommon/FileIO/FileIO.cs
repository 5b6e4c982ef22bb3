// Stand-in for Rhino (RhinoCommon): file read/write options, the 3dm archive reader and writer
// (a binary stream the host saves and opens), and File3dm, written in a plain text format of its
// own that the Strand7 API stand-in reads (St7ImportRhino):
//
//   ZENVINIA_3DM_TEXT 1            first line, fixed
//   VERSION <n>                    the version passed to Write
//   UNITS <UnitSystem name>        e.g. Millimeters, Meters (Rhino.UnitSystem enum names)
//   TOLERANCE <absolute tolerance> invariant-culture number
//   BREP <index> FACES <count>     one block per brep added with Objects.AddBrep, index from 0
//   FACE <index> LOOPS <count>     one per face; the first loop is the outer boundary
//   LOOP OUTER|INNER <points>      then <points> lines "x y z" (invariant culture, round-trip
//                                  precision); the loop is closed, its first point not repeated;
//                                  the outer loop runs counter-clockwise about the face normal
//   ENDBREP
//   END                            last line
//
// Points are in the file's units (Settings.ModelUnitSystem). Faces that are not planar are
// written the same way (their loop points are exact; they are not flat).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Rhino.Geometry;

namespace Rhino.FileIO
{
    public class FileReadOptions
    {
        public FileReadOptions() { }
        public bool ImportMode { get; set; }
        public bool OpenMode { get; set; }
    }

    public class FileWriteOptions
    {
        public FileWriteOptions() { }
        /// <summary>Version of the 3dm file being written (Rhino writes its own version by default).</summary>
        public int FileVersion { get; set; } = 7;
        public bool WriteSelectedObjectsOnly { get; set; }
    }

    public class BinaryArchiveException : IOException
    {
        public BinaryArchiveException(string message) : base(message) { }
    }

    /// <summary>Writes values to the document archive in the order the reader must take them back.</summary>
    public class BinaryArchiveWriter
    {
        private readonly BinaryWriter m_w;
        internal BinaryArchiveWriter(Stream stream) { m_w = new BinaryWriter(stream, Encoding.UTF8, true); }
        public void Write3dmChunkVersion(int major, int minor)
        {
            if (major < 0 || major > 15 || minor < 0 || minor > 15) throw new BinaryArchiveException("Write3dmChunkVersion: major and minor must be 0-15");
            m_w.Write((byte)(major * 16 + minor));
        }
        public void WriteString(string value) { m_w.Write(value ?? ""); }
        internal void Flush() => m_w.Flush();
    }

    public class BinaryArchiveReader
    {
        private readonly BinaryReader m_r;
        internal BinaryArchiveReader(Stream stream) { m_r = new BinaryReader(stream, Encoding.UTF8, true); }
        private T Read<T>(Func<T> f)
        {
            try { return f(); }
            catch (EndOfStreamException) { throw new BinaryArchiveException("Read past the end of the archive chunk"); }
        }
        public void Read3dmChunkVersion(out int major, out int minor)
        {
            byte b = Read(m_r.ReadByte);
            major = b >> 4; minor = b & 15;
        }
        public string ReadString() => Read(m_r.ReadString);
    }

    public class File3dmSettings
    {
        internal File3dmSettings() { }
        public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
        public double ModelAbsoluteTolerance { get; } = 0.001;
    }

    public class File3dmObjectTable
    {
        internal readonly List<Brep> Breps = new List<Brep>();
        internal File3dmObjectTable() { }
        public Guid AddBrep(Brep brep)
        {
            if (brep == null || !brep.IsValid) return Guid.Empty;
            Breps.Add(brep.DuplicateBrep());
            return Guid.NewGuid();
        }
    }

    /// <summary>A model file held in memory; Write saves it in the text format described at the top of this file.</summary>
    public class File3dm
    {
        public File3dm() { }
        public File3dmSettings Settings { get; } = new File3dmSettings();
        public File3dmObjectTable Objects { get; } = new File3dmObjectTable();
        public bool Write(string path, int version)
        {
            if (string.IsNullOrEmpty(path)) return false;
            CultureInfo ic = CultureInfo.InvariantCulture;
            var s = new StringBuilder();
            s.Append("ZENVINIA_3DM_TEXT 1\n");
            s.Append("VERSION ").Append(version.ToString(ic)).Append('\n');
            s.Append("UNITS ").Append(Settings.ModelUnitSystem).Append('\n');
            s.Append("TOLERANCE ").Append(Settings.ModelAbsoluteTolerance.ToString("R", ic)).Append('\n');
            for (int b = 0; b < Objects.Breps.Count; b++)
            {
                var faces = Objects.Breps[b].m_faces;
                s.Append("BREP ").Append(b).Append(" FACES ").Append(faces.Count).Append('\n');
                for (int f = 0; f < faces.Count; f++)
                {
                    s.Append("FACE ").Append(f).Append(" LOOPS ").Append(faces[f].Count).Append('\n');
                    for (int l = 0; l < faces[f].Count; l++)
                    {
                        s.Append("LOOP ").Append(l == 0 ? "OUTER " : "INNER ").Append(faces[f][l].Count).Append('\n');
                        foreach (Point3d p in faces[f][l])
                            s.Append(p.X.ToString("R", ic)).Append(' ').Append(p.Y.ToString("R", ic)).Append(' ').Append(p.Z.ToString("R", ic)).Append('\n');
                    }
                }
                s.Append("ENDBREP\n");
            }
            s.Append("END\n");
            try { File.WriteAllText(path, s.ToString(), new UTF8Encoding(false)); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }
    }
}
