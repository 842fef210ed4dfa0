/*
 * Names the three lens flare styles: ghosting, anamorphic and combined.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum LensflareStyle34
	{
		Ghosting,
		Anamorphic,
		Combined
	}
}
