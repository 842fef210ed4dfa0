namespace Utility
{
	/// <summary>
	/// Where an asset request (AssetRequestContext.errorState) shares its failures with the
	/// requests of the same group. No request here carries one.
	/// </summary>
	public class AssetErrorState
	{
	}
}
