/*
 * Shared view layer for one battle player, with subclasses supplying object names, hand,
 * play-queue and in-play views, and touch rules. The constructor creates the pooled lists and the
 * attack-select control, and Setup must run next: it finds the UI objects and builds the three
 * views, which stay null until then. Skill target selection and choice selection are shown by
 * building Vfx sequences, StartShowSelect and StartShowChoice, and torn down by
 * CreateStopShowSelectVfx and StopChoiceSelectUI. State shared across these calls is
 * SelectCardList, the pooled choice buttons and checks, and the OnCancelSkillTargetSelect
 * delegate. StartShowChoice and SetCancelSkillChoiceTransformCards append to that delegate, and
 * CancelPlayCard fires it and then clears it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.Touch;

namespace Wizard.Battle.View
{
	/// <summary>
	/// バトルプレイヤーのView部分
	/// サブクラスで要素に応じた処理を記述
	/// </summary>
	public abstract partial class BattlePlayerViewBase : IBattlePlayerView
	{
		/// <summary>
		/// Menu is 0 and each later item is one higher; BattleDialog uses it to mark which popup an
		/// entry belongs to.
		/// </summary>
		public enum BattleDialogItem {
			Menu = 0,
			TurnEnd,
			Evol,
			Skill,
			Retire
		}

        /// <summary>
        /// Cleared by ReleaseLockOnTarget; only subclasses can set it.
        /// </summary>
        public BattleCardBase m_CurrentTarget { get; protected set; }

        /// <summary>
        /// False at construction; SetIsNowTurnEnd changes it only when its returned Vfx is played.
        /// </summary>
        public bool IsNowTurnEnd { get; protected set; }

		/// <summary>
		/// The player this view draws, fixed by the constructor; its hand, in-play cards and class
		/// drive the recovery and cost steps.
		/// </summary>
		protected readonly BattlePlayerBase _battlePlayer;
        /// <summary>
        /// Looks up the BattleMgrBase singleton on every access instead of caching it.
        /// </summary>
        protected BattleMgrBase BattleMgr
        {
            get
            {
                return BattleMgrBase.GetIns();
            }
        }
        /// <summary>
        /// Set in StartShowSelect only while watching a battle; otherwise it keeps its previous
        /// value until ClearSelectSkillActCard sets it to null.
        /// </summary>
        private BattleCardBase _selectSkillActCard;
        public BattleCardBase SelectSkillActCard
        {
            get
            {
                return _selectSkillActCard;
            }
        }

		/// <summary>
		/// This property and the panel and grid properties below are assigned only in Setup and are
		/// null before it runs.
		/// </summary>
		public GameObject StatusParentPanel { get; private set; }
		public GameObject AnchorL { get; private set; }
		public GameObject CommonPanel { get; protected set; }
		public GameObject EpPanel { get; private set; }
		public GameObject EpIcon { get; private set; }
		public UIGrid HandDeck { get; private set; }
		public UIGrid SetDeck { get; private set; }
		protected GameObject m_battle3DContainer;

		/// <summary>
		/// 手札表示用
		/// </summary>
		public HandViewBase HandView { get; protected set; }
		/// <summary>
		/// Delegates to HandView, so reading it before Setup throws a NullReferenceException.
		/// </summary>
		public HandControl HandControl
		{
			get
			{
				return HandView.GetHandControl();
			}
		}
		/// <summary>
		/// 使用予定プレイカード表示用
		/// </summary>
		public PlayQueueViewBase PlayQueueView { get; protected set; }
		/// <summary>
		/// プレイに使用したカード表示用
		/// </summary>
		public InPlayViewBase InPlayView { get; protected set; }

		public AttackSelectControl AttackSelectControl { get; private set; }

		public GameObject CemeteryParent { get; private set; }
		public GameObject BanishParent { get; private set; }

        /// <summary>
        /// Multicast callback that accumulates cancel animations, one handler per += in
        /// StartShowChoice or SetCancelSkillChoiceTransformCards; CancelPlayCard invokes all of
        /// them once and then resets it to null.
        /// </summary>
        public System.Action OnCancelSkillTargetSelect;

		/// <summary>
		/// Prefab path of the check marks that CreateChoiceCheck places over each choice card.
		/// </summary>
		protected const string CHECK_PREFAB = "UI/Battle/ChoiceCheck";
		/// <summary>
		/// Length of the offset that CreateChoiceCheck applies from the card toward the cut-in
		/// camera when placing a check.
		/// </summary>
		protected const float CHECK_TRANSLATE = 10f;
		protected readonly Vector3 CHECK_SCALE = new Vector3(28f, 28f, 28f);
		/// <summary>
		/// Offset in the cut-in container's local space that ShowChoiceSelectUI converts to UI
		/// space and adds to each button's card position.
		/// </summary>
		protected readonly Vector3 CHOICE_BUTTON_POSITION = new Vector3(0, -280, 0);
		/// <summary>
		/// Half-turn about Y; the cancel animations rotate the act card's wrap from this back to
		/// zero so it flips into view.
		/// </summary>
		protected readonly Vector3 CARD_REVERSE_Y = new Vector3(0, 180, 0);
		/// <summary>
		/// Pools reused across selections: this class only adds to them, and it deactivates entries
		/// instead of destroying them, so a list can hold more objects than the current choice
		/// count.
		/// </summary>
		protected List<GameObject> _choiceButtons;
		protected List<GameObject> _choiceCheck;
		/// <summary>
		/// Read by AllClear, which closes each listed dialog when asked to.
		/// </summary>
		protected IList<BattleDialog> PopUpPanelList = new List<BattleDialog>();

		/// <summary>
		/// Durations in seconds passed to the iTween calls and waits in the cancel animations.
		/// </summary>
		protected const float CHOICE_CANCEL_REARRANGE_TIME = 0.3f;
		protected const float CHOICE_CANCEL_CARD_MOVE_TIME = 0.1f;
		protected const float CHOICE_CANCEL_CARD_TURN_TIME = 0.2f;

		protected const float CHOICE_SKILL_CANCEL_ROTATE_1_TIME = 0.1f;
		protected const float CHOICE_SKILL_CANCEL_ROTATE_2_TIME = 0.2f;
		protected const float CHOICE_SKILL_CANCEL_REARRANGE_TIME = 0.3f;

		/// <summary>
		/// Reaches the panel manager through the current BattleMgr on each access.
		/// </summary>
		protected PanelMgr PanelMgr
		{
			get { return this.BattleMgr.PanelMgr; }
		}

		/// <summary>
		/// StartShowSelect sets this to true both right away and again when its queued step plays.
		/// </summary>
		public bool IsSelecting { get; protected set; }

		/// <summary>
		/// Assigned in Setup from BattleMgr.SBattleLoad; TurnEndButtonUI fetches its component on
		/// every access.
		/// </summary>
		public GameObject TurnEndBtn { get; private set; }
		public TurnEndButtonUI TurnEndButtonUI
		{
			get { return TurnEndBtn.GetComponent<TurnEndButtonUI>(); }
		}

		/// <summary>
		/// Setup is not called here, so only the lists and AttackSelectControl exist after
		/// construction.
		/// </summary>
		protected BattlePlayerViewBase(BattlePlayerBase battlePlayer)
		{
			IsNowTurnEnd = false;
			_battlePlayer = battlePlayer;
			_choiceButtons = new List<GameObject>();
			_choiceCheck = new List<GameObject>();
			// A virtual call from the base constructor: an override runs before the derived
			// constructor body, so it must not rely on fields that body sets.
			AttackSelectControl = CreateAttackSelectControl();
		}

		/// <summary>
		/// Setup order matters: HandDeck and SetDeck must be found before CreateHandView and
		/// CreateInPlayView receive their GameObjects, and AnchorL must exist before CommonPanel is
		/// looked up under it.
		/// </summary>
		public virtual void Setup(GameObject statusPanel, GameObject uiContainer, GameObject btlContainer,
			GameObject battle3DContainer)
		{
            m_battle3DContainer = battle3DContainer;
			StatusParentPanel = statusPanel;
            StatusParentPanel.GetComponent<IStatusPanelControl>().SetUp(BattleMgr);

			// Moves the status panel under the UI container before the child lookups below.
			StatusParentPanel.transform.parent = uiContainer.transform;
			AnchorL = StatusParentPanel.transform.Find("AnchorL").gameObject;
            TurnEndBtn = BattleMgr.SBattleLoad.m_TurnEndBtnUI.gameObject;
            CommonPanel = AnchorL.transform.Find("StatusPanel").gameObject;
			// FirstOrDefault yields null when no atlas is named "Battle", leaving the sprite with
			// a null atlas.
			CommonPanel.GetComponent<UISprite>().atlas =
				UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
			CommonPanel.SetActive(false);
			EpPanel = StatusParentPanel.transform.Find("AnchorB").Find("EpPanel").gameObject;
			// EpPanel is moved out of the status panel into the 3D container, so it follows that
			// container instead of the UI.
			EpPanel.transform.parent = battle3DContainer.transform;
			EpIcon = EpPanel.transform.Find("EpIcon").gameObject;

			// Child names come from abstract properties so each subclass binds its own hand and
			// in-play grids.
			HandDeck = btlContainer.transform.Find(HandDeckObjectName).GetComponent<UIGrid>();
			SetDeck = btlContainer.transform.Find(InPlayCardObjectName).GetComponent<UIGrid>();

			HandView = CreateHandView(HandDeck.gameObject);
			PlayQueueView = CreatePlayQueueView();
			InPlayView = CreateInPlayView(SetDeck.gameObject);

			CemeteryParent = uiContainer.transform.Find(CemeteryObjectName).gameObject;
			BanishParent = uiContainer.transform.Find(BanishObjectName).gameObject;

			var commonPan = CommonPanel.transform;
			var atlas = UIManager.GetInstance().GetAtlasList().FirstOrDefault(s => s.name == "Battle");
			commonPan.Find("GraveIcon").gameObject.GetComponent<UISprite>().atlas = atlas;
			commonPan.Find("DeckIcon").gameObject.GetComponent<UISprite>().atlas = atlas;
		}

		protected abstract string HandDeckObjectName { get; }
		protected abstract string InPlayCardObjectName { get; }
		protected abstract string CemeteryObjectName { get; }
		protected abstract string BanishObjectName { get; }

		/// <summary>
		/// 手札選択中の演出を再生する
		/// </summary>
		public abstract VfxBase UpdateHandsSelectState(bool isSelecting);
		public abstract void SetTouchable(bool enable);
		public abstract void RegisterPlayCard(BattleCardBase actCard);
		public abstract void DisableSettingFlag();
		public abstract SideLogControl GetSideLogControl(bool isSkillTargetSelect);

		protected abstract HandViewBase CreateHandView(GameObject gameObject);
		protected abstract PlayQueueViewBase CreatePlayQueueView();
		protected abstract InPlayViewBase CreateInPlayView(GameObject gameObject);

        /// <summary>
        /// Works on the card owner's view, which can differ from this one. Only when the card is in
        /// that view's queue and isPlay is false is the card returned to the hand. The cancel
        /// callback runs in every case, including a null actCard.
        /// </summary>
        public virtual void CancelPlayCard(BattleCardBase actCard, bool isPlay=false)
        {
            BattlePlayerViewBase battlePlayerView = actCard != null ? actCard.SelfBattlePlayer.BattleView : null;
            if (actCard != null && battlePlayerView.PlayQueueView.IsCardInQueue(actCard.BattleCardView) && !isPlay)
            {
                BattleCardView battleCardView = actCard.BattleCardView;
                // The wait coroutine is stopped first so it cannot re-add the card to the queue
                // after removal.
                if (battleCardView._waitUntilCardIsInQueueCoroutine != null)
                {
                    BattleCoroutine.GetInstance().StopCoroutine(battleCardView._waitUntilCardIsInQueueCoroutine);
                }
                battlePlayerView.PlayQueueView.RemoveCardFromView(battleCardView, false);
                GameObject gameObject = battleCardView.GameObject;
                // The object is deactivated while it is reparented and relayered, then reactivated
                // under the hand grid before the hand view shows it again.
                gameObject.SetActive(value: false);
                gameObject.transform.SetParent(battlePlayerView.HandDeck.transform);
                MotionUtils.SetLayerAll(gameObject, 10);
                gameObject.SetActive(value: true);
                battlePlayerView.HandView.UnhideCardFromView(battleCardView);
            }

            if (OnCancelSkillTargetSelect != null)
            {
                OnCancelSkillTargetSelect();
                OnCancelSkillTargetSelect = null;
            }
        }

        /// <summary>
        /// During recovery no animation is queued; only the setting flag is cleared. Otherwise the
        /// stop sequence is queued behind the current Vfx.
        /// </summary>
        public void StopShowSelect(BattleCardBase actCard, bool isAct, bool isTurnEnd)
        {
            var battleMgr = BattleMgr;
            if (battleMgr.IsRecovery)
            {
                DisableSettingFlag();
                return;
            }

            battleMgr.VfxMgr.RegisterSequentialVfx(CreateStopShowSelectVfx(actCard, isAct, isTurnEnd));
        }

		/// <summary>
		/// The touch blocker starts immediately, so cards stay untouchable until the sequence
		/// reaches the step that ends it. When isAct is false, actCard is dereferenced and must not
		/// be null. Returns the sequence unplayed, except for the StopChoiceSelectUI call, whose
		/// timing is set by the last parameter.
		/// </summary>
		public VfxBase CreateStopShowSelectVfx(BattleCardBase actCard, bool isAct, bool isTurnEnd, bool stopChoiceSelectUiImmediately = true)
		{
			var vfx = SequentialVfxPlayer.Create();

            var touchBlocher = new CanNotTouchCardVfx();
            BattleMgr.VfxMgr.RegisterImmediateVfx(touchBlocher);

			vfx.Register(new StopSkillSelectVfx(SelectCardList, actCard, this.HandView, isTurnEnd));
			if (!isAct)
			{
                MotionUtils.SetLayerAll(actCard.BattleCardView.CardTemplate.CardNormalTemp.gameObject, 10);
				//もどす用コスト計算
				vfx.Register(this._battlePlayer.UpdateHandCardsCost(true));
			}
			//選択終えたモードにするためにはこの順にしないとボタンが使えなくなる
			vfx.Register(InstantVfx.Create(() =>
            {
                touchBlocher.End();
            }));
            vfx.Register(UpdateHandsSelectState(false));
            vfx.Register(InstantVfx.Create(() =>
            {
                var battleMgr = BattleMgrBase.GetIns();
                int carQueueCount = battleMgr.BattlePlayer.BattleView.PlayQueueView.QueueCount();
                // The menu is re-enabled only when the main player's queue is empty, this view is
                // touchable and the menu is not already on.
                if (carQueueCount == 0 && this._battlePlayer.BattleView.IsTouchable() && !battleMgr.BattleUIContainer.IsEnableMenu())
                {
                    battleMgr.BattleUIContainer.EnableMenu();
                }
            }));
			vfx.Register(InstantVfx.Create(DisableSettingFlag));
            // With true, StopChoiceSelectUI runs now, while the Vfx is being built and before it
            // plays. With false, it is wrapped to run in parallel as the returned sequence starts.
            if (stopChoiceSelectUiImmediately)
            {
                StopChoiceSelectUI();
            }
            else
            {
                vfx = SequentialVfxPlayer.Create(ParallelVfxPlayer.Create(vfx, InstantVfx.Create(StopChoiceSelectUI)));
            }

			return vfx;
		}

		/// <summary>
		/// スキル対象カードの選択を開始する
		/// 見た目を作る
		/// </summary>
		public virtual VfxBase StartShowSelect(BattleCardBase actCard, SkillBase skill, IEnumerable<BattleCardBase> selectableCards, bool isEvol)
		{
            // Starts skill target selection. The turn-end button hides and a touch blocker starts
            // at once; the rest is returned as a parallel Vfx for the caller to play.
            HideTurnEndButton();

            var vfx = ParallelVfxPlayer.Create();
            var touchBlocher = new CanNotTouchCardVfx();
            BattleMgr.VfxMgr.RegisterImmediateVfx(touchBlocher);


			if (actCard.IsInHand)
			{
				HandView.HideCardFromView(actCard.BattleCardView);
			}

			// First() throws on an empty sequence, so at least one selectable card is required;
			// whether that card is in hand selects how StartSkillSelectVfx lays the cards out.
			var skillCardIsInHand = selectableCards.First().IsInHand;

            // ToList copies the cards, so later changes to the caller's sequence do not alter
            // SelectCardList.
            SelectCardList = selectableCards.ToList();

            if (GameMgr.GetIns().IsWatchBattle)
            {
                _selectSkillActCard = actCard;
            }

			var startSkillSelectVfx = new StartSkillSelectVfx(actCard, SelectCardList, skillCardIsInHand);
            // Ends the blocker when the select animation begins playing and shows the side log
            // with the evolve or normal skill description, depending on isEvol.
            startSkillSelectVfx.OnStart += () =>
                {
                    touchBlocher.End();
                    touchBlocher = null;
                    string desc = !isEvol ? actCard.SkillDescription() : actCard.EvoSkillDescription();
                    BattleMgr.VfxMgr.RegisterImmediateVfx(
                        new ShowSideLogVfx(actCard, skill, GetSideLogControl(true), desc, 0f, isEvol));
            
                };
			vfx.Register(startSkillSelectVfx);
			vfx.Register(InstantVfx.Create(() =>
			{
				IsSelecting = true;
				//手札選択状態に更新する
				//ここだけHandBaseに置けないので別に追加で処理している
				_battlePlayer.UpdateHandCardsPlayability(true);
			}));
			//手札右クリック使えなくする
			vfx.Register(HandView.HandUnfocus());
			//ボタン類操作できなくする
			vfx.Register(WaitVfx.Create(0.1f));

			// ステータスパネルをクリックした時の事を考えて止める
			var battleMgr = BattleMgr;
            // The class info panels stay untouchable until StopChoiceSelectUI re-enables them.
            battleMgr.BattlePlayer._classInfomationUI.SetTouchble(false);
            battleMgr.BattleEnemy._classInfomationUI.SetTouchble(false);
            // Set now as well, so callers see true before the returned Vfx has played.
            IsSelecting = true;
			return vfx;
		}

		/// <summary>
		/// Grows the button pool to the number of choice cards, creates the checks, places and
		/// labels one button per card, and shows the selection alert. When watching a battle,
		/// buttons are neither created nor placed.
		/// </summary>
		public virtual void ShowChoiceSelectUI(BattleCardBase actCard, IList<BattleCardBase> choiceCards, SkillBase skill, bool isEvolve)
		{
			var battleMgr = BattleMgr;

			if (!GameMgr.GetIns().IsWatchBattle)
			{
				var buttonPrefab = "UI/Battle/ChoiceSelectButton";
				// Only missing buttons are instantiated: with 3 pooled and 5 cards, 2 are created;
				// with fewer cards than pooled buttons the count is negative and the loop does not
				// run.
				var buttonPrefabCount = choiceCards.Count - _choiceButtons.Count;
				var prefabMgr = GameMgr.GetIns().GetPrefabMgr();
				for (var j = 0; j < buttonPrefabCount; j++)
				{
					prefabMgr.Load(buttonPrefab);
					var instance = NGUITools.AddChild(battleMgr.BtlUIContainer, prefabMgr.Get(buttonPrefab));
					_choiceButtons.Add(instance);
				}
			}

			//チェックの生成
			CreateChoiceCheck(choiceCards);

			if (!GameMgr.GetIns().IsWatchBattle)
			{
				var positions = SkillSelectHandCardsVfx.CalculatePositions(choiceCards.Count, true);
				var cutinCamera = battleMgr.Camera.m_CutInCamera.gameObject.GetComponent<Camera>();

				var cutinCardContainer = battleMgr.CutInContainer.transform;
				var uiCamera = UIManager.GetInstance().getCamera();
				for (var i = 0; i < choiceCards.Count; ++i)
				{
					var obj = _choiceButtons[i];
					var objTransform = obj.transform;
					objTransform.SetParent(battleMgr.BtlUIContainer.transform);
					// Both points are computed once in cut-in world space; GetPosition converts
					// each through the cut-in and UI cameras and sums the two UI-space results.
					var cardCenterCutin = cutinCardContainer.TransformPoint(positions[i]);
					var cardYTranslationCutin = cutinCardContainer.TransformPoint(CHOICE_BUTTON_POSITION);//ボタンの位置

					var updater = NGUITools.AddMissingComponent<UpdatePositionWithFunc>(obj);
					updater.GetPosition = () => {
							var cardPosition = cutinCamera.WorldToScreenPoint(cardCenterCutin);
                            var cardToYTranslation = cutinCamera.WorldToScreenPoint(cardYTranslationCutin);
                            var cardYTranslUI = UIManager.GetInstance().getCamera().ScreenToWorldPoint(cardToYTranslation);
                            var uiPos = uiCamera.ScreenToWorldPoint(cardPosition);
                            return  uiPos + cardYTranslUI;
					};
					// The stored function is also called once here to set the starting position.
					objTransform.position = updater.GetPosition();

					obj.SetActive(true);
					var btn = obj.GetComponent<UIButton>();
					btn.normalSprite = "btn_common_02_m2_off";
					btn.pressedSprite = "btn_common_02_m2_on";
               		obj.GetComponent<UILabel>().text = Data.SystemText.Get("Arena_0029");
				}
            }

            // The alert starts at count 0, so with several picks allowed it reads " (1/max)".
            var maxSelect =
				ChoiceUtility.GetNumberOfCardsToSelect(skill);
			ShowChoiceAlert(actCard, isEvolve, 0, maxSelect);

            // ステータスパネルをクリックした時の事を考えて止める
            battleMgr.BattlePlayer._classInfomationUI.SetTouchble(false);
            battleMgr.BattleEnemy._classInfomationUI.SetTouchble(false);
		}

		/// <summary>
		/// Undoes the choice UI: hides the alert, deactivates every pooled button and check,
		/// reverses the overlay background and restores class panel touch.
		/// </summary>
		public void StopChoiceSelectUI()
		{
			var battleMgr = BattleMgr;

			HideAlertDialogue();
			foreach (var buttonPrefab in _choiceButtons)
			{
				buttonPrefab.SetActive(false);
			}

			foreach (var checkObject in _choiceCheck)
			{
				checkObject.SetActive(false);
			}

			battleMgr.SubUIOverLayBG.PlayReverse();

            battleMgr.BattlePlayer._classInfomationUI.SetTouchble(true);
            battleMgr.BattleEnemy._classInfomationUI.SetTouchble(true);
		}

		/// <summary>
		/// 完全選択後の演出を再生する。
		/// 10枚から○枚選択の場合、 StartShowChoice → StopChoiceSelectUI → 再度StartShowChoice の順に実行される。
		/// StopChoiceSelectUI によって、演出の裏側でUI表示の解除が行われている。
		/// </summary>
		public virtual VfxBase StartShowChoice(BattleCardBase actCard, SkillBase choiceSkill, List<BattleCardBase> choiceCards, bool isEvol)
		{
			// The cancel handlers added below are appended, so when StartShowChoice runs more than
			// once before a cancel, each call's handler runs. An act card that is neither in hand
			// nor evolving adds no handler.
			var battleMgr = BattleMgr;
			var vfx = ParallelVfxPlayer.Create();
            SelectCardList = choiceCards.ToList();

            if (actCard.IsInHand)
			{
				HandView.HideCardFromView(actCard.BattleCardView);

				// The hide happens now, but removal from the queue view is deferred until this
				// step plays.
				vfx.Register(InstantVfx.Create(() => 
				{
					actCard.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(actCard.BattleCardView, false);
				}));

				// Cancel path for a hand card: the act card is forced out of the queue and shown
				// with its wrap hidden. Choice cards then slide toward its hand slot while
				// turning. Halfway through the turn, the wrap flips from 180 to 0 degrees and the
				// choice cards are parked under ChoiceCardHolder and disabled.
				OnCancelSkillTargetSelect += () =>
				{
					PlayQueueView.ForceRemoveCardFromView(actCard.BattleCardView);

					actCard.BattleCardView.GameObject.SetActive(true);
					actCard.BattleCardView.CardWrapObject.SetActive(false);
                    // SelectCardList is read when the handler runs, not when it is registered, so
                    // an emptied list skips the repositioning.
                    if (SelectCardList.Count > 0)
                    {
                        actCard.BattleCardView.GameObject.transform.position = SelectCardList[0].BattleCardView.GameObject.transform.position;
                    }
					

					var vfxCancelSelection = SequentialVfxPlayer.Create();
					vfxCancelSelection.Register(InstantVfx.Create(() => 
					{
						ChoiceUtility.StopChoiceEffects(choiceCards);
						HandView.UnhideCardFromView(actCard.BattleCardView);

						foreach (var choiceCard in SelectCardList)
						{
							var choiceCardObject = choiceCard.BattleCardView.GameObject;
							choiceCardObject.transform.SetParent(HandDeck.transform);
							iTween.Stop(choiceCardObject);
							// The target slot comes from the act card's index in its owner's hand
							// list.
							iTween.MoveTo(choiceCardObject, iTween.Hash(
								"position", HandControl.GetHandCardPos(actCard.SelfBattlePlayer.HandCardList.IndexOf(actCard)),
								"time", CHOICE_CANCEL_REARRANGE_TIME,
								"islocal", true,
								"easetype", iTween.EaseType.easeInOutQuad));
							iTween.RotateTo(choiceCardObject, iTween.Hash(
								"rotation", CARD_REVERSE_Y,
								"time", CHOICE_CANCEL_CARD_MOVE_TIME,
								"islocal", true,
								"easetype", iTween.EaseType.easeInOutQuad));
						}
					}));
					// CHOICE_CANCEL_CARD_TURN_TIME / 2 is 0.1 s, the same as the 0.1 s
					// move-and-turn tween started just before.
					vfxCancelSelection.Register(WaitVfx.Create(CHOICE_CANCEL_CARD_TURN_TIME / 2));
					vfxCancelSelection.Register(InstantVfx.Create(() =>
					{
						actCard.BattleCardView.CardWrapObject.SetActive(true);
						var cardWrapObject = actCard.BattleCardView.CardWrapObject;
						cardWrapObject.transform.eulerAngles = CARD_REVERSE_Y;
						iTween.Stop(cardWrapObject, "rotate");
						iTween.RotateTo(cardWrapObject, iTween.Hash(
							"rotation", Vector3.zero,
							"time", CHOICE_CANCEL_CARD_TURN_TIME,
							"islocal", true,
							"easetype", iTween.EaseType.easeInOutQuad));

						foreach (var choiceCard in SelectCardList)
						{
							var choiceCardObject = choiceCard.BattleCardView.GameObject;
							choiceCardObject.transform.SetParent(battleMgr.ChoiceCardHolder.transform);
							iTween.Stop(choiceCardObject);
							choiceCardObject.SetActive(false);
						}
					}));
					vfxCancelSelection.Register(WaitVfx.Create(CHOICE_CANCEL_CARD_TURN_TIME));
					// After the 0.2 s flip, the angle is set to zero directly.
					vfxCancelSelection.Register(InstantVfx.Create(() =>
					{
						actCard.BattleCardView.CardWrapObject.transform.eulerAngles = Vector3.zero;
					}));
					battleMgr.VfxMgr.RegisterSequentialVfx(vfxCancelSelection);
				};
			}
			else if (!isEvol)
			{
				// Cancel path for a non-hand, non-evolve act card: only the choice effects stop
				// and the choice cards are parked and disabled.
				OnCancelSkillTargetSelect += () =>
				{
					var vfxCancelSelection = SequentialVfxPlayer.Create();
					vfxCancelSelection.Register(InstantVfx.Create(() =>
					{
						ChoiceUtility.StopChoiceEffects(choiceCards);
						foreach (var choiceCard in SelectCardList)
						{
							var choiceCardObject = choiceCard.BattleCardView.GameObject;
							choiceCardObject.transform.SetParent(battleMgr.ChoiceCardHolder.transform);
							iTween.Stop(choiceCardObject);
							choiceCardObject.SetActive(false);
						}
					}));
					battleMgr.VfxMgr.RegisterSequentialVfx(vfxCancelSelection);
				};
			}

			var vfxStartSelectChoice = new StartChoiceSelectVfx(actCard, choiceCards, choiceSkill, actCard.IsInHand, isEvol);
            vfx.Register(vfxStartSelectChoice);

			// ボタン類操作できなくする
			vfx.Register(HandView.HandUnfocus());
			return vfx;
		}

		/// <summary>
		/// 選択無しで使用した際にキャンセル演出で状態を戻すときに積んでおくVFXを予め積む
		/// </summary>
		/// <param name="choiceRealCard"></param>
		/// <param name="chosenVirtualCard"></param>
		public void SetCancelSkillChoiceTransformCards(BattleCardBase choiceRealCard, BattleCardBase chosenVirtualCard )
		{
			// Registers a cancel handler for a transformed choice. The real card reappears at the
			// virtual card's position and the virtual card, reparented under it, turns away over
			// 0.1 s. The real card's wrap then flips into view and the virtual card is hidden and
			// returned to its earlier parent. Unlike the other cancel handlers, this one registers
			// its sequence as an immediate Vfx.
			OnCancelSkillTargetSelect += () =>
			{
				PlayQueueView.ForceRemoveCardFromView(chosenVirtualCard.BattleCardView);

				choiceRealCard.BattleCardView.GameObject.SetActive(true);
				choiceRealCard.BattleCardView.CardWrapObject.SetActive(false);
				choiceRealCard.BattleCardView.GameObject.transform.position = chosenVirtualCard.BattleCardView.GameObject.transform.position;
				
				// Captured when the handler runs, before the reparenting below, so the last step
				// can restore it.
				var virtualCardParent = chosenVirtualCard.BattleCardView.GameObject.transform.parent;

				var vfxCancelSelection = SequentialVfxPlayer.Create();
				vfxCancelSelection.Register(InstantVfx.Create(() =>
				{
					HandView.UnhideCardFromView(choiceRealCard.BattleCardView);

					var virtualCardObject = chosenVirtualCard.BattleCardView.GameObject;
					virtualCardObject.transform.SetParent(choiceRealCard.BattleCardView.GameObject.transform);
					
					iTween.RotateTo(virtualCardObject, iTween.Hash(
						"rotation", -CARD_REVERSE_Y,
						"time", CHOICE_CANCEL_CARD_MOVE_TIME,
						"islocal", true,
						"easetype", iTween.EaseType.easeInOutQuad));
				}));
				vfxCancelSelection.Register(WaitVfx.Create(CHOICE_CANCEL_CARD_MOVE_TIME));
				vfxCancelSelection.Register(InstantVfx.Create(() =>
				{
					choiceRealCard.BattleCardView.CardWrapObject.SetActive(true);
					var cardWrapObject = choiceRealCard.BattleCardView.CardWrapObject;
					cardWrapObject.transform.eulerAngles = CARD_REVERSE_Y;
					iTween.Stop(cardWrapObject, "rotate");
					iTween.RotateTo(cardWrapObject, iTween.Hash(
						"rotation", Vector3.zero,
						"time", CHOICE_CANCEL_CARD_TURN_TIME,
						"islocal", true,
						"easetype", iTween.EaseType.easeInOutQuad));

					var virtualCardObject = chosenVirtualCard.BattleCardView.GameObject;
					iTween.Stop(virtualCardObject);
					virtualCardObject.SetActive(false);
					// Re-enables the virtual card's wrap, which hid while the virtual card was
					// inactive, so later uses show it.
					chosenVirtualCard.BattleCardView.CardWrapObject.SetActive(true);//もどしておく
					virtualCardObject.transform.parent = virtualCardParent;
				}));

				BattleMgr.VfxMgr.RegisterImmediateVfx(vfxCancelSelection);
			};
		}

		/// <summary>
		/// 実行やキャンセルでバトル終了時に呼ぶ
		/// </summary>
		public void AllClear(bool popUpClose=false)
		{
			// Resets touch, alert, drag arrow, attack selection, lock-on, optional popups and side
			// logs.
			BattleMgr.TouchControl.ResetDetail();

			HideAlertDialogue();

			DragArrowStop(BattleMgr);
            AttackSelectControl.CancelAttackSelect(false, this.BattleMgr.BattleEnemy);

			ReleaseLockOnTarget();

			// Dialogs are closed only when popUpClose is true; the list itself is not cleared
			// here.
			if(popUpClose == true && PopUpPanelList.Count > 0)
			{
				for(var i = 0; i < PopUpPanelList.Count; i++)
				{
					//表示されているポップアップを強制削除
					PopUpPanelList[i].dialog.CloseWithoutSelect();
				}
			}

			BattleMgr.PSideLogControl.RemoveAllLog();
			BattleMgr.ESideLogControl.RemoveAllLog();

			// The extra enemy skill-select log is cleared only in admin watch mode.
			if (GameMgr.GetIns().IsAdminWatch)
			{
				BattleMgr.ESelectSkillSideLogControl.RemoveAllLog();
			}
		}

        public virtual void ReleaseLockOnTarget()
        {
            //ロックオンターゲット先
            m_CurrentTarget = null;
            LockOnEffectOff();
        }

		/// <summary>
		/// Index must be below the pool size; pooled entries beyond the current choice count may be
		/// inactive.
		/// </summary>
		public UIButton GetChoiceButtonFromIndex(int index)
		{
			return _choiceButtons[index].GetComponent<UIButton>();
		}

		public GameObject GetCheckFromIndex(int index)
		{
			return _choiceCheck[index];
		}

		public void LockOnEffectOff()
		{
			// Returns without stopping the effect when watching or when the player from
			// GetBattlePlayer(false) is on its own turn.
			if (GameMgr.GetIns().IsWatchBattle || BattleMgr.GetBattlePlayer(false).IsSelfTurn)
			{
				return;
			}

			GameMgr.GetIns().GetEffectMgr().Stop(EffectMgr.EffectType.CMN_CARD_TARGET_1);
		}
        public void DragArrowStop(BattleMgrBase battleMgr)
		{
			// Same guard as LockOnEffectOff; the guard and registration use this.BattleMgr, while
			// the stop Vfx is built from the passed manager.
			if (GameMgr.GetIns().IsWatchBattle || this.BattleMgr.GetBattlePlayer(false).IsSelfTurn)
			{
				return;
			}

			var vfx = new StopArrowMoveVfx(battleMgr);
			this.BattleMgr.VfxMgr.RegisterImmediateVfx(vfx);
		}

		/// <summary>
		/// True while the alert GameObject is active.
		/// </summary>
		public bool IsShowingAlert()
		{
			return this.BattleMgr.AlertDialogue.gameObject.activeSelf;
		}

		public void HideAlertDialogue()
		{
			if (IsShowingAlert())
			{
				this.PanelMgr.AlertActionFalse();
			}
		}

		public void HideAlertDialogue(PanelMgr.BattleAlertType alertType)
		{
			if (IsShowingAlert())
			{
				this.PanelMgr.Hide(alertType);
			}
		}

		/// <summary>
		/// The prefab is loaded on every call. The pool grows from its current size to the card
		/// count: with 2 checks and 4 cards, indices 2 and 3 are created. All checks are then
		/// deactivated, and only those with a matching card get position and rotation functions.
		/// </summary>
		protected void CreateChoiceCheck(IList<BattleCardBase> choiceCards)
		{
			GameMgr.GetIns().GetPrefabMgr().Load(CHECK_PREFAB);
			for (var i = _choiceCheck.Count; i < choiceCards.Count; ++i)
			{
				var check = NGUITools.AddChild(BattleMgr.CutInContainer, GameMgr.GetIns().GetPrefabMgr().Get(CHECK_PREFAB));
				check.transform.localScale = CHECK_SCALE;
				UIManager.GetInstance().AttachAtlas(check, true);
				_choiceCheck.Add(check);
			}

			var cutinCamera = BattleMgr.Camera.m_CutInCamera.gameObject.GetComponent<Camera>();
			for (var i = 0; i < _choiceCheck.Count; ++i)
			{
				var check = _choiceCheck[i];
				check.SetActive(false);

				if (i >= choiceCards.Count)
				{
					continue;
				}
				var updater = NGUITools.AddMissingComponent<UpdatePositionWithFunc>(check);
				var cardView = choiceCards[i].BattleCardView.GameObject;
				updater.GetPosition = () =>
				                      {
					                      var cameraDir =
							                      (cardView.transform.position - cutinCamera.transform.position).
									                      normalized;
					                      // The offset points from the card toward the cut-in
					                      // camera, scaled by CHECK_TRANSLATE, and is applied
					                      // through the card's TransformPoint, so the check
					                      // follows the card's transform.
					                      var pos = cardView.transform.TransformPoint(-cameraDir * CHECK_TRANSLATE);
					                      return pos;
				                      };
				updater.GetRotation = () => cardView.transform.eulerAngles;
			}
		}

		/// <summary>
		/// Counter text appears only when max is above 1, e.g. count 1 and max 3 gives " (2/3)".
		/// Skill types are checked in the order transform, summon token, token draw, update deck,
		/// and the first match sets the text; with no match no alert is shown. When watching, the
		/// text depends only on whether the card belongs to the player.
		/// </summary>
		public void ShowChoiceAlert(BattleCardBase card, bool isEvolve, int count, int max)
		{
			var skills = !isEvolve ? card.Skills : card.EvolutionSkills;
			var selectText = max <= 1
				? string.Empty
				: string.Format(" ({0}/{1})", count + 1, max);

			var skillName = !card.IsPlayer
				? Data.SystemText.Get("Battle_0502")
				: Data.SystemText.Get("Battle_0501");

			if (skills.Any(s => s is Skill_transform))
			{
				ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
					!GameMgr.GetIns().IsWatchBattle ?
					Data.SystemText.Get("Battle_0491") + selectText : skillName);
			}
			else if (skills.Any(s => s is Skill_summon_token))
			{
				ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
					!GameMgr.GetIns().IsWatchBattle ?
					Data.SystemText.Get("Battle_0493") + selectText : skillName);
			}
			else if (skills.Any(s => s is Skill_token_draw))
			{
				ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
					!GameMgr.GetIns().IsWatchBattle ?
					Data.SystemText.Get("Battle_0494") + selectText : skillName);
			}
			else if (skills.Any(s => s is Skill_update_deck))
			{
				ShowAlert(PanelMgr.BattleAlertType.SelectChoiceCard, false,
					!GameMgr.GetIns().IsWatchBattle ?
					Data.SystemText.Get("Battle_0505") + selectText : skillName);
			}
		}

		/// <summary>
		/// キューに積んだカードを強制削除する
		/// </summary>
		/// <param name="card"></param>
		protected void ForceRemoveQueue(BattleCardBase card)
		{
			// CancelPlayCard runs first, which also fires and clears any pending cancel handlers;
			// the card is then removed from the queue and returned to the hand without checking
			// whether it was queued.
			var view = card.BattleCardView;
			CancelPlayCard(card);
            BattleCoroutine.GetInstance().StopCoroutine(view._waitUntilCardIsInQueueCoroutine);
            PlayQueueView.RemoveCardFromView(view, false);
            var cardObject = view.GameObject;

			cardObject.SetActive(false);
			cardObject.transform.SetParent(HandDeck.transform);
			MotionUtils.SetLayerAll(cardObject, 10);
			cardObject.SetActive(true);

			HandView.UnhideCardFromView(view);
		}

        /// <summary>
        /// Force-removes every hand card flagged as having entered the play queue, then clears the
        /// setting flag.
        /// </summary>
        public void ForceStopShowSelect()
        {            
            for (var i = 0; i < _battlePlayer.HandCardList.Count; i++)
            {
                if (_battlePlayer.HandCardList[i].BattleCardView._hasCardEnteredPlayQueue)
                {
                    ForceRemoveQueue(_battlePlayer.HandCardList[i]);
                }
            }
            DisableSettingFlag();
        }

		public abstract VfxBase HideCardAttackEffects(IList<BattleCardBase> _targetCards);

        /// <summary>
        /// ターン終了ボタンを隠す
        /// </summary>
        public virtual void HideTurnEndButton()
		{
			this.TurnEndButtonUI.HideBtn();
		}

		/// <summary>
		/// Replaced by a fresh list in StartShowSelect and StartShowChoice; GetSelectCardList hands
		/// out this live list, not a copy.
		/// </summary>
		protected IList<BattleCardBase> SelectCardList = new List<BattleCardBase>();

        public void ShowAlert(PanelMgr.BattleAlertType AlertType, bool isClass, string text = null)
        {
            this.PanelMgr.ShowAlert(AlertType, isClass, text);
        }

        /// <summary>
        /// Both arguments are passed by reference, so PanelMgr.ShowAlertTouchCard can replace the
        /// caller's card and manager.
        /// </summary>
        public bool ShowAlerttMessageTouchCard(ref BattleCardBase hitCard, ref BattleMgrBase battleMgr)
        {
            return this.PanelMgr.ShowAlertTouchCard(ref hitCard, ref battleMgr);
        }

        public VfxBase HandFocus()
		{
			return HandView.HandFocus();
		}

		public VfxBase HandUnfocus()
		{
			// The base IsTouchable always returns false, so without an override this returns
			// NullVfx.
			if (!IsTouchable()) return NullVfx.GetInstance();
			return HandView.HandUnfocus();
		}

        // Vfx じゃない方が良いかも知れないが、影響範囲が読みづらいので Vfx のマネをして作っておく。
        public VfxBase RearrangeHand()
        {
            // Returns the hand view's rearrange Vfx; nothing moves until it is played.
            return HandView.FocusRearrangeHandHand();
        }

		public VfxBase SetIsNowTurnEnd(bool flg)
		{
			// The flag is set only when this Vfx is played, not when it is created.
			return InstantVfx.Create(() => IsNowTurnEnd = flg);
		}

		public IList<BattleCardBase> GetSelectCardList()
		{
			return SelectCardList;
		}

        public void ClearSelectCardList()
        {
            SelectCardList.Clear();
        }

        public void ClearSelectSkillActCard()
        {
            _selectSkillActCard = null;
        }

		/// <summary>
		/// Base views are never touchable; subclasses override this to allow input.
		/// </summary>
		public virtual bool IsTouchable()
		{
			return false;
		}

		/// <summary>
		/// Static and always true.
		/// </summary>
		public static bool AlwaysShowStatusPanel
		{
			get { return true; }
		}

		#region リザレクション

		/// <summary>
		/// The class recovery at index 0 and in-play recovery form one parallel group, which plays
		/// in parallel with the hand and UI recovery.
		/// </summary>
		public virtual VfxBase Recovery(bool doseFirst)
		{
			var playVfx = ParallelVfxPlayer.Create();

			playVfx.Register(_battlePlayer.Class.RecoveryInPlay(0));
			playVfx.Register(RecoveryInPlayCards());

			var playhands = RecoveryInHandCards();
			var playUI = RecoveryBattleUI();
			return ParallelVfxPlayer.Create(playVfx, playhands, playUI);
		}

		/// <summary>
		/// All resource loads run in parallel first, and only then all the recovery plays; each
		/// card's index is its position in InPlayCards, e.g. 0, 1, 2 for three cards.
		/// </summary>
		public VfxBase RecoveryInPlayCards()
		{
			var loadVfx = ParallelVfxPlayer.Create();
			var playVfx = ParallelVfxPlayer.Create();

			var index = 0;
			foreach (var card in _battlePlayer.InPlayCards)
			{
				loadVfx.Register(card.LoadResource());
				playVfx.Register(card.RecoveryInPlay(index));
				index++;
			}

			return SequentialVfxPlayer.Create(loadVfx, playVfx);
		}

		public abstract VfxBase RecoveryInHandCards();

		public virtual VfxBase RecoveryBattleUI()
		{
			// The three steps run together, one of them hiding the common panel.
			return ParallelVfxPlayer.Create(
				OpeningVfx.ShowBattleUIImmediatelyVfx(_battlePlayer),
				_battlePlayer.UsePp(0),
				InstantVfx.Create(HideCommonPanel)
			);
		}

		public virtual VfxBase RecoveryMulligan()
		{
			// No mulligan state to restore in the base view; subclasses can override.
			return NullVfx.GetInstance();
		}

		public virtual VfxBase RecoveryTurnStart()
		{
			return NullVfx.GetInstance();
		}
		#endregion

		/// <summary>
		/// プレイキューをクリアする
		/// </summary>
		public virtual void ClearPlayQueue()
		{
		}

		/// <summary>
		/// もろもろのパネルを表示する
		/// </summary>
		public virtual void ShowCommonPanel()
		{
		}

		public virtual void HideCommonPanel()
		{
			// Hides the panel that Setup already deactivated; recovery calls this again through
			// RecoveryBattleUI.
			CommonPanel.SetActive(false);
		}

		/// <summary>
		/// 攻撃が開始する直前に呼ばれる
		/// アタッチしているオブジェクトの操作などの事前準備を行う
		/// </summary>
		public virtual VfxBase PrepareCardsForAttackSequenceVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
		{
			// In forecast mode nothing is animated. Otherwise the attack pair is removed first,
			// then the tweens on both cards' wraps are stopped so later attack motion starts from
			// rest.
			if (BattleMgrBase.IsForecast)
			{
				return NullVfx.GetInstance();
			}

			var vfx = InstantVfx.Create(() =>
				{
					iTween.Stop(attackInitiator.CardWrapObject);
					iTween.Stop(attackTarget.CardWrapObject);
				});

			return SequentialVfxPlayer.Create(AttackSelectControl.RemoveAttackPairVfx(attackInitiator, attackTarget), vfx);
		}

		protected virtual AttackSelectControl CreateAttackSelectControl()
		{
			// Called from the base constructor; overrides supply a different control.
			return new AttackSelectControl();
		}
    }
}
