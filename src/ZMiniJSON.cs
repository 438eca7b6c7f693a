using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// The game's JSON reader and writer: objects read as Hashtable, arrays as ArrayList, numbers as double, and
/// strings, bools and null as themselves; bad JSON reads as null.
/// </summary>
public class ZMiniJSON
{
	public enum EJSONNumberDecoding
	{
		eDecodeAsDouble,
	}

	public static object Decode(string json, EJSONNumberDecoding numberDecoding)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Read(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = Read(p.Value);
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(Read(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	/// <summary>
	/// Dictionaries write as objects, other collections as arrays, numbers in the invariant culture; anything
	/// else writes as its string.
	/// </summary>
	public static string Encode(object obj, bool pretty)
	{
		var stream = new MemoryStream();
		using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty }))
			Write(writer, obj);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static void Write(Utf8JsonWriter writer, object obj)
	{
		if (obj == null)
			writer.WriteNullValue();
		else if (obj is string s)
			writer.WriteStringValue(s);
		else if (obj is bool b)
			writer.WriteBooleanValue(b);
		else if (obj is IDictionary dict)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in dict)
			{
				writer.WritePropertyName(entry.Key.ToString());
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (obj is IEnumerable items)
		{
			writer.WriteStartArray();
			foreach (object item in items)
				Write(writer, item);
			writer.WriteEndArray();
		}
		else if (obj is IConvertible number && !(obj is char) && !(obj is Enum) && !(obj is DateTime))
			writer.WriteNumberValue(number.ToDecimal(CultureInfo.InvariantCulture));
		else
			writer.WriteStringValue(obj.ToString());
	}
}
