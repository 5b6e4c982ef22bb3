using System;

namespace ZenviNia.Structure
{
    /// <summary>
    /// Construction stage: which groups are active in it (the list ids in ActiveGroups, one a
    /// line; none means all) and whether new parts morph into position and fixed nodes move with
    /// the structure.
    /// </summary>
    [Serializable]
    public class StructStage : StructObj
    {
        public bool MorphIntoPosition;
        public bool MorphFixedNodes;
        public string ActiveGroups = "";
        public StructStage(int id, string name, bool morphIntoPosition, bool morphFixedNodes, string activeGroups) : base(id, name ?? "")
        {
            MorphIntoPosition = morphIntoPosition;
            MorphFixedNodes = morphFixedNodes;
            ActiveGroups = activeGroups ?? "";
        }
        /// <summary>One record: keyword, id, quoted name, the two morph flags and the active group ids.</summary>
        public override string ToString(double version)
        {
            string groups = string.Join(" ", ActiveGroups.Split(new char[] { '\r', '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries));
            return "STAGE " + ID.ToString() + " \"" + Name + "\" " + MorphIntoPosition.ToString().ToUpper() + " " + MorphFixedNodes.ToString().ToUpper() + (groups.Length > 0 ? " " + groups : "");
        }
    }
}
