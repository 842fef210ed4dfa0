/*
 * AI categories: ALL first, then eight values from ELF to NEMESIS.
 */
namespace Wizard
{
	public enum AICategory
	{
		ALL,
		ELF,
		ROYAL,
		WITCH,
		DRAGON,
		NECROMANCE,
		VAMPIRE,
		BISHOP,
		NEMESIS
	}
}
