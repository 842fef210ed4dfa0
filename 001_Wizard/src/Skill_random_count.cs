/*
 * Draws one value from the battle manager's StableRandom using the random_range option and gives
 * that same value to every target card, playing their effects in sequence. No buff or container
 * entry is recorded, so Stop simply defers to the base class.
 */
using UnityEngine;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;

public class Skill_random_count : SkillBase {
	public Skill_random_count(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		int range = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.random_range);
		int count = GetRandomCount(range);

		SequentialVfxPlayer player = SequentialVfxPlayer.Create();
		foreach (BattleCardBase targetCard in parameter.targetCards) {
			player.Register(targetCard.SkillApplyInformation.GiveSkillRandomCount(count));
		}
		return VfxWithLoading.Create(player);
	}

	public override VfxWithLoading Stop() {
		return base.Stop();
	}

	private int GetRandomCount(int range){
		return SkillPrm.selfBattlePlayer.BattleMgr.StableRandom(range);
	}
}
