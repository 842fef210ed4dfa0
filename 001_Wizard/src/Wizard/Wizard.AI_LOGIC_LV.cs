/*
 * Three AI logic levels, ordered WEAK 0, MIDDLE 1, STRONG 2.
 */
namespace Wizard
{
	public enum AI_LOGIC_LV
	{
		WEAK,
		MIDDLE,
		STRONG
	}
}
