/*
 * Handles a press on a card in play. While held, a drag past the in-play distance either starts
 * attack targeting or shows a cannot-attack alert. A release without dragging opens the card
 * detail. CheckIsEnd only sets flags, and End reads them in a fixed order: detail panel first,
 * then attack, otherwise nothing. In custom-mouse mode a click ends the touch instead of a
 * release, the drag check is skipped, and a press on an opponent's card ends at once.
 */
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Player.Emotion;
using UnityEngine;
using Wizard.Battle.Player;
using Cute;
using Wizard.Battle.Resource;

namespace Wizard.Battle.Touch
{
	public class DetailPanelTouchProcessor : CardTouchProcessorBase
	{
		private readonly Prediction _prediction;

		/// <summary>
		/// Set only when the touch ends. True when the pointer stayed within the in-play drag
		/// distance, i.e. a tap.
		/// </summary>
		private bool showDetailPanelOnEnd;

		private bool isEnteringAttackPhase;

		private bool isShowingAlertPanel;

		/// <summary>
		/// Kept after End hands it on, so StopAttackTarget can still reach it.
		/// </summary>
		private AttackTargetSelectTouchProcessor attackTargetSelectTouchProcessor;

		private EvolutionSimpleProcessor _evolutionProcessor;

		public DetailPanelTouchProcessor(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr, Prediction prediction, EvolutionSimpleProcessor evolutionProcessor)
			: base(battleMgr, touchCard, inputMgr)
		{
			_prediction = prediction;
			_evolutionProcessor = evolutionProcessor;
		}

		public override VfxBase Start()
		{
			// Reports no selected object through EmitHandUtility before the base start runs.
			EmitHandUtility.SendSelectObject(_battleMgr, null);
			return base.Start();
		}

		public override VfxBase Update(float dt, Camera camera)
		{
			return NullVfx.GetInstance();
		}

		private AttackTargetSelectTouchProcessor CreateAttackTargetSelectTouchProcessor()
		{
			// Watch mode uses the watch processor and attaches no evolution processor.
			if (GameMgr.GetIns().IsWatchBattle)
			{
				return new WatchAttackTargetSelectTouchProcessor(_battleMgr, _firstTouchCard, _inputMgr, _prediction);
			}
			AttackTargetSelectTouchProcessor attackTargetSelectTouchProcessor = new AttackTargetSelectTouchProcessor(_battleMgr, _firstTouchCard, _inputMgr, _prediction);
			attackTargetSelectTouchProcessor.EvolutionProcessor = _evolutionProcessor;
			return attackTargetSelectTouchProcessor;
		}

		public override VfxWith<ITouchProcessor> End()
		{
			if (isShowingAlertPanel && !BattleMgrBase.UseCustomMouse)
			{
				HideAlert();
			}
			if (showDetailPanelOnEnd)
			{
				return new VfxWith<ITouchProcessor>(CreateOpenCardDetailVfx(_firstTouchCard, _firstTouchCard.IsPlayer));
			}
			if (isEnteringAttackPhase)
			{
				// If the player view cannot take touches, the drag ends without an attack-target
				// processor.
				if (!_battlePlayer.PlayerBattleView.IsTouchable())
				{
					return new VfxWith<ITouchProcessor>(NullVfx.GetInstance());
				}
				attackTargetSelectTouchProcessor = CreateAttackTargetSelectTouchProcessor();
				return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), attackTargetSelectTouchProcessor);
			}
			return new VfxWith<ITouchProcessor>(NullVfx.GetInstance(), null);
		}

		public override bool CheckIsEnd()
		{
			if (IsEnd())
			{
				// Release is checked first. A tap opens the detail panel, while a release after an
				// unattackable drag ends with nothing.
				showDetailPanelOnEnd = !_inputMgr.IsOverDragDistanceInPlay();
				return true;
			}
			if (_firstTouchCard.IsPlayer)
			{
				bool flag = _inputMgr.IsOverDragDistanceInPlay();
				// In custom-mouse mode this branch is taken on every check, without needing a
				// drag.
				if (flag || BattleMgrBase.UseCustomMouse)
				{
					if (BattleMgrBase.UseCustomMouse && _battlePlayer.PlayerBattleView.IsDetailOn())
					{
						_battlePlayer.PlayerBattleView.HideDetailPanel();
					}
					if (TouchControl.CanInPlayCardBeDragged(_firstTouchCard, _battlePlayer))
					{
						isEnteringAttackPhase = true;
						return true;
					}
					// The alert is shown once per drag. This flag blocks repeats until the pointer
					// comes back within drag distance. In custom-mouse mode, showing the alert
					// also ends the touch.
					if (!isShowingAlertPanel)
					{
						isShowingAlertPanel = true;
						PanelMgr.BattleAlertType cannotAttackAlertType = PanelMgr.GetCannotAttackAlertType(_firstTouchCard);
						_battlePlayer.PlayerBattleView.ShowAlert(cannotAttackAlertType, _firstTouchCard.IsClass);
						if (BattleMgrBase.UseCustomMouse)
						{
							return true;
						}
					}
				}
				else
				{
					// Back within drag distance: the flag is reset so the alert can show again on
					// the next drag.
					isShowingAlertPanel = false;
					HideAlert();
				}
			}
			else if (BattleMgrBase.UseCustomMouse)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Has no effect until End has created an attack-target processor.
		/// </summary>
		public void StopAttackTarget()
		{
			if (attackTargetSelectTouchProcessor != null)
			{
				attackTargetSelectTouchProcessor.stopAttack = true;
			}
		}

		/// <summary>
		/// Custom mouse ends on a new click (IsDown). Touch ends when the press is released.
		/// </summary>
		private bool IsEnd()
		{
			if (BattleMgrBase.UseCustomMouse)
			{
				return _inputMgr.IsDown();
			}
			return !_inputMgr.IsPress();
		}

		private void HideAlert()
		{
			if (!GameMgr.GetIns().IsWatchBattle)
			{
				_battlePlayer.PlayerBattleView.HideAlertDialogue();
			}
		}
	}
}
