/*
 * Touch control for tutorial battles. It swaps in tutorial versions of the skill-target and
 * evolution processors and gives emote input a NullEmotionTouchProcessor. Evolution is allowed
 * only while the current tutorial action permits an evolve drag. Both tutorial processors receive
 * the tutorial manager and the base prediction.
 */
using System.Collections.Generic;
using Wizard.Battle.Touch;
using Wizard.Battle.View.Vfx;
using EmotionTouchProcessor = Wizard.Battle.Touch.EmotionTouchProcessor;

namespace Wizard.Battle.Tutorial
{
	public class TutorialTouchControl : TouchControl
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public TutorialTouchControl(TutorialBattleMgrBase tutorialBattleMgr, BattleCamera battleCamera, BackGroundBase backGround) : base(tutorialBattleMgr, battleCamera, backGround)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}

		#region Factory method

		protected override SkillTargetSelectTouchProcessor CreateSkillTargetSelectTouchProcessor(BattleCardBase actingCard, InputMgr inputMgr, List<SkillBase> skillList, List<BattleCardBase> selectedCardList, bool isEvolve)
		{
			return new TutorialSkillTargetSelectTouchProcessor(_tutorialBattleMgr, actingCard, skillList, _prediction, selectedCardList, isEvolve);
		}

		protected override EvolutionTouchProcessor CreateEvolutionTouchProcessor(
			InputMgr inputMgr,
			bool isDetailPanelEvolution = false
		)
		{
			var getSkillTargetSelectTouchProcessorFunc = CreateSkillTargetSelectTouchProcessorFunc(inputMgr);

			return new TutorialEvolutionTouchProcessor(_tutorialBattleMgr, inputMgr, _tutorialBattleMgr.BattleResourceMgr, isDetailPanelEvolution, getSkillTargetSelectTouchProcessorFunc, _prediction);
		}

		protected override EmotionTouchProcessor CreateEmotionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, VfxMgr emotionVfxMgr)
		{
			// Emote input is given a NullEmotionTouchProcessor built from the player's emotion
			// data.
			return new NullEmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, battleMgr.TouchControl, inputMgr, emotionVfxMgr);
		}

		#endregion

		#region Tutorial

		protected override bool IsFeasibleEvol()
		{
			// Unlike the base check, this depends only on whether the current tutorial step allows
			// an EVOLVE_DRAG action.
			return _tutorialBattleMgr.IsActionTypeExecutable(TutorialAction.ActionType.EVOLVE_DRAG);
		}

		#endregion
	}
}
