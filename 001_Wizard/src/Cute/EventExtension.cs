using System;

namespace Cute
{
	/// <summary>
	/// Calls a callback only when one is set, so callers need no null check.
	/// </summary>
	public static class EventExtension
	{
		public static void Call(this Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		public static void Call<T>(this Action<T> action, T arg)
		{
			if (action != null)
			{
				action(arg);
			}
		}
	}
}
