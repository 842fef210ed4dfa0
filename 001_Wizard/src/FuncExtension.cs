using System;
using System.Collections.Generic;

/// <summary>
/// Results of every function subscribed to a Func event.
/// </summary>
public static class FuncExtension
{
	/// <summary>
	/// Calls every function of a multicast delegate and returns each result in order; none for
	/// a null delegate.
	/// </summary>
	public static IEnumerable<bool> GetAllFuncCallResults(this Func<bool> func)
	{
		var results = new List<bool>();
		if (func != null)
		{
			foreach (Func<bool> f in func.GetInvocationList())
			{
				results.Add(f());
			}
		}
		return results;
	}
}
