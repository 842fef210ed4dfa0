// Stand-in for the game console SDK's assertion message. This machine has no console debugger, so
// the message is written to the standard error stream and the program goes on.
using System;

namespace nn.diag
{
	public static class AssertMessage
	{
		public static void Always(string message)
		{
			Console.Error.WriteLine("AssertMessage: " + message);
		}
	}
}
