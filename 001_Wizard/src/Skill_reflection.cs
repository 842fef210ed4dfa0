/*
 * Gives each target card reflection toward the target named by the option. It records a buff entry
 * that keeps the target string, so Stop can later deprive that same reflection. An empty target
 * option makes Start return the shared empty effect without touching any card. For class cards the
 * class buff is refreshed both after a grant and after a removal. A one-time lose-skill handler on
 * each card undoes just that card's entry if the card loses its skills before Stop.
 */
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_reflection : SkillBase {
	public Skill_reflection(SkillParameter skillPrm, string option) : base(skillPrm, option) {}

	public class BuffInfoReflectionContainer : BuffInfoContainer {
		public string _reflectionTarget;
		public BuffInfoReflectionContainer(BattleCardBase targetCard, BuffInfo buffInfo, string reflectionTarget) : base(targetCard, buffInfo) {
			_reflectionTarget = reflectionTarget;
		}
	}

	public override VfxWithLoading Start(SkillBase.CallParameter callParameter) {
		string targetStr = OptionValue.GetString(SkillFilterCreator.ContentKeyword.target);
		ParallelVfxPlayer result = ParallelVfxPlayer.Create();

		// Checked before the loop, so an empty option leaves no buff, container entry or handler
		// behind.
		if (targetStr == string.Empty) {
			return NullVfxWithLoading.GetInstance();
		}

		foreach (BattleCardBase targetCard in callParameter.targetCards) {
			BattleCardBase targetCard_closure = targetCard;
			VfxBase reflectionVfx = targetCard_closure.SkillApplyInformation.GiveReflection(targetStr);
			result.Register(reflectionVfx);

			string logText = IsBattleLog ? BattleLogUtility.BuildTextGain(SkillGainType.Reflection, SkillPrm.ownerCard) : string.Empty;
			BuffInfo buff = AddBuffInfoIfNeeded(targetCard_closure, logText);
			// Runs after the buff is added so the refresh sees it; Stop repeats the refresh after
			// removing the buff.
			if (true == targetCard.IsClass) {
				UpdateClassBuffIfActive(targetCard);
			}
			// The target string is stored in the container, and Stop reads it back as _stringValue
			// to name which reflection to deprive.
			BuffInfoContainer contant = new BuffInfoContainer(targetCard_closure, buff, -1, targetStr);
			buffInfoContainer.Add(contant);

			targetCard_closure.OnLoseSkillOneTime += loseSkill => {
				targetCard_closure.RemoveBuffInfo(buff);
				buffInfoContainer.Remove(contant);
				return targetCard_closure.SkillApplyInformation.ForceDepriveReflection();
			};
		}

		// The skill effect is registered with loading, and the parallel grant effects are
		// registered as the main effect.
		VfxWithLoadingSequential vfxResult = VfxWithLoadingSequential.Create();
		vfxResult.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, callParameter.targetCards));
		vfxResult.RegisterToMainVfx(result);
		return vfxResult;
	}

	public override VfxWithLoading Stop() {
		base.Stop();

		ParallelVfxPlayer result = ParallelVfxPlayer.Create();
		foreach (var buffContainer in buffInfoContainer) {
			VfxBase reflectionDepriveVfx = buffContainer._targetCard.SkillApplyInformation.DepriveReflection(buffContainer._stringValue);
			buffContainer._targetCard.RemoveBuffInfo(buffContainer._buffInfo);
			if(true == buffContainer._targetCard.IsClass){
				UpdateClassBuffIfActive(buffContainer._targetCard);
			}
			result.Register(reflectionDepriveVfx);
		}
		buffInfoContainer.Clear();

		return VfxWithLoading.Create(result);
	}
}
