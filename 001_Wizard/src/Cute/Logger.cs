using UnityEngine;

namespace Cute
{
	/// <summary>
	/// The framework's log, written to the engine's log with a prefix.
	/// </summary>
	public static class Logger
	{
		private const string PREFIX = "[Cute] ";

		public static void Log(string message)
		{
			UnityEngine.Debug.Log(PREFIX + message);
		}
	}
}
