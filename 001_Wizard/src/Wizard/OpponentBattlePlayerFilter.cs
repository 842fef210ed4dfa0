namespace Wizard
{
	using System.Collections.Generic;
	using Wizard.Battle;

	/// <summary>
	/// The opponent of the skill owner only.
	/// </summary>
	public class OpponentBattlePlayerFilter : ISkillBattlePlayerFilter
	{
		public IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair playerInfoPair)
		{
			return new[] { playerInfoPair.ReadOnlyOpponent };
		}
	}
}
