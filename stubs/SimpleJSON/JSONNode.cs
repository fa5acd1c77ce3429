// Stand-in for SimpleJSON's JSON / JSONNode (written for this project from its callers; not the
// library's code). A missing key or index gives a JSONNull, which == null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }
        public virtual JSONNode this[string key] => JSONNull.Instance;
        // The text of a leaf (null for a JSON null); a container gives its JSON.
        public virtual string Value => ToString();

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { yield break; }

        public double AsDouble => Tag switch
        {
            JSONNodeType.Number => ((JSONNumber)this).number,
            JSONNodeType.Boolean => AsBool ? 1 : 0,
            _ => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0,
        };
        public int AsInt => (int)AsDouble;
        public float AsFloat => (float)AsDouble;
        public bool AsBool => Tag switch
        {
            JSONNodeType.Boolean => ((JSONBool)this).flag,
            JSONNodeType.Number => AsDouble != 0,
            JSONNodeType.String => bool.TryParse(Value, out bool b) ? b : Value != "",
            _ => false,
        };

        internal abstract void Write(StringBuilder sb);

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        public static implicit operator string(JSONNode n) => n?.Value;
        public static implicit operator int(JSONNode n) => n == null ? 0 : n.AsInt;
        public static implicit operator float(JSONNode n) => n == null ? 0 : n.AsFloat;
        public static implicit operator bool(JSONNode n) => n != null && n.AsBool;

        // Compares by meaning: null nodes equal null, leaves equal their text, numbers, or bool.
        public static bool operator ==(JSONNode a, object b)
        {
            // SimpleJSON itself counts two non-null operands equal only when they are the same
            // node, so there a node never equals a string, number, bool or another node with the
            // same text.
            if (ReferenceEquals(a, b)) return true;
            bool aNull = a is null || a is JSONNull, bNull = b is null || b is JSONNull;
            if (aNull || bNull) return aNull && bNull;
            if (b is string s) return a.Value == s;
            if (b is bool x) return a.Tag == JSONNodeType.Boolean && a.AsBool == x;
            if (b is JSONNode n) return a.Tag == n.Tag && a.ToString() == n.ToString();
            if (b is IConvertible c && a.Tag != JSONNodeType.Object && a.Tag != JSONNodeType.Array)
                return double.TryParse(a.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d == c.ToDouble(CultureInfo.InvariantCulture);
            return false;
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        /// <summary>
        /// SimpleJSON's own Equals and GetHashCode go by reference, not by meaning and text as
        /// here.
        /// </summary>
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => ToString().GetHashCode();

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONObject : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
        public override JSONNodeType Tag => JSONNodeType.Object;

        public override JSONNode this[string key]
        {
            get
            {
                foreach (var kv in items) if (kv.Key == key) return kv.Value;
                return JSONNull.Instance;
            }
        }

        // A repeated key replaces the earlier value in its place.
        public void Add(string key, JSONNode value)
        {
            int i = items.FindIndex(kv => kv.Key == key);
            var pair = new KeyValuePair<string, JSONNode>(key, value);
            if (i < 0) items.Add(pair); else items[i] = pair;
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => items.GetEnumerator();

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                Quote(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNodeType Tag => JSONNodeType.Array;
        public void Add(JSONNode value) => items.Add(value);

        // Each element comes with its index as key.
        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            // SimpleJSON's own enumerator gives each array element an empty string as key, not its
            // index.
            for (int i = 0; i < items.Count; i++) yield return new KeyValuePair<string, JSONNode>(i.ToString(), items[i]);
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        readonly string text;
        public JSONString(string text) { this.text = text; }
        public override JSONNodeType Tag => JSONNodeType.String;
        public override string Value => text;
        internal override void Write(StringBuilder sb) => Quote(sb, text);
    }

    public class JSONNumber : JSONNode
    {
        internal readonly double number;
        public JSONNumber(double number) { this.number = number; }
        public override JSONNodeType Tag => JSONNodeType.Number;
        public override string Value => number.ToString("R", CultureInfo.InvariantCulture);
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        internal readonly bool flag;
        public JSONBool(bool flag) { this.flag = flag; }
        public override JSONNodeType Tag => JSONNodeType.Boolean;
        public override string Value => flag ? "true" : "false";
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        public static readonly JSONNull Instance = new JSONNull();
        public override JSONNodeType Tag => JSONNodeType.NullValue;
        /// <summary>
        /// SimpleJSON's JSONNull gives the text "null" here; converting it to string still yields
        /// null there, because its == counts the node as null.
        /// </summary>
        public override string Value => null;
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }
}
