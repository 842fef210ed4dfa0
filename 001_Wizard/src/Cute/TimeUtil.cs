using System;
using System.Diagnostics;

namespace Cute
{
	/// <summary>
	/// Time that only runs forward: the clock at start plus the time elapsed since, so that a
	/// change of the device's clock does not move it.
	/// </summary>
	public static class TimeUtil
	{
		private static readonly DateTime startTime = DateTime.Now;
		private static readonly Stopwatch stopwatch = Stopwatch.StartNew();
		private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime GetAbsoluteTime()
		{
			return startTime + stopwatch.Elapsed;
		}

		/// <summary>
		/// Seconds from from to to.
		/// </summary>
		public static float GetElapsedTime(DateTime from, DateTime to)
		{
			return (float)(to - from).TotalSeconds;
		}

		/// <summary>
		/// Unix time in microseconds to a UTC date.
		/// </summary>
		public static DateTime MicroTimeToFromUnixTime(long microTime)
		{
			return unixEpoch.AddTicks(microTime * (TimeSpan.TicksPerMillisecond / 1000));
		}
	}
}
