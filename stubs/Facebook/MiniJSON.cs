// Stand-in for Facebook's MiniJSON (Facebook.MiniJSON.Json), written from the client's calls.
// Deserialize is handed on to System.Text.Json: objects become Dictionary<string, object>,
// arrays List<object>, numbers long (or double), plus string, bool and null.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		// Returns null for null, empty or malformed input.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					double d;
					if (e.TryGetInt64(out l))
						return l;
					if (e.TryGetDouble(out d))
						return d;
					return e.GetRawText();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
