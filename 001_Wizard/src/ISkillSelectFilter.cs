using System.Collections.Generic;

/// <summary>
/// Chooses the final targets out of the filtered cards (all, random, by index, by the user ...).
/// CalcCount gives how many are chosen, -1 for all of them.
/// </summary>
public interface ISkillSelectFilter
{
	int CalcCount(SkillOptionValue option);
	IEnumerable<BattleCardBase> Filtering(IEnumerable<BattleCardBase> cards, SkillOptionValue option, SkillConditionCheckerOption checkerOption);
}
