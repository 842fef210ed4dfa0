/*
 * Returns target cards through each card's own player's CardManagement with the RETURN action.
 * Targets are first split by IsPlayer, and each side's list is assigned to that player's
 * ReturnList before any move starts. Next, return-other trigger skills are started for both
 * players, and the return animation is built from the cards that were not destroyed by the skill.
 * The result plays all moves in parallel, then the animation.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_return_card : SkillBase {
	public Skill_return_card(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		var destMyList = parameter.targetCards.Where(c => {return c.IsPlayer;}).ToList();
		var destOpList = parameter.targetCards.Where(c => { return (!c.IsPlayer); }).ToList();

		SkillPrm.ownerCard.SelfBattlePlayer.ReturnList = destMyList;
		SkillPrm.ownerCard.OpponentBattlePlayer.ReturnList = destOpList;

		ParallelVfxPlayer player = ParallelVfxPlayer.Create();
		// Cards with IsPlayer set are processed before the others, whatever the original target
		// order.
		List<BattleCardBase> targetCards = new List<BattleCardBase>(destMyList.Count + destOpList.Count);
		targetCards.AddRange(destMyList);
		targetCards.AddRange(destOpList);
		for (int i = 0; i < targetCards.Count(); i++) {
			player.Register(targetCards[i].SelfBattlePlayer.CardManagement(targetCards[i], parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.RETURN, UsedRandom));
		}
		RegisterReturnOtherTriggerSkill(parameter.skillProcessor, parameter.targetCards);


		// Filtered after the CardManagement calls, so cards destroyed by the skill during the move
		// are left out of the animation.
		List<BattleCardBase> movedCards = destMyList.Where(c => !c.IsDestroyedBySkill).ToList();
		List<BattleCardBase> oppMovedCards = destOpList.Where(c => !c.IsDestroyedBySkill).ToList();
		ReturnCardVfx returnCard = new ReturnCardVfx(movedCards, oppMovedCards, SkillPrm.resourceMgr);

		if (true == IsBattleLog) {
			var battleLogManager = BattleLogManager.GetInstance();

			// Logs are sorted by where each card ended up: cards in hand are logged as returned;
			// cards not in hand and not banish-destroyed are logged as over-draw; the rest are
			// logged as skill deaths.
			battleLogManager.AddLogSkillReturnCard(parameter.targetCards.Where(s => s.IsInHand).ToList(), this);

			battleLogManager.AddLogOverDrawCards(
				parameter.targetCards
					.Where(s => (!s.IsInHand) && (!s.DeathTypeInfo.BanishDestroy))
					.ToList());

			battleLogManager.AddLogSkillDeath(
				parameter.targetCards
					.Where(s => (!s.IsInHand) && (s.DeathTypeInfo.BanishDestroy))
					.ToList(), this);
		}

		return VfxWithLoading.Create(SequentialVfxPlayer.Create(player, returnCard));
	}

	/// <summary>
	/// On the skill owner's turn the opponent's triggers start first; otherwise the owner's side
	/// starts first. Each side gets its own copy of the full target list.
	/// </summary>
	void RegisterReturnOtherTriggerSkill(SkillProcessor skillProcessor, IEnumerable<BattleCardBase> target) {
		BattlePlayerBase attackerTarget = SkillPrm.selfBattlePlayer.IsSelfTurn ? SkillPrm.opponentBattlePlayer : SkillPrm.selfBattlePlayer;
		BattlePlayerBase defenseTarget = SkillPrm.selfBattlePlayer.IsSelfTurn ? SkillPrm.selfBattlePlayer : SkillPrm.opponentBattlePlayer;

		attackerTarget.StartSkillWhenReturnOther(target.ToList(), skillProcessor);
		defenseTarget.StartSkillWhenReturnOther(target.ToList(), skillProcessor);
	}
}
