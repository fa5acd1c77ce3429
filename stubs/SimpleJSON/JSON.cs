// Stand-in for SimpleJSON's JSON.Parse (written for this project; not the library's code): a plain
// JSON reader. Null or blank text gives null; text that is not JSON throws a FormatException.
using System;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            int pos = 0;
            JSONNode node = ReadValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos < text.Length) throw Error(text, pos, "text after the value");
            return node;
        }

        static FormatException Error(string text, int pos, string what) =>
            new FormatException("JSON: " + what + " at " + pos);

        static void SkipSpace(string t, ref int p)
        {
            while (p < t.Length && char.IsWhiteSpace(t[p])) p++;
        }

        static void Expect(string t, ref int p, char c)
        {
            SkipSpace(t, ref p);
            if (p >= t.Length || t[p] != c) throw Error(t, p, "'" + c + "' expected");
            p++;
        }

        static JSONNode ReadValue(string t, ref int p)
        {
            SkipSpace(t, ref p);
            if (p >= t.Length) throw Error(t, p, "value expected");
            char c = t[p];
            if (c == '{')
            {
                var obj = new JSONObject();
                p++;
                SkipSpace(t, ref p);
                if (p < t.Length && t[p] == '}') { p++; return obj; }
                while (true)
                {
                    SkipSpace(t, ref p);
                    if (p >= t.Length || t[p] != '"') throw Error(t, p, "key expected");
                    string key = ReadString(t, ref p);
                    Expect(t, ref p, ':');
                    obj.Add(key, ReadValue(t, ref p));
                    SkipSpace(t, ref p);
                    if (p < t.Length && t[p] == ',') { p++; continue; }
                    Expect(t, ref p, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                p++;
                SkipSpace(t, ref p);
                if (p < t.Length && t[p] == ']') { p++; return arr; }
                while (true)
                {
                    arr.Add(ReadValue(t, ref p));
                    SkipSpace(t, ref p);
                    if (p < t.Length && t[p] == ',') { p++; continue; }
                    Expect(t, ref p, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONString(ReadString(t, ref p));
            // Literals match with case and a bare word that is neither a literal nor a number
            // throws; SimpleJSON's own parser takes true, false and null in any case and keeps any
            // other bare word as a string.
            if (Word(t, ref p, "true")) return new JSONBool(true);
            if (Word(t, ref p, "false")) return new JSONBool(false);
            if (Word(t, ref p, "null")) return JSONNull.Instance;
            int start = p;
            while (p < t.Length && "+-0123456789.eE".IndexOf(t[p]) >= 0) p++;
            if (!double.TryParse(t.AsSpan(start, p - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                throw Error(t, start, "value expected");
            return new JSONNumber(d);
        }

        static bool Word(string t, ref int p, string w)
        {
            if (string.CompareOrdinal(t, p, w, 0, w.Length) != 0) return false;
            p += w.Length;
            return true;
        }

        static string ReadString(string t, ref int p)
        {
            var sb = new StringBuilder();
            p++;
            while (true)
            {
                if (p >= t.Length) throw Error(t, p, "unterminated string");
                char c = t[p++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (p >= t.Length) throw Error(t, p, "unterminated string");
                char e = t[p++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (p + 4 > t.Length) throw Error(t, p, "bad \\u escape");
                        sb.Append((char)int.Parse(t.AsSpan(p, 4), NumberStyles.HexNumber));
                        p += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
        }
    }
}
