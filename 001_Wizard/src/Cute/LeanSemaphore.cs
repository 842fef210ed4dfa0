namespace Utility
{
	/// <summary>
	/// Limits how many asset requests run at once; an AssetRequestContext may carry one.
	/// Nothing in the game hands one over yet.
	/// </summary>
	public class LeanSemaphore
	{
	}
}
