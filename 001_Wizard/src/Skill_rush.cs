/*
 * Grants rush to every target card and keeps one buff entry per card in the inherited
 * buffInfoContainer list. Stop uses that list to deprive rush again, remove the buffs and empty
 * the list. A one-time lose-skill handler on each card undoes that card's entry early if the card
 * loses its skills before Stop. The returned sequence holds each card's grant effect plus the
 * skill effect.
 */
using System;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_rush : SkillBase {
	public Skill_rush(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		// Shared by every target's buff, and empty when battle logging is off.
		string str = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.Rush, SkillPrm.ownerCard) : string.Empty;
		VfxWithLoadingSequential result = VfxWithLoadingSequential.Create();
		foreach (BattleCardBase targetCard in parameter.targetCards) {
			VfxBase skillVfx = targetCard.SkillApplyInformation.GiveRush();
			BattleCardBase targetCard_closure = targetCard;	//これはレフェレンスどおり
			BuffInfo buff = AddBuffInfoIfNeeded(targetCard, str);
			BuffInfoContainer content = new BuffInfoContainer(targetCard, buff);
			buffInfoContainer.Add(content);

			// Dropping the container entry here keeps Stop from depriving rush again on a card
			// that has already lost it.
			targetCard.OnLoseSkillOneTime += loseSkill => {
				targetCard_closure.RemoveBuffInfo(buff);
				buffInfoContainer.Remove(content);
				return targetCard_closure.SkillApplyInformation.ForceDepriveRush();
			};
			result.RegisterToMainVfx(skillVfx);
		}
		result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));

		// Skipped when there are no targets.
		if ((true == IsBattleLog) && (0 < parameter.targetCards.Count())) {
			BattleLogManager.GetInstance().AddLogSkillGain(parameter.targetCards.ToList(), this, SkillGainType.Rush);
		}
		return result;

	}

	public override VfxWithLoading Stop() {
		base.Stop();

		ParallelVfxPlayer player = ParallelVfxPlayer.Create();
		foreach (var buffContainer in buffInfoContainer) {
			player.Register(buffContainer._targetCard.SkillApplyInformation.DepriveRush());
			buffContainer._targetCard.RemoveBuffInfo(buffContainer._buffInfo);
		}
		buffInfoContainer.Clear();
		return VfxWithLoading.Create(player);
	}
}
