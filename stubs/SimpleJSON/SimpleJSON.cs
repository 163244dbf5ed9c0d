// Stand-in for the SimpleJSON library (not served by the package registry): a small JSON reader with the members this game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    /// <summary>A parsed JSON value. A missing key or index gives null.</summary>
    public abstract class JSONNode
    {
        public virtual JSONNode this[string key] { get { return null; } }
        public virtual JSONNode this[int index] { get { return null; } }
        public virtual int Count { get { return 0; } }
        /// <summary>A leaf's text (null for JSON null); an object or array gives its JSON text.</summary>
        public virtual string Value { get { return ToString(); } }
        public JSONClass AsObject { get { return this as JSONClass; } }
        public JSONArray AsArray { get { return this as JSONArray; } }

        public static implicit operator string(JSONNode node) { return node is null ? null : node.Value; }

        internal static string Quote(string s)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                int i = "\"\\\n\r\t\b\f".IndexOf(c);
                if (i >= 0) sb.Append('\\').Append("\"\\nrtbf"[i]);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    /// <summary>A JSON object; keeps its keys in file order, a repeated key keeps the later value.</summary>
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly Dictionary<string, JSONNode> dict = new Dictionary<string, JSONNode>();
        readonly List<string> keys = new List<string>();

        /// <summary>
        /// A missing key gives a real null here; SimpleJSON gives a lazy-creator node that only
        /// compares equal to null through ==, so is-null checks and member calls on the result
        /// behave differently.
        /// </summary>
        public override JSONNode this[string key] { get { JSONNode n; return key != null && dict.TryGetValue(key, out n) ? n : null; } }
        public override JSONNode this[int index] { get { return index >= 0 && index < keys.Count ? dict[keys[index]] : null; } }
        public override int Count { get { return keys.Count; } }

        public void Add(string key, JSONNode value)
        {
            if (!dict.ContainsKey(key)) keys.Add(key);
            dict[key] = value;
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (string k in keys) yield return new KeyValuePair<string, JSONNode>(k, dict[k]);
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (string k in keys) parts.Add(Quote(k) + ":" + (dict[k] is null ? "null" : dict[k].ToString()));
            return "{" + string.Join(",", parts) + "}";
        }
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index] { get { return index >= 0 && index < list.Count ? list[index] : null; } }
        public override int Count { get { return list.Count; } }
        public void Add(JSONNode value) { list.Add(value); }
        public IEnumerator<JSONNode> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            var parts = new List<string>();
            foreach (JSONNode n in list) parts.Add(n is null ? "null" : n.ToString());
            return "[" + string.Join(",", parts) + "]";
        }
    }

    /// <summary>A string, number, true/false or null; Value is its text (a number as written).</summary>
    public class JSONData : JSONNode
    {
        readonly string value;
        readonly bool isString;

        public JSONData(string value, bool isString) { this.value = value; this.isString = isString; }
        public override string Value { get { return value; } }
        public override string ToString() { return value == null ? "null" : isString ? Quote(value) : value; }
    }

    public static class JSON
    {
        /// <summary>Parses one JSON value; throws FormatException on malformed text.</summary>
        public static JSONNode Parse(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            int pos = 0;
            JSONNode node = ParseValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos < text.Length) throw Error(text, pos, "text after the value");
            return node;
        }

        static FormatException Error(string s, int pos, string what) { return new FormatException("JSON Parse: " + what + " at " + pos); }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && (char.IsWhiteSpace(s[pos]) || s[pos] == '\uFEFF')) pos++;
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c) throw Error(s, pos, "'" + c + "' expected");
            pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw Error(s, pos, "value expected");
            char c = s[pos];
            if (c == '{')
            {
                var obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"') throw Error(s, pos, "key expected");
                    string key = ParseString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj.Add(key, ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONData(ParseString(s, ref pos), true);
            foreach (string word in new[] { "true", "false", "null" })
            {
                if (string.CompareOrdinal(s, pos, word, 0, word.Length) == 0)
                {
                    pos += word.Length;
                    return new JSONData(word == "null" ? null : word, false);
                }
            }
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
            string num = s.Substring(start, pos - start);
            double d;
            if (num.Length == 0 || !double.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw Error(s, start, "bad value");
            return new JSONData(num, false);
        }

        static string ParseString(string s, ref int pos)
        {
            var sb = new StringBuilder();
            pos++; // opening quote
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                int simple = "\"\\/bfnrt".IndexOf(e);
                if (simple >= 0) { sb.Append("\"\\/\b\f\n\r\t"[simple]); continue; }
                int code;
                if (e != 'u' || pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                    throw Error(s, pos - 1, "bad escape");
                sb.Append((char)code);
                pos += 4;
            }
            throw Error(s, pos, "unterminated string");
        }
    }
}
