using System.Globalization;
using LitJson;

/// <summary>
/// Reads a JSON value as a number or a flag whatever JSON type the server sent it as: a number,
/// a numeric string or a boolean. A missing value (null) reads as 0 or false.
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
}
