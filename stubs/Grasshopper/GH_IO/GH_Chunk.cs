// Stand-in for Grasshopper (GH_IO): the reader/writer chunks that components write themselves into.
using System;
using System.Collections.Generic;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        GH_IWriter CreateChunk(string name);
        GH_IWriter CreateChunk(string name, int index);
        void SetString(string name, string value);
        void SetInt32(string name, int value);
        void SetDouble(string name, double value);
        void SetBoolean(string name, bool value);
        void SetGuid(string name, Guid value);
    }

    public interface GH_IReader
    {
        GH_IReader FindChunk(string name);
        GH_IReader FindChunk(string name, int index);
        bool ItemExists(string name);
        string GetString(string name);
        int GetInt32(string name);
        double GetDouble(string name);
        bool GetBoolean(string name);
        Guid GetGuid(string name);
    }

    /// <summary>A named chunk of items and sub-chunks; it is both the writer and the reader of what it holds.</summary>
    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, object> mItems = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly List<GH_Chunk> mChunks = new List<GH_Chunk>();
        public GH_Chunk(string name, int index = 0) { Name = name; Index = index; }
        public string Name { get; }
        public int Index { get; }

        public GH_IWriter CreateChunk(string name) => CreateChunk(name, 0);
        public GH_IWriter CreateChunk(string name, int index) { var c = new GH_Chunk(name, index); mChunks.Add(c); return c; }
        public GH_IReader FindChunk(string name) => FindChunk(name, 0);
        public GH_IReader FindChunk(string name, int index) =>
            mChunks.Find(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase) && c.Index == index);

        public void SetString(string name, string value) => mItems[name] = value;
        public void SetInt32(string name, int value) => mItems[name] = value;
        public void SetDouble(string name, double value) => mItems[name] = value;
        public void SetBoolean(string name, bool value) => mItems[name] = value;
        public void SetGuid(string name, Guid value) => mItems[name] = value;

        public bool ItemExists(string name) => mItems.ContainsKey(name);
        public string GetString(string name) => Get<string>(name);
        public int GetInt32(string name) => Get<int>(name);
        public double GetDouble(string name) => Get<double>(name);
        public bool GetBoolean(string name) => Get<bool>(name);
        public Guid GetGuid(string name) => Get<Guid>(name);

        private T Get<T>(string name)
        {
            if (!mItems.TryGetValue(name, out object o))
                throw new KeyNotFoundException("Chunk '" + Name + "' has no item named '" + name + "'");
            if (!(o is T t))
                throw new InvalidCastException("Item '" + name + "' in chunk '" + Name + "' is a " + o?.GetType().Name + ", not a " + typeof(T).Name);
            return t;
        }
    }
}
