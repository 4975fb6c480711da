/*
 * Replaces the SimpleJSON library (namespace SimpleJson), written from its callers in src/:
 * a JSON tree (JSONNode with JSONArray, JSONClass and JSONData leaves), a parser (JSON.Parse for
 * text and UTF-8 bytes) and a writer (ToString, ToSortedString with keys in order).
 * Reading a missing key or index gives a placeholder node that equals null and reads as empty or
 * zero; assigning through it (node["k"].AsBool = true) adds the value to its parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJson
{
    public abstract class JSONNode : IEnumerable
    {
        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(this, index); }
            set { }
        }

        public virtual JSONNode this[string key]
        {
            get { return new JSONMissing(this, key); }
            set { }
        }

        public virtual string Value
        {
            get { return string.Empty; }
            set { }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Childs
        {
            get { yield break; }
        }

        public virtual IEnumerable<string> Keys
        {
            get { yield break; }
        }

        public IEnumerable<string> GetKeys()
        {
            return Keys;
        }

        public virtual bool ContainsKey(string key)
        {
            return false;
        }

        public virtual void Add(string key, JSONNode item)
        {
        }

        public void Add(JSONNode item)
        {
            Add(null, item);
        }

        public virtual JSONNode Remove(string key)
        {
            return null;
        }

        public virtual JSONNode Remove(int index)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode node)
        {
            return node;
        }

        public IEnumerator GetEnumerator()
        {
            return Childs.GetEnumerator();
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        public virtual int AsInt
        {
            get
            {
                int i;
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                return (int)AsDouble;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual uint AsUInt
        {
            get
            {
                uint i;
                if (uint.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                return (uint)AsDouble;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual long AsLong
        {
            get
            {
                long i;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                return (long)AsDouble;
            }
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// A value that is neither true nor false counts as true when it is a nonzero number and
        /// false otherwise: "1" is true, while "0" and "abc" are false. SimpleJSON's node returns
        /// true for any non-empty value that is not a bool, so there "0" and "abc" are both true.
        /// </summary>
        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                    return b;
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d != 0;
                return false;
            }
            set { Value = value ? "true" : "false"; }
        }

        // Writes the node as JSON text.
        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb, false);
            return sb.ToString();
        }

        // Writes the node as JSON text with each object's keys in ordinal order, so that two equal
        // trees give the same text whatever order their keys were added in.
        public string ToSortedString()
        {
            var sb = new StringBuilder();
            Write(sb, true);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb, bool sorted);

        // A placeholder for a missing key or index, or a JSON null, reads as null.
        internal virtual bool IsNull
        {
            get { return false; }
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONData(n);
        }

        public static implicit operator JSONNode(long n)
        {
            return new JSONData(n);
        }

        public static implicit operator JSONNode(float n)
        {
            return new JSONData(n);
        }

        public static implicit operator JSONNode(double n)
        {
            return new JSONData(n);
        }

        public static implicit operator JSONNode(bool b)
        {
            return new JSONData(b);
        }

        /// <summary>
        /// A JSONClass or JSONArray converts to its JSON text here. SimpleJSON's containers convert
        /// to the empty string, because they do not override Value.
        /// </summary>
        public static implicit operator string(JSONNode node)
        {
            if (ReferenceEquals(node, null) || node.IsNull)
                return null;
            // A container converts to its JSON text, a leaf to its value.
            return node is JSONClass || node is JSONArray ? node.ToString() : node.Value;
        }

        /// <summary>
        /// Two null-like sides are equal, and a node compared with a string compares its Value: a
        /// JSONData holding "x" equals "x". SimpleJSON's operator never compares string values, so
        /// in all other cases both come down to reference equality.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            var bNode = b as JSONNode;
            bool bNull = b == null || (bNode != null && bNode.IsNull);
            if (aNull || bNull)
                return aNull && bNull;
            if (b is string)
                return a.Value == (string)b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static void WriteString(StringBuilder sb, string s)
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
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= _items.Count)
                    return new JSONMissing(this, index);
                return _items[index];
            }
            set
            {
                if (index < 0 || index >= _items.Count)
                    _items.Add(value);
                else
                    _items[index] = value;
            }
        }

        // An array has no keys: reading by key finds nothing, and setting by key appends.
        public override JSONNode this[string key]
        {
            get { return new JSONMissing(this, key); }
            set { _items.Add(value); }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get { return _items; }
        }

        public override void Add(string key, JSONNode item)
        {
            _items.Add(item);
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= _items.Count)
                return null;
            var node = _items[index];
            _items.RemoveAt(index);
            return node;
        }

        public override JSONNode Remove(JSONNode node)
        {
            _items.Remove(node);
            return node;
        }

        public new IEnumerator<JSONNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        internal override void Write(StringBuilder sb, bool sorted)
        {
            sb.Append('[');
            for (int i = 0; i < _items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteChild(sb, _items[i], sorted);
            }
            sb.Append(']');
        }

        internal static void WriteChild(StringBuilder sb, JSONNode node, bool sorted)
        {
            if (ReferenceEquals(node, null))
                sb.Append("null");
            else
                node.Write(sb, sorted);
        }
    }

    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        private readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();
        private readonly List<string> _order = new List<string>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                if (key != null && _items.TryGetValue(key, out node))
                    return node;
                return new JSONMissing(this, key);
            }
            set { Add(key, value); }
        }

        // Reads or replaces the value at a position in the order the keys were added.
        public override JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= _order.Count)
                    return new JSONMissing(this, index);
                return _items[_order[index]];
            }
            // An index past the end adds the value under a generated key. SimpleJSON's JSONClass
            // ignores an out-of-range index on set.
            set
            {
                if (index < 0 || index >= _order.Count)
                    Add(null, value);
                else
                    _items[_order[index]] = value;
            }
        }

        public override int Count
        {
            get { return _order.Count; }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get { return _order.Select(k => _items[k]); }
        }

        public override IEnumerable<string> Keys
        {
            get { return _order.ToArray(); }
        }

        public override bool ContainsKey(string key)
        {
            return key != null && _items.ContainsKey(key);
        }

        // A null key stores the value under a fresh generated key.
        public override void Add(string key, JSONNode item)
        {
            if (key == null)
                key = Guid.NewGuid().ToString();
            if (!_items.ContainsKey(key))
                _order.Add(key);
            _items[key] = item;
        }

        public override JSONNode Remove(string key)
        {
            JSONNode node;
            if (key == null || !_items.TryGetValue(key, out node))
                return null;
            _items.Remove(key);
            _order.Remove(key);
            return node;
        }

        public override JSONNode Remove(int index)
        {
            if (index < 0 || index >= _order.Count)
                return null;
            return Remove(_order[index]);
        }

        public override JSONNode Remove(JSONNode node)
        {
            foreach (var key in _order)
            {
                if (ReferenceEquals(_items[key], node))
                    return Remove(key);
            }
            return null;
        }

        public new IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (var key in _order.ToArray())
                yield return new KeyValuePair<string, JSONNode>(key, _items[key]);
        }

        internal override void Write(StringBuilder sb, bool sorted)
        {
            IEnumerable<string> keys = _order;
            if (sorted)
                keys = _order.OrderBy(k => k, StringComparer.Ordinal);
            sb.Append('{');
            bool first = true;
            foreach (var key in keys)
            {
                if (!first)
                    sb.Append(',');
                first = false;
                WriteString(sb, key);
                sb.Append(':');
                JSONArray.WriteChild(sb, _items[key], sorted);
            }
            sb.Append('}');
        }
    }

    public class JSONData : JSONNode
    {
        internal enum Kind
        {
            String,
            Number,
            Bool,
            Null
        }

        private string _value;
        private Kind _kind;

        public JSONData(string value)
        {
            _value = value;
            _kind = value == null ? Kind.Null : Kind.String;
        }

        public JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), Kind.Number)
        {
        }

        public JSONData(long value) : this(value.ToString(CultureInfo.InvariantCulture), Kind.Number)
        {
        }

        public JSONData(float value) : this(value.ToString("R", CultureInfo.InvariantCulture), Kind.Number)
        {
        }

        public JSONData(double value) : this(value.ToString("R", CultureInfo.InvariantCulture), Kind.Number)
        {
        }

        public JSONData(bool value) : this(value ? "true" : "false", Kind.Bool)
        {
        }

        internal JSONData(string value, Kind kind)
        {
            _value = value;
            _kind = kind;
        }

        public override string Value
        {
            get { return _value ?? string.Empty; }
            set
            {
                _value = value;
                _kind = value == null ? Kind.Null : Kind.String;
            }
        }

        public override int AsInt
        {
            get { return base.AsInt; }
            set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public override uint AsUInt
        {
            get { return base.AsUInt; }
            set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public override long AsLong
        {
            get { return base.AsLong; }
            set { SetNumber(value.ToString(CultureInfo.InvariantCulture)); }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            set { SetNumber(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public override double AsDouble
        {
            get { return base.AsDouble; }
            set { SetNumber(value.ToString("R", CultureInfo.InvariantCulture)); }
        }

        public override bool AsBool
        {
            get { return base.AsBool; }
            set
            {
                _value = value ? "true" : "false";
                _kind = Kind.Bool;
            }
        }

        private void SetNumber(string text)
        {
            _value = text;
            _kind = Kind.Number;
        }

        internal override bool IsNull
        {
            get { return _kind == Kind.Null; }
        }

        internal override void Write(StringBuilder sb, bool sorted)
        {
            switch (_kind)
            {
                case Kind.Null:
                    sb.Append("null");
                    break;
                case Kind.String:
                    WriteString(sb, _value);
                    break;
                default:
                    // NaN and infinities have no JSON number form.
                    double d;
                    if (_kind == Kind.Number && double.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)
                        && (double.IsNaN(d) || double.IsInfinity(d)))
                        sb.Append("null");
                    else
                        sb.Append(_value);
                    break;
            }
        }
    }

    // What a missing key or index reads as. Setting a value through it adds that value to the
    // parent under the key or at the end.
    internal class JSONMissing : JSONNode
    {
        private JSONNode _parent;
        private readonly string _key;

        public JSONMissing(JSONNode parent, string key)
        {
            _parent = parent;
            _key = key;
        }

        public JSONMissing(JSONNode parent, int index)
        {
            _parent = parent;
        }

        private T Attach<T>(T node) where T : JSONNode
        {
            if (_parent != null)
            {
                var parent = _parent;
                _parent = null;
                if (parent is JSONClass)
                    parent.Add(_key, node);
                else if (parent is JSONArray)
                    parent.Add(node);
                else if (parent is JSONMissing && _key == null)
                    ((JSONMissing)parent).Attach(new JSONArray()).Add(node);
                else if (parent is JSONMissing)
                    ((JSONMissing)parent).Attach(new JSONClass()).Add(_key, node);
            }
            return node;
        }

        public override JSONNode this[int index]
        {
            get { return new JSONMissing(this, index); }
            set { Attach(new JSONArray()).Add(value); }
        }

        public override JSONNode this[string key]
        {
            get { return new JSONMissing(this, key); }
            set { Attach(new JSONClass()).Add(key, value); }
        }

        public override void Add(string key, JSONNode item)
        {
            if (key == null)
                Attach(new JSONArray()).Add(item);
            else
                Attach(new JSONClass()).Add(key, item);
        }

        // A missing node reads as an empty array or object, so a loop over it runs no times.
        public override JSONArray AsArray
        {
            get { return new JSONArray(); }
        }

        public override JSONClass AsObject
        {
            get { return new JSONClass(); }
        }

        public override string Value
        {
            get { return string.Empty; }
            set { Attach(new JSONData(value)); }
        }

        public override int AsInt
        {
            get { return 0; }
            set { Attach(new JSONData(value)); }
        }

        public override uint AsUInt
        {
            get { return 0; }
            set { Attach(new JSONData((long)value)); }
        }

        public override long AsLong
        {
            get { return 0; }
            set { Attach(new JSONData(value)); }
        }

        public override float AsFloat
        {
            get { return 0; }
            set { Attach(new JSONData(value)); }
        }

        public override double AsDouble
        {
            get { return 0; }
            set { Attach(new JSONData(value)); }
        }

        public override bool AsBool
        {
            get { return false; }
            set { Attach(new JSONData(value)); }
        }

        internal override bool IsNull
        {
            get { return true; }
        }

        internal override void Write(StringBuilder sb, bool sorted)
        {
            sb.Append("null");
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (text == null)
                return null;
            return new Parser(text).ParseDocument();
        }

        // The bytes are UTF-8 text, with or without a byte order mark.
        public static JSONNode Parse(byte[] bytes)
        {
            if (bytes == null)
                return null;
            return Parse(new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'));
        }

        private class Parser
        {
            private readonly string _s;
            private int _pos;

            public Parser(string s)
            {
                _s = s;
            }

            public JSONNode ParseDocument()
            {
                SkipSpace();
                if (_pos >= _s.Length)
                    return null;
                var node = ParseValue();
                SkipSpace();
                if (_pos < _s.Length)
                    throw Error("unexpected text after the value");
                return node;
            }

            private Exception Error(string what)
            {
                return new FormatException("JSON: " + what + " at " + _pos);
            }

            private void SkipSpace()
            {
                while (_pos < _s.Length && char.IsWhiteSpace(_s[_pos]))
                    _pos++;
            }

            private void Expect(char c)
            {
                SkipSpace();
                if (_pos >= _s.Length || _s[_pos] != c)
                    throw Error("'" + c + "' expected");
                _pos++;
            }

            private JSONNode ParseValue()
            {
                SkipSpace();
                if (_pos >= _s.Length)
                    throw Error("value expected");
                char c = _s[_pos];
                switch (c)
                {
                    case '{':
                        return ParseObject();
                    case '[':
                        return ParseArray();
                    case '"':
                    case '\'':
                        return new JSONData(ParseString());
                    default:
                        return ParseLiteral();
                }
            }

            private JSONClass ParseObject()
            {
                var obj = new JSONClass();
                _pos++;
                while (true)
                {
                    // An empty object, or a trailing comma as the game writes its bundle cache's info.json.
                    SkipSpace();
                    if (_pos < _s.Length && _s[_pos] == '}')
                    {
                        _pos++;
                        return obj;
                    }
                    if (_pos >= _s.Length || (_s[_pos] != '"' && _s[_pos] != '\''))
                        throw Error("key expected");
                    string key = ParseString();
                    Expect(':');
                    obj.Add(key, ParseValue());
                    SkipSpace();
                    if (_pos >= _s.Length)
                        throw Error("'}' expected");
                    if (_s[_pos] == ',')
                    {
                        _pos++;
                        continue;
                    }
                    if (_s[_pos] == '}')
                    {
                        _pos++;
                        return obj;
                    }
                    throw Error("',' or '}' expected");
                }
            }

            private JSONArray ParseArray()
            {
                var arr = new JSONArray();
                _pos++;
                while (true)
                {
                    SkipSpace();
                    if (_pos < _s.Length && _s[_pos] == ']')
                    {
                        _pos++;
                        return arr;
                    }
                    arr.Add(ParseValue());
                    SkipSpace();
                    if (_pos >= _s.Length)
                        throw Error("']' expected");
                    if (_s[_pos] == ',')
                    {
                        _pos++;
                        continue;
                    }
                    if (_s[_pos] == ']')
                    {
                        _pos++;
                        return arr;
                    }
                    throw Error("',' or ']' expected");
                }
            }

            // A string in double quotes, or in single quotes as the game writes its profile.
            private string ParseString()
            {
                char quote = _s[_pos++];
                var sb = new StringBuilder();
                while (true)
                {
                    if (_pos >= _s.Length)
                        throw Error("unterminated string");
                    char c = _s[_pos++];
                    if (c == quote)
                        return sb.ToString();
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    if (_pos >= _s.Length)
                        throw Error("unterminated string");
                    char e = _s[_pos++];
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (_pos + 4 > _s.Length)
                                throw Error("bad \\u escape");
                            sb.Append((char)int.Parse(_s.Substring(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            _pos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
            }

            private JSONNode ParseLiteral()
            {
                int start = _pos;
                while (_pos < _s.Length && !char.IsWhiteSpace(_s[_pos]) && _s[_pos] != ',' && _s[_pos] != '}' && _s[_pos] != ']' && _s[_pos] != ':')
                    _pos++;
                string word = _s.Substring(start, _pos - start);
                if (word == "null")
                    return new JSONData(null, JSONData.Kind.Null);
                if (word == "true" || word == "false")
                    return new JSONData(word, JSONData.Kind.Bool);
                double d;
                if (word.Length > 0 && double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return new JSONData(word, JSONData.Kind.Number);
                _pos = start;
                throw Error("bad value '" + word + "'");
            }
        }
    }
}
