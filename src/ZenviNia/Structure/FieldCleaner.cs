using System;
using System.Collections.Generic;
using System.Text;

namespace ZenviNia.Structure
{
    /// <summary>
    /// Splits text files into lines and records into fields.
    /// A record's fields are separated by commas, and within the parts between commas by white
    /// space or '='; a double-quoted text is one field with its quotes. Two commas in a row give an
    /// empty field. U+FFFD, which EmbeddedStringTable answers for the program's hidden texts,
    /// separates fields like white space, so a value written next to a hidden text still reads.
    /// </summary>
    internal static class FieldCleaner
    {
        /// <summary>Lines with surrounding white space removed; empty lines are left out.</summary>
        internal static List<string> Clean(string[] lines)
        {
            List<string> ret = new List<string>(lines == null ? 0 : lines.Length);
            if (lines == null)
                return ret;
            foreach (string line in lines)
            {
                if (line == null)
                    continue;
                string s = line.Trim();
                if (s.Length > 0)
                    ret.Add(s);
            }
            return ret;
        }

        internal static List<string> SplitFields(string record)
        {
            List<string> fields = new List<string>();
            if (record == null)
                return fields;
            StringBuilder sb = new StringBuilder();
            bool inQuotes = false, partHasField = false;
            foreach (char c in record)
            {
                if (inQuotes)
                {
                    sb.Append(c);
                    if (c == '"')
                        inQuotes = false;
                }
                else if (c == '"')
                {
                    sb.Append(c);
                    inQuotes = true;
                }
                else if (c == ',')
                {
                    if (sb.Length > 0 || !partHasField)
                        addField(fields, sb);
                    partHasField = false;
                }
                else if (char.IsWhiteSpace(c) || c == '=' || c == '\uFFFD')
                {
                    if (sb.Length > 0)
                    {
                        addField(fields, sb);
                        partHasField = true;
                    }
                }
                else
                    sb.Append(c);
            }
            if (sb.Length > 0 || (!partHasField && record.IndexOf(',') >= 0))
                addField(fields, sb);
            return fields;
        }
        private static void addField(List<string> fields, StringBuilder sb)
        {
            string s = sb.ToString();
            sb.Clear();
            fields.Add(s);
        }

        /// <summary>Record keyword without surrounding white space, quotes or a trailing '=' or ':'.</summary>
        internal static string tidy(string field)
        {
            if (field == null)
                return "";
            return field.Trim().Trim('"').TrimEnd('=', ':').Trim();
        }

        /// <summary>Text split at its line breaks, empty lines kept.</summary>
        internal static List<string> SplitLines(string text)
        {
            if (text == null)
                return new List<string>();
            return new List<string>(text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'));
        }

        /// <summary>The id a result row starts with (before white space or the ':' of an "id:position:case" label), "" when the row does not start with a whole number.</summary>
        internal static string GetFirstDataID(string line)
        {
            List<string> parts = GetDataParts(line?.Trim());
            string first = parts.Count > 0 ? parts[0].Split(':')[0] : "";
            int id;
            return int.TryParse(first, out id) ? first : "";
        }
        /// <summary>Where the white space that ends the field after a result row's last ':' begins (-1 when none follows it).</summary>
        internal static int EndOfLastColonField(string line)
        {
            int k = line.LastIndexOf(':') + 1;
            while (k < line.Length && char.IsWhiteSpace(line[k]))
                k++;
            return Array.FindIndex(line.ToCharArray(), k, char.IsWhiteSpace);
        }
        /// <summary>The values of a result row, split at white space, tabs and commas.</summary>
        internal static List<string> GetDataParts(string line)
        {
            if (line == null)
                return new List<string>();
            return new List<string>(line.Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>Reads the whole number a field ends with (e.g. 12 of "MAT12"); false when it ends with none.</summary>
        internal static bool ReadTrailingNumber(string field, ref int id)
        {
            if (string.IsNullOrEmpty(field))
                return false;
            int i = field.Length;
            while (i > 0 && char.IsDigit(field[i - 1]))
                i--;
            return i < field.Length && int.TryParse(field.Substring(i), out id);
        }

        /// <summary>Value of key in a text of key=value pairs separated by ';', "" when the key is absent.</summary>
        internal static string GetKeyValue(string text, string key)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(key))
                return "";
            foreach (string pair in text.Split(';'))
            {
                int i = pair.IndexOf('=');
                if (i > 0 && pair.Substring(0, i) == key)
                    return pair.Substring(i + 1);
            }
            return "";
        }
        /// <summary>The key=value text with key set to value, added when absent.</summary>
        internal static string SetKeyValue(string text, string key, string value)
        {
            List<string> pairs = new List<string>();
            bool set = false;
            if (!string.IsNullOrEmpty(text))
            {
                foreach (string pair in text.Split(';'))
                {
                    if (pair.Length == 0)
                        continue;
                    int i = pair.IndexOf('=');
                    if (i > 0 && pair.Substring(0, i) == key)
                    {
                        pairs.Add(key + "=" + value);
                        set = true;
                    }
                    else
                        pairs.Add(pair);
                }
            }
            if (!set)
                pairs.Add(key + "=" + value);
            return string.Join(";", pairs);
        }
    }
}
