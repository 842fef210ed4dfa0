using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;
using Wizard.Battle.Tutorial;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// The player's touches in battle. One touch processor runs at a time: a press on a card
	/// starts the processor for it (picking a hand card, a card in play, the own leader for
	/// emotes), and each processor hands on to the next one when it ends. Subclasses decide which
	/// actions are allowed and how processors are made.
	/// </summary>
	public class TouchControl
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly InputMgr _inputMgr;
		protected readonly Prediction _prediction;
		private readonly BattleCamera _battleCamera;
		private readonly BackGroundBase _backGround;
		private const string FIELD_GIMIC_TAG = "FieldGimic";

		private ITouchProcessor _touchProcessor;

		/// <summary>
		/// The card pressed by the touch in progress.
		/// </summary>
		protected BattleCardBase _pressedCard;

		/// <summary>
		/// The card whose detail was opened by the last touch.
		/// </summary>
		protected BattleCardBase _hitCard;

		/// <summary>
		/// The card an alert was raised for.
		/// </summary>
		protected BattleCardBase _alertCard;

		/// <summary>
		/// The target card whose alert stays up while the attack arrow rests on it.
		/// </summary>
		public static BattleCardBase KeepAlertCard { get; set; }

		/// <summary>
		/// Raised by the evolution touch when the pointer reaches or leaves the evolve target.
		/// </summary>
		public Action OnEvolveFocus;
		public Action OnEvolveUnfocus;

		/// <summary>
		/// Effects to play after the evolve drag and before target selection for an evolution.
		/// </summary>
		public Func<VfxBase> OnAfterEvolveDragSelect;
		public Func<VfxBase> OnStartEvolveSkillTargetSelect;

		public TouchControl(BattleMgrBase battleMgr, BattleCamera battleCamera, BackGroundBase backGround)
		{
			_battleMgr = battleMgr;
			_battleCamera = battleCamera;
			_backGround = backGround;
			_inputMgr = GameMgr.GetIns().GetInputMgr();
			_prediction = new Prediction(battleMgr);
		}

		protected BattlePlayer BattlePlayer => _battleMgr.BattlePlayer;

		protected BattleEnemy BattleEnemy => _battleMgr.BattleEnemy;

		/// <summary>
		/// True while the running processor is being ended from outside, so it gives up instead of
		/// acting.
		/// </summary>
		public bool IsForceEnd { get; private set; }

		/// <summary>
		/// True while the connection to the opponent is lost; touches then end without acting.
		/// </summary>
		public virtual bool IsDisconnect => false;

		public bool HasTouchProcessor => _touchProcessor != null;

		public Prediction GetPrediction()
		{
			return _prediction;
		}

		/// <summary>
		/// One frame: the running processor updates and, once it ends, hands on to the next one;
		/// with none running, a press starts the processor for the card under the pointer.
		/// </summary>
		public VfxBase Update(float dt)
		{
			// Managers make their touch control before the scene hands them the battle camera.
			var battleCamera = _battleCamera ?? _battleMgr.Camera;
			var camera = battleCamera == null ? null : battleCamera.Camera;
			if (_touchProcessor != null)
			{
				var vfx = SequentialVfxPlayer.Create(_touchProcessor.Update(dt, camera));
				if (_touchProcessor.CheckIsEnd())
				{
					vfx.Register(EndTouchProcessor());
				}
				return vfx;
			}
			if (_battleMgr.IsStopOperate || !_inputMgr.IsDown())
			{
				return NullVfx.GetInstance();
			}
			var hitCard = FindHitCard(camera);
			_pressedCard = hitCard;
			if (hitCard == null)
			{
				if (IsShowingAlert())
				{
					HideAlert();
				}
				TapField(camera);
				return NullVfx.GetInstance();
			}
			var parallelVfx = ParallelVfxPlayer.Create();
			TouchCard(hitCard, parallelVfx);
			return parallelVfx;
		}

		/// <summary>
		/// Starts the processor; any processor still running is ended first.
		/// </summary>
		public VfxBase RegisterTouchProcessor(ITouchProcessor touchProcessor)
		{
			var vfx = SequentialVfxPlayer.Create();
			if (_touchProcessor != null)
			{
				vfx.Register(ForceEndTouchProcessor());
			}
			_touchProcessor = touchProcessor;
			if (touchProcessor != null)
			{
				vfx.Register(touchProcessor.Start());
			}
			return vfx;
		}

		/// <summary>
		/// Ends the touch in progress without acting; the player's drag and alerts go away.
		/// </summary>
		public void Exit()
		{
			if (_touchProcessor != null)
			{
				_battleMgr.VfxMgr.RegisterImmediateVfx(ForceEndTouchProcessor());
			}
			StopDraggingArrow();
			HideAlert();
			_pressedCard = null;
		}

		/// <summary>
		/// Gives up the skill target selection in progress; the acting card goes back.
		/// </summary>
		public void SelectCancelActCard()
		{
			var operateMgr = _battleMgr.OperateMgr;
			var actCard = operateMgr.SelectingCard;
			bool isEvolve = operateMgr.IsSelectingForEvolve;
			Exit();
			if (actCard == null)
			{
				return;
			}
			operateMgr.CancelSelect(isEvolve);
			BattlePlayer.PlayerBattleView.CancelPlayCard(actCard);
			BattlePlayer.PlayerBattleView._isEvolutionSkillSelect = false;
		}

		/// <summary>
		/// Closes the card detail the last touch opened.
		/// </summary>
		public void ResetDetail()
		{
			_hitCard = null;
			if (BattlePlayer != null && BattlePlayer.PlayerBattleView != null && BattlePlayer.PlayerBattleView.IsDetailOn())
			{
				BattlePlayer.PlayerBattleView.HideDetailPanel();
			}
		}

		/// <summary>
		/// Opens the detail of a hand card; isLeftSide, the pointer being on the left half of the
		/// screen, puts the panel on the right (without a custom mouse it stays on the left).
		/// </summary>
		public void StartOpenHandDetail(BattleCardBase card, bool isLeftSide)
		{
			if (card == null)
			{
				return;
			}
			_hitCard = card;
			BattlePlayer.PlayerBattleView.SetDetailScreenPosition(isLeftSide);
			BattlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, card, DetailPanelControl.ShowRequest.NORMAL);
			EmitHandUtility.SendSelectObject(_battleMgr, card.IsPlayer ? card : null);
		}

		/// <summary>
		/// The dragged hand card goes back to its place in the hand.
		/// </summary>
		public void StopMovingHandCard(BattleCardBase card)
		{
			BattlePlayer.PlayerBattleView.CancelCardDrag(card);
		}

		/// <summary>
		/// Whether the pressed hand card would be played if released now. With showAlert the reason
		/// it cannot is shown.
		/// </summary>
		public bool WillPlayCardFromHand(bool showAlert)
		{
			var card = _pressedCard;
			if (card == null || !card.IsInHand || !IsFeasiblePlayCard())
			{
				return false;
			}
			if (!showAlert)
			{
				return card.AreCanPlayConditionsFulfilled;
			}
			var battleMgr = _battleMgr;
			bool isAlert = BattlePlayer.PlayerBattleView.ShowAlerttMessageTouchCard(ref card, ref battleMgr);
			_alertCard = isAlert ? card : null;
			return !isAlert;
		}

		/// <summary>
		/// After a hand card is dropped on the field: its skill targets are chosen first when it
		/// has any, then it is played.
		/// </summary>
		public ITouchProcessor CreateSetCardProcessor(BattleCardBase actCard)
		{
			if (!IsFeasiblePlayCard())
			{
				return null;
			}
			var selectSkills = actCard.GetSelectTypeSkill(false).ToList();
			if (selectSkills.Any(s => s.IsChoiceType))
			{
				return new ChoiceTouchProcessor(_battleMgr, actCard, _prediction, selectSkills, false);
			}
			if (selectSkills.Any())
			{
				return CreateSkillTargetSelectTouchProcessor(actCard, _inputMgr, selectSkills, new List<BattleCardBase>(), false);
			}
			return new PlayCardProcessor(_battleMgr, actCard, selectSkills, _prediction);
		}

		public EvolutionSimpleProcessor CreateEvolutionSimpleProcessor(BattleCardBase card)
		{
			return new EvolutionSimpleProcessor(_battleMgr, card, _inputMgr, card.GetSelectTypeSkill(true).ToList(),
				CreateSkillTargetSelectTouchProcessorFunc(_inputMgr), OnStartEvolveSkillTargetSelect);
		}

		/// <summary>
		/// A card in play may be dragged to attack while it is the player's, on the player's turn,
		/// and allowed to attack now.
		/// </summary>
		public static bool CanInPlayCardBeDragged(BattleCardBase card, BattlePlayerBase battlePlayer)
		{
			return card != null && battlePlayer != null && card.IsPlayer && card.IsInplay && battlePlayer.IsSelfTurn && card.AreCanAttackConditionsFulfilled;
		}

		/// <summary>
		/// The object of the list under the pointer: the one hit by the ray from the camera, or an
		/// ancestor of it. Null when the ray hits none of them.
		/// </summary>
		public static GameObject FindTouchPositionObject(IEnumerable<GameObject> objects, Camera camera)
		{
			if (objects == null || camera == null)
			{
				return null;
			}
			RaycastHit hit;
			if (!Physics.Raycast(PointerRay(camera), out hit) || hit.collider == null)
			{
				return null;
			}
			var candidates = objects.Where(o => o != null).ToList();
			for (var t = hit.collider.transform; t != null; t = t.parent)
			{
				if (candidates.Contains(t.gameObject))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static Ray PointerRay(Camera camera)
		{
			var screen = Input.mousePosition;
			var origin = camera.ScreenToWorldPoint(new Vector3(screen.x, screen.y, camera.nearClipPlane));
			return new Ray(origin, camera.transform.forward);
		}

		#region Factory methods

		protected virtual SkillTargetSelectTouchProcessor CreateSkillTargetSelectTouchProcessor(BattleCardBase actingCard, InputMgr inputMgr, List<SkillBase> skillList, List<BattleCardBase> selectedCardList, bool isEvolve)
		{
			return SkillTargetSelectTouchProcessor.Create(_battleMgr, actingCard, skillList, _prediction, selectedCardList ?? new List<BattleCardBase>(), isEvolve);
		}

		protected Func<BattleCardBase, List<BattleCardBase>, List<SkillBase>, bool, SkillTargetSelectTouchProcessor> CreateSkillTargetSelectTouchProcessorFunc(InputMgr inputMgr)
		{
			return (actingCard, selectedCards, skills, isEvolve) => CreateSkillTargetSelectTouchProcessor(actingCard, inputMgr, skills, selectedCards, isEvolve);
		}

		protected virtual EvolutionTouchProcessor CreateEvolutionTouchProcessor(InputMgr inputMgr, bool isDetailPanelEvolution = false)
		{
			return new EvolutionTouchProcessor(_battleMgr, inputMgr, _battleMgr.BattleResourceMgr, isDetailPanelEvolution, CreateSkillTargetSelectTouchProcessorFunc(inputMgr), _prediction);
		}

		protected virtual EmotionTouchProcessor CreateEmotionTouchProcessor(BattleMgrBase battleMgr, InputMgr inputMgr, VfxMgr emotionVfxMgr)
		{
			return new EmotionTouchProcessor(BattlePlayer.PlayerEmotion, battleMgr.BattleResourceMgr, this, inputMgr, emotionVfxMgr);
		}

		#endregion

		#region What the player may do

		protected virtual bool IsFeasibleAttack()
		{
			return BattlePlayer.IsSelfTurn && !_battleMgr.IsBattleEnd;
		}

		protected virtual bool IsFeasiblePlayCard()
		{
			return BattlePlayer.IsSelfTurn && !_battleMgr.IsBattleEnd;
		}

		protected virtual bool IsFeasibleEvol()
		{
			return BattlePlayer.IsSelfTurn && !_battleMgr.IsBattleEnd;
		}

		protected virtual bool IsFeasibleEmote()
		{
			return !_battleMgr.IsBattleEnd && BattlePlayer.PlayerEmotion != null;
		}

		#endregion

		#region Hooks

		protected virtual void StopDraggingArrow()
		{
			BattlePlayer.PlayerBattleView.DragArrowStop(_battleMgr);
		}

		protected virtual BattleCardBase GetHitCardFromRayCastHit(RaycastHit hit)
		{
			if (hit.collider == null || hit.collider.transform.parent == null)
			{
				return null;
			}
			var cardRoot = hit.collider.transform.parent.gameObject;
			return BattlePlayer.FindCardFromGameObject(cardRoot) ?? BattleEnemy.FindCardFromGameObject(cardRoot);
		}

		/// <summary>
		/// A touched card outside hand, deck and field (a choice or a card being shown).
		/// </summary>
		protected virtual void WatchChoiceDetail(BattleCardBase hitCard, ParallelVfxPlayer parallelVfx)
		{
		}

		protected virtual void HideAlert()
		{
			if (BattlePlayer != null && BattlePlayer.PlayerBattleView != null)
			{
				BattlePlayer.PlayerBattleView.HideAlertDialogue();
			}
			_alertCard = null;
			KeepAlertCard = null;
		}

		protected virtual bool IsShowingAlert()
		{
			return _alertCard != null || KeepAlertCard != null;
		}

		#endregion

		/// <summary>
		/// A press on no card taps the field: the field's gimmick of the area hit (its tag
		/// FieldGimic + area id, else the first area) plays its tap effect. The field is the one
		/// handed in, or the battle's once it is built (managers make their touch control first).
		/// </summary>
		private void TapField(Camera camera)
		{
			var backGround = _backGround ?? _battleMgr.BackGround;
			RaycastHit hit;
			if (backGround == null || camera == null || !Physics.Raycast(PointerRay(camera), out hit) || hit.collider == null)
			{
				return;
			}
			int areaId;
			string tag = hit.collider.tag ?? string.Empty;
			backGround.StartFieldTapEffect(tag.StartsWith(FIELD_GIMIC_TAG) && int.TryParse(tag.Substring(FIELD_GIMIC_TAG.Length), out areaId) ? areaId : 1, hit.point);
		}

		public BattleCardBase FindHitCard(Camera camera)
		{
			if (camera == null)
			{
				return null;
			}
			RaycastHit hit;
			if (!Physics.Raycast(PointerRay(camera), out hit))
			{
				return null;
			}
			return GetHitCardFromRayCastHit(hit);
		}

		/// <summary>
		/// The processor for a press on a card: a player's hand card is picked up, a card in play
		/// opens its detail or starts an attack, the player's leader opens the emotes.
		/// </summary>
		private void TouchCard(BattleCardBase hitCard, ParallelVfxPlayer parallelVfx)
		{
			if (hitCard.IsPlayer && hitCard.IsClass && IsFeasibleEmote())
			{
				parallelVfx.Register(RegisterTouchProcessor(CreateEmotionTouchProcessor(_battleMgr, _inputMgr, _battleMgr.VfxMgr)));
			}
			else if (hitCard.IsPlayer && hitCard.IsInHand)
			{
				if (IsFeasiblePlayCard())
				{
					parallelVfx.Register(RegisterTouchProcessor(new SelectCardProcessor(_battleMgr, hitCard, _inputMgr, true)));
				}
				else
				{
					StartOpenHandDetail(hitCard, false);
				}
			}
			else if (hitCard.IsInplay)
			{
				if (hitCard.IsPlayer && !IsFeasibleAttack())
				{
					_hitCard = hitCard;
					BattlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, hitCard, DetailPanelControl.ShowRequest.NORMAL);
					return;
				}
				var evolution = hitCard.IsPlayer && IsFeasibleEvol() ? CreateEvolutionSimpleProcessor(hitCard) : null;
				parallelVfx.Register(RegisterTouchProcessor(new DetailPanelTouchProcessor(_battleMgr, hitCard, _inputMgr, _prediction, evolution)));
			}
			else if (!hitCard.IsInHand && !hitCard.IsInDeck)
			{
				WatchChoiceDetail(hitCard, parallelVfx);
			}
		}

		private VfxBase EndTouchProcessor()
		{
			var ended = _touchProcessor.End();
			_touchProcessor = null;
			var vfx = SequentialVfxPlayer.Create(ended.Vfx);
			if (ended.Value != null)
			{
				vfx.Register(RegisterTouchProcessor(ended.Value));
			}
			return vfx;
		}

		private VfxBase ForceEndTouchProcessor()
		{
			IsForceEnd = true;
			try
			{
				var ended = _touchProcessor.End();
				return ended.Vfx;
			}
			finally
			{
				_touchProcessor = null;
				IsForceEnd = false;
			}
		}
	}
}
