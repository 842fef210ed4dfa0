// Stand-in for the game console SDK's fatal error log. This machine has no console log, so each
// entry is written to the standard error stream: the result code, the message and the text the
// player would be shown.
using System;

namespace nn.debug
{
	public static class FatalErrorLog
	{
		public static void Write(object resultCode, string message, object playerText)
		{
			Console.Error.WriteLine("FatalErrorLog {0}: {1} ({2})", resultCode, message, playerText);
		}
	}
}
