using UnityEngine;

/// <summary>
/// The calls the game makes on the device: the web cache, the clipboard and short notices. The
/// game runs in a window here: the clipboard is the engine's, a notice goes to the log, and the
/// web requests keep no cache to clear.
/// </summary>
public static class NativePluginWrapper
{
	public static void ClearWWWCache()
	{
		Debug.Log("Web cache cleared");
	}

	public static void SetStringToClipboard(string text)
	{
		GUIUtility.systemCopyBuffer = text ?? string.Empty;
	}

	public static void ShowToast(string message)
	{
		Debug.Log(message);
	}
}
