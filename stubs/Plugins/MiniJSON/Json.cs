// Stand-in for MiniJSON's Json: JSON text to Dictionary<string, object>, List<object>, string, long, double,
// bool or null, and back; handed on to System.Text.Json. Text that is not JSON throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return ToValue(doc.RootElement);
			}
		}

		private static object ToValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					dict[p.Name] = ToValue(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					list.Add(ToValue(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l))
				{
					return l;
				}
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					Write(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter w, object obj)
		{
			if (obj == null)
			{
				w.WriteNullValue();
			}
			else if (obj is string || obj is char)
			{
				w.WriteStringValue(obj.ToString());
			}
			else if (obj is bool)
			{
				w.WriteBooleanValue((bool)obj);
			}
			else if (obj is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)obj)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (obj is IList)
			{
				w.WriteStartArray();
				foreach (object item in (IList)obj)
				{
					Write(w, item);
				}
				w.WriteEndArray();
			}
			else if (obj is float || obj is double || obj is decimal)
			{
				w.WriteNumberValue(Convert.ToDouble(obj, CultureInfo.InvariantCulture));
			}
			else if (obj is Enum || obj is int || obj is long || obj is short || obj is byte || obj is uint || obj is ulong || obj is ushort || obj is sbyte)
			{
				// An enum is written as its number here, while MiniJSON writes an enum's name as a
				// string.
				w.WriteNumberValue(Convert.ToInt64(obj, CultureInfo.InvariantCulture));
			}
			else
			{
				w.WriteStringValue(obj.ToString());
			}
		}
	}
}
