using System.Collections.Generic;

namespace Wizard.Battle
{
	/// <summary>
	/// Picks the cards a skill looks at from the players it is applied to.
	/// </summary>
	public interface ISkillTargetFilter
	{
		IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IBattlePlayerReadOnlyInfo> battlePlayerInfos, SkillConditionCheckerOption option);
	}
}
