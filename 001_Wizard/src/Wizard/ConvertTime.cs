/*
 * Converts server times for display. UTC date-times and date texts are moved to device local time
 * and formatted with one of four patterns, unix seconds are converted both ways against the UTC
 * epoch, and elapsed time becomes a minutes, hours or days ago text.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// 時刻の変換と表示
	/// Times from the server are UTC: unix times, and the date texts it sends (read with
	/// DateTime.Parse). They are shown in the device's local time.
	/// </summary>
	public static class ConvertTime
	{
		public enum FORMAT
		{
			TIME_DATE_LONG,		// 2024/01/31 23:59
			TIME_DATE_SHORT,	// 01/31 23:59
			DATE_SHORT,			// 01/31
			YEAR_MONTH,			// 2024/01
		}

		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static string GetFormatString(FORMAT format)
		{
			switch (format)
			{
				case FORMAT.TIME_DATE_SHORT: return "MM/dd HH:mm";
				case FORMAT.DATE_SHORT: return "MM/dd";
				case FORMAT.YEAR_MONTH: return "yyyy/MM";
				// TIME_DATE_LONG and any value outside the enum fall here.
				default: return "yyyy/MM/dd HH:mm";
			}
		}

		/// <summary>
		/// UTCの時刻を端末の時刻にする (Local のものはそのまま)
		/// </summary>
		public static DateTime ToLocalByDateTime(DateTime time)
		{
			// Unspecified times are taken as UTC, so a text parsed without a zone is still shifted
			// to local time; only Local times are left unchanged.
			return time.Kind == DateTimeKind.Local ? time : DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
		}

		public static string ToLocal(DateTime time, FORMAT format)
		{
			return ToLocalByDateTime(time).ToString(GetFormatString(format));
		}

		public static string ToLocal(string time, FORMAT format)
		{
			return ToLocal(DateTime.Parse(time), format);
		}

		/// <summary>
		/// 期間 (開始 ～ 終了)
		/// </summary>
		public static string ToLocal(DateTime begin, DateTime end, FORMAT format)
		{
			return ToLocal(begin, format) + " ～ " + ToLocal(end, format);
		}

		public static DateTime UnixTimeToDateTime(long unixTime)
		{
			return UNIX_EPOCH.AddSeconds(unixTime);
		}

		public static long DateTimeToUnixTime(DateTime time)
		{
			var utc = time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
			// The cast drops any fraction of a second, truncating toward zero.
			return (long)(utc - UNIX_EPOCH).TotalSeconds;
		}

		/// <summary>
		/// 経過時間のテキスト (何分前・何時間前・何日前)
		/// </summary>
		public static string DateTimeToAgoText(DateTime time)
		{
			// A Utc time is moved to local first, so both sides of the subtraction are on the
			// device clock.
			var span = DateTime.Now - (time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time);
			if (span.TotalHours < 1)
			{
				// A future time gives a negative span, which Math.Max shows as 0 minutes.
				return Data.SystemText.Get("Common_TimeAgo_Minute", new string[] { Math.Max(0, (int)span.TotalMinutes).ToString() });
			}
			if (span.TotalDays < 1)
			{
				// Units are truncated: 90 minutes gives TotalHours 1.5 and shows as 1 hour, and 47
				// hours reaches the day text as 1 day.
				return Data.SystemText.Get("Common_TimeAgo_Hour", new string[] { ((int)span.TotalHours).ToString() });
			}
			return Data.SystemText.Get("Common_TimeAgo_Day", new string[] { ((int)span.TotalDays).ToString() });
		}
	}
}
