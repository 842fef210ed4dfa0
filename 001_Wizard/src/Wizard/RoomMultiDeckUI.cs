/*
 * Runs the room screen for multi-deck matches. It creates the two player panels from prefabs,
 * using the watch pair or the normal pair, and sends deck lists from the network into them. A
 * small SelectState machine decides which center button shows and whether it is greyed. Base-class
 * hooks such as Initialize, SetupFinish, RecoveryRoom, AttachPlayerEvent and OnChangeExistOpponent
 * feed events into SetSelectState. Initialize must run first, because it creates _playerDisplay
 * and _enemyDisplay, which most other methods dereference. The rematch and leave paths replace the
 * shared result maps in Data.InitializeRoomBattle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard {
    namespace RoomMatch {
        /// <summary>
        /// Uses RoomUIBase for the ready and cancel buttons, dialogs and the base display slots,
        /// which Initialize fills.
        /// </summary>
        public class RoomMultiDeckUI : RoomUIBase
        {

            /// <summary>
            /// Spawned as the own-player panel when not watching; the enemy prefab below is its
            /// counterpart.
            /// </summary>
            [SerializeField]
            private GameObject _roomMultiDeckPlayeryPrefab;
            [SerializeField]
            private GameObject _roomMultiDeckEnemyPrefab;
            /// <summary>
            /// This watch pair replaces the player/enemy pair when ConnectController.IsWatch is
            /// true.
            /// </summary>
            [SerializeField]
            private GameObject _roomMultiDeckWatchOwnerPrefab;
            [SerializeField]
            private GameObject _roomMultiDeckWatchGuestPrefab;
            [SerializeField]
            private GameObject _conventionCountDownPrefab;
            /// <summary>
            /// _deckSetButton and _rematchButton are the only center buttons that SetCenterButton
            /// toggles directly.
            /// </summary>
            [SerializeField]
            private UIButton _deckSetButton;
            /// <summary>
            /// May be null; every use is null-checked, and Initialize starts it hidden.
            /// </summary>
            [SerializeField]
            private UIButton _conventionRetireButton;
            [SerializeField]
            private GameObject _rematchButton;
            /// <summary>
            /// May be null; Initialize hides it when it is assigned.
            /// </summary>
            [SerializeField]
            private GameObject _conventionFinishBattleExitButton;
            /// <summary>
            /// SetupSoon sets its alpha to 0, and SetupFinish restores it to 1 only if the
            /// connection succeeded.
            /// </summary>
            [SerializeField]
            private UIPanel _panel;

            /// <summary>
            /// Each value is also an index into the array built in SetCenterButton, so the order
            /// must match: 0 deck set, 1 ready, 2 rematch, 3 ready cancel, 4 convention finish.
            /// </summary>
            private enum CenterButton{
                BUTTON_DECK_SET,
                BUTTON_READY,
                BUTTON_REMATCH,
                BUTTON_READY_CANCEL,
                BUTTON_CONVENTION_FINISH
            }

            /// <summary>
            /// SetSelectState maps each state to one center button and a grey flag, except in watch
            /// mode.
            /// </summary>
            private enum SelectState{
                NoGuest,
                DeckSelect,
                DeckSelectAfter,
                WaitReadyPush,
                WaitReadyCommand,
                FinishBattle,
                FinishBattleWaitRematch
            }

            /// <summary>
            /// Non-null only while the multi-deck picker is open; the picker's decide or close
            /// callback clears it, and CloseDialog closes it.
            /// </summary>
            private RoomDeckMultiSelect _deckSelect;
            private RoomMultiDeckPlayerDisplay _playerDisplay;
            private RoomMultiDeckPlayerDisplay _enemyDisplay;

            public DeckData BattleUseDeck
            {
                get { return _playerDisplay.BattleUseDeck; }
            }
            /// <summary>
            /// Falls back to 1 deck when there is no connect controller.
            /// </summary>
            public int DeckCount
            {
                get {
                    if (RoomBase.ConnectController == null)
                    {
                        return 1;
                    }
                    else
                    {
                        return RoomBase.ConnectController.DeckCount;
                    }
                }
            }

            /// <summary>
            /// Builds deckCount null slots, each meaning no deck chosen yet; for example, 3 gives
            /// [null, null, null], and 0 or less gives an empty list.
            /// </summary>
            private static List<DeckData> CreateEmptyDeckList(int deckCount)
            {
                List<DeckData> deckList = new List<DeckData>();

                for(int i = 0; i < deckCount; ++i)
                {
                    deckList.Add(null);
                }

                return deckList;
            }

            /// <summary>
            /// Runs when the opponent signals a rematch. A non-visitor resets at once, while a
            /// visitor moves to FinishBattle, with the rematch button active and not greyed. With
            /// no connect controller nothing happens.
            /// </summary>
            private void OnRematch()
            {
                if (RoomBase.ConnectController != null)
                {
                    if (RoomBase.ConnectController.Mode != RoomConnectController.eMODE.VISITOR)
                    {
                        //-------------------------------
                        //リマッチの際はデッキ選択の戦績を全て0にする
                        //-------------------------------
                        ResetForRematch();
                    }
                    else
                    {
                        SetSelectState(SelectState.FinishBattle);
                    }
                }



            }

            /// <summary>
            /// Reads RoomBase.ConnectController.IsWatch without a null check, so a controller must
            /// exist before this runs.
            /// </summary>
            public override void Initialize()
            {
                base.Initialize();

                if (RoomBase.ConnectController.IsWatch)
                {
                    GameObject ownObj = NGUITools.AddChild(gameObject, _roomMultiDeckWatchOwnerPrefab);
                    GameObject guestObj = NGUITools.AddChild(gameObject, _roomMultiDeckWatchGuestPrefab);

                    _playerDisplay = ownObj.GetComponent<RoomMultiDeckPlayerDisplay>();
                    _enemyDisplay = guestObj.GetComponent<RoomMultiDeckPlayerDisplay>();

                }
                else
                {
                    GameObject ownObj = NGUITools.AddChild(gameObject, _roomMultiDeckPlayeryPrefab);
                    GameObject guestObj = NGUITools.AddChild(gameObject, _roomMultiDeckEnemyPrefab);

                    _playerDisplay = ownObj.GetComponent<RoomMultiDeckPlayerDisplay>();
                    _enemyDisplay = guestObj.GetComponent<RoomMultiDeckPlayerDisplay>();
                }

                // The base class works through these two slots, so they are set before any base
                // behaviour uses the displays.
                _roomDisplayBasePlayer = _playerDisplay;
                _roomDisplayBaseEnemy = _enemyDisplay;

                if (_conventionRetireButton != null)
                {
                    _conventionRetireButton.gameObject.SetActive(false);
                }

                if(_conventionFinishBattleExitButton != null)
                {
                    _conventionFinishBattleExitButton.gameObject.SetActive(false);
                }

                UIEventListener.Get(_deckSetButton.gameObject).onClick +=  OnPushDeckSetButton;

                // The rematch button is wired to OnPushHistroyResetButton, which sends the rematch
                // request.
                UIEventListener.Get(_rematchButton.gameObject).onClick += OnPushHistroyResetButton;

                if (_conventionRetireButton != null)
                {
                    UIEventListener.Get(_conventionRetireButton.gameObject).onClick += OnClickConventionRetire;
                }



                _playerDisplay.Initialize(this);
                _enemyDisplay.Initialize(this);

                // Starts in the no-opponent state; in watch mode this call instead hides every
                // center button.
                SetSelectState(SelectState.NoGuest);

                if (RoomBase.ConnectController.IsWatch)
                {
                    _playerDisplay.SetReadyLabelEnableForWatch();
                }


                _playerDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));

            }




            /// <summary>
            /// Hides the whole panel early; SetupFinish makes it visible again.
            /// </summary>
            protected override void SetupSoon()
            {
                base.SetupSoon();

                _panel.alpha = 0;

            }


            /// <summary>
            /// Reached through OnChangeExistOpponent(true); it lets the local player pick decks and
            /// enables kicking the new opponent.
            /// </summary>
            private void OnEnterOpponent()
            {
                SetSelectState(SelectState.DeckSelect);

                _enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0023"));

                _enemyDisplay.KickButtonEnable = true;
            }

            /// <summary>
            /// Re-runs the DeckSelect case so the deck-set button loses its grey once an opponent
            /// exists and enough decks are chosen.
            /// </summary>
            public void OnSelectAllDeck(List<DeckData> deckSet)
            {
                _playerDisplay.OnSelectAllDeck(deckSet);
                SetSelectState(SelectState.DeckSelect);

            }

            protected override  void CloseDialog()
            {
                if (_deckSelect != null)
                {
                    _deckSelect.Close();
                }
            }


            /// <summary>
            /// Opens the picker with DeckCount empty slots; both callbacks drop _deckSelect so that
            /// CloseDialog does not close a finished picker.
            /// </summary>
            public void OnPushChangeDeckButton()
            {

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            
                _deckSelect = RoomDeckMultiSelect.Create(DeckCount, CreateEmptyDeckList(DeckCount), this);
                _deckSelect.OnDecide = OnSelectMultiDeck;
                _deckSelect.OnClose = OnSelectMultiDeckFinish;
            }

            private void OnSelectMultiDeckFinish()
            {
                _deckSelect = null;
            }

            /// <summary>
            /// Forwards the chosen set first, then releases the picker reference.
            /// </summary>
            private void OnSelectMultiDeck(List<DeckData> deckSet)
            {
                OnSelectAllDeck(deckSet);
                _deckSelect = null;
            }

            private void SaveDeckList()
            {

                _playerDisplay.SaveDeckList();
                _enemyDisplay.SaveDeckList();
            }


            /// <summary>
            /// Also reached from an own kick. It wipes both result maps, hides the ready and cancel
            /// buttons and clears both panels back to the no-opponent layout.
            /// </summary>
            public void OnLeaveOpponent()
            {

                ClearResultHistory();

                SetReadyButtonGameObjectActive(false);
                SetReadyCancelButtonGameObjectActive(false);

                SetSelectState(SelectState.NoGuest);

                _playerDisplay.OnLeaveOpponentForPlayer();
                _enemyDisplay.OnLeaveOpponentForEnemy();

            }

            /// <summary>
            /// The player panel is restored first and the state moves to WaitReadyPush; then the
            /// enemy panel is restored, and CheckAllWin may replace that state with a finish state.
            /// </summary>
            public void RestoreDeckList(int deckCount)
            {
                _playerDisplay.RestoreDeckList(deckCount, this);

                SetSelectState(SelectState.WaitReadyPush);

                _enemyDisplay.RestoreDeckList(deckCount, this);

                CheckAllWin();

            }





            /// <summary>
            /// If either side has won every deck, a non-visitor gets FinishBattle (rematch button
            /// live) and a visitor gets FinishBattleWaitRematch (greyed). Without a connect
            /// controller the state is left unchanged.
            /// </summary>
            private void CheckAllWin()
            {
                if (_playerDisplay.IsAllWin || _enemyDisplay.IsAllWin)
                {
                    if (RoomBase.ConnectController != null)
                    {
                        if (RoomBase.ConnectController.Mode != RoomConnectController.eMODE.VISITOR)
                        {
                            SetSelectState(SelectState.FinishBattle);
                        }
                        else
                        {
                            SetSelectState(SelectState.FinishBattleWaitRematch);
                        }
                    }

                }
            }

            /// <summary>
            /// Opponent deck list: it fills the enemy panel, saves it, and moves to the ready
            /// stage.
            /// </summary>
            private void OnDeckReceive(List<object> receiveParam)
            {

                DeckReceive(receiveParam, _enemyDisplay);
                _enemyDisplay.SaveDeckList();
                
                SetSelectState(SelectState.WaitReadyPush);
            }

            /// <summary>
            /// Unlike OnDeckReceive, this neither saves nor changes the state.
            /// </summary>
            private void OnDeckReceiveOwner(List<object> receiveParam)
            {
                DeckReceive(receiveParam, _playerDisplay);
                
            }


            /// <summary>
            /// Each entry must be a Dictionary&lt;string, object&gt; holding sleeveId, classId and
            /// charaId as boxed longs. A boxed long has to be unboxed as long before it is
            /// narrowed, so classId 3 goes (long)3 then (int)3; a direct (int) would throw
            /// InvalidCastException. Any entry of another shape throws.
            /// </summary>
            private void DeckReceive(List<object> receiveParam, RoomMultiDeckPlayerDisplay display)
            {
                List<DeckData> deckList = new List<DeckData>();

                for (int deck = 0; deck < receiveParam.Count; deck++)
                {
                    object deckParam = receiveParam[deck];

                    Dictionary<string, object> deckData = deckParam as Dictionary<string, object>;
                    DeckData data = new DeckData(Format.Max, false);

                    data.SetDeckSleeveID((long)deckData["sleeveId"]);
                    data.SetDeckClassID((int)(long)deckData["classId"]);

                    data.SetSkinId((int)(long)deckData["charaId"]);

                    deckList.Add(data);
                }


                display.OnDeckReceive(deckList);
            }

            public override void OnInviteCancel()
            {
                _enemyDisplay.OnInviteFriendCancel();
            }

            /// <summary>
            /// In watch mode the requested state is ignored and every center button is hidden.
            /// </summary>
            private void SetSelectState(SelectState state)
            {
                if (RoomBase.ConnectController.IsWatch)
                {
                    SetCenterButtonForWatch();
                    return;
                }

                switch (state)
                {
                    case SelectState.NoGuest:
                        {
                            SetCenterButton(CenterButton.BUTTON_DECK_SET, true);
                        }
                        break;

                    case SelectState.DeckSelect:
                        {
                            _playerDisplay.SetDeckButtonOpenDeckSelectUIEnable(true);

                            // The deck-set button becomes live only with an opponent present and
                            // enough decks selected for the battle.
                            if(IsExistOppo && _playerDisplay.DeckSelectEnoughBattle)
                            {
                                SetCenterButton(CenterButton.BUTTON_DECK_SET, false);
                            }
                            else
                            {
                                SetCenterButton(CenterButton.BUTTON_DECK_SET, true);
                            }
                        }
                        break;

                    case SelectState.DeckSelectAfter:
                        {
                            SetCenterButton(CenterButton.BUTTON_DECK_SET, true);
                        }
                        break;

                    case SelectState.WaitReadyPush:
                        {
                            SetCenterButton(CenterButton.BUTTON_READY, false);
                        }
                        break;

                    // Same button as WaitReadyPush, but with the grey flag set.
                    case SelectState.WaitReadyCommand:
                        {
                            SetCenterButton(CenterButton.BUTTON_READY, true);
                        }
                        break;


                    case SelectState.FinishBattle:
                        {
                            SetCenterButton(CenterButton.BUTTON_REMATCH, false);
                        }
                        break;

                    // Grey rematch button: the local side has already asked for a rematch and is
                    // waiting for the other side.
                    case SelectState.FinishBattleWaitRematch:
                        {
                            SetCenterButton(CenterButton.BUTTON_REMATCH, true);
                        }
                        break;

                    default:break;
                }
            }

            private void SetCenterButtonConventionFinishBattle()
            {
                SetCenterButton(CenterButton.BUTTON_CONVENTION_FINISH, false);
            }

            private void SetCenterButtonForWatch()
            {
                SetReadyButtonGameObjectActive(false);
                SetReadyCancelButtonGameObjectActive(false);
                _deckSetButton.gameObject.SetActive(false);
                _rematchButton.gameObject.SetActive(false);
            }

            /// <summary>
            /// Turns on only the array entry whose index equals buttonType, turns the others off,
            /// and applies grey only to the entry it turns on. Null slots are skipped, so for
            /// BUTTON_READY the grey flag reaches no object and only the ready button's activation
            /// changes. Example: BUTTON_REMATCH (2) hides deck set, shows rematch with the given
            /// grey, and hides ready. The ready-cancel button is not touched here.
            /// </summary>
            private void SetCenterButton(CenterButton buttonType, bool grey)
            {
                GameObject[] buttons = new GameObject[] {
                   _deckSetButton.gameObject,
                   null,
                   _rematchButton.gameObject,
                   null,
                   null
                  
                };


                for (int i = 0; i < buttons.Length; ++i)
                {
                    if (buttons[i] == null)
                    {
                        continue;
                    }

                    bool enable = ((int)buttonType == i);

                    buttons[i].SetActive(enable);
                    if (enable)
                    {
                        SetButtonGrey(buttons[i], grey);
                    }
                }

                SetReadyButtonGameObjectActive(buttonType == CenterButton.BUTTON_READY);
            }

            private static void SetButtonGrey(GameObject obj, bool gray)
            {
                UIManager.SetObjectToGrey(obj, gray);
            }

            /// <summary>
            /// Commits the chosen decks on the panel, then greys the deck-set button through
            /// DeckSelectAfter.
            /// </summary>
            private void OnPushDeckSetButton(GameObject obj)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                _playerDisplay.OnDeckListDecide();
                SetSelectState(SelectState.DeckSelectAfter);

                //基本こちらで保存する。DecideResponseが遅い事が考えられるので
                _playerDisplay.SaveDeckList();
            }

            /// <summary>
            /// Saves both panels, copies the selected deck's id, skin, cards, sleeve and format
            /// into DataMgr, and then sends the deck. Ready is only sent later, from the
            /// SendDeckReadyFinish callback.
            /// </summary>
            protected override void SendReady()
            {
                SaveDeckList();

                DeckData deck = _playerDisplay.GetSelectDeck();

                DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
                GameMgr.GetIns().GetDataMgr().SetSelectDefDeck(deck.IsDefaultDeck());

                dataMgr.SetSelectDefDeck(deck.IsDefaultDeck());
                dataMgr.SetSelectDeckId(deck.GetDeckID());
                dataMgr.SetPlayerCharaIdBySkinId(deck.GetSkinId(false));
                dataMgr.SetCurrentDeckData(deck.GetCardIdList());
                dataMgr.SetPlayerSleeveId(deck.GetDeckSleeveID());

                Format deckFormat = (this.Format != Wizard.Format.PreRotation ? (Format)deck.Format : Format.Arena); // どんな形式とも対戦できるアリーナで作る
                dataMgr.SetSelectDeckFormat(deckFormat);
                // The cast yields null if OwnCtrl is not a PlayerControllerForOwn.
                PlayerControllerForOwn owner = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                owner.SelectDeckForMutliDeck(deck, deck.IsDefaultDeck(), (System.Action)this.SendDeckReadyFinish);
            }

            /// <summary>
            /// Runs after the deck has been sent, so Ready always follows the deck selection.
            /// </summary>
            private void SendDeckReadyFinish()
            {
                RoomBase.ConnectController.OwnCtrl.Ready();
            }

            /// <summary>
            /// Returns to deck selection, clears the player panel, gives the enemy DeckCount empty
            /// slots, and drops both result maps.
            /// </summary>
            private void ResetForRematch()
            {
                SetSelectState(SelectState.DeckSelect);
                _playerDisplay.ResetForRematch();
                _enemyDisplay.ResetEnemy(CreateEmptyDeckList(DeckCount));
                ClearResultHistory();
            }

            /// <summary>
            /// Replaces the maps with new empty ones rather than clearing them, so anything holding
            /// the old maps keeps the old entries.
            /// </summary>
            private void ClearResultHistory()
            {
                Data.InitializeRoomBattle.MyResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();
                Data.InitializeRoomBattle.OppoResultMap = new Dictionary<int, Dictionary<int, EventBattleResult>>();
            }

            /// <summary>
            /// Sends the rematch request, then either waits or resets. A non-visitor (for example
            /// the owner) shows the greyed rematch button until the other side's rematch arrives
            /// through OnRematch, which resets. A visitor resets at once. A null connect controller
            /// leaves isResultWait false, but ConnectController is still dereferenced just below.
            /// </summary>
            private void OnPushHistroyResetButton(GameObject obj)
            {
                bool isResultWait = false;

                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

                if (RoomBase.ConnectController != null)
                {
                    isResultWait = RoomBase.ConnectController.Mode != RoomConnectController.eMODE.VISITOR;
                }

                PlayerControllerForOwn owner = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;

                if(owner != null)
                {
                    owner.SendMultiDeckRematch();
                }

                if (isResultWait)
                {
                    SetSelectState(SelectState.FinishBattleWaitRematch);
                }
                else
                {
                    ResetForRematch();
                }
                

            }

            /// <summary>
            /// Runs on return from battle: it restores deck panels and results, then, for the owner
            /// only, refreshes the opponent panel before the base setup.
            /// </summary>
            protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
            {

                //デッキ表示を復帰
                RestoreDeckList(DeckCount);

                if (RoomBase.ConnectController.OwnCtrl.Target.IsOwner)
                {
                    _enemyDisplay.SetPlayerData(RoomBase.ConnectController.OppoCtrl.Target);
                }

                yield return base.SetupOnlyReturnRoom(isBattleEnd);
            }

            /// <summary>
            /// Clears any ready flag and hides the ready button for the first setup.
            /// </summary>
            protected override void SetupFirstOnly()
            {
                base.SetupFirstOnly();

                SetReady(false);
                SetReadyButtonGameObjectActive(false);
            }

            /// <summary>
            /// Shows the panel only if the connection succeeded; otherwise alpha stays at the 0 set
            /// in SetupSoon.
            /// </summary>
            protected override IEnumerator SetupFinish(bool isBattleEnd)
            {
                
                if (IsExistOppo)
                {
                    _enemyDisplay.SetPlayerData(RoomBase.ConnectController.OppoCtrl.Target);
                }

                SetReadyCancelButtonGameObjectActive(false);

                if (IsConnectSuccess)
                {
                    _panel.alpha = 1.0f;
                }


                yield return null;
            }



            /// <summary>
            /// Rebuilds the screen from RecoveryTask after the base recovery. Later steps overwrite
            /// the state chosen by earlier ones, so the order matters. Example: with the own list
            /// present and the opponent's list missing, the state goes NoGuest, then
            /// DeckSelectAfter, and the enemy gets empty slots.
            /// </summary>
            protected override IEnumerator RecoveryRoom()
            {
                yield return base.RecoveryRoom();

                if (RecoveryTask != null)
                {
                    // Opponent present and neither side has chosen decks yet: this is a fresh
                    // deck-selection phase.
                    if(RecoveryTask.IsEnableOpponentInfo && RecoveryTask.SelfDeckList == null && RecoveryTask.OpponentDeckList == null)
                    {
                        SetSelectState(SelectState.DeckSelect);
                        _enemyDisplay.ResetEnemy(CreateEmptyDeckList(DeckCount));
                    }
                    else
                    {
                        SetSelectState(SelectState.NoGuest);
                        _playerDisplay.OnLeaveOpponentForPlayer();
                        _enemyDisplay.OnLeaveOpponentForEnemy();
                    }

                    if (RecoveryTask.SelfDeckList != null)
                    {
                        _playerDisplay.SetupDeckRoomRecovery(Data.InitializeRoomBattle.MyResultMap, RecoveryTask.SelfDeckList, this);
                        
                        // Both lists known means both sides have chosen, so the ready stage
                        // follows.
                        if(RecoveryTask.OpponentDeckList != null)
                        {
                            SetSelectState(SelectState.WaitReadyPush);
                        }
                        else
                        {
                            SetSelectState(SelectState.DeckSelectAfter);
                        }
                    }

                    if (RecoveryTask.IsEnableOpponentInfo)
                    {
                        if (RecoveryTask.OpponentDeckList != null)
                        {
                            _enemyDisplay.SetupDeck(Data.InitializeRoomBattle.OppoResultMap, RecoveryTask.OpponentDeckList, this);
                            _enemyDisplay.SaveDeckList();
                        }
                        else
                        {
                            // Builds DeckCount null slots, the same list CreateEmptyDeckList
                            // returns.
                            List<DeckData> deckList = new List<DeckData>(DeckCount);

                            for (int i = 0; i < DeckCount; ++i)
                            {
                                deckList.Add(null);
                            }

                            _enemyDisplay.ResetEnemy(deckList);
                        }
                    }

                    CheckAllWin();

                    // IsOwnerSelectRematch is seen from the owner's side, so it is flipped for any
                    // non-owner, making isSelf mean that the local player already asked. Example:
                    // guest, owner asked gives isSelf false, so FinishBattle with a live rematch
                    // button.
                    if (_playerDisplay.IsAllWin || _enemyDisplay.IsAllWin)
                    {
                        bool isSelf = RecoveryTask.IsOwnerSelectRematch;

                        if (RoomBase.ConnectController.Mode != RoomConnectController.eMODE.OWNER)
                        {
                            isSelf = !isSelf;
                        }

                        if (isSelf)
                        {
                            SetSelectState(SelectState.FinishBattleWaitRematch);
                        }
                        else
                        {
                            SetSelectState(SelectState.FinishBattle);

                        }
                    }
                }

            }

            /// <summary>
            /// Watch mode: the owner's decks go to the left panel, then both panels are saved.
            /// </summary>
            public void ReceiveDeckListOwnerForWatch(List<DeckData> deckList)
            {
                _playerDisplay.OnDeckReceive(deckList);
                SaveDeckList();
            }

            public void ReceiveDeckListGuestForWatch(List<DeckData> deckList)
            {
                _enemyDisplay.OnDeckReceive(deckList);
                SaveDeckList();
            }

            /// <summary>
            /// Asks for confirmation; on the red button it sends the retire and only leaves for
            /// MyPage after that send's callback. With no connect controller the confirm does
            /// nothing.
            /// </summary>
            private void OnClickConventionRetire(GameObject obj)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                SystemText systemText = Data.SystemText;
                DialogBase dialog =  CreateDialog(systemText.Get("RoomBattle_0102"), systemText.Get("RoomBattle_0103"));
                dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn);
                dialog.SetButtonText(systemText.Get("RoomBattle_0102"));
                dialog.onPushButton1 = () =>
                {
                    if (RoomBase.ConnectController != null)
                    {
                        PlayerControllerForOwn owner = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
                        owner.SendConventionRetire(() =>
                        {
                            ExitOrRelease(UIManager.GetInstance().ChangeViewScene, UIManager.ViewScene.MyPage, CreateBackSceneParam());
                            
                            
                        });
                    }
                };
                
            }

            private void OnClickConventionExitButton(GameObject obj)
            {
                CreateChangeSceneDialog(UIManager.ViewScene.MyPage, CreateBackSceneParam());
            }

            /// <summary>
            /// In watch mode, handlers are also set on the owner's Player for both deck lists and
            /// for the rematch decision. The opponent's Player gets its handlers in every mode.
            /// </summary>
            protected override void AttachPlayerEvent()
            {
                if (RoomBase.ConnectController.IsWatch)
                {
                    Player playerOwn = RoomBase.ConnectController.OwnCtrl.Target;

                    playerOwn.OnMultiDeckWatch = (List<object> deckListOwner, List<object> deckListGuest) =>
                    {

                       OnDeckReceiveOwner(deckListOwner);
                        OnDeckReceive(deckListGuest);
                    };

                    // A decided rematch gives both watched panels DeckCount empty slots and wipes
                    // the result maps.
                    playerOwn.OnMultiDeckRematchDecide = () =>
                    {

                        ClearResultHistory();
                        _playerDisplay.ResetEnemy(CreateEmptyDeckList(DeckCount));
                        _playerDisplay.SetReadyLabelEnableForWatch();
                        _enemyDisplay.ResetEnemy(CreateEmptyDeckList(DeckCount));
                    };
                }

                Player player = RoomBase.ConnectController.OppoCtrl.Target;


                // A rematch signal is ignored while watching.
                player.OnMultiDeckRematch = () =>
                {
                    if (!RoomBase.ConnectController.IsWatch)
                    {
                        OnRematch();
                    }
                };

                player.OnMultiDeckWatch = (List<object> deckListOwner, List<object> deckListGuest) =>
                {

                    OnDeckReceiveOwner(deckListOwner);
                    OnDeckReceive(deckListGuest);
                };


                // A single list is the opponent's decks only.
                player.OnMultiDeck = (List<object> deckList) =>
                {
                    OnDeckReceive(deckList);
                };
       
            }


            /// <summary>
            /// An opponent arriving opens deck selection; leaving resets everything through
            /// OnLeaveOpponent.
            /// </summary>
            protected override void OnChangeExistOpponent(bool exist, bool beforeValue)
            {
                base.OnChangeExistOpponent(exist, beforeValue);

                if (exist)
                {
                    OnEnterOpponent();
                }
                else
                {
                    OnLeaveOpponent();
                }
            }

            public override void SetPlayerAliveCheckDisp(bool disp)
            {
                _playerDisplay.SetAliveCheckDisp(disp);
            }

            public override void SetOpponentAliveCheckDisp(bool disp)
            {
                _enemyDisplay.SetAliveCheckDisp(disp);
            }


            /// <summary>
            /// Left empty, so these base hooks have no effect in multi-deck rooms.
            /// </summary>
            protected override void OnClickReadyButton()
            {

            }
            protected override void OnClickCancelReadyButton()
            {

            }
            /// <summary>
            /// A kick is handled exactly like the opponent leaving.
            /// </summary>
            protected override void OnPlayerEventOwnKick()
            {
                OnLeaveOpponent();
            }
            protected override void OnPlayerEventOpponentExit()
            {

            }
            /// <summary>
            /// Updates the enemy's label when the opponent opens deck selection.
            /// </summary>
            protected override void OnPlayerEventOpponentSelectDeckOpen()
            {
                _enemyDisplay.SetReadyLabel(Data.SystemText.Get("RoomBattle_0039"));
            }
            protected override void OnCloseRoom()
            {

            }


        }
    }
}
