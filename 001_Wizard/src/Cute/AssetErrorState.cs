namespace Utility
{
	/// <summary>
	/// Where an asset request records that it failed; an AssetRequestContext may carry one.
	/// Nothing in the game hands one over yet.
	/// </summary>
	public class AssetErrorState
	{
	}
}
