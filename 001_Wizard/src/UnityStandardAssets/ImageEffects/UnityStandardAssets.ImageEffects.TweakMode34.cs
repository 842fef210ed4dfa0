/*
 * Two tweak modes: Basic is 0 and Complex is explicitly 1.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34
	{
		Basic,
		Complex = 1
	}
}
