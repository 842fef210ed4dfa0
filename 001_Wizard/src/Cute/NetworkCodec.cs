/*
 * Converts API bodies between JsonData and the encrypted wire text. Encode flattens the JsonData
 * tree into dictionaries, lists and primitives (ToObject), packs them with MessagePack and hands
 * the bytes to CryptAES. Decode undoes those steps in reverse order, rebuilding JsonData from
 * whatever objects MessagePack produced (ToJsonData). Both converters recurse through nested
 * objects and arrays, and null stays null in both directions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MessagePack;

namespace Cute
{
	/// <summary>
	/// The body of an API request or answer: the JSON value packed with MessagePack, encrypted
	/// with CryptAES, as Base64 text.
	/// </summary>
	public static class NetworkCodec
	{
		public static string Encode(JsonData data)
		{
			return CryptAES.Encrypt(MessagePackSerializer.Serialize<object>(ToObject(data)));
		}

		/// <summary>
		/// Throws FormatException, CryptographicException or MessagePackSerializationException for a
		/// body that is not such an encoding.
		/// </summary>
		public static JsonData Decode(string body)
		{
			return ToJsonData(MessagePackSerializer.Deserialize<object>(CryptAES.Decrypt(body)));
		}

		private static object ToObject(JsonData data)
		{
			if (data == null)
			{
				return null;
			}
			if (data.IsObject)
			{
				var map = new Dictionary<string, object>();
				foreach (string key in data.Keys)
				{
					map[key] = ToObject(data[key]);
				}
				return map;
			}
			if (data.IsArray)
			{
				var list = new List<object>();
				for (int i = 0; i < data.Count; i++)
				{
					list.Add(ToObject(data[i]));
				}
				return list;
			}
			if (data.IsString) return (string)data;
			if (data.IsInt) return (int)data;
			if (data.IsLong) return (long)data;
			if (data.IsDouble) return (double)data;
			if (data.IsBoolean) return (bool)data;
			// A JsonData that has none of these types packs as nil.
			return null;
		}

		private static JsonData ToJsonData(object value)
		{
			if (value == null)
			{
				return null;
			}
			var map = value as IDictionary;
			if (map != null)
			{
				var data = new JsonData();
				data.SetJsonType(JsonType.Object);
				foreach (DictionaryEntry entry in map)
				{
					// Keys become text through ToString, so a numeric key 5 comes back as "5".
					data[entry.Key.ToString()] = ToJsonData(entry.Value);
				}
				return data;
			}
			var text = value as string;
			if (text != null)
			{
				return new JsonData(text);
			}
			var list = value as IList;
			if (list != null)
			{
				var data = new JsonData();
				data.SetJsonType(JsonType.Array);
				foreach (object item in list)
				{
					data.Add(ToJsonData(item));
				}
				return data;
			}
			if (value is bool)
			{
				return new JsonData((bool)value);
			}
			if (value is float || value is double)
			{
				// float values are widened to double, the only floating type JsonData holds.
				return new JsonData(Convert.ToDouble(value));
			}
			// Every remaining value is taken as an integer. 42 comes back as int, as ToObject
			// sends it, and 3000000000 stays long.
			long number = Convert.ToInt64(value);
			if (number >= int.MinValue && number <= int.MaxValue)
			{
				return new JsonData((int)number);
			}
			return new JsonData(number);
		}
	}
}
