// Stand-in for the AppsFlyer tracking SDK. This machine has no tracking service: an event and its
// values are sent nowhere.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}
