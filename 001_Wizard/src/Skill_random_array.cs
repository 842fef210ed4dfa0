/*
 * Rolls countMax random draws and tallies how many landed on each index of an array with rangeMax
 * slots. That same tally is handed to every target card, and its effects play one after another.
 * With rangeMax 3 and countMax 5, draws of 2, 0, 2, 1 and 2 give {1, 1, 3}.
 */
using System.Linq;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using static Wizard.Data;

public class Skill_random_array : SkillBase {
	public Skill_random_array(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public override bool IsAllowDestroyTarget {
		get { return (true); }
	}

	public override VfxWithLoading Start(SkillBase.CallParameter parameter) {
		int rangeMax = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.random_range);
		int countMax = OptionValue.GetInt(SkillFilterCreator.ContentKeyword.max);
		// A log entry needs both battle logging on and this option set to exactly "true".
		bool showBattleLog = OptionValue.GetString(SkillFilterCreator.ContentKeyword.show_battle_log) == "true";

		SequentialVfxPlayer result = SequentialVfxPlayer.Create();
		// After the loop the slots add up to countMax; a countMax of zero or less leaves them all
		// zero.
		int[] randomResults = new int[rangeMax];
		for(int i = 0; i < countMax; i++) {
			int random = GetRandomCount(rangeMax);
			randomResults[random]++;
		}

		foreach (BattleCardBase targetCard in parameter.targetCards) {
			result.Register(targetCard.SkillApplyInformation.GiveSkillRandomArray(randomResults));
		}

		if (true == IsBattleLog) {
			if (true == showBattleLog) {
				BattleLogManager.GetInstance().AddLogSkillRandomArray(parameter.targetCards.ToList(), randomResults, this);
			}
		}

		return VfxWithLoading.Create(result);
	}

	public override VfxWithLoading Stop() {
		return base.Stop();
	}

	/// <summary>
	/// Each draw goes through the battle manager's StableRandom with the option range.
	/// </summary>
	private int GetRandomCount(int range){
		return SkillPrm.selfBattlePlayer.BattleMgr.StableRandom(range);
	}
}
