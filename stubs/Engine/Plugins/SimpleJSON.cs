// Stand-in for the SimpleJSON library: a JSON parser whose nodes keep object keys in the order read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			int i = 0;
			JSONNode node = JSONNode.Read(text, ref i);
			JSONNode.SkipSpace(text, ref i);
			if (i < text.Length) throw new FormatException("JSON: unexpected '" + text[i] + "' at " + i);
			return node;
		}
	}

	public class JSONNode
	{
		enum Kind { Object, Array, String, Literal, Null, Missing }

		Kind kind;
		string text = "";
		List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

		JSONNode(Kind kind) { this.kind = kind; }

		static JSONNode Missing { get { return new JSONNode(Kind.Missing); } }

		/// The member named key of an object, or a missing node (equal to null, empty value).
		public JSONNode this[string key]
		{
			get
			{
				if (kind != Kind.Object) return Missing;
				foreach (var p in items) if (p.Key == key) return p.Value;
				return Missing;
			}
		}

		/// The i-th item of an array (or member of an object), or a missing node.
		public JSONNode this[int i] { get { return i >= 0 && i < items.Count ? items[i].Value : Missing; } }

		public IEnumerable<string> Keys { get { return kind == Kind.Object ? items.Select(p => p.Key).ToList() : new List<string>(); } }
		public int Count { get { return items.Count; } }

		/// The text of a string, number or boolean; empty for the rest.
		public string Value { get { return text; } }
		public int AsInt { get { return (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(text, out b)) return b;
				return AsDouble != 0;
			}
		}
		double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}

		public static explicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }

		bool IsNull { get { return kind == Kind.Null || kind == Kind.Missing; } }
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, null) || a.IsNull)
				return b == null || (b is JSONNode && ((JSONNode)b).IsNull);
			if (b is string) return a.kind != Kind.Object && a.kind != Kind.Array && a.text == (string)b;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString()
		{
			switch (kind)
			{
				case Kind.Object: return "{" + string.Join(",", items.Select(p => Quote(p.Key) + ":" + p.Value)) + "}";
				case Kind.Array: return "[" + string.Join(",", items.Select(p => p.Value.ToString())) + "]";
				case Kind.String: return Quote(text);
				case Kind.Literal: return text;
				case Kind.Null: return "null";
				default: return "";
			}
		}

		static string Quote(string s)
		{
			StringBuilder b = new StringBuilder("\"");
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': b.Append("\\\""); break;
					case '\\': b.Append("\\\\"); break;
					case '\n': b.Append("\\n"); break;
					case '\r': b.Append("\\r"); break;
					case '\t': b.Append("\\t"); break;
					default:
						if (c < ' ') b.Append("\\u").Append(((int)c).ToString("x4"));
						else b.Append(c);
						break;
				}
			}
			return b.Append('"').ToString();
		}

		// ---- reading ----

		internal static void SkipSpace(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

		static Exception Error(string s, int i) { return new FormatException("JSON: unexpected " + (i < s.Length ? "'" + s[i] + "'" : "end") + " at " + i); }

		internal static JSONNode Read(string s, ref int i)
		{
			SkipSpace(s, ref i);
			if (i >= s.Length) throw Error(s, i);
			char c = s[i];
			if (c == '{' || c == '[')
			{
				bool isObject = c == '{';
				JSONNode node = new JSONNode(isObject ? Kind.Object : Kind.Array);
				char close = isObject ? '}' : ']';
				i++;
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == close) { i++; return node; }
				while (true)
				{
					string key = null;
					if (isObject)
					{
						SkipSpace(s, ref i);
						if (i >= s.Length || s[i] != '"') throw Error(s, i);
						key = ReadString(s, ref i);
						SkipSpace(s, ref i);
						if (i >= s.Length || s[i] != ':') throw Error(s, i);
						i++;
					}
					node.items.Add(new KeyValuePair<string, JSONNode>(key, Read(s, ref i)));
					SkipSpace(s, ref i);
					if (i < s.Length && s[i] == ',') { i++; continue; }
					if (i < s.Length && s[i] == close) { i++; return node; }
					throw Error(s, i);
				}
			}
			if (c == '"') return new JSONNode(Kind.String) { text = ReadString(s, ref i) };
			int start = i;
			while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '-' || s[i] == '+' || s[i] == '.')) i++;
			string word = s.Substring(start, i - start);
			double d;
			if (word == "null") return new JSONNode(Kind.Null);
			if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return new JSONNode(Kind.Literal) { text = word };
			throw Error(s, start);
		}

		static string ReadString(string s, ref int i)
		{
			StringBuilder b = new StringBuilder();
			i++;
			while (i < s.Length && s[i] != '"')
			{
				char c = s[i++];
				if (c != '\\') { b.Append(c); continue; }
				if (i >= s.Length) break;
				char e = s[i++];
				switch (e)
				{
					case 'n': b.Append('\n'); break;
					case 'r': b.Append('\r'); break;
					case 't': b.Append('\t'); break;
					case 'b': b.Append('\b'); break;
					case 'f': b.Append('\f'); break;
					case 'u':
						if (i + 4 > s.Length) throw Error(s, i);
						b.Append((char)Convert.ToInt32(s.Substring(i, 4), 16));
						i += 4;
						break;
					default: b.Append(e); break;
				}
			}
			if (i >= s.Length) throw Error(s, i);
			i++;
			return b.ToString();
		}
	}
}
