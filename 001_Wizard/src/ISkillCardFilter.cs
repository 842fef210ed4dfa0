using System.Collections.Generic;
using Wizard.Battle;

/// <summary>
/// Narrows a set of cards by one property written in the skill's target text.
/// </summary>
public interface ISkillCardFilter
{
	IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option);
}
