using System.Collections.Generic;

namespace Wizard.Battle
{
	/// <summary>
	/// Picks the side(s) a skill looks at: its owner, the opponent or both.
	/// </summary>
	public interface ISkillBattlePlayerFilter
	{
		IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair playerInfoPair);
	}
}
