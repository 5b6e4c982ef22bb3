using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenviNia.Structure.StructLists
{
    /// <summary>
    /// Named list of model objects of one kind (Type), kept as its definition text (Def). The text
    /// holds ids, ranges ("4 to 9", "4-9", "4 to 12 step 2"), references to other lists ("#3" by
    /// id, a quoted name by name) and "ALL", separated by spaces, commas, semicolons or "|".
    /// </summary>
    [Serializable]
    public class StructList : StructObj
    {
        internal StructListType mType;
        internal string mDef = "";
        /// <summary>Ids written directly in the definition, without the referenced lists (unpackList).</summary>
        internal List<int> mIds = new List<int>();

        public StructListType Type { get { return mType; } }
        /// <summary>Definition text of the list.</summary>
        public string Def { get { return mDef; } }

        public StructList(int id, string name, StructListType type, string def) : base(id, name ?? "")
        {
            mType = type;
            mDef = def ?? "";
        }
        internal StructList(int id, string name, StructListType type, string def, StructureAnalysisModel model) : this(id, name, type, def)
        {
            Model = model;
        }
        /// <summary>List of exactly these ids.</summary>
        public StructList(int id, string name, StructListType type, List<int> ids) : this(id, name, type, ids == null ? "" : string.Join(" ", ids)) { }

        private static readonly char[] Separators = { ' ', '\t', ',', ';', '|', '\r', '\n' };

        /// <summary>Reads the ids written directly in the definition; references to other lists are left out.</summary>
        public List<int> unpackList()
        {
            mIds = Expand(null, new HashSet<int>());
            return mIds;
        }

        /// <summary>
        /// Every id the list stands for, in rising order without repeats, with referenced lists
        /// taken from lists (a list refers to itself or round a loop only once).
        /// </summary>
        public List<int> expandList(StructureArray<StructList> lists)
        {
            return Expand(lists, new HashSet<int>());
        }

        private List<int> Expand(StructureArray<StructList> lists, HashSet<int> visited)
        {
            if (mID > 0)
                visited.Add(mID);
            SortedSet<int> ret = new SortedSet<int>();
            List<string> tokens = Tokens(mDef);
            for (int i = 0; i < tokens.Count; i++)
            {
                string t = tokens[i];
                int a, b;
                if (t.StartsWith("#", StringComparison.Ordinal))
                {
                    int refId;
                    if (lists != null && int.TryParse(t.Substring(1), out refId))
                        AddReferenced(lists, lists[refId], visited, ret);
                }
                else if (t.Length > 1 && t.StartsWith("\"", StringComparison.Ordinal))
                {
                    if (lists != null)
                        AddReferenced(lists, lists.getByName(t.Trim('"')), visited, ret);
                }
                else if (string.Compare(t, "ALL", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    foreach (int id in AllIds())
                        ret.Add(id);
                }
                else if (TryRange(t, out a, out b))
                    AddRange(ret, a, b, 1);
                else if (int.TryParse(t, out a))
                {
                    // "a to b [step c]"
                    if (i + 2 < tokens.Count && string.Compare(tokens[i + 1], "TO", StringComparison.OrdinalIgnoreCase) == 0 && int.TryParse(tokens[i + 2], out b))
                    {
                        int step = 1;
                        i += 2;
                        if (i + 2 < tokens.Count && (string.Compare(tokens[i + 1], "STEP", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(tokens[i + 1], "BY", StringComparison.OrdinalIgnoreCase) == 0) && int.TryParse(tokens[i + 2], out step))
                            i += 2;
                        AddRange(ret, a, b, step);
                    }
                    else
                        ret.Add(a);
                }
            }
            return ret.ToList();
        }
        private void AddReferenced(StructureArray<StructList> lists, StructList other, HashSet<int> visited, SortedSet<int> ret)
        {
            if (other == null || visited.Contains(other.mID))
                return;
            foreach (int id in other.Expand(lists, visited))
                ret.Add(id);
        }
        private static void AddRange(SortedSet<int> ret, int a, int b, int step)
        {
            if (step <= 0)
                step = 1;
            if (a > b)
            {
                int t = a; a = b; b = t;
            }
            for (int i = a; i <= b; i += step)
                ret.Add(i);
        }
        /// <summary>"a-b" with both ends numbers.</summary>
        private static bool TryRange(string t, out int a, out int b)
        {
            a = b = 0;
            int dash = t.IndexOf('-', 1);
            return dash > 0 && int.TryParse(t.Substring(0, dash), out a) && int.TryParse(t.Substring(dash + 1), out b);
        }
        /// <summary>Splits the definition at the separators; a quoted name stays one token.</summary>
        private static List<string> Tokens(string def)
        {
            List<string> ret = new List<string>();
            if (string.IsNullOrEmpty(def))
                return ret;
            int i = 0;
            while (i < def.Length)
            {
                if (Array.IndexOf(Separators, def[i]) >= 0)
                {
                    i++;
                    continue;
                }
                if (def[i] == '"')
                {
                    int end = def.IndexOf('"', i + 1);
                    if (end < 0)
                        end = def.Length - 1;
                    ret.Add(def.Substring(i, end - i + 1));
                    i = end + 1;
                    continue;
                }
                int j = i;
                while (j < def.Length && Array.IndexOf(Separators, def[j]) < 0)
                    j++;
                ret.Add(def.Substring(i, j - i));
                i = j;
            }
            return ret;
        }

        /// <summary>Ids of every object of the list's kind in the model.</summary>
        private IEnumerable<int> AllIds()
        {
            if (Model == null)
                return Enumerable.Empty<int>();
            ModelData d = Model.Data;
            switch (mType)
            {
                case StructListType.NODE: return d.Nodes.Where(n => n != null).Select(n => n.ID);
                case StructListType.ELEMENT: return d.Beams.Where(e => e != null).Select(e => e.ID).Concat(d.Plates.Where(e => e != null).Select(e => e.ID));
                case StructListType.CASE: return d.LoadCases.Where(c => c != null).Select(c => c.ID);
                case StructListType.LINE: return d.Lines.Where(l => l != null).Select(l => l.ID);
                case StructListType.AREA: return d.Areas.Where(a => a != null).Select(a => a.ID);
            }
            return Enumerable.Empty<int>();
        }

        /// <summary>
        /// The model objects the list stands for: nodes, members (then plates of the same id when
        /// there is no member), load cases, lines or areas. Ids with no object are left out.
        /// </summary>
        public List<StructObj> GetList()
        {
            List<StructObj> ret = new List<StructObj>();
            StructureAnalysisModel model = Model ?? ggGHUtil.CurrentModel;
            ModelData d = model.Data;
            foreach (int id in expandList(d.Lists))
            {
                StructObj o = null;
                switch (mType)
                {
                    case StructListType.NODE: o = d.Nodes[id]; break;
                    case StructListType.ELEMENT: o = (StructObj)d.Beams[id] ?? d.Plates[id]; break;
                    case StructListType.CASE: o = d.LoadCases[id]; break;
                    case StructListType.LINE: o = d.Lines[id]; break;
                    case StructListType.AREA: o = d.Areas[id]; break;
                }
                if (o != null)
                    ret.Add(o);
            }
            return ret;
        }

        /// <summary>One record: keyword, id, type, quoted name and the definition.</summary>
        public override string ToString(double version)
        {
            return "LIST " + ID.ToString() + " " + mType.ToString() + " \"" + Name + "\" " + mDef;
        }
    }
}
