/*
 * Three-way HDR bloom setting: Auto, On or Off.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode
	{
		Auto,
		On,
		Off
	}
}
