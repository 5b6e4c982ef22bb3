// Stand-in for Grasshopper: data trees (paths, branches) as the parameters hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>The address of a branch, written {0;1;2}.</summary>
    public class GH_Path : IComparable<GH_Path>, IEquatable<GH_Path>
    {
        private readonly int[] mIndices;
        public GH_Path(params int[] indices) { mIndices = indices == null || indices.Length == 0 ? new[] { 0 } : (int[])indices.Clone(); }
        public int Length => mIndices.Length;
        public GH_Path AppendElement(int index) => new GH_Path(mIndices.Concat(new[] { index }).ToArray());

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(Length, other.Length); i++)
                if (mIndices[i] != other.mIndices[i]) return mIndices[i].CompareTo(other.mIndices[i]);
            return Length.CompareTo(other.Length);
        }
        public bool Equals(GH_Path other) => other != null && CompareTo(other) == 0;
        public override bool Equals(object obj) => Equals(obj as GH_Path);
        public override int GetHashCode() => mIndices.Aggregate(17, (h, i) => h * 31 + i);
        public override string ToString() => "{" + string.Join(";", mIndices) + "}";
    }

    /// <summary>A tree seen without its item type.</summary>
    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        int PathCount { get; }
        int DataCount { get; }
        IList get_Branch(GH_Path path);
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        void Clear();
    }

    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        private readonly SortedList<GH_Path, List<T>> mData = new SortedList<GH_Path, List<T>>();

        public GH_Structure() { }
        public GH_Structure(GH_Structure<T> other, bool shallowCopy)
        {
            foreach (var kv in other.mData)
                mData.Add(kv.Key, kv.Value.Select(x => shallowCopy || x == null ? x : (T)x.Duplicate()).ToList());
        }

        public IList<GH_Path> Paths => mData.Keys;
        public IList<List<T>> Branches => mData.Values;
        public int PathCount => mData.Count;
        public int DataCount => mData.Values.Sum(b => b.Count);

        public List<T> EnsurePath(GH_Path path)
        {
            if (!mData.TryGetValue(path, out List<T> branch))
                mData.Add(path, branch = new List<T>());
            return branch;
        }
        public List<T> get_Branch(GH_Path path) => mData.TryGetValue(path, out List<T> b) ? b : null;
        IList IGH_Structure.get_Branch(GH_Path path) => get_Branch(path);

        public void Append(T data) => Append(data, new GH_Path(0));
        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AppendRange(IEnumerable<T> data) => AppendRange(data, new GH_Path(0));
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);
        public void Clear() => mData.Clear();

        /// <summary>The first item of the tree, optionally skipping nulls.</summary>
        public T get_FirstItem(bool filterNulls)
        {
            foreach (List<T> b in mData.Values)
                foreach (T x in b)
                    if (!filterNulls || x != null) return x;
            return default(T);
        }

        public IEnumerable<T> AllData(bool skipNulls) => mData.Values.SelectMany(b => b).Where(x => !skipNulls || x != null);
        IEnumerable<IGH_Goo> IGH_Structure.AllData(bool skipNulls) => AllData(skipNulls).Cast<IGH_Goo>();
        public IEnumerator<T> GetEnumerator() => AllData(false).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
