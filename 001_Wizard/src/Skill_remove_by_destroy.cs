/*
 * Marks each target for removal by destruction, adds a buff entry per card and returns the skill
 * effect. Each card gets a one-time lose-skill handler that undoes its own mark, container entry
 * and buff. Stop undoes whatever entries remain and then empties the list.
 */
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_remove_by_destroy : SkillBase {
	public Skill_remove_by_destroy(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		var targetCards = parameter.targetCards.ToList<BattleCardBase>();
		// Computed once and shared by every target's buff.
		string logText = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.RemoveByDestroy, SkillPrm.ownerCard) : string.Empty;
		for (int i = 0; i < targetCards.Count; i++) {
			BattleCardBase card = targetCards[i];
			card.SkillApplyInformation.GiveRemoveByDestroy();
			BuffInfo buff = AddBuffInfoIfNeeded(card, logText);
			BuffInfoContainer buffContainer = new BuffInfoContainer(card, buff);
			buffInfoContainer.Add(buffContainer);
			// The lambda captures card, buff and buffContainer, which are fresh locals on each
			// pass, so each handler acts only on its own card.
			card.OnLoseSkillOneTime += loseSkill => {
				card.SkillApplyInformation.DepriveRemoveByDestroy();
				buffInfoContainer.Remove(buffContainer);
				card.RemoveBuffInfo(buff);
				return NullVfx.GetInstance();
			};
		}

		// Unlike the quick and rush grants, this logs even when there are no targets.
		if ((true == IsBattleLog)) {
			BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.RemoveByDestroy);
		}

		return CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards);
	}

	public override VfxWithLoading Stop() {
		for (int i = 0; i < buffInfoContainer.Count; i++) {
			BuffInfo buff = buffInfoContainer[i]._buffInfo;
			BattleCardBase card = buffInfoContainer[i]._targetCard;
			card.SkillApplyInformation.DepriveRemoveByDestroy();
			card.RemoveBuffInfo(buff);
		}

		buffInfoContainer.Clear();

		return NullVfxWithLoading.GetInstance();
	}
}
