/*
 * Abstract room screen for rooms where each side brings a single deck. It drives the deck-view
 * button, the ready button, the kick button and the opponent panel from the connection
 * controller's state. The base class calls the setup phases in order: SetupFirstOnly clears the
 * selection, and SetupSoon hides the panels. SetupFinish may restore the last used deck, picks a
 * button mode and shows the panels again once connected. A deck is applied through SetDeckData,
 * reached from the card-list confirm callback or from SetLastUseDeck. Setting IsSelectedDeck then
 * enables ready only while an opponent is also present. Subclasses create the player display
 * prefabs and may extend the button and setup hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.UIFriend;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// ( HoF / コンベンション )
    /// </summary>
    public abstract class RoomSingleDeckUIBase : RoomUIBase
    {
        /// <summary>
        /// Of these modes, this class's SetDeckButton acts only on Normal and
        /// ConventionFinishBattle; the two TwoPick modes change nothing here beyond hiding the
        /// convention exit button.
        /// </summary>
        public enum eButtonMode
        {
            Normal,
            TwoPickDeckCreate,
            TwoPickDeckView,
            ConventionFinishBattle, // コンベンションマッチの対戦後
        }

        [SerializeField]
        public GameObject RoomIDBaseObject;

        [SerializeField]
        private UIButton _conventionExitButton;

        [SerializeField] 
        public UIPanel RoomBasePanel;

        [SerializeField] 
        public UIPanel TwoPickBasePanel;

        [SerializeField]
        protected GameObject _deckSelectButtonInNotSelect;

        [SerializeField]
        protected GameObject _normalDeckBase;

        [SerializeField]
        protected GameObject _deckView;

        [SerializeField]
        protected GameObject _stageButton;

        [SerializeField]
        private GameObject _deckViewRoot;

        [SerializeField]
        private GameObject _deckViewButton;

        [SerializeField] 
        private UITexture _deckViewButtonSleeve = null;

        [SerializeField] 
        private UILabel _deckNameLabel = null;

        [SerializeField] 
        private UILabel _roomTitleLabel = null;

        /// <summary>
        /// 作成デッキ枚数、動物の簡素化Prefabのインスタンスを格納する。
        /// </summary>
        protected RoomSingleDeckPlayerDisplay _roomSingleDeckDisplayPlayer;

        /// <summary>
        /// 作成デッキ枚数、動物の簡素化Prefabのインスタンスを格納する。
        /// </summary>
        protected RoomSingleDeckPlayerDisplay _roomSingleDeckDisplayEnemy;

        /// <summary>
        /// Backing field for IsSelectedDeck; write through the property so the ready button and the
        /// deck-view button stay in step with it.
        /// </summary>
        private bool m_isSelectedDeck;

        /// <summary>
        /// Set while this player's deck-select screen is open, through the OnSelectDeckOpen and
        /// OnSelectDeckClose handlers; it is read when an opponent enters.
        /// </summary>
        private bool _isDeckSelecting;

        protected bool IsSelectedDeck
        {
            get
            {
                return m_isSelectedDeck;
            }
            set
            {
                // Ready is enabled only when a deck is selected and an opponent is present; for
                // example, true with no opponent still leaves the button disabled.
                // OnChangeExistOpponent applies the same pair of conditions from the opponent's
                // side.
                m_isSelectedDeck = value;
                bool flag = !value || !this.IsExistOppo; // どちらかがdeck以下ならtrue
                SetReadyButtonEnable(!flag);
                _UpdateDeckViewButton(value);
            }
        }

        public RoomSingleDeckPlayerDisplay DisplayObjectEnemySingleDeck {  get { return _roomSingleDeckDisplayEnemy; } }

        /// <summary>
        /// A null object is ignored, so optional serialized buttons may be left unassigned in the
        /// prefab.
        /// </summary>
        protected void AddOnClick(GameObject obj, UIEventListener.VoidDelegate handler)
        {
            if (obj == null) return;
            UIEventListener.Get(obj).onClick += handler;
        }

        #region 初期化処理

        /// <summary>
        /// Wires up the buttons and the deck-confirm callback. The OnConfirmed subscription is
        /// removed in OnDestroy, so the two must stay paired. Unlike the stage and deck-view
        /// buttons, the convention exit button and the title label are dereferenced without null
        /// checks, so they must be assigned.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            AddOnClick(_stageButton, OnBtnStageSelect);
            AddOnClick(_deckViewButton, OnBtnViewDeck);

            if (_deckViewButton != null)
            {
                // The pressed flag is ignored; ButtonViewDeckPress tracks the release itself by
                // polling the mouse button.
                UIEventListener.Get(_deckViewButton).onPress += delegate (GameObject g, bool b) { StartCoroutine( ButtonViewDeckPress(g)); };
            }

            UIEventListener.Get(_conventionExitButton.gameObject).onClick += OnClickConventionExitButton;
            _conventionExitButton.gameObject.SetActive(false);
            _roomTitleLabel.text = Data.SystemText.Get("RoomBattle_0009"); // 対戦相手を待っています
            
            // Spectators get no deck-view area and have the player's ready label and ready line
            // shown.
            if (RoomBase.ConnectController.IsWatch)
            {
                if (_deckViewRoot != null)
                {
                    _deckViewRoot.SetActive(false);
                }

                if (_roomSingleDeckDisplayPlayer != null )
                {
                    _roomSingleDeckDisplayPlayer.SetReadyLabelDisp(true);
                    _roomSingleDeckDisplayPlayer.SetReadyLineDisp(true);
                }
            }

            CreateDisplayPrefabInstance();

            deckSelectEnd.OnConfirmed += OnConfirmedDeck;
        }

        /// <summary>
        /// Subclasses build their player displays here; CreateDisplayPrefab is the helper that
        /// parents a prefab under RoomBasePanel.
        /// </summary>
        protected abstract void CreateDisplayPrefabInstance();

        /// <summary>
        /// NGUITools.AddChild instantiates the prefab as a child of RoomBasePanel, so the instance
        /// fades with that panel's alpha in SetupSoon and SetupFinish.
        /// </summary>
        protected GameObject CreateDisplayPrefab(GameObject prefab)
        {
            return NGUITools.AddChild(RoomBasePanel.gameObject, prefab);
        }
        #endregion
        #region イベント処理

        protected override void OnChangeReady(bool ready)
        {
            // The opponent can be kicked only while this player is not ready.
            if (_roomDisplayBaseEnemy != null) _roomDisplayBaseEnemy.KickButtonEnable = !ready;
        }

        #endregion

        #region セットアップ処理

        /// <summary>
        /// セットアップの２回目以降の処理 モーション表示前に処理される
        /// マッチング成立してからモーションの開始までにはN秒程度かかるので、
        /// この中に配置してある処理は見た目に変化がある。
        /// </summary>
        protected override void SetupSecond()
        {
            // Every repeat setup starts unready, with both ready labels reset to the same text.
            SetReady(false);
            SetupReadyLabel();
        }

        /// <summary>
        /// モーション中に相手を削除した時用の表示制御
        /// </summary>
        /// <param name="isBattleEnd"></param>
        /// <returns></returns>
        protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
        {
            // Only the room owner, with both controllers present, refreshes the opponent panel
            // here. The wait loop below keeps the last-deck restore from running while that panel
            // is still loading.
            if (RoomBase.ConnectController != null &&
            RoomBase.ConnectController.OwnCtrl != null &&
            RoomBase.ConnectController.OppoCtrl != null &&
            RoomBase.ConnectController.OwnCtrl.Target.IsOwner)
            {
                // モーション中に相手を削除した時用の表示制御
                DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
                _roomDisplayBaseEnemy.SetPlayerData(RoomBase.ConnectController.OppoCtrl.Target);
                // 非同期呼び出しない場合があったので、読み込み完了まで待機する
                while (_roomDisplayBaseEnemy.IsLoading)
                {
                    yield return null;
                }
            }
            // Runs for owner and guest alike, before the base class continues its own
            // return-to-room handling.
            SetLastUseDeck(isBattleEnd);
            yield return base.SetupOnlyReturnRoom(isBattleEnd);
        }

        /// <summary>
        /// モーション表示前に処理される
        /// </summary>
        protected override void SetupSoon()
        {
            // 背景の表示と共にモーション用背景を隠す
            RoomBasePanel.alpha = 0;
            // Both panels stay invisible until SetupFinish sets their alpha back to 1 after a
            // successful connection; TwoPickBasePanel is optional.
            if (TwoPickBasePanel != null)
            {
                TwoPickBasePanel.alpha = 0;
            }
        }

        /// <summary>
        /// Hook for subclasses, called in SetupFinish after the opponent data and deck count are
        /// set but before the button mode is chosen.
        /// </summary>
        protected virtual void OnSetupFinish(bool isBattleEnd) { }

        /// <summary>
        /// モーションが表示され終わったときに呼ばれる
        /// </summary>
        protected override IEnumerator SetupFinish(bool isBattleEnd)
        {
            // With saved opponent data present, the guest label is reset, the controller is
            // flagged to start before battle, and the last used deck is restored.
            if (RoomBase.saveOpponentData != null)
            {
                DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
                RoomBase.ConnectController.isStartBeforeBattle = true;
                SetLastUseDeck(isBattleEnd);
            }
            
            if (RoomBase.ConnectController != null && IsExistOppo)
            {
                _roomDisplayBaseEnemy.SetPlayerData(RoomBase.ConnectController.OppoCtrl.Target);
            }
            
            // After a battle, a player who is not spectating in a TwoPick room has the deck-create
            // count set to 30, the value the player display treats as full.
            if (isBattleEnd && RoomBase.ConnectController != null && !RoomBase.ConnectController.IsWatch)
            {
                if ((RoomBase.ConnectController != null) && RoomBase.ConnectController.IsTwoPick)
                {
                    SetDeckCreateNumber(30);
                }
            }
            
            OnSetupFinish(isBattleEnd);
            
            // After a battle or a recovered room, non-TwoPick rooms go back to Normal buttons and
            // TwoPick rooms keep their current ones. The recovery flag is cleared here, so it
            // affects one setup only. Otherwise the Normal rule gets Normal buttons, and every
            // other rule, BO3 and BO5 included, gets TwoPickDeckCreate.
            if (isBattleEnd || isRecoveryRoom)
            {
                if (!RoomBase.ConnectController.IsTwoPick)
                {
                    SetDeckButton(eButtonMode.Normal);
                }
                isRecoveryRoom = false;
            }
            else if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
            {
                SetDeckButton(eButtonMode.Normal);
            }
            else
            {
                SetDeckButton(eButtonMode.TwoPickDeckCreate);
            }

            // The panels become visible again only if the connection succeeded; otherwise they
            // keep the zero alpha set in SetupSoon.
            RoomBase.IsMatchingFinish = false;
            if (IsConnectSuccess)
            {
                // 背景の表示と共にモーション用背景を隠す
                RoomBasePanel.alpha = 1;
                if (TwoPickBasePanel != null)
                {
                    TwoPickBasePanel.alpha = 1;
                }
            }

            yield break;
        }

        /// <summary>
        /// 初めて（部屋に入る前に）一度だけ呼ばれる
        /// </summary>
        protected override void SetupFirstOnly()
        {
            base.SetupFirstOnly();
            // Assigning through the property also disables the ready button and hides the
            // deck-view button.
            IsSelectedDeck = false;
        }

        private void SetupReadyLabel()
        {
            DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
            DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
        }
        #endregion

        /// <summary>
        /// Removes the handler added in Initialize, so the confirm event stops calling into a
        /// destroyed screen.
        /// </summary>
        protected void OnDestroy()
        {
            deckSelectEnd.OnConfirmed -= OnConfirmedDeck;
        }

        #region 通信切断時の処理

        protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
        {
            base.OnChangeExistOpponent(exist, beforeValue);

            if (exist)
            {
                RoomInviteFriendClass.SetGrayEnemyInfo(default(Wizard.UIFriend.Friend.PlayerData), false);
            }

            bool flag = !exist || !IsSelectedDeck; // どちらかがdeck以下ならtrue

            // Mirrors the IsSelectedDeck setter: ready needs both an opponent and a selected deck.
            SetReadyButtonEnable(!flag);

            bool flag2 = !exist || IsReady; // どちらかが準備中ならtrue

            // Kick is offered only when an opponent exists and this player is not ready, which
            // matches OnChangeReady.
            if (_roomDisplayBaseEnemy != null) _roomDisplayBaseEnemy.KickButtonEnable = !flag2;
        }
        /// <summary>
        /// Assigns rather than adds the callbacks on both Player objects, so calling it again
        /// leaves only these handlers; both OwnCtrl and OppoCtrl must be set. Selecting a deck as
        /// this player only sets IsSelectedDeck, and the opponent's deck selection does nothing
        /// here.
        /// </summary>
        protected override void AttachPlayerEvent()
        {
            Player ownPlayer = RoomBase.ConnectController.OwnCtrl.Target;
            ownPlayer.OnSelectDeck = () => IsSelectedDeck = true;
            ownPlayer.OnSelectDeckOpen = () =>
            {
                _isDeckSelecting = true;
                // While selecting, the Normal rule and every other rule show different label keys.
                if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
                {
                    DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0039"));
                }
                else
                {
                    DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0053"));
                }
            };
            ownPlayer.OnSelectDeckClose = () =>
            {
                _isDeckSelecting = false;
                DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
            };

            Player opponentPlayer = RoomBase.ConnectController.OppoCtrl.Target;
            opponentPlayer.OnSelectDeck = () => { };
            opponentPlayer.OnSelectDeckClose = () =>
            {
                DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
            };
        }

        /// <summary>
        /// 相手が退室した時
        /// </summary>
        protected override void OnPlayerEventOpponentExit()
        {
        }

        /// <summary>
        /// 相手が入室した時
        /// </summary>
        protected override void OnPlayerEventOpponentEnterRoom()
        {
            base.OnPlayerEventOpponentEnterRoom();
            DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
            // Issues SelectDeckOpen again if this player was still in deck selection when the
            // opponent entered.
            if (_isDeckSelecting)
            {
                RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
            }

            // Each entry resets this player to not ready, and TwoPick rooms switch to the
            // deck-create button mode.
            if (RoomBase.ConnectController.IsTwoPick)
            {
                SetDeckButton(eButtonMode.TwoPickDeckCreate);
            }
            SetReady(false);
        }

        /// <summary>
        /// 自分がキックされた時を扱う⇒ルームを閉じる
        /// </summary>
        protected override void OnPlayerEventOwnKick()
        {
        }

        /// <summary>
        /// ルームが閉じた時の自分自身
        /// </summary>
        protected override void OnCloseRoom()
        {
        }
        #endregion
        #region 相手のデッキ構築中のステート表示に関する処理

        /// <summary>
        /// 相手のデッキ構築中
        /// </summary>
        protected override void OnPlayerEventOpponentSelectDeckOpen()
        {
            // Only the Normal rule shows the opponent's deck-selecting label; other rules keep the
            // current guest label.
            if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
            {
                DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0039"));
            }
        }
        #endregion
        #region ロジック

        /// <summary>
        /// Lookup order: HoF list if present, then convention list by deck id, then the player's
        /// own decks in the current format. HoF lookup returns null when no id matches.
        /// </summary>
        private DeckData GetCustomDeck(int deckId)
        {
            // HoF用関数
            if (HoFDeckList != null)
            {
                return HoFDeckList.Find(deck => deck.GetDeckID() == deckId);
            }
            else if (IsConvention)
            {
                return ConventionDeckList.DeckList.Find(deck => deck.GetDeckID() == deckId);
            }

            return GameMgr.GetIns().GetDataMgr().GetCustomDeck_UsingDeckId(deckId, Data.CurrentFormat);
        }

        /// <summary>
        /// Returns null when there is no controller. For the Normal rule it resolves the player's
        /// current selection from the data manager, and a default-deck id missing from
        /// m_DefaultDeckDataDict throws. For every other rule it builds a new deck from
        /// Data.RoomTwoPickInfo on each call and also sets the data manager's battle type from the
        /// rule.
        /// </summary>
        public DeckData GetDeckData()
        {
            DeckData deck = null;
            if (RoomBase.ConnectController == null)
            {
                return null;
            }
            if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
            {
                // 通常のルールならユーザデータから取得
                var dataMgr = GameMgr.GetIns().GetDataMgr();
                var is_def_deck = dataMgr.GetSelectDefDeck();
                var deckid      = dataMgr.GetSelectDeckId();

                // ユーザが選択したデッキ
                deck = is_def_deck ? GameMgr.GetIns().GetDataMgr().m_DefaultDeckDataDict[deckid] : GetCustomDeck(deckid);
            }
            else
            {
                // 特殊ルールならサーバからもらったデッキデータ(ドラフト or シールド)
                deck = new DeckData(Wizard.Format.Max, false);
                var class_id = Data.RoomTwoPickInfo.deckData.classId;
                GameMgr.GetIns().GetDataMgr().m_BattleType = RoomConnectController.RoomRuleToBattleType(RoomBase.ConnectController.Rule);
                deck.SetSkinId(Data.RoomTwoPickInfo.deckData.skinId);
                deck.SetDeckID(Data.RoomTwoPickInfo.deckData.entryId);
                deck.SetDeckClassID(class_id);
                // A fixed sleeve id is used for these decks; SetDeckData applies the same constant
                // for non-Normal rules.
                deck.SetDeckSleeveID(3000011L);
                deck.SetDeckName(GameMgr.GetIns().GetDataMgr().GetClanNameByKey(class_id));
                // The card ids are copied into a new list, so later changes to the room info's
                // array do not alter this deck.
                deck.SetCardIdList(new List<int>(Data.RoomTwoPickInfo.deckData.cardIds));
            }
            return deck;
        }

        /// <summary>
        /// Does nothing without a controller, and nothing for spectators unless the rule is
        /// TwoPick. The convention exit button is hidden first and shown again only for
        /// ConventionFinishBattle when not spectating. That mode also hides the normal deck area
        /// and the ready button.
        /// </summary>
        public virtual void SetDeckButton(eButtonMode inButtonMode)
        {
            if (RoomBase.ConnectController == null)
            {
                return;
            }

            if (RoomBase.ConnectController.IsWatch && RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPick)
            {
                return; // 観戦者の場合はボタンを出さないようにしていたのだが、ドラフトバトルの場合はドラフト終了後にルームボタンが消えないように制作数ボタンが残る必要がある
            }
            
            _conventionExitButton.gameObject.SetActive(false);
            
            switch (inButtonMode)
            {
                case eButtonMode.Normal:
                    if (_stageButton != null)
                    {
                        _stageButton.SetActive(false);
                    }
                    break;
                case eButtonMode.ConventionFinishBattle:
                    _normalDeckBase.SetActive(false);
                    SetReadyButtonGameObjectActive(false);
                    if (RoomBase.ConnectController.IsWatch == false)
                    {
                        _conventionExitButton.gameObject.SetActive(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// デッキ作成数を送信
        /// </summary>
        public void EmitDeckCreateNumber(int inNumber)
        {
            // Unlike SetDeckCreateNumber, which only stores the count, this also notifies through
            // OwnCtrl; both ignore rooms that are not TwoPick.
            if (RoomBase.ConnectController.IsTwoPick)
            {
                RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = inNumber;
                RoomBase.ConnectController.OwnCtrl.NotifyDeckCreateNumber(null);
            }
        }

        /// <summary>
        /// デッキ作成数をセット
        /// </summary>
        public void SetDeckCreateNumber(int inNumber)
        {
            if (RoomBase.ConnectController.IsTwoPick)
            {
                RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = inNumber;
            }
        }
        /// <summary>
        /// Ready and cancel only change the owner's ready label here.
        /// </summary>
        protected override void OnClickReadyButton()
        {
            DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0022"));
        }

        protected override void OnClickCancelReadyButton()
        {
            DisplayObjectOwner.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));
        }

        /// <summary> カードリスト画面でデッキが決定された際のCB </summary>
        private void OnConfirmedDeck(int selDeck, bool isDefault, bool isBattleEnd)
        {
            // Resolves the id the same way GetDeckData does for the Normal rule, then applies the
            // deck through SetDeckData.
            var mgr = GameMgr.GetIns().GetDataMgr();
            DeckData deckData = isDefault ? mgr.m_DefaultDeckDataDict[selDeck] : GetCustomDeck(selDeck);
            SetDeckData(deckData);
        }

        /// <summary>
        /// For the Normal rule it records the deck as the current selection in the data manager and
        /// saves it to PlayerPrefs as the last used deck, also under a convention key in convention
        /// rooms. It then sends the deck through OwnCtrl.SelectDeck. For other rules, a player who
        /// is not spectating stores it as the room's TwoPick deck with the fixed sleeve and marks
        /// it selected. A TwoPickBackDraft deck is stored even for spectators. deck must not be
        /// null.
        /// </summary>
        public void SetDeckData(DeckData deck)
        {
            var mgr = GameMgr.GetIns().GetDataMgr();
            if (RoomBase.ConnectController == null)
            {
                return;
            }
            if(RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
            {
                GameMgr.GetIns().GetDataMgr().SetSelectDefDeck( deck.IsDefaultDeck() );
                mgr.SetSelectDefDeck(deck.IsDefaultDeck());
                mgr.SetSelectDeckId(deck.GetDeckID());
                mgr.SetPlayerCharaIdBySkinId(deck.GetSkinId());
                mgr.SetCurrentDeckData(deck.GetCardIdList());
                mgr.SetPlayerSleeveId(deck.GetDeckSleeveID());

                // The deck's own format is saved unless the room is PreRotation, in which case
                // PreRotation is saved whatever the deck says; for example, a Rotation deck in a
                // PreRotation room is saved as PreRotation.
                Format deckFormat = this.Format != Wizard.Format.PreRotation ? (Format)deck.Format : Wizard.Format.PreRotation;
                mgr.SetSelectDeckFormat(deckFormat); // デッキに対応したフォーマットを保存する

                // SetLastUseDeck reads these keys back to restore the deck.
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, mgr.GetSelectDefDeck());
                PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, mgr.GetSelectDeckId());
                if (this.IsConvention)
                {
                    PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CONVENTION_LAST_SELECT_DECK_ID, mgr.GetSelectDeckId());
                }
                RoomBase.ConnectController.OwnCtrl.SelectDeck(deck, deck.IsDefaultDeck());
            }
            else
            {
                if ( RoomBase.ConnectController.IsWatch == false )
                {
                    mgr.SetSelectDeckId(deck.GetDeckID());
                    mgr.SetSelectDefDeck(false);
                    mgr.SetPlayerCharaIdBySkinId(deck.GetSkinId());
                    mgr.SetCurrentDeckData(deck.GetCardIdList());
                    mgr.SetPlayerSleeveId(3000011L);
                    GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData = deck;
                    IsSelectedDeck = true;
                }
                if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft)
                {
                    GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData = deck;
                }
            }
        }

        /// <summary>
        /// Plays the decide sound and shows whatever GetDeckData currently resolves.
        /// </summary>
        private void OnBtnViewDeck(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            DeckCardListView(GetDeckData());
        }

        /// <summary>
        /// Scales the pressed object up and holds it while the left mouse button stays down, then
        /// scales it back; an object without a TweenScale is ignored.
        /// </summary>
        protected IEnumerator ButtonViewDeckPress(GameObject inTweenObject)
        {
            TweenScale tweenScaleComponent = inTweenObject.GetComponent<TweenScale>();
            if (!tweenScaleComponent)
            {
                yield break;
            }

            tweenScaleComponent.PlayForward();

            while (Input.GetMouseButton(0))
            {
                yield return null;
            }

            tweenScaleComponent.PlayReverse();
        }
        #region UserInterface implementation

        /// <summary>
        /// Clears the enemy panel's invite display only when the slot is empty and the rule is not
        /// TwoPickBackDraft.
        /// </summary>
        public override void OnInviteCancel()
        {
            if (!IsExistOppo && RoomBase.ConnectController != null && RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPickBackDraft)
            {
                _roomDisplayBaseEnemy.OnInviteFriendCancel();
            }
        }

        /// <summary>
        /// After the base display step, fills the enemy panel with the invited friend and hides the
        /// kick button. Outside TwoPickBackDraft it also sets the guest label and hides the enemy's
        /// deck counter and alive indicator. It completes only once the enemy panel has finished
        /// loading.
        /// </summary>
        public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
        {
            yield return base.DisplayInviteFriendInfo(friend);
            _roomDisplayBaseEnemy.SetInviteDisplay(friend);
            _roomDisplayBaseEnemy.HideKickButton();

            if (RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPickBackDraft)
            {
                DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0062"));
                _roomSingleDeckDisplayEnemy.SetDeckCreateNumberDisp(false); // 自分のデッキ作成数のみを表示する
                SetOpponentAliveCheckDisp(false);
            }

            while (_roomDisplayBaseEnemy.IsLoading)
            {
                yield return null;
            }
        }
        #endregion
        /// <summary>
        /// On select, the deck-view button appears only after its textures load, through
        /// SetDeckViewButtonTextureWithLoad, and nothing happens if GetDeckData returns null. On
        /// deselect, the button is hidden at once.
        /// </summary>
        protected virtual void _UpdateDeckViewButton(bool inSelected)
        {
            if (inSelected)
            {
                DeckData mDeckData = GetDeckData();
                if (mDeckData != null)
                {
                    SetDeckViewButtonTextureWithLoad(mDeckData);
                }
            }
            else if (_deckViewButton != null)
            {
                _deckViewButton.SetActive(false);
            }
        }
        /// <summary>
        /// Loads the deck-list texture and the sleeve texture as one async group, passing the
        /// sleeve id through GetExistingSleeveId first. Both paths are added to
        /// RoomResourcePathList, and SetDeckViewButtonTexture applies them once the group has
        /// loaded.
        /// </summary>
        public void SetDeckViewButtonTextureWithLoad(DeckData deck)
        {
            List<string> loadPathList = new List<string>();

            int skinId = deck.GetSkinId(false);
            string deckListTexturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture, false);
            long sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(deck.GetDeckSleeveID());
            string sleeveTexturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false);

            loadPathList.Add(deckListTexturePath);
            loadPathList.Add(sleeveTexturePath);

            RoomResourcePathList.AddRange(loadPathList);
            StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadPathList, () => SetDeckViewButtonTexture(deck), true));
        }

        private void SetDeckViewButtonTexture(DeckData deck)
        {
            // TwoPickBackDraft rooms never show the deck-view button, even after loading finishes.
            if (Rule == RoomConnectController.eRule.TwoPickBackDraft)
            {
                return;
            }

            _deckSelectButtonInNotSelect.SetActive(false);
            _deckViewButton.SetActive(true);
            int skinId = deck.GetSkinId(false);
            string deckListTexturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(skinId.ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture, true);
            _deckViewButton.GetComponent<UITexture>().mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(deckListTexturePath);
            long sleeveId = deck.GetDeckSleeveID();
            UIManager.GetInstance().getUIBase_CardManager().SetSleeveTextureWithoutPremium(_deckViewButtonSleeve, sleeveId);
            _deckNameLabel.text = deck.GetDeckName();
        }
        /// <summary>
        /// Both alive-check setters forward to their display and do nothing when it is unassigned.
        /// </summary>
        public override void SetPlayerAliveCheckDisp(bool disp)
        {
            if (_roomDisplayBasePlayer != null)
            {
                _roomDisplayBasePlayer.SetAliveCheckDisp(disp);
            }
        }

        public override void SetOpponentAliveCheckDisp(bool disp)
        {
            if (_roomDisplayBaseEnemy != null)
            {
                _roomDisplayBaseEnemy.SetAliveCheckDisp(disp);
            }
        }

        /// <summary>
        /// Restores the last used deck. It does nothing without a controller or for
        /// TwoPickBackDraft. For Normal it is skipped for spectators and otherwise read from
        /// PlayerPrefs; convention rooms use their own key and never a default deck. For other
        /// rules the stored TwoPick deck is used. A null result leaves the selection untouched.
        /// </summary>
        protected virtual void SetLastUseDeck(bool isBattleEnd)
        {
            if (RoomBase.ConnectController == null)
            {
                return;
            }

            if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft)
            {
                return;
            }

            DeckData deck = null;

            if (RoomBase.ConnectController.Rule == RoomConnectController.eRule.Normal)
            {
                // 観戦モードならここで処理を終了する。
                if (RoomBase.ConnectController.IsWatch)
                {
                    return;
                }

                // 通常バトルルールなら前回使用デッキを使用する。
                bool isDefDeck = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK);
                int deckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID);
                if (RoomBase.ConnectController.IsConvention)
                {
                    isDefDeck = false;
                    deckId = PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.CONVENTION_LAST_SELECT_DECK_ID);
                }
                // A default-deck id absent from the dictionary throws here rather than yielding
                // null.
                if(isDefDeck)
                {
                    deck = GameMgr.GetIns().GetDataMgr().m_DefaultDeckDataDict[ deckId ];
                }
                else
                {
                    deck = GetCustomDeck(deckId);
                }
            }
            else
            {
                // 特殊ルールならデッキ作成で作成したデッキを使用する。
                deck = GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData;
            }
            if (deck == null)
            {
                return;
            }
            SetDeckData(deck);
        }

        /// <summary>
        /// デッキ作成要求への対応.
        /// </summary>
        public void UpdateDeckCreateNumber(int inNumber)
        {
            // Only the enemy display shows this count; this player's own count goes through
            // SetDeckCreateNumber or EmitDeckCreateNumber instead.
            if (_roomSingleDeckDisplayEnemy != null)
            {
                _roomSingleDeckDisplayEnemy.UpdateDeckCreateNumber(inNumber);
            }
        }

        /// <summary>
        /// Opens the change-scene dialog toward MyPage; SetDeckButton shows this exit button only
        /// in ConventionFinishBattle mode.
        /// </summary>
        private void OnClickConventionExitButton(GameObject obj)
        {
            CreateChangeSceneDialog(UIManager.ViewScene.MyPage, CreateBackSceneParam(), null);
        }
        #endregion
    }
}
