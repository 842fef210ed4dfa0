using System.Collections.Generic;

/// <summary>
/// Log of a network battle's messages; enumerating it gives the logs kept.
/// </summary>
public interface INetworkLogger<T> : IEnumerable<T>
{
	void LogInfo(string text);
	void LogError(string text);
	void LogWarning(string text);
	void ClearLog();
}
