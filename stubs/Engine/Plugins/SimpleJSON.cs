// Stand-in for the SimpleJSON library: its reading API over System.Text.Json, object keys in the order read.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode(JsonDocument.Parse(text).RootElement); }
	}

	public class JSONNode
	{
		readonly JsonElement e; // default (Undefined) for a missing node

		internal JSONNode(JsonElement e) { this.e = e; }

		/// The member named key of an object, or a missing node (equal to null, empty value).
		public JSONNode this[string key]
		{
			get
			{
				JsonElement v = default(JsonElement);
				if (e.ValueKind == JsonValueKind.Object) e.TryGetProperty(key, out v);
				return new JSONNode(v);
			}
		}

		/// The i-th item of an array, or a missing node.
		public JSONNode this[int i] { get { return new JSONNode(e.ValueKind == JsonValueKind.Array && i >= 0 && i < e.GetArrayLength() ? e[i] : default(JsonElement)); } }

		public IEnumerable<string> Keys { get { return e.ValueKind == JsonValueKind.Object ? e.EnumerateObject().Select(p => p.Name).ToList() : new List<string>(); } }
		public int Count { get { return e.ValueKind == JsonValueKind.Array ? e.GetArrayLength() : e.ValueKind == JsonValueKind.Object ? e.EnumerateObject().Count() : 0; } }

		/// The text of a string, number or boolean; empty for the rest.
		public string Value
		{
			get
			{
				switch (e.ValueKind)
				{
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Number: case JsonValueKind.True: case JsonValueKind.False: return e.GetRawText();
					default: return "";
				}
			}
		}
		public int AsInt { get { return (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }
		public bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				return AsDouble != 0;
			}
		}
		double AsDouble
		{
			get
			{
				double d;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}

		public static explicit operator string(JSONNode n) { return ReferenceEquals(n, null) ? null : n.Value; }

		bool IsNull { get { return e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined; } }
		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, null) || a.IsNull)
				return b == null || (b is JSONNode && ((JSONNode)b).IsNull);
			if (b is string) return a.e.ValueKind != JsonValueKind.Object && a.e.ValueKind != JsonValueKind.Array && a.Value == (string)b;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}
}
