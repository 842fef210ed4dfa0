namespace Utility
{
	/// <summary>
	/// The semaphore an asset request may carry (AssetRequestContext.semaphore) to share a limit
	/// of loads at a time with other requests. No request here carries one.
	/// </summary>
	public class LeanSemaphore
	{
	}
}
