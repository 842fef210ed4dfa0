/*
 * Runs a choice skill's pick as a touch step. Start shows the offered cards and locks the log
 * button and menu, Update records each touched card until enough are picked, and End either
 * cancels the play or hands the picked cards to the next step. CheckIsEnd becomes true when the
 * pick is complete or stopped, and End must follow it, because End turns the log button and menu
 * back on. Each start, pick, cancel and completion is also sent to the opponent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.UI;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Choosing among the cards a choice skill offers. The offered cards are shown with a button
	/// each; a touch on one picks it, a touch elsewhere gives up. Once enough cards are picked the
	/// card is played (or evolves) with them, through target selection first when its other skills
	/// need targets.
	/// </summary>
	public class ChoiceTouchProcessor : ITouchProcessor
	{
		private readonly BattleMgrBase _battleMgr;
		private readonly BattlePlayer _battlePlayer;
		private readonly BattleCardBase _actCard;
		private readonly Prediction _prediction;
		/// <summary>
		/// Every skill that needs a choice or target for this play. The first choice-type skill
		/// drives this step, and the non-choice skills go to target selection afterwards.
		/// </summary>
		private readonly List<SkillBase> _selectSkills;
		private readonly SkillBase _choiceSkill;
		private readonly bool _isEvolve;
		/// <summary>
		/// The distinct cards picked so far, in the order they were picked.
		/// </summary>
		private readonly List<BattleCardBase> _choicedCards = new List<BattleCardBase>();

		private int _choiceCount;
		private bool _isCompleted;
		private bool _isStopped;

		public ChoiceTouchProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, Prediction prediction, List<SkillBase> selectSkills, bool isEvolve)
		{
			_battleMgr = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_actCard = actCard;
			_prediction = prediction;
			_selectSkills = selectSkills ?? new List<SkillBase>();
			_choiceSkill = _selectSkills.FirstOrDefault(s => s.IsChoiceType);
			_isEvolve = isEvolve;
		}

		public VfxBase Start()
		{
			// With no choice skill the step is complete at once, and End moves straight on.
			if (_choiceSkill == null)
			{
				_isCompleted = true;
				return NullVfx.GetInstance();
			}
			// Outside the player's own turn the step stops, so End cancels the play.
			if (!_battlePlayer.IsSelfTurn)
			{
				_isStopped = true;
				return NullVfx.GetInstance();
			}
			var pair = _battleMgr.GetBattlePlayerPair(true);
			var choiceCards = _choiceSkill.GetSelectableCards(pair, new SkillConditionCheckerOption()).ToList();
			// The number needed is capped by what is offered: a skill that picks 2 from a single
			// card needs only 1 touch.
			_choiceCount = Mathf.Min(_choiceSkill.GetSkillSelectCount(), choiceCards.Count);
			if (_choiceCount <= 0)
			{
				// Nothing to choose: the card goes on as if the choice were made.
				_isCompleted = true;
				return NullVfx.GetInstance();
			}
			_battleMgr.OperateMgr.StartSelectCard(_actCard, _isEvolve);
			EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect, _battleMgr, _actCard, _isEvolve);
			BattleLogManager.GetInstance().DisableButton();
			_battleMgr.BattleUIContainer.DisableMenu();
			return _battlePlayer.PlayerBattleView.StartShowChoice(_actCard, _choiceSkill, choiceCards, _isEvolve);
		}

		public VfxBase Update(float dt, Camera camera)
		{
			var touchControl = _battleMgr.TouchControl;
			if (!_battlePlayer.IsSelfTurn || (touchControl != null && (touchControl.IsForceEnd || touchControl.IsDisconnect)))
			{
				_isStopped = true;
				return NullVfx.GetInstance();
			}
			var inputMgr = GameMgr.GetIns().GetInputMgr();
			// With the custom mouse a touch counts on click; otherwise it counts on release.
			bool isTouched = BattleMgrBase.UseCustomMouse ? inputMgr.IsClick() : inputMgr.IsUp();
			if (!isTouched)
			{
				return NullVfx.GetInstance();
			}
			UIButton button = null;
			BattleCardBase card = null;
			GameObject check = null;
			_battlePlayer.PlayerBattleView.GetCardSelectedWithButton(camera, ref button, ref card, ref check);
			// A touch that lands on no offered card gives up the whole choice.
			if (card == null)
			{
				_isStopped = true;
				return NullVfx.GetInstance();
			}
			// Touching a card that is already picked adds nothing, but the completion check below
			// still runs.
			if (!_choicedCards.Contains(card))
			{
				_choicedCards.Add(card);
				if (check != null)
				{
					check.SetActive(true);
				}
				EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard, _battleMgr, card, _isEvolve);
			}
			_isCompleted = _choicedCards.Count >= _choiceCount;
			return NullVfx.GetInstance();
		}

		public VfxWith<ITouchProcessor> End()
		{
			var vfx = SequentialVfxPlayer.Create();
			var view = _battlePlayer.PlayerBattleView;
			BattleLogManager.GetInstance().EnableButton();
			_battleMgr.BattleUIContainer.EnableMenu();
			// On the cancel path the select state, the prediction and the card being played are
			// all undone, and no step follows.
			if (_isStopped || !_isCompleted)
			{
				_battleMgr.OperateMgr.CancelSelect(_isEvolve);
				EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect, _battleMgr, null, _isEvolve);
				_prediction.Clear();
				vfx.Register(InstantVfx.Create(() =>
				{
					view.ForceStopShowSelect();
					view.CancelPlayCard(_actCard);
					view._isEvolutionSkillSelect = false;
				}));
				return new VfxWith<ITouchProcessor>(vfx, null);
			}
			EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect, _battleMgr, _actCard, _isEvolve, _choicedCards);
			vfx.Register(InstantVfx.Create(view.ForceStopShowSelect));
			return new VfxWith<ITouchProcessor>(vfx, CreateNextProcessor());
		}

		public bool CheckIsEnd()
		{
			return _isCompleted || _isStopped;
		}

		private ITouchProcessor CreateNextProcessor()
		{
			var targetSkills = _selectSkills.Where(s => !s.IsChoiceType).ToList();
			if (targetSkills.Any())
			{
				// The picked cards are passed to target selection as a copied list.
				return SkillTargetSelectTouchProcessor.Create(_battleMgr, _actCard, targetSkills, _prediction, _choicedCards.ToList(), _isEvolve);
			}
			if (_isEvolve)
			{
				// Without target skills, an evolve goes on to the evolve step and any other play
				// goes on to playing the card with the picks.
				return new EvolutionCardProcessor(_battleMgr, _actCard, GameMgr.GetIns().GetInputMgr(), _selectSkills, _choicedCards, null, true);
			}
			return new PlayCardProcessor(_battleMgr, _actCard, _selectSkills, _prediction, _choicedCards, true, true);
		}
	}
}
