using System.Collections.Generic;

namespace Wizard.Battle
{
	/// <summary>
	/// Starts and stops the hand resident skills of the cards in the side's hand as their
	/// conditions become true or false.
	/// </summary>
	public class HandResidentReactiveConditionProcessor : SkillReactiveConditionProcessor
	{
		public HandResidentReactiveConditionProcessor(BattlePlayerPair battlePlayerPair, SkillConditionCheckerOption option)
			: base(battlePlayerPair, option)
		{
		}

		protected override IEnumerable<BattleCardBase> TargetCards
		{
			get { return _playerPair.Self.HandCardList; }
		}

		protected override uint GetSkillStartMethod(SkillBase skill)
		{
			return skill.OnHandResidentStart;
		}

		protected override uint GetStopStartMethod(SkillBase skill)
		{
			return skill.OnHandResidentStart;
		}

		protected override bool GetCheckMethod(SkillBase skill)
		{
			return skill.OnHandResidentStart != 0u;
		}
	}
}
