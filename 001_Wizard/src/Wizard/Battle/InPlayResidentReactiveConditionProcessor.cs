using System.Collections.Generic;

namespace Wizard.Battle
{
	/// <summary>
	/// Starts and stops the resident skills of the side's leader and cards in play as their
	/// conditions become true or false.
	/// </summary>
	public class InPlayResidentReactiveConditionProcessor : SkillReactiveConditionProcessor
	{
		public InPlayResidentReactiveConditionProcessor(BattlePlayerPair battlePlayerPair, SkillConditionCheckerOption option)
			: base(battlePlayerPair, option)
		{
		}

		protected override IEnumerable<BattleCardBase> TargetCards
		{
			get { return _playerPair.Self.ClassAndInPlayCardList; }
		}

		protected override uint GetSkillStartMethod(SkillBase skill)
		{
			return skill.OnResidentStart;
		}

		protected override uint GetStopStartMethod(SkillBase skill)
		{
			return skill.OnResidentStart;
		}

		protected override bool GetCheckMethod(SkillBase skill)
		{
			return skill.OnResidentStart != 0u;
		}
	}
}
