/*
 * Evolution touch handling for tutorial battles. Every constructor argument goes unchanged to the
 * base processor, and the only change is that the evolution message is replaced by an empty effect
 * object, so nothing is shown.
 */
using System;
using System.Collections.Generic;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class TutorialEvolutionTouchProcessor : EvolutionTouchProcessor
	{
		public TutorialEvolutionTouchProcessor(
			TutorialBattleMgrBase tutorialBattleMgr,
			InputMgr inputMgr,
			Resource.IBattleResourceMgr resourceMgr,
			bool isDetailPanelEvolution,
			Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> getSkillTargetSelectTouchProcessorFunc,
			Prediction prediction
		) : base(tutorialBattleMgr, inputMgr, resourceMgr, isDetailPanelEvolution, getSkillTargetSelectTouchProcessorFunc, prediction)
		{
		}

		// チュートリアルでは進化メッセージはいらないので上書きして何もしないようにしている
		public override VfxBase ShowEvolutionMessage()
		{
			return NullVfx.GetInstance();
		}
	}
}
