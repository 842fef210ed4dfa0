namespace Wizard
{
	using System.Collections.Generic;
	using Wizard.Battle;

	/// <summary>
	/// The skill owner's side only.
	/// </summary>
	public class SelfBattlePlayerFilter : ISkillBattlePlayerFilter
	{
		public IEnumerable<IBattlePlayerReadOnlyInfo> Filtering(BattlePlayerReadOnlyInfoPair playerInfoPair)
		{
			return new[] { playerInfoPair.ReadOnlySelf };
		}
	}
}
