// Stand-in for the SimpleJSON library (the old API with JSONClass and JSONArray, plus AsLong),
// written from the client's calls. Parsing is handed on to System.Text.Json (JsonDocument);
// only the members the client uses are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

	// Base node. Reading a key or index that is not there gives a "missing" node, which
	// compares == null, converts to a null string and reads as ""/0/false.
	public class JSONNode
	{
		internal JSONNode() { }

		/// <summary>
		/// The indexers, Value and the As properties here can only be read, and the node
		/// constructors are internal, so callers can only read parsed text; in SimpleJSON they also
		/// have setters, and JSONClass and JSONArray can be made with new and filled.
		/// </summary>
		public virtual JSONNode this[string aKey] { get { return new JSONMissing(); } }
		public virtual JSONNode this[int aIndex] { get { return new JSONMissing(); } }
		public virtual int Count { get { return 0; } }
		public virtual string Value { get { return ""; } }

		public int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
			}
		}

		public long AsLong
		{
			get
			{
				long v;
				return long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0L;
			}
		}

		public bool AsBool
		{
			get
			{
				bool v;
				if (bool.TryParse(Value, out v))
					return v;
				return !string.IsNullOrEmpty(Value);
			}
		}

		public JSONArray AsArray { get { return this as JSONArray; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(aJSON, options))
				return Build(doc.RootElement);
		}

		static JSONNode Build(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
						obj.Set(p.Name, Build(p.Value));
					return obj;
				case JsonValueKind.Array:
					var arr = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
						arr.items.Add(Build(item));
					return arr;
				case JsonValueKind.String:
					return new JSONData(e.GetString(), true);
				case JsonValueKind.Number:
					return new JSONData(e.GetRawText(), false);
				case JsonValueKind.True:
					return new JSONData("true", false);
				case JsonValueKind.False:
					return new JSONData("false", false);
				default:
					return new JSONMissing(); // JSON null reads like a missing key
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return IsNullNode(d) ? null : d.Value;
		}

		static bool IsNullNode(JSONNode n)
		{
			return n is null || n is JSONMissing;
		}

		public static bool operator ==(JSONNode a, JSONNode b)
		{
			if (ReferenceEquals(a, b))
				return true;
			return IsNullNode(a) && IsNullNode(b);
		}

		public static bool operator !=(JSONNode a, JSONNode b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			if (obj is null)
				return IsNullNode(this);
			JSONNode other = obj as JSONNode;
			return !(other is null) && this == other;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal virtual void Write(StringBuilder sb)
		{
			sb.Append("null");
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

	// Object node.
	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();
		readonly Dictionary<string, int> index = new Dictionary<string, int>(StringComparer.Ordinal);

		internal JSONClass() { }

		internal void Set(string key, JSONNode value)
		{
			int i;
			if (index.TryGetValue(key, out i))
				items[i] = new KeyValuePair<string, JSONNode>(key, value);
			else
			{
				index[key] = items.Count;
				items.Add(new KeyValuePair<string, JSONNode>(key, value));
			}
		}

		public override JSONNode this[string aKey]
		{
			get
			{
				int i;
				return aKey != null && index.TryGetValue(aKey, out i) ? items[i].Value : new JSONMissing();
			}
		}

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex].Value : new JSONMissing(); }
		}

		public override int Count { get { return items.Count; } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				WriteString(sb, items[i].Key);
				sb.Append(':');
				items[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	// Array node.
	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();

		internal JSONArray() { }

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : new JSONMissing(); }
		}

		public override int Count { get { return items.Count; } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					sb.Append(',');
				items[i].Write(sb);
			}
			sb.Append(']');
		}
	}

	// Leaf: string, number or bool, kept as its text.
	sealed class JSONData : JSONNode
	{
		readonly string text;
		readonly bool quoted;

		internal JSONData(string text, bool quoted)
		{
			this.text = text ?? "";
			this.quoted = quoted;
		}

		public override string Value { get { return text; } }

		internal override void Write(StringBuilder sb)
		{
			if (quoted)
				WriteString(sb, text);
			else
				sb.Append(text);
		}
	}

	// What a missing key, an out-of-range index or a JSON null reads as.
	sealed class JSONMissing : JSONNode
	{
	}
}
