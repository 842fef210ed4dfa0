/*
 * Grants the quick ability to every target card and records one buff entry per card in the
 * inherited buffInfoContainer list, so the grant can be undone later. Stop walks that list to take
 * quick away again, strip the buffs and empty the list. A one-time lose-skill handler on each card
 * undoes that card's entry if the card loses its skills before Stop runs. The returned sequence
 * holds each card's grant effect plus the skill effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_quick : SkillBase {
	public Skill_quick(SkillParameter skillPrm, string option) : base(skillPrm, option) {}
	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		// Built once and shared by every target's buff; it stays empty when battle logging is off.
		string str = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.Quick, SkillPrm.ownerCard) : string.Empty;
		VfxWithLoadingSequential result = VfxWithLoadingSequential.Create();
		foreach (BattleCardBase targetCard in parameter.targetCards) {
			VfxBase skillVfx = targetCard.SkillApplyInformation.GiveQuick();
			BattleCardBase targetCard_closure = targetCard;	//これはレフェレンスどおり
			BuffInfo buff = AddBuffInfoIfNeeded(targetCard, str);
			BuffInfoContainer contant = new BuffInfoContainer(targetCard, buff);
			buffInfoContainer.Add(contant);

			// Removing the container entry here keeps Stop from depriving quick a second time on a
			// card that has already lost it.
			targetCard.OnLoseSkillOneTime += loseSkill => {
				targetCard_closure.RemoveBuffInfo(buff);
				buffInfoContainer.Remove(contant);
				return targetCard_closure.SkillApplyInformation.ForceDepriveQuick();
			};
			result.RegisterToMainVfx(skillVfx);
		}
		result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));

		// No log entry is written when the target list is empty.
		if ((true == IsBattleLog) && (0 < parameter.targetCards.Count())) {
			BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Quick);
		}

		return result;
	}

	public override VfxWithLoading Stop() {
		base.Stop();

		ParallelVfxPlayer player = ParallelVfxPlayer.Create();
		foreach (var buffContainer in buffInfoContainer) {
			player.Register(buffContainer._targetCard.SkillApplyInformation.DepriveQuick());
			buffContainer._targetCard.RemoveBuffInfo(buffContainer._buffInfo);
		}
		buffInfoContainer.Clear();
		return VfxWithLoading.Create(player);
	}
}
