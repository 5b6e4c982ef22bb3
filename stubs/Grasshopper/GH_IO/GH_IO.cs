// Stand-in for Grasshopper (GH_IO): the writer components write themselves into and the reader
// type (a real host saves and opens definitions with them; the stand-in saves none).
using System;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        GH_IWriter CreateChunk(string name);
        void SetString(string name, string value);
        void SetBoolean(string name, bool value);
        void SetGuid(string name, Guid value);
    }

    public interface GH_IReader { }
}
