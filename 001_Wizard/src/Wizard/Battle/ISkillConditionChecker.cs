namespace Wizard.Battle
{
	/// <summary>
	/// One condition of a skill. IsRightPrePlay is asked before the card is played, IsRight when the
	/// skill would start.
	/// </summary>
	public interface ISkillConditionChecker
	{
		bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false);
		bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false);
	}
}
