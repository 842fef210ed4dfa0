/*
 * Drives the player's choice of target cards for the selectable skills of a card being played or
 * evolved, one pick per processor instance. The constructor takes the next skill (plus any
 * necromance skills directly behind it) off the front of the pending-skill list. Start works out
 * and shows the selectable cards, Update reads touch input each frame to preview and record a
 * pick, and CheckIsEnd reports when picking is finished or stopped. End then either chains a new
 * instance for the skills still pending, handing it the same selected-card and pending-skill
 * lists, or passes the collected targets to the play or evolution processor, or cancels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Touch
{
	public class SkillTargetSelectTouchProcessor : ITouchProcessor
	{
		/// <summary>
		/// Card picked in this round; End confirms the pick only when this is non-null and
		/// selection was not stopped.
		/// </summary>
		protected BattleCardBase _selectedCard;

		protected readonly BattleCardBase _actCard;

		protected readonly InputMgr _inputMgr;

		protected readonly BattlePlayer _battlePlayer;

		/// <summary>
		/// Becomes true only inside the instant vfx queued by Start, so Update ignores input until
		/// that vfx has run.
		/// </summary>
		protected bool _isSelectNow;

		private readonly Prediction _prediction;

		private BattleCardBase _focusedCard;

		private readonly BattleMgrBase _battleManager;

		/// <summary>
		/// Rebuilt each Update from the view's selectable list; both sequences are lazy and
		/// re-enumerate on each use.
		/// </summary>
		private IEnumerable<BattleCardBase> _targetCards;

		private IEnumerable<GameObject> _targetCardObjects;

		/// <summary>
		/// Set when selection ends without a usable pick: not the player's turn, menu or force-end
		/// or disconnect, an empty tap, or an invalid burial rite pick.
		/// </summary>
		private bool _stopSelectFlag;

		private SkillBase _selectSkill;

		private List<SkillBase> _selectSkills;

		/// <summary>
		/// Queue of skills still waiting for a target, shared with chained instances; skills are
		/// removed from its front, and Start can add a burial rite skill back.
		/// </summary>
		private List<SkillBase> _selectSkillsDuplication;

		/// <summary>
		/// Number of skills taken from the queue by this instance; Update adds the picked card this
		/// many times, so one pick serves a skill and its chained necromance skills.
		/// </summary>
		private int _extractionSelectSkillCount;

		private List<BattleCardBase> _selectedCards;

		/// <summary>
		/// Cards already picked for consecutive entries of the same skill; Start leaves them out of
		/// the non-burial target list so one card is not picked twice for it.
		/// </summary>
		private List<BattleCardBase> _selectedCardOnSameSkill;

		/// <summary>
		/// True once a card is picked, or when Start finds no selectable cards at all.
		/// </summary>
		private bool _selectCompleteFlag;

		private bool _isEvolve;

		private bool _isShowMassage;

		/// <summary>
		/// Target count after filtering; above 4 it switches the alert to the larger layout.
		/// </summary>
		private int _selectCardCount;

		private BattleCardBase _playCard;

		private BattleCardBase _transformCard;

		private BattleUIContainer _battleUIContainer;

		private const float CANCEL_TOUCHABLE_WAIT_TIME = 0.25f;

		private CanNotTouchCardVfx _canNotTouchCardVfx;

		public SkillTargetSelectTouchProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, List<SkillBase> selectSkillsDuplication, Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve, BattleCardBase transformCard = null, List<BattleCardBase> selectCardsOnSameSkill = null)
		{
			_battleManager = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_actCard = actCard;
			_inputMgr = GameMgr.GetIns().GetInputMgr();
			_prediction = prediction;
			_isEvolve = isEvolve;
			_transformCard = transformCard;
			_playCard = ((_transformCard != null) ? _transformCard : _actCard);
			// A null list marks the first instance of a chain: both players' last-target lists are
			// cleared and collection starts empty. Chained instances get the list filled by
			// earlier picks.
			if (selectCards == null)
			{
				_actCard.SelfBattlePlayer.LastTargetCardsList.Clear();
				_actCard.OpponentBattlePlayer.LastTargetCardsList.Clear();
				_selectedCards = new List<BattleCardBase>();
			}
			else
			{
				_selectedCards = selectCards;
			}
			if (selectCardsOnSameSkill == null)
			{
				_selectedCardOnSameSkill = new List<BattleCardBase>();
			}
			else
			{
				_selectedCardOnSameSkill = selectCardsOnSameSkill;
			}
			_selectSkills = selectSkills;
			_selectSkillsDuplication = selectSkillsDuplication;
			// Must run before Start, which reads _selectSkill without a null check.
			ExtractionSelectSkill();
			_battlePlayer.PlayerBattleView.RegisterPlayCard(_playCard);
			// The log button and menu stay disabled across chained instances; End turns them back
			// on only when the chain hands off or is cancelled.
			BattleLogManager.GetInstance().DisableButton();
			_battleUIContainer = _battleManager.BattleUIContainer;
			_battleUIContainer.DisableMenu();
		}

		protected bool IsSelectNow
		{
			get
			{
				// During recovery selection counts as active at once, without waiting for Start's
				// vfx.
				return ((!BattleMgrBase.GetIns().IsRecovery) ? _isSelectNow : true);
			}
		}

		public static SkillTargetSelectTouchProcessor Create(BattleMgrBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, List<BattleCardBase> selectCards, bool isEvolve, BattleCardBase transformCard = null)
		{
			// The de-duplicated list becomes the pending-skill queue; the same-skill list starts
			// empty.
			List<SkillBase> selectSkillsNoDuplication = actCard.GetSelectSkillsNoDuplication(selectSkills);
			return new SkillTargetSelectTouchProcessor(battleMgr, actCard, selectSkills, selectSkillsNoDuplication, prediction, selectCards, isEvolve, transformCard);
		}

		public VfxBase Start()
		{
			bool isSelfTurn = _battlePlayer.IsSelfTurn;
			if (!isSelfTurn)
			{
				// Stop is flagged, but the target list is still built and shown below; CheckIsEnd
				// will end the processor.
				_stopSelectFlag = true;
				_selectedCard = null;
			}
			_focusedCard = null;
			bool isEvolutionSkillSelect = _battlePlayer.PlayerBattleView._isEvolutionSkillSelect;
			BattleCardBase battleCardBase = ((_transformCard == null) ? _actCard : _transformCard);
			SkillCollectionBase skills = (isEvolutionSkillSelect ? battleCardBase.EvolutionSkills : battleCardBase.Skills);
			// Counts the burial rite skills on the card being played. Example: 2 such skills and 1
			// card already selected gives 1 < 2, so the burial path below is taken.
			int burialSkillCount = skills.ToList().Where((SkillBase s) => s.IsBurialRite).Count();
			BattlePlayerPair pair = _battleManager.GetBattlePlayerPair(isSelfTurn);
			List<BattleCardBase> list2 = new List<BattleCardBase>();
			if (_selectSkill.IsBurialRite)
			{
				LocalLog.AccumulateLastTraceLog("Burial skill target processor. Contains? : " + _selectSkills.Contains(_selectSkill) + ", Burial Skill Count : " + burialSkillCount + ", Selected Cards count: " + _selectedCards.Count);
			}
			// In the burial path, a user-select skill is put back in the queue so End chains
			// another pick. Targets are the burial rite candidates not yet selected.
			if (!_selectSkillsDuplication.Contains(_selectSkill) && _selectSkill.IsBurialRite && _selectedCards.Count < burialSkillCount)
			{
				if (_selectSkill.IsUserSelectType)
				{
					_selectSkillsDuplication.Add(_selectSkill);
				}
				list2 = SkillPreprocessBurialRite.GetBurialRiteTarget(battleCardBase.SelfBattlePlayer, battleCardBase).Where((BattleCardBase c) => !_selectedCards.Any((BattleCardBase cc) => cc == c)).ToList();
			}
			else
			{
				var data = new
				{
					SkillConditionCheckerOption = new SkillConditionCheckerOption()
				};
				// Earlier picks go into the checker option with a null skill so GetSelectableCards
				// can take them into account.
				for (int i = 0; i < _selectedCards.Count; i++)
				{
					data.SkillConditionCheckerOption.SelectedCards.Add(new SkillConditionCheckerOption.SkillAndSelectTarget(_selectedCards[i], null));
				}
				list2 = _selectSkill.GetSelectableCards(pair, data.SkillConditionCheckerOption).Where((BattleCardBase c) => !_selectedCardOnSameSkill.Any((BattleCardBase cc) => c == cc)).ToList();
			}
			// On the first pick of a burial rite, any candidate outside the player's own hand
			// stops selection.
			if (_selectSkill.IsBurialRite && _selectedCards.Count == 0 && list2.Any((BattleCardBase card) => !card.IsInHand || !card.IsPlayer))
			{
				_stopSelectFlag = true;
				LocalLog.AccumulateLastTraceLog("Burial skill target processor : selectable cards are not in the player's hand.");
			}
			// No targets: the processor completes at once with no card, and End goes on to the
			// next skill or hands off.
			if (!list2.Any())
			{
				list2 = null;
				_selectCompleteFlag = true;
				_battlePlayer.BattleView.ClearSelectCardList();
				return NullVfx.GetInstance();
			}
			// The transform card is never its own target. The acting card is removed too, unless
			// the skill runs at evolve start.
			if (_transformCard != null && list2.Any((BattleCardBase c) => c == _transformCard))
			{
				list2.Remove(_transformCard);
			}
			if (list2.Any((BattleCardBase c) => c == _actCard) && _selectSkill.OnWhenEvolveStart == BattleCardBase.EvolveStartPhaseEnum.None)
			{
				list2.Remove(_actCard);
			}
			_selectCardCount = list2.Count();
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
			// Runs when the vfx sequence reaches it, which turns on input handling, the filter
			// alert and the class-info select state.
			sequentialVfxPlayer.Register(InstantVfx.Create(delegate
			{
				_isSelectNow = true;
				ShowSelectMessage();
				_battlePlayer._classInfomationUI.SetIsSelect(true);
			}));
			sequentialVfxPlayer.Register(_battlePlayer.BattleView.StartShowSelect(_playCard, _selectSkill, list2, isEvolutionSkillSelect));
			// Only the first instance of a chain reports the start of selection to the operate
			// manager and over the network.
			if (!_selectedCards.Any())
			{
				_battleManager.OperateMgr.StartSelectCard(_actCard, _isEvolve);
				EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect, _battleManager, _actCard, _isEvolve, null);
			}
			if (IsChoiceTransformSkill())
			{
				_battlePlayer.PlayerBattleView.SetCancelSkillChoiceTransformCards(_actCard, _transformCard);
			}
			return sequentialVfxPlayer;
		}

		public VfxBase Update(float dt, Camera camera)
		{
            bool flag = true;
			// Menu, force end or disconnect stops selection only while the play queue holds at
			// most one entry. Leaving the player's turn always stops it.
			bool flag2 = _battlePlayer.PlayerBattleView.IsMenuOpen || _battleManager.TouchControl.IsForceEnd || _battleManager.TouchControl.IsDisconnect == flag;
			if (!_battlePlayer.IsSelfTurn || (flag2 && _actCard.SelfBattlePlayer.BattleView.PlayQueueView.QueueCount() <= 1))
			{
				_stopSelectFlag = true;
				_selectedCard = null;
				return NullVfx.GetInstance();
			}
			if (!IsSelectNow)
			{
				return NullVfx.GetInstance();
			}
			// Targets are refreshed before the hit test so they match the view's current list.
			GetTargetCards();
			BattleCardBase battleCardBase = GetSelectedCard(camera);
			// Moving onto a new card while holding updates the prediction, but only when the full
			// skill list is null or empty. Leaving all cards clears it.
			if (IsFocus() && battleCardBase != null)
			{
				if (battleCardBase != _focusedCard)
				{
					_focusedCard = battleCardBase;
					if (!_selectSkills.IsNotNullOrEmpty())
					{
						if (_transformCard != null)
						{
							_prediction.SkillSelectTransform(_actCard, _transformCard, battleCardBase);
						}
						else
						{
							_prediction.SkillSelect(_playCard, battleCardBase, _isEvolve);
						}
					}
				}
			}
			else if (_focusedCard != null)
			{
				_focusedCard = null;
				_prediction.Clear();
			}
			// A release or click on empty space stops selection and blocks touches with an
			// overlay. A hit completes this round.
			if (IsSelect())
			{
				_selectedCard = battleCardBase;
				if (_selectedCard == null)
				{
					_stopSelectFlag = true;
					_prediction.Clear();
					SetTouchable(false);
				}
				else
				{
					_selectCompleteFlag = true;
					// The pick is stored once per extracted skill. Example: a skill plus one
					// chained necromance skill gives a count of 2, so the card is added twice.
					for (int i = 0; i < _extractionSelectSkillCount; i++)
					{
						// A first burial rite pick that is not in the player's hand stops
						// selection, yet the card is still added.
						if (_selectSkill.IsBurialRite && _selectedCards.Count == 0 && (!_selectedCard.IsInHand || !_selectedCard.IsPlayer))
						{
							_stopSelectFlag = true;
							bool flag3 = _targetCards.Any((BattleCardBase card) => !card.IsInHand || !card.IsPlayer);
							LocalLog.AccumulateLastTraceLog("Burial skill, we selected a card that is not in the hand of the player. Are targets cards in hand? : " + flag3);
						}
						_selectedCards.Add(_selectedCard);
						if (_selectSkills.IsNotNullOrEmpty())
						{
							_prediction.AddSelectCard(_selectedCard);
						}
					}
				}
			}
			return NullVfx.GetInstance();
		}

		private bool IsSelect()
		{
            // With the custom mouse a pick is a click, otherwise a touch release.
            bool flag = !BattleMgrBase.UseCustomMouse ? _inputMgr.IsUp() : _inputMgr.IsClick();
			if (flag)
			{
				return true;
			}
			return false;
		}

		private bool IsFocus()
		{
			// Hovering means a held press normally, or no button state with the custom mouse.
			return (!BattleMgrBase.UseCustomMouse) ? _inputMgr.IsPress() : _inputMgr.IsNone();
		}

		public virtual VfxWith<ITouchProcessor> End()
		{
			OperateMgr operateMgr = _battleManager.OperateMgr;
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
            VfxBase vfx;
			// Confirm path. A choice-transform card is first set up to be played from the queue.
			if (_selectedCard != null && !_stopSelectFlag)
			{
				if (IsChoiceTransformSkill())
				{
					ChoiceUtility.SetupActingChoiceCardToBePlayedFromQueue(_actCard, _transformCard, _battlePlayer);
				}
				vfx = operateMgr.BattleCardSelect(_actCard, _selectedCard, true, true);
				sequentialVfxPlayer.Register(vfx);
			}
			else
			{
				// Cancel path. The cancel call runs inside the sequence and is told whether this
				// round had completed.
				sequentialVfxPlayer.Register(InstantVfx.Create(delegate
				{
					operateMgr.SelectCancel(_actCard, false, true, _selectCompleteFlag);
				}));
				_battleManager.OperateMgr.CancelSelect(_isEvolve);
				EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect, _battleManager, null, _isEvolve, null);
				_battlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
			}
			// The class-info select state is cleared 0.2 s later within the returned sequence.
			sequentialVfxPlayer.Register(DisableClassInformationIsSelectVfx());
			_prediction.Clear();
			ITouchProcessor touchProcessor = null;
			if (_selectCompleteFlag)
			{
				// Skills still pending: register this pick and chain a new instance over the same
				// lists. The same-skill list grows while the current skill matches the next queue
				// head and is reset otherwise.
				if (_selectSkillsDuplication.IsNotNullOrEmpty())
				{
					_battleManager.OperateMgr.SelectCard(_selectedCard, _isEvolve);
					EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard, _battleManager, _selectedCard, _isEvolve, null);
					if (_selectSkill == _selectSkillsDuplication[0])
					{
						_selectedCardOnSameSkill.Add(_selectedCard);
					}
					else
					{
						_selectedCardOnSameSkill.Clear();
					}
					touchProcessor = new SkillTargetSelectTouchProcessor(_battleManager, _actCard, _selectSkills, _selectSkillsDuplication, _prediction, _selectedCards, _isEvolve, _transformCard, _selectedCardOnSameSkill);
				}
				else
				{
					// Queue empty: the collected targets go to the play or evolution processor and
					// the UI comes back.
					_prediction.SkillSelectClear();
					touchProcessor = CreateAfterSelectTouchProcessor();
					EnableTurnEndButton(showEffect: false);
					BattleLogManager.GetInstance().EnableButton();
					_battleUIContainer.EnableMenu();
				}
			}
			else
			{
				// Stopped without completing: the UI is restored when the sequence plays.
				_prediction.SkillSelectClear();
				sequentialVfxPlayer.Register(InstantVfx.Create(delegate
				{
					BattleLogManager.GetInstance().EnableButton();
					EnableTurnEndButton(showEffect: false);
					_battleUIContainer.EnableMenu();
				}));
			}
			HideSelectMessage();
			if (_battleManager.TouchControl.IsForceEnd || _battleManager.TouchControl.IsDisconnect || !_selectCompleteFlag)
			{
				sequentialVfxPlayer.Register(InstantVfx.Create(delegate
				{
					_battleManager.BattlePlayer.PlayerBattleView.ForceStopShowSelect();
				}));
			}
			// After a stop with no card, the overlay from an empty tap, if any, is removed once
			// 0.25 s has passed.
			if (_selectedCard == null && _stopSelectFlag)
			{
				sequentialVfxPlayer.Register(WaitVfx.Create(CANCEL_TOUCHABLE_WAIT_TIME));
				sequentialVfxPlayer.Register(InstantVfx.Create(delegate
				{
					SetTouchable(true);
				}));
			}
			return new VfxWith<ITouchProcessor>(sequentialVfxPlayer, touchProcessor);
		}

		protected ITouchProcessor CreateAfterSelectTouchProcessor()
		{
			// Burial rite skills only add a trace of counts and whether any picked card is outside
			// the hand.
			if (_selectSkills.Any((SkillBase s) => s.IsBurialRite))
			{
				bool flag = _selectedCards.Any((BattleCardBase card) => !card.IsInHand || !card.IsPlayer);
				LocalLog.AccumulateLastTraceLog("Burial skill, Create After Select Processor : Skills count : " + _selectSkills.Count + ", selectedCards count : " + _selectedCards.Count + ", in hand? : " + flag);
			}
			if (_isEvolve)
			{
				// The evolution path gets the skills and picked cards but no prediction.
				return new EvolutionCardProcessor(_battleManager, _actCard, _inputMgr, _selectSkills, _selectedCards, null, true);
			}
			return new PlayCardProcessor(_battleManager, _actCard, _selectSkills, _prediction, _selectedCards, true, true);
		}

		protected virtual void SetTouchable(bool enable)
		{
			// Passing false creates the blocking overlay only if none exists yet. Passing true ends
			// the current overlay.
			if (!enable && _canNotTouchCardVfx == null)
			{
				_canNotTouchCardVfx = new CanNotTouchCardVfx();
				_battleManager.VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
			}
			else if (enable && _canNotTouchCardVfx != null)
			{
				_canNotTouchCardVfx.End();
				_canNotTouchCardVfx = null;
			}
		}

		private BattleCardBase GetSelectedCard(Camera camera)
		{
			// The hit test runs on each target's Collider child, then the card is matched by the
			// parent transform. SingleOrDefault throws if two targets share that transform.
			GameObject selectedObject = TouchControl.FindTouchPositionObject(_targetCardObjects, camera);
			if (selectedObject == null)
			{
				return null;
			}
			return _targetCards.SingleOrDefault((BattleCardBase c) => c.BattleCardView.Transform == selectedObject.transform.parent);
		}

		public virtual bool CheckIsEnd()
		{
			// Either flag ends the processor; End decides between confirm and cancel.
			return _selectCompleteFlag || _stopSelectFlag;
		}

		private void GetTargetCards()
		{
			IList<BattleCardBase> selectCardList = _battlePlayer.PlayerBattleView.GetSelectCardList();
			if (selectCardList == null)
			{
				// When the view has no list, the previous targets stay in use.
				return;
			}
			_targetCards = from c in selectCardList
				where c.AreCanBeSelectedConditionsFulfilled
				select c;
			_targetCardObjects = _targetCards.Select(delegate(BattleCardBase c)
			{
				Transform transform = c.BattleCardView.Transform;
				// Each selectable card view needs a child named Collider; its game object is what
				// gets hit-tested.
				Transform transform2 = transform.Find("Collider");
				return transform2.gameObject;
			});
		}

		private void ExtractionSelectSkill()
		{
			// Takes the queue head when no skill is set yet, then keeps taking heads while they
			// are necromance skills. Example: queue [A, N, B] with N necromance takes A and then
			// N, stops at B, and leaves a count of 2.
			if (_selectSkillsDuplication.Count > 0)
			{
				SkillBase skillBase = _selectSkillsDuplication.First();
				if (_selectSkill == null)
				{
					SetSelectSkill(skillBase);
					ExtractionSelectSkill();
				}
				else if (IsNecromanceSkill(skillBase))
				{
					SetSelectSkill(skillBase);
					ExtractionSelectSkill();
				}
			}
		}

		private void SetSelectSkill(SkillBase skill)
		{
			_selectSkill = skill;
			_selectSkillsDuplication.Remove(_selectSkill);
			_extractionSelectSkillCount++;
		}

		private bool IsChoiceTransformSkill()
		{
			BattlePlayerReadOnlyInfoPair pair = new BattlePlayerReadOnlyInfoPair(_actCard.SelfBattlePlayer, _actCard.OpponentBattlePlayer);
			// True only with a transform card and a choice-type skill on the acting card whose
			// condition passes now.
			return _transformCard != null && _actCard.Skills.Any((SkillBase s) => s.IsChoiceType && s.CheckCondition(pair, null, new SkillConditionCheckerOption(), true));
		}

		private bool IsNecromanceSkill(SkillBase skill)
		{
			return skill.PreprocessList.Any((SkillPreprocessBase p) => p is SkillPreprocessNecromance);
		}

		private void ShowSelectMessage()
		{
			string text = string.Empty;
			bool flag = _selectSkill.ApplyCardFilterList.Any((ISkillCardFilter p) => p is SkillAllCardFilter);
			bool flag2 = _selectSkill.ApplyCardFilterList.Any((ISkillCardFilter p) => p is SkillClanFilter);
			// An alert needs both an all-card filter and a clan filter on the skill.
			if (!flag || !flag2)
			{
				return;
			}
			string text2 = string.Empty;
			foreach (ISkillCardFilter applyCardFilter in _selectSkill.ApplyCardFilterList)
			{
				// The text comes from a clan filter whose clan is None: "=" and "!=" pick the two
				// messages, and a watched battle overrides both.
				if (applyCardFilter is SkillClanFilter)
				{
					SkillClanFilter skillClanFilter = applyCardFilter as SkillClanFilter;
					CardBasePrm.ClanType clan = skillClanFilter._clan;
					if (clan == CardBasePrm.ClanType.None)
					{
						text2 = skillClanFilter.OptionText;
					}
				}
			}
			if (text2 == "=")
			{
				text = Data.SystemText.Get("Battle_0475");
			}
			else if (text2 == "!=")
			{
				text = Data.SystemText.Get("Battle_0476");
			}
			if (GameMgr.GetIns().IsWatchBattle)
			{
				text = Data.SystemText.Get("Battle_0501");
			}
			if (!(text == string.Empty))
			{
				// Example: 5 targets is above 4, so the over-count alert type is used.
				PanelMgr.BattleAlertType type = ((_selectCardCount > 4) ? PanelMgr.BattleAlertType.SelectTargetCardOver : PanelMgr.BattleAlertType.SelectTargetCard);
				_battlePlayer.PlayerBattleView.ShowAlert(type, false, text);
				_isShowMassage = true;
			}
		}

		private void HideSelectMessage()
		{
			// Hides the alert only if ShowSelectMessage showed one.
			if (_isShowMassage)
			{
				_battlePlayer.PlayerBattleView.HideAlertDialogue();
			}
		}

		protected void EnableTurnEndButton(bool showEffect)
		{
			_battlePlayer.PlayerBattleView.ShowTurnEndButton(showEffect);
		}

		protected VfxBase DisableClassInformationIsSelectVfx()
		{
			SequentialVfxPlayer sequentialVfxPlayer = SequentialVfxPlayer.Create();
			// The flag is cleared after a 0.2 s wait, not at once, when the sequence plays.
			sequentialVfxPlayer.Register(WaitVfx.Create(0.2f));
			sequentialVfxPlayer.Register(InstantVfx.Create(delegate
			{
				_battlePlayer._classInfomationUI.SetIsSelect(false);
			}));
			return sequentialVfxPlayer;
		}
	}
}
