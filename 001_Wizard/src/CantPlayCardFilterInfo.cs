/*
 * Decides whether a given card may not be played by running the owner's players through a fixed
 * filter chain: a player filter built from the keyword me, then a SkillTargetHandFilter, then the
 * card filter passed in. The chain is built once from the owner card and skill and rerun on every
 * check.
 */
using System.Linq;
using Wizard;
using Wizard.Battle;

public class CantPlayCardFilterInfo
{
	string _info;
	BattlePlayerPair _playerPair;
	SkillOptionValue _optionValue;
	SkillConditionCheckerOption _checkerOption;
	ISkillBattlePlayerFilter _playerFilter;
	ISkillTargetFilter _targetFilter;
	ISkillCardFilter _cardFilter;

	public CantPlayCardFilterInfo(BattleCardBase owner, SkillBase skill, ISkillCardFilter cardFilter)
	{

		_playerFilter = SkillFilterCreator.CreateBattlePlayerFilter(SkillFilterCreator.ContentKeyword.me);
		_targetFilter = new SkillTargetHandFilter();
		_cardFilter = cardFilter;

		_playerPair = new BattlePlayerPair(owner.SelfBattlePlayer, owner.OpponentBattlePlayer);
		_optionValue = skill.OptionValue;
		_checkerOption = new SkillConditionCheckerOption();
	}

	public bool CheckCantPlay(BattleCardBase attackCard)
	{
		var players = _playerFilter.Filtering(_playerPair);
		var cards = _targetFilter.Filtering(players, _checkerOption);

		cards = _cardFilter.Filtering(cards, _optionValue);

		// Cards are matched by side and Index, not by reference, so a clone of the checked card
		// still matches.
		return cards.Any(c => c.IsPlayer == attackCard.IsPlayer && c.Index == attackCard.Index);
	}
}
