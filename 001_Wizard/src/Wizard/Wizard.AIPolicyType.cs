/*
 * AI policy kinds, with None as the default zero value.
 */
namespace Wizard
{
	public enum AIPolicyType
	{
		None,
		EpValue,
		ModUnitRate,
		UnitBonus,
		PlayptnBonus,
		PlayBreak,
		LeaderLifeEvaluation,
		EmoOnTurnEnd,
		EmoOnTurnStart
	}
}
