using System.Collections.Generic;

/// <summary>
/// The program's own strings are kept out of its code and looked up here by number. The table they
/// come from is not part of this project, so every lookup answers U+FFFD, the replacement
/// character, which no real text holds: nothing compared with it matches and nothing built from
/// it throws. Output formed from these strings stays incomplete.
/// </summary>
internal static class EmbeddedStringTable
{
    private static readonly Dictionary<int, string> mTable = new Dictionary<int, string>();
    private const string Missing = "\uFFFD";

    internal static string LookupString(int id)
    {
        string s;
        return mTable.TryGetValue(id, out s) ? s : Missing;
    }
}
