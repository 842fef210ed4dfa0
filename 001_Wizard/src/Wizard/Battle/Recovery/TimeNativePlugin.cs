using System.Diagnostics;

namespace Wizard.Battle.Recovery
{
	/// <summary>
	/// The device's running time, which goes on while the app is in the background (it is not set
	/// back by a change of the clock).
	/// </summary>
	public static class TimeNativePlugin
	{
		/// <summary>
		/// Seconds since the device started.
		/// </summary>
		public static long GetDeviceOperatingTime()
		{
			return Stopwatch.GetTimestamp() / Stopwatch.Frequency;
		}
	}
}
