/*
 * Converts values to and from the text of STEP physical file records, and splits a whole file into
 * header entries and numbered DATA records. The writing methods format one value each as a STEP
 * token: reals, references, booleans, enumerations, lists and quoted strings. On the reading side,
 * ReadRecords first yields each record's argument text. The Strip methods then consume that text
 * field by field through a shared pos: StripField cuts the raw field at a comma outside brackets
 * and strings, and a Parse method converts it, giving NaN, 0, null or empty for $, * or unreadable
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ZenviNia.STEP
{
   /// <summary>Unordered collection of entity references, as the STEP aggregate SET.</summary>
   [Serializable]
   public class SET<T> : List<T>
   {
      /// <summary>Adds the item unless it is null or already held; true when added.</summary>
      internal bool AddNew(T item)
      {
         // Contains is a linear scan, so each call costs time in proportion to the number of items
         // already held.
         if (item == null || Contains(item))
            return false;
         Add(item);
         return true;
      }
   }

   /// <summary>
   /// Reads and writes the values of ISO 10303-21 (STEP physical file) records. The Strip
   /// methods read one field of an argument list from pos and leave pos on the next field.
   /// </summary>
   public static class ParserSTEP
   {
      /// <summary>
      /// The invariant culture keeps '.' as the decimal separator and leaves out group separators,
      /// whatever the machine's culture is.
      /// </summary>
      internal static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

      #region writing
      /// <summary>A STEP real always carries a decimal point in its mantissa (1. or 1.E-05).</summary>
      public static string DoubleToString(double d)
      {
         // The R format round-trips the double but may omit the point, for example 42, 0.5 or
         // 1E-05.
         string s = d.ToString("R", Invariant);
         if (s.IndexOf('.') >= 0)
            return s;
         // The point goes before any exponent: 1E-05 becomes 1.E-05, 42 becomes 42., and 0.5 is
         // returned unchanged above.
         int e = s.IndexOf('E');
         return e < 0 ? s + "." : s.Substring(0, e) + "." + s.Substring(e);
      }
      /// <summary>An unset (NaN) value is written as $.</summary>
      public static string DoubleOptionalToString(double d) { return double.IsNaN(d) ? "$" : DoubleToString(d); }
      /// <summary>
      /// A null link is the STEP unset value $; otherwise # is followed by the step id.
      /// </summary>
      public static string LinkToString(ZenviNia.Ifc.BaseClassIfc link) { return link == null ? "$" : "#" + link.StepId; }
      public static string BoolToString(bool b) { return b ? ".T." : ".F."; }
      /// <summary>
      /// The member name is written as it is between dots, so it must match the spelling of the
      /// STEP enumeration.
      /// </summary>
      public static string EnumToString<T>(T value) where T : struct { return "." + value.ToString() + "."; }
      public static string ListLinksToString(IEnumerable<int> ids)
      {
         StringBuilder sb = new StringBuilder("(");
         foreach (int i in ids)
            sb.Append(sb.Length > 1 ? ",#" : "#").Append(i);
         return sb.Append(")").ToString();
      }
      public static string ListDoubleToString(IEnumerable<double> values)
      {
         StringBuilder sb = new StringBuilder("(");
         foreach (double d in values)
            sb.Append(sb.Length > 1 ? "," : "").Append(DoubleToString(d));
         return sb.Append(")").ToString();
      }
      /// <summary>
      /// Quotes a string: apostrophes and backslashes are doubled, characters outside printable
      /// ASCII are written as \X2\hhhh\X0\ groups.
      /// </summary>
      public static string StringToSTEP(string str)
      {
         // Null is unset and gives $; an empty string gives ''.
         if (str == null)
            return "$";
         StringBuilder sb = new StringBuilder("'");
         int i = 0;
         while (i < str.Length)
         {
            char c = str[i];
            // Printable ASCII is copied as it is, except for the two characters that STEP strings
            // escape.
            if (c >= 32 && c <= 126)
            {
               if (c == '\'')
                  sb.Append("''");
               else if (c == '\\')
                  sb.Append("\\\\");
               else
                  sb.Append(c);
               i++;
               continue;
            }
            sb.Append("\\X2\\");
            // A run of characters outside that range shares one \X2\ … \X0\ group, with four hex
            // digits per UTF-16 code unit. For example, é (U+00E9) gives \X2\00E9\X0\.
            while (i < str.Length && (str[i] < 32 || str[i] > 126))
               sb.Append(((int)str[i++]).ToString("X4"));
            sb.Append("\\X0\\");
         }
         return sb.Append("'").ToString();
      }
      /// <summary>Empty strings are written as $ for optional attributes.</summary>
      public static string StringOptionalToSTEP(string str) { return string.IsNullOrEmpty(str) ? "$" : StringToSTEP(str); }
      #endregion

      #region reading
      private static void skipWhite(string s, ref int pos)
      {
         while (pos < s.Length && char.IsWhiteSpace(s[pos]))
            pos++;
      }
      /// <summary>Index of the apostrophe closing the string opened at open (doubled ones belong to the string), or the length.</summary>
      private static int closingQuote(string s, int open)
      {
         // Scanning starts after the opening quote, and a doubled apostrophe is skipped as part of
         // the string. In 'it''s' from index 0, j jumps the pair at 3 and 4 and stops at 6.
         int j = open + 1;
         while (j < s.Length)
         {
            if (s[j] != '\'')
               j++;
            else if (j + 1 < s.Length && s[j + 1] == '\'')
               j += 2;
            else
               break;
         }
         // An unterminated string gives s.Length, which callers clamp with Math.Min.
         return j;
      }
      /// <summary>
      /// Returns the raw text of the next field (a token, a quoted string, a typed value or a
      /// bracketed list) and moves pos past it and its trailing comma.
      /// </summary>
      public static string StripField(string s, ref int pos)
      {
         skipWhite(s, ref pos);
         // depth counts open brackets, so commas inside nested lists do not end the field.
         int start = pos, depth = 0;
         while (pos < s.Length)
         {
            char c = s[pos];
            if (c == '\'')
               pos = closingQuote(s, pos);
            else if (c == '(')
               depth++;
            else if (c == ')')
            {
               // A ) at depth 0 closes the list that holds this field, so the field ends and pos
               // stays on the bracket.
               if (depth == 0)
                  break;
               depth--;
            }
            else if (c == ',' && depth == 0)
               break;
            pos++;
         }
         // Math.Min is needed because an unterminated string leaves pos at one past the end.
         string field = s.Substring(start, Math.Min(pos, s.Length) - start).Trim();
         // Only a comma is consumed. For #12,(#1,#2),.T. successive calls give #12, (#1,#2) and
         // .T., with pos at 4, 12 and the end.
         if (pos < s.Length && s[pos] == ',')
            pos++;
         return field;
      }
      /// <summary>Splits a bracketed list "(a,b,c)" into its raw fields. $ gives an empty list.</summary>
      public static List<string> SplitList(string field)
      {
         List<string> result = new List<string>();
         field = field.Trim();
         // $ and any other unbracketed field give an empty list.
         if (field.Length < 2 || field[0] != '(')
            return result;
         string inner = field.Substring(1, field.Length - 2);
         int pos = 0;
         while (pos < inner.Length)
         {
            // When StripField returns an empty field, pos is stepped by one, so the loop still
            // advances, for example past a stray ) where StripField stops without moving.
            string f = StripField(inner, ref pos);
            if (f.Length > 0)
               result.Add(f);
            else
               pos++;
         }
         return result;
      }
      /// <summary>A typed value IFCNAME(x) gives x, any other field is given back trimmed.</summary>
      internal static string untype(string field, out string typeName)
      {
         typeName = "";
         field = field.Trim();
         int b = field.IndexOf('(');
         // b > 0 needs a name before the bracket, so a bare list is not untyped. A quoted string
         // is left whole even if it holds brackets. IFCLABEL('x') gives 'x' with typeName
         // IFCLABEL.
         if (b > 0 && field[0] != '\'' && field.EndsWith(")"))
         {
            typeName = field.Substring(0, b).Trim();
            return field.Substring(b + 1, field.Length - b - 2).Trim();
         }
         return field;
      }
      public static double ParseDouble(string field)
      {
         string t;
         field = untype(field, out t);
         // $ (unset), * (derived) and any text that does not parse all read as NaN; IFCREAL(2.5)
         // is untyped to 2.5 first.
         if (field == "$" || field == "*" || field.Length == 0)
            return double.NaN;
         double d;
         // The Float style accepts the 1. and 1.E-05 forms that DoubleToString writes.
         return double.TryParse(field, NumberStyles.Float, Invariant, out d) ? d : double.NaN;
      }
      public static int ParseLink(string field)
      {
         field = field.Trim();
         int i;
         // Anything other than # followed by an integer, including $ and *, gives 0, which
         // StripListLink drops.
         if (field.StartsWith("#") && int.TryParse(field.Substring(1), NumberStyles.Integer, Invariant, out i))
            return i;
         return 0;
      }
      public static bool? ParseLogical(string field)
      {
         string t;
         // Upper-cased so that .t. reads as true; .U., $ and other text give null.
         field = untype(field, out t).ToUpperInvariant();
         if (field == ".T.")
            return true;
         if (field == ".F.")
            return false;
         return null;
      }
      /// <summary>Enumeration text without its dots; empty for $.</summary>
      public static string ParseEnum(string field)
      {
         field = field.Trim();
         // Length > 1 stops a lone dot from passing; .NOTDEFINED. gives NOTDEFINED.
         return field.StartsWith(".") && field.EndsWith(".") && field.Length > 1 ? field.Substring(1, field.Length - 2) : "";
      }
      public static T ParseEnum<T>(string field, T fallback) where T : struct
      {
         T result;
         // Matching ignores case, so NOTDEFINED finds a member NotDefined; empty or unknown text
         // gives the fallback.
         return Enum.TryParse(ParseEnum(field), true, out result) ? result : fallback;
      }
      /// <summary>Decodes a quoted STEP string; $ gives an empty string.</summary>
      public static string ParseString(string field)
      {
         field = field.Trim();
         // Unquoted fields such as $ give an empty string, so unset and '' read the same.
         if (field.Length < 2 || field[0] != '\'')
            return "";
         string s = field.Substring(1, field.Length - 2);
         StringBuilder sb = new StringBuilder();
         for (int i = 0; i < s.Length; i++)
         {
            char c = s[i];
            if (c == '\'' && i + 1 < s.Length && s[i + 1] == '\'')
            {
               sb.Append('\'');
               i++;
            }
            else if (c == '\\' && i + 1 < s.Length)
            {
               if (s[i + 1] == '\\')
               {
                  sb.Append('\\');
                  i++;
               }
               else if (string.CompareOrdinal(s, i, "\\X2\\", 0, 4) == 0)
               {
                  // The hex digits run to \X0\, or to the end of the text if it is missing, four
                  // per character. i is set on the terminator's last backslash, and the loop's i++
                  // steps past it.
                  int end = s.IndexOf("\\X0\\", i + 4, StringComparison.Ordinal);
                  if (end < 0)
                     end = s.Length;
                  for (int j = i + 4; j + 4 <= end; j += 4)
                     sb.Append((char)int.Parse(s.Substring(j, 4), NumberStyles.HexNumber, Invariant));
                  i = end + 3;
               }
               else if (string.CompareOrdinal(s, i, "\\X\\", 0, 3) == 0 && i + 5 <= s.Length)
               {
                  // \X\ followed by two hex digits gives one character; i += 4 lands on the second
                  // digit, and the loop's i++ steps past it.
                  sb.Append((char)int.Parse(s.Substring(i + 3, 2), NumberStyles.HexNumber, Invariant));
                  i += 4;
               }
               else if (string.CompareOrdinal(s, i, "\\S\\", 0, 3) == 0 && i + 3 < s.Length)
               {
                  // \S\ followed by a character gives that character shifted up by 128, the upper
                  // half of an 8-bit code page; i lands on that character.
                  sb.Append((char)(s[i + 3] + 128));
                  i += 3;
               }
               else
                  sb.Append(c);
            }
            else
               sb.Append(c);
         }
         return sb.ToString();
      }

      public static double StripDouble(string s, ref int pos, int job) { return ParseDouble(StripField(s, ref pos)); }
      public static int StripInt(string s, ref int pos, int job)
      {
         // Typed integers such as IFCINTEGER(3) are untyped first; $, * and unreadable text give
         // 0.
         string t, f = untype(StripField(s, ref pos), out t);
         int i;
         return int.TryParse(f, NumberStyles.Integer, Invariant, out i) ? i : 0;
      }
      /// <summary>A reference #n gives n; $ or * give 0.</summary>
      public static int StripLink(string s, ref int pos, int job) { return ParseLink(StripField(s, ref pos)); }
      public static string StripString(string s, ref int pos, int job) { return ParseString(StripField(s, ref pos)); }
      /// <summary>
      /// StripBool reads .U., $ and unreadable text as false, while StripLogical keeps them as
      /// null.
      /// </summary>
      public static bool StripBool(string s, ref int pos, int job) { return ParseLogical(StripField(s, ref pos)) == true; }
      public static bool? StripLogical(string s, ref int pos, int job) { return ParseLogical(StripField(s, ref pos)); }
      public static T StripEnum<T>(string s, ref int pos, T fallback) where T : struct { return ParseEnum(StripField(s, ref pos), fallback); }
      public static List<int> StripListLink(string s, ref int pos, int job)
      {
         List<int> result = new List<int>();
         foreach (string f in SplitList(StripField(s, ref pos)))
         {
            int i = ParseLink(f);
            // Only positive ids are kept, so $ entries and unreadable items are dropped rather
            // than held as 0.
            if (i > 0)
               result.Add(i);
         }
         return result;
      }
      public static List<double> StripListDouble(string s, ref int pos, int job)
      {
         List<double> result = new List<double>();
         // Unreadable items are kept as NaN rather than dropped, unlike in StripListLink.
         foreach (string f in SplitList(StripField(s, ref pos)))
            result.Add(ParseDouble(f));
         return result;
      }
      #endregion

      #region file
      /// <summary>One instance record of the DATA section: #Id=Name(Arguments);</summary>
      internal class Record
      {
         /// <summary>
         /// 0 for header entries, which have no #n= prefix.
         /// </summary>
         internal int Id;
         internal string Name;
         internal string Arguments;
      }
      /// <summary>
      /// Splits the text of a STEP file into its header entries and DATA records. Comments
      /// (/* */) are dropped, strings may hold ; and line breaks.
      /// </summary>
      internal static List<Record> ReadRecords(string text, out List<Record> header)
      {
         List<Record> data = new List<Record>();
         header = new List<Record>();
         // Set on DATA and cleared on ENDSEC, it decides which list a parsed statement may join.
         bool inData = false;
         StringBuilder sb = new StringBuilder();
         int i = 0;
         while (i < text.Length)
         {
            char c = text[i];
            if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
            {
               int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
               i = end < 0 ? text.Length : end + 2;
               continue;
            }
            if (c == '\'')
            {
               int j = closingQuote(text, i);
               // The copy keeps both quotes; Math.Min stops an unterminated string at the end of
               // the text.
               sb.Append(text, i, Math.Min(j + 1, text.Length) - i);
               i = j + 1;
               continue;
            }
            if (c == ';')
            {
               string statement = sb.ToString().Trim();
               sb.Clear();
               i++;
               string upper = statement.ToUpperInvariant();
               // HEADER, ISO-10303-21 and similar keywords fall through to parseStatement, which
               // gives null for them because they have no bracket.
               if (upper == "DATA")
                  inData = true;
               else if (upper == "ENDSEC")
                  inData = false;
               else
               {
                  Record r = parseStatement(statement);
                  if (r != null)
                  {
                     // Numbered statements count only inside DATA, and unnumbered ones such as
                     // FILE_NAME(...) only outside it; anything else is dropped.
                     if (inData && r.Id > 0)
                        data.Add(r);
                     else if (!inData && r.Id == 0)
                        header.Add(r);
                  }
               }
               continue;
            }
            // Line breaks are dropped rather than turned into spaces, so a token split across
            // lines is joined; breaks inside strings were kept by the copy above.
            if (c != '\r' && c != '\n')
               sb.Append(c);
            i++;
         }
         return data;
      }
      private static Record parseStatement(string statement)
      {
         int id = 0;
         string body = statement;
         if (statement.StartsWith("#"))
         {
            int eq = statement.IndexOf('=');
            // A # without = or without a number before it gives null. #12=IFCWALL(...) gives id 12
            // and the body IFCWALL(...).
            if (eq < 0 || !int.TryParse(statement.Substring(1, eq - 1).Trim(), NumberStyles.Integer, Invariant, out id))
               return null;
            body = statement.Substring(eq + 1).Trim();
         }
         int b = body.IndexOf('(');
         // b <= 0 rejects a body with no name before its bracket.
         if (b <= 0 || !body.EndsWith(")"))
            return null;
         // #5=IfcCartesianPoint((0.,1.)) gives Id 5, Name IFCCARTESIANPOINT and Arguments (0.,1.),
         // the text between the outer brackets.
         return new Record() { Id = id, Name = body.Substring(0, b).Trim().ToUpperInvariant(), Arguments = body.Substring(b + 1, body.Length - b - 2) };
      }
      #endregion
   }
}
