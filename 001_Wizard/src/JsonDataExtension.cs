using System.Globalization;
using LitJson;
using MiniJSON;

/// <summary>
/// Reads a JSON value as a number or a flag whatever JSON type the server sent it as: a number,
/// a numeric string or a boolean. A missing value (null) reads as 0 or false. Also reads an
/// object's value that may be missing, and a value as plain objects.
/// </summary>
public static class JsonDataExtension
{
	public static int ToInt(this JsonData data)
	{
		return (int)data.ToLong();
	}

	public static long ToLong(this JsonData data)
	{
		if (data == null)
		{
			return 0;
		}
		if (data.IsInt)
		{
			return (int)data;
		}
		if (data.IsLong)
		{
			return (long)data;
		}
		if (data.IsDouble)
		{
			return (long)(double)data;
		}
		if (data.IsBoolean)
		{
			return (bool)data ? 1 : 0;
		}
		long value;
		long.TryParse(data.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		return value;
	}

	public static double ToDouble(this JsonData data)
	{
		if (data == null)
		{
			return 0;
		}
		if (data.IsDouble)
		{
			return (double)data;
		}
		if (data.IsInt || data.IsLong || data.IsBoolean)
		{
			return data.ToLong();
		}
		double value;
		double.TryParse(data.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}

	/// <summary>
	/// true, a non-zero number, or the strings "true" and non-zero numbers read as true.
	/// </summary>
	public static bool ToBoolean(this JsonData data)
	{
		if (data == null)
		{
			return false;
		}
		if (data.IsBoolean)
		{
			return (bool)data;
		}
		if (data.IsString)
		{
			bool flag;
			if (bool.TryParse(data.ToString(), out flag))
			{
				return flag;
			}
		}
		return data.ToDouble() != 0;
	}

	/// <summary>
	/// The value under the key; null when the object lacks it.
	/// </summary>
	public static JsonData GetOrNull(this JsonData data, string key)
	{
		return data.Keys.Contains(key) ? data[key] : null;
	}

	/// <summary>
	/// The value under the key as text; empty when the object lacks it or it is null.
	/// </summary>
	public static string GetStringOrEmpty(this JsonData data, string key)
	{
		var value = data.GetOrNull(key);
		return value == null ? string.Empty : value.ToString();
	}

	/// <summary>
	/// A JSON value as the plain objects the battle log readers take (dictionaries, lists, numbers
	/// and strings). A value sent as a JSON text is read as that text's content; null stays null.
	/// </summary>
	public static object ToPlainObject(this JsonData value)
	{
		if (value == null)
		{
			return null;
		}
		return Json.Deserialize(value.IsString ? value.ToString() : value.ToJson());
	}
}
