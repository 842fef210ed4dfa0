/*
 * Skill target selection for tutorial battles that accepts only a card the current tutorial step
 * allows. CheckIsEnd waits for a release over such a card. End then plays the selection and
 * returns the next touch processor; any other end cancels the selection and leaves no processor.
 */
using System.Collections.Generic;
using Wizard.Battle.Tutorial;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class TutorialSkillTargetSelectTouchProcessor : SkillTargetSelectTouchProcessor
	{
		private readonly TutorialBattleMgrBase _tutorialBattleMgr;

		public TutorialSkillTargetSelectTouchProcessor(
			TutorialBattleMgrBase tutorialBattleMgr,
			BattleCardBase actCard,
			List<SkillBase> selectSkills,
			Prediction prediction,
			List<BattleCardBase> selectCards,
			bool isEvolve
		) : base(tutorialBattleMgr, actCard, selectSkills, selectSkills, prediction, selectCards, isEvolve, null, null)
		{
			_tutorialBattleMgr = tutorialBattleMgr;
		}

		public override VfxWith<ITouchProcessor> End()
		{
			OperateMgr operateMgr = _tutorialBattleMgr.OperateMgr;

			// 指定したターゲットが選んだ場合選択済みにする
			if (IsCardCurrentSpellSelectTarget(_selectedCard))
			{
				// The card selection plays first, then the class-information select effect is
				// turned off.
				SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create(
					operateMgr.BattleCardSelect(_actCard, _selectedCard, true, true),
					DisableClassInformationIsSelectVfx()
				);

				ITouchProcessor touchProcessor = CreateAfterSelectTouchProcessor();

				EnableTurnEndButton(true);

				return new VfxWith<ITouchProcessor>(sequentialVfx, touchProcessor);
			}

			operateMgr.SelectCancel(_actCard, false, true, false);

			return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
		}

		protected override void SetTouchable(bool enable)
		{
		}

		public override bool CheckIsEnd()
		{
			// A release anywhere else keeps this processor running.
			return _inputMgr.IsUp() && IsCardCurrentSpellSelectTarget(_selectedCard);
		}

		private bool IsCardCurrentSpellSelectTarget(BattleCardBase selectedCard)
		{
			return selectedCard != null &&
				   (_tutorialBattleMgr.IsCardSelectableDuringCurrentAction(selectedCard, TutorialAction.ActionType.SELECT_SELF) ||
					   _tutorialBattleMgr.IsCardSelectableDuringCurrentAction(selectedCard, TutorialAction.ActionType.SELECT_ENEMY));
		}
	}
}
