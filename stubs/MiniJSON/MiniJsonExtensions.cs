// Stands in for MiniJSON as Prime31 bundles it: hashtableFromJson, the parsing handed on to System.Text.Json.
using System.Collections;
using System.Text.Json;

public static class MiniJsonExtensions
{
	// objects become Hashtable, arrays ArrayList, numbers double, as MiniJSON gives them
	public static Hashtable hashtableFromJson(this string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
			return decode(document.RootElement) as Hashtable;
	}

	static object decode(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = decode(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(decode(item));
				return list;
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
