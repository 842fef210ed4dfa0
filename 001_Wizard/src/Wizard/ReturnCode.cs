namespace Wizard
{
	/// <summary>
	/// Result codes of the server as some tasks compare them; Code_Nomal is success.
	/// </summary>
	public enum ReturnCode
	{
		Code_Nomal = 1,
	}
}
