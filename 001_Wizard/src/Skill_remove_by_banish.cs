/*
 * Marks each target card for removal by banishment and keeps the cards in buffInfoContainer, with
 * no buff attached, so that Stop can clear the mark on the same cards. Neither step produces a
 * visual effect. No lose-skill handler is registered, so only Stop undoes the mark.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

public class Skill_remove_by_banish : SkillBase {
	public Skill_remove_by_banish(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		List<BattleCardBase> targetCards = parameter.targetCards.ToList();
		for (int i = 0; i < targetCards.Count; i++) {
			BattleCardBase targetCard = targetCards[i];
			buffInfoContainer.Add(new BuffInfoContainer(targetCard));
			targetCard.SkillApplyInformation.GiveRemoveByBanish();
		}
		return NullVfxWithLoading.GetInstance();
	}

	public override VfxWithLoading Stop() {
		for (int i = 0; i < buffInfoContainer.Count; i++) {
			BuffInfoContainer buffContainer = buffInfoContainer[i];
			buffContainer._targetCard.SkillApplyInformation.DepriveRemoveByBanish();
		}

		buffInfoContainer.Clear();

		return NullVfxWithLoading.GetInstance();
	}
}
