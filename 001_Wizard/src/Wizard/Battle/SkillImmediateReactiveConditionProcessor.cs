/*
 * Adapts the reactive condition processor to immediate skills. It scans the player's class and
 * in-play cards and reads each skill's immediate start and stop-start values.
 */
using System.Collections.Generic;

namespace Wizard.Battle
{
	public class SkillImmediateReactiveConditionProcessor : SkillReactiveConditionProcessor
	{
		public SkillImmediateReactiveConditionProcessor(BattlePlayerPair battlePlayerPair, SkillConditionCheckerOption option)
			: base(battlePlayerPair, option)
		{
		}

		protected override IEnumerable<BattleCardBase> TargetCards
		{
			get { return _playerPair.Self.ClassAndInPlayCardList; }
		}

		protected override uint GetSkillStartMethod(SkillBase skill)
		{
			return skill.OnImmediateStart;
		}

		protected override uint GetStopStartMethod(SkillBase skill)
		{
			return skill.OnImmediateStopStart;
		}

		protected override bool GetCheckMethod(SkillBase skill)
		{
			// A skill takes part only when its immediate start value is nonzero.
			return skill.OnImmediateStart != 0u;
		}

		protected override bool IsImmediate
		{
			get { return true; }
		}
	}
}
