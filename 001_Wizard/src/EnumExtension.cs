using System;

/// <summary>
/// The text of an enum member as the data writes it: a name that starts with an underscore (for
/// a word C# reserves, such as _true) loses it.
/// </summary>
public static class EnumExtension
{
	public static string ToStringCustom(this Enum value)
	{
		return value.ToString().TrimStart('_');
	}
}
