/// <summary>
/// Result codes of the API requests, as the deck and friend tasks compare them.
/// </summary>
public class RequestCommands
{
	public enum Ret
	{
		Success = 1,
	}
}
