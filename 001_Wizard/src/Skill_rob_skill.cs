/*
 * Has the owner card rob the ability named by the option from each target. When isRemain is false,
 * it also strips the target's robbed buffs and gives the target a lose buff. After each rob it
 * compares the owner's robbed-card id list before and after; if a new id appears, the owner gets a
 * buff flagged as robbed that carries that id as its previous owner. Every buff is removed by a
 * one-time handler when its card leaves play, and Stop does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;

public class Skill_rob_skill : SkillBase {
	/// <summary>
	/// Default for missing options: an ability of NONE ends Start early, and is_remain counts as
	/// true only when it is exactly "true".
	/// </summary>
	readonly string NONE = "none";

	public Skill_rob_skill(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override bool IsAllowDestroyTarget {
		get { return (true); }
	}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {

		bool isActiveBattleLog = IsBattleLog;
		string logTextLose = isActiveBattleLog ? Data.SystemText.Get("BattleLog_0203") : string.Empty;
		string abilityKeyword = OptionValue.GetString(SkillFilterCreator.ContentKeyword.ability, NONE);
		bool isRemain = OptionValue.GetString(SkillFilterCreator.ContentKeyword.is_remain, NONE) == "true";
		var owner = SkillPrm.ownerCard;
		var cardMaster = CardMaster.GetInstanceForBattle();

		if (abilityKeyword == NONE) {
			return NullVfxWithLoading.GetInstance();
		}

		ParallelVfxPlayer result = ParallelVfxPlayer.Create();
		foreach (BattleCardBase targetCard in parameter.targetCards) {
			BattleCardBase targetCard_closure = targetCard;

			// Read before RobSkill so the difference below can find ids that this rob added.
			IEnumerable<int> previousRobbedIdList = owner.GetRobbedCardIdList;
			result.Register(SkillPrm.ownerCard.RobSkill(targetCard_closure, abilityKeyword, isRemain));

			if (!isRemain) {
				// Existing robbed buffs on the target are cleared before the lose buff is added.
				targetCard_closure.RemoveBuffInfo(b => {return b.IsRobbed;});
				BuffInfo buffLose = AddBuffInfoIfNeeded(targetCard_closure, logTextLose);
				BuffInfoContainer buffInfoLose = new BuffInfoContainer(targetCard_closure, buffLose);
				buffInfoContainer.Add(buffInfoLose);
				targetCard_closure.OnRemoveFromInPlayAfterOneTime += () => {
					targetCard_closure.RemoveBuffInfo(buffLose);
					buffInfoContainer.Remove(buffInfoLose);
					return NullVfx.GetInstance();
				};
			}

			//スキルを盗んだのでフラグも各々のカードに立てておく
			IEnumerable<int> currentRobbedIdList = owner.GetRobbedCardIdList;
			IEnumerable<int> difRobbedIdList = currentRobbedIdList.Where(b => !previousRobbedIdList.Contains(b));
			if (difRobbedIdList.Any()) {
				// Only the first new id gets a buff; with a before list of {10} and an after list
				// of {10, 25}, robbedId is 25.
				int robbedId = difRobbedIdList.First();
				// The robbed card's name fills the log text.
				string logTextRob = isActiveBattleLog ? Data.SystemText.Get("BattleLog_0204", new string[] { cardMaster.GetCardParameterFromId(robbedId).CardName }) : string.Empty;
				BuffInfo buffRob = AddBuffInfoIfNeeded(owner, logTextRob);
				buffRob.IsRobbed = true;
				buffRob.SetPreviouseOwnerId(robbedId);
				BuffInfoContainer buffInfoRob = new BuffInfoContainer(owner, buffRob);
				buffInfoContainer.Add(buffInfoRob);
				owner.OnRemoveFromInPlayAfterOneTime += () => {
					owner.RemoveBuffInfo(buffRob);
					buffInfoContainer.Remove(buffInfoRob);
					return NullVfx.GetInstance();
				};
			}

			if (isActiveBattleLog) {
				// Written for every target, whether or not an id was robbed.
				BattleLogManager.GetInstance().AddLogLoseLastWords(targetCard, this);
			}
		}

		VfxWithLoadingSequential result2 = VfxWithLoadingSequential.Create();
		result2.RegisterToMainVfx(result);
		result2.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
		return result2;
	}

	public override VfxWithLoading Stop() {
		return NullVfxWithLoading.GetInstance();
	}
}
