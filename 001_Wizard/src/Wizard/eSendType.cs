namespace Wizard
{
	/// <summary>
	/// The kinds of what is sent to the guild chat, numbered as the chat's message types
	/// (ChatMessageInfo.eMessageType: a plain message, a stamp).
	/// </summary>
	public static class eSendType
	{
		public const int MESSAGE = 0;
		public const int STAMP = 1;
	}
}
