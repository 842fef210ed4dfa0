using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;

/// <summary>
/// The filters of one variable of a skill text, such as {me.inplay.unit.count} or {op.pp}: either a
/// number read from a side (pp, pp_total, life, turn_play_cards ...) or a count or sum over cards.
/// </summary>
public class VariableSkillFilterCollection : SkillFilterCollectionBase
{
	public string VariableName { get; set; }

	/// <summary>
	/// Set when the variable reads a number of the side itself rather than of its cards.
	/// </summary>
	public string PlayerValueName { get; set; }

	public int GetValue(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption checkerOption, SkillOptionValue optionValue)
	{
		if (PlayerValueName != null)
		{
			return BattlePlayerFilter.Filtering(playerInfoPair).Sum(p => GetPlayerValue(p, PlayerValueName));
		}
		var cards = Filtering(playerInfoPair, checkerOption, optionValue);
		if (CardCountFilter != null || ParameterSelectFilter == null)
		{
			return cards.Count();
		}
		return ParameterSelectFilter.Filtering(cards).Sum();
	}

	static int GetPlayerValue(IBattlePlayerReadOnlyInfo player, string name)
	{
		switch (SkillFilterCreator.Str2ContentKeyword(name))
		{
			case SkillFilterCreator.ContentKeyword.pp:
				return player.Pp;
			case SkillFilterCreator.ContentKeyword.pp_total:
				return player.PpTotal;
			case SkillFilterCreator.ContentKeyword.life:
				return player.SkillInfoClass != null ? player.SkillInfoClass.Life : 0;
			case SkillFilterCreator.ContentKeyword.turn_play_cards:
				return player.TurnPlayCardCount;
			default:
				return 0;
		}
	}
}
