using System;
using Wizard;

namespace Cute
{
	/// <summary>
	/// Date formatting in the player's local time.
	/// </summary>
	public static class DateTimeExtender
	{
		public static string ToLocal(this DateTime time, ConvertTime.FORMAT format)
		{
			return ConvertTime.ToLocal(time, format);
		}
	}
}
