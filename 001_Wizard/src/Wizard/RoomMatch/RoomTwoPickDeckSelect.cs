/*
 * Runs one side's two-pick deck building inside a room match. Opening it fades out the room panel
 * and asks the server to reset the deck and then begin deck creation; recovery and watchers skip
 * these requests. It then builds a class-select view and a card-select view from prefabs, as
 * children of this object. The class-select view calls ClassDecide, which picks a skin and
 * switches to the card-select view. Destroy undoes all of this, and exit events for either player
 * stop the pending setup and tear down while DeckCreateFlag is set. SetAliveCheck stacks two
 * status indicators so they never overlap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// RoomのランダムDeckSelect
    /// </summary>
    public class RoomTwoPickDeckSelect : MonoBehaviour
    {
        /// <summary>
        /// プレイヤー指定 プレイヤー
        /// </summary>
        public enum ePlayer
        {
            Mine,    // 自分
            Enemy,    // 相手
        }

        /// <summary>
        /// デッキ作成中かどうか
        /// </summary>
        [HideInInspector] public bool DeckCreateFlag = false;

        /// <summary>
        /// Parent room UI. It supplies the room panel, room ID object, card list, card detail and
        /// dialogs that every step here shows, hides or moves.
        /// </summary>
        [SerializeField] protected RoomTwoPickUI _roomUIClass = null;
        /// <summary>
        /// Both prefabs are instantiated in CreateGameObject. Their controlling scripts are added
        /// with AddComponent there, so the prefabs carry only visuals.
        /// </summary>
        [SerializeField] protected GameObject _classSelectPrefab = null;
        [SerializeField] protected GameObject _cardSelectPrefab = null;
        /// <summary>
        /// Faded in to full alpha by CreateGameObject and faded out by Destroy.
        /// </summary>
        [SerializeField] protected GameObject _RootObject = null;

        /// <summary>
        /// SetAliveCheck returns at once unless both indicators are assigned.
        /// </summary>
        [SerializeField] protected GameObject _mineAliveCheck = null;
        [SerializeField] protected GameObject _enemyAliveCheck = null;
        /// <summary>
        /// Wired to OnClickDeckReCreateButton in Start.
        /// </summary>
        [SerializeField] private UIButton _twoPickDeckReCreateButton;
        // 相手設定用暫定処理
        protected RoomClassSelect _classSelectClass = null;
        /// <summary>
        /// Null until CreateGameObject runs. NextCardSelect, IsFirstCardDisp, CardLoad and
        /// OnFinishDeckCreateForWatch all dereference it without a check.
        /// </summary>
        protected RoomCardSelect _cardSelectClass = null;

        // 上部
        [SerializeField] protected GameObject _topAnchorObject = null;
        /// <summary>
        /// Local position of the room ID object while it sits under _topAnchorObject during deck
        /// building.
        /// </summary>
        protected readonly static Vector3 ROOM_ID_POSITION = new Vector3(447.0f, -256.0f, 0.0f);
        /// <summary>
        /// True when the own controller is not a PlayerControllerForOwn. Recomputed on every
        /// CreateGameObject and read by ClassDecide.
        /// </summary>
        protected bool _isWatch = false;
        /// <summary>
        /// Saved before the room ID object is reparented, and written back by Destroy.
        /// </summary>
        protected Vector3 _defaultRoomIdPosition;
        /// <summary>
        /// Reset to 0 in InitCoroutine and set by ClassDecide.
        /// </summary>
        [HideInInspector] public int SelectClassId
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by ClassDecide from character parameters, either by class for a player or by
        /// character ID for a watcher.
        /// </summary>
        [HideInInspector] public int SelectSkinId
        {
            get;
            set;
        }
        /// <summary>
        /// True from CreateGameObject until Destroy.
        /// </summary>
        public bool isCreateObject;
        /// <summary>
        /// Kept so StopInit can cancel setup partway. MoveFromRoomToCardSelect never sets it, so
        /// StopInit does nothing on that path.
        /// </summary>
        private Coroutine _initCoroutine;

        /// <summary>
        /// Duration in seconds of every alpha tween in this class.
        /// </summary>
        protected const float IN_FADE_TIME = 0.5f;

        protected const float ALIVE_CHECK_OBJECT_DEFAULT_Y = -280.0f;
        /// <summary>
        /// -280 + 67 = -213. The indicator shown second sits 67 units above the one at the default
        /// height.
        /// </summary>
        protected const float ALIVE_CHECK_OBJECT_UP_Y = ALIVE_CHECK_OBJECT_DEFAULT_Y + 67.0f;

        // Start is called before the first frame update
        private void Start()
        {
            // The lambda defers to the private handler.
            _twoPickDeckReCreateButton.onClick.Add(new EventDelegate(() => { OnClickDeckReCreateButton(); }));
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private IEnumerator InitCoroutine(OpenRoomBattleGetRecoveryParamTask recoveryRoom = null)
        {
            // 今のシーン
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
            // Paired with FinishDiloagLoading: at the end of this coroutine, in the failure
            // handler, or in StopInit if the coroutine is stopped.
            RoomBase.StartDialogLoading();
            // フッター
            UIManager.GetInstance().ShowFooterMenu(false);
            // Set by the server callbacks. The while loops below poll it once per frame.
            bool taskSuccesFlag = false;
            // サーバーにデッキ解放命令送る
            PlayerControllerForOwn PlayerOwn = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
            // Only an active player starting fresh talks to the server. Watchers, whose controller
            // is not PlayerControllerForOwn, and recovery go straight to building the views.
            if (PlayerOwn != null && recoveryRoom == null)
            {
                // One failure handler serves both requests. It closes the dialog loading and
                // leaves taskSuccesFlag false.
                Action onFailed = () =>
                {
                    RoomBase.FinishDiloagLoading();
                };

                PlayerOwn.SendDeckReset(() =>
                {
                    taskSuccesFlag = true;
                }, onFailed);

                // A fresh RoomTwoPickInfo is assigned while the reset is in flight.
                // CreateGameObject later reads candidateClassIds from it.
                Data.RoomTwoPickInfo = new RoomTwoPickInfo();
                while (!taskSuccesFlag)
                {
                    yield return null;
                }

                // Cleared again so the second wait loop is not satisfied by the first response.
                taskSuccesFlag = false;
                // Deck creation begins only after the reset is confirmed. The order is reset
                // first, then begin.
                PlayerOwn.Send2PickBeginDeckCreate(() =>
                {
                    taskSuccesFlag = true;
                }, onFailed);

                while (!taskSuccesFlag)
                {
                    yield return null;
                }
            }

            // 今のシーン
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);

            //サーバーからはデッキ作成中の情報しか受け取れないので、ロック解除は自分で（変数は初期化してデッキ作成命令を送る）
            SelectClassId = 0;
            SelectSkinId = 0;
            //デッキ作成の作業処理はどちらがに表記する
            if (RoomBase.ConnectController != null)
            {
                // Runs for players and watchers alike whenever a connection exists.
                RoomBase.ConnectController.OwnCtrl.SelectDeckOpen();
            }
            // The recovery task is passed on so its candidate classes can be applied to the
            // class-select view.
            CreateGameObject(recoveryRoom);
            // デッキ受け取ってきて
            yield return new WaitForSeconds(0.5f);

            // Runs after a 0.5 second wait, the same length as the fade started in
            // MoveFromRoomToClassSelect. The panel is therefore deactivated once its fade-out has
            // had time to finish.
            _roomUIClass.RoomBasePanel.gameObject.SetActive(false);
            UIManager.GetInstance().closeInSceneCenterLoading(true);
            RoomBase.FinishDiloagLoading();
        }

        /// <summary>
        /// GameObject生成
        /// </summary>
        protected void CreateGameObject(OpenRoomBattleGetRecoveryParamTask recoveryRoom = null)
        {
            isCreateObject = true;
            var player = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
            // A controller that is not PlayerControllerForOwn means this client only watches.
            if (player == null)
            {
                _isWatch = true;
            }
            else
            {
                _isWatch = false;
            }

            // 上のルームID
            _defaultRoomIdPosition = this._roomUIClass.RoomIDBaseObject.transform.localPosition;
            // Moved under the top anchor at a fixed position for the deck-building screen. Destroy
            // moves it back.
            this._roomUIClass.RoomIDBaseObject.transform.parent = _topAnchorObject.transform;
            this._roomUIClass.RoomIDBaseObject.transform.localPosition = ROOM_ID_POSITION;
            this._roomUIClass.RoomIDBaseObject.SetActive(false);
            // Toggled off and on after reparenting. Destroy does the same when restoring it.
            this._roomUIClass.RoomIDBaseObject.SetActive(true);

            // ルームみたいにクラス選択生成
            var obj = Instantiate(_classSelectPrefab);
            // The script is added at runtime and then configured field by field before Init.
            _classSelectClass = obj.AddComponent<RoomClassSelect>();
            _classSelectClass.transform.parent = transform;
            _classSelectClass.transform.localPosition = Vector3.zero;
            _classSelectClass.transform.localScale = Vector3.one;
            _classSelectClass.ParentObject = _roomUIClass.gameObject;
            _classSelectClass.LoadAssetList = _roomUIClass.RoomResourcePathList;
            // The class-select view hands the chosen class ID back through ClassDecide.
            _classSelectClass.DecideAction = this.ClassDecide;
            _classSelectClass.isWatch = _isWatch;
            _classSelectClass.UIBase = _roomUIClass.UIBase;
            _classSelectClass.Init(_roomUIClass.TopBar);

            // Clears any previous card list before a new deck is built.
            _roomUIClass.UiCardList.RemoveData();
            if (Data.RoomTwoPickInfo.candidateClassIds != null)
            {
                _classSelectClass.setClass(Data.RoomTwoPickInfo.candidateClassIds);
            }

            // Recovery candidates are applied after the RoomTwoPickInfo ones, so they win when
            // both are present.
            if (recoveryRoom != null && recoveryRoom.CandidateClass != null)
            {
                // Recovery always supplies exactly three candidate classes.
                int[] classIds = {
                    recoveryRoom.CandidateClass.classId1,
                    recoveryRoom.CandidateClass.classId2,
                    recoveryRoom.CandidateClass.classId3
                };
                _classSelectClass.setClass(classIds);
            }
            // A deck holds 30 cards. The draft display greys its counter at the same number.
            _roomUIClass.UiCardList.SetMaxCardNum(30);

            // ルームみたいに選択カード生成
            var cardObj = Instantiate(_cardSelectPrefab);
            _cardSelectClass = cardObj.AddComponent<RoomCardSelect>();
            _cardSelectClass.transform.parent = transform;
            _cardSelectClass.transform.localPosition = Vector3.zero;
            _cardSelectClass.transform.localScale = Vector3.one;
            _cardSelectClass.UiCardList = _roomUIClass.UiCardList;
            _cardSelectClass.UiCardDetail = _roomUIClass.CardDetail;
            // Kept inactive until CardSelectInit turns it on after a class is decided.
            _cardSelectClass.gameObject.SetActive(false);
            // Back-reference so the card-select view can call into this class.
            _cardSelectClass.RoomTwoPickUIClass = this;

            // Watchers get both views with their buttons disabled, titles hidden, and the card
            // list and detail turned off.
            if (_isWatch)
            {
                _roomUIClass.UiCardList.SetActive(false);
                _roomUIClass.CardDetail.gameObject.SetActive(false);
                _classSelectClass.IsButtonEnable = false;
                _classSelectClass.TitleObjectEnable(false);
                _cardSelectClass.isWatch = true;
                _cardSelectClass.IsButtonEnable = false;
                _cardSelectClass.IsTitleEnable = false;
            }

            // 自分
            TweenAlpha.Begin(_RootObject, IN_FADE_TIME, 1.0f);

            // Any open stage-select dialog is closed so it does not sit over the deck-building
            // screen.
            if (_roomUIClass.StageSelectDialog != null)
            {
                _roomUIClass.StageSelectDialog.Close();
            }
        }

        /// <summary>
        /// デッキ作成ボタン押下
        /// </summary>
        [SerializeField]
        protected void OnClickTwoPickDeckButton()
        {
            // Seを再生する
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Starts a fresh creation; there is no recovery task here.
            MoveFromRoomToClassSelect();
        }

        /// <summary>
        /// ルームからクラス選択までの移動
        /// </summary>
        public void MoveFromRoomToClassSelect(OpenRoomBattleGetRecoveryParamTask recoveryRoom = null)
        {
            // Fades the room out. InitCoroutine deactivates the room panel later.
            TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 0.0f);
            DeckCreateFlag = true;
            // The handle is kept so StopInit can cancel the setup.
            _initCoroutine = StartCoroutine(InitCoroutine(recoveryRoom));
        }

        /// <summary>
        /// ルームからカード選択スタート
        /// ドラフトで使用する
        /// </summary>
        public void MoveFromRoomToCardSelect(int inClassId)
        {
            // フッター
            UIManager.GetInstance().ShowFooterMenu(false);

            TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 0.0f);
            DeckCreateFlag = true;
            // This draft path skips the server requests and the coroutine. It builds the views at
            // once and decides the class straight away, so class selection is never shown.
            CreateGameObject();

            this.ClassDecide( inClassId );
        }

        //================================================================
        //================================================================

        /// <summary>
        /// クラス選択からカード選択までの移動
        /// </summary>
        public void MoveFromClassToCardSelect()
        {
            // Every delegating method below assumes CreateGameObject has already created the
            // views.
            _classSelectClass.GotoCardSelect();
        }

        /// <summary>
        /// 次のカード選択シーンへ
        /// </summary>
        /// <param name="inPickSide"></param>
        public void NextCardSelect(TwoPickCardSelectBase.PICK_SIDE inPickSide)
        {
            _cardSelectClass.NextCardSelect(inPickSide);
        }

        /// <summary>
        /// 初回カードの表示確認
        /// </summary>
        /// <returns></returns>
        public bool IsFirstCardDisp()
        {
            return _cardSelectClass.IsFirstCardDisp;
        }

        //================================================================
        //================================================================

        /// <summary>
        /// デッキ選択完了
        /// </summary>
        public void DeckSelectComplete()
        {
            // Re-applies the room UI's current deck, switches the deck button to view mode, and
            // then tears down the builder.
            _roomUIClass.SetDeckData(_roomUIClass.GetDeckData());
            _roomUIClass.SetDeckButton(RoomSingleDeckUIBase.eButtonMode.TwoPickDeckView);
            Destroy();
        }

        #region//=====在籍処理
        // 相手イベント在籍
        public void OnEnemyExitRoom()
        {
            // Without a connection there is nothing to update.
            if (RoomBase.ConnectController == null)
            {
                return;
            }

            if (RoomBase.ConnectController.IsTwoPick)
            {
                // Mid-creation, any pending setup is cancelled and dialogs are closed. A notice is
                // shown and the builder is torn down.
                if (DeckCreateFlag)
                {
                    StopInit();
                    _roomUIClass.CloseAllDialog();
                    _roomUIClass.CreateDialog(Data.SystemText.Get("Common_0021"), Data.SystemText.Get("RoomBattle_0048"), null);
                    Destroy();
                }

                // Whether or not a deck was being built, the count is zeroed in both the UI and
                // the target player. The deck button also goes back to create mode.
                _roomUIClass.UpdateDeckCreateNumber(0);
                RoomBase.ConnectController.OwnCtrl.Target.DeckCreateNumber = 0;
                _roomUIClass.SetDeckButton(RoomSingleDeckUIBase.eButtonMode.TwoPickDeckCreate);
                _roomUIClass.CardDetail.Hide();
                _roomUIClass.DeckViewClose();
            }
        }

        // 自分イベント在籍
        public void OnMyExitRoom()
        {
            // Only acts while deck creation is in progress. Otherwise nothing was built to remove.
            if (DeckCreateFlag)
            {
                StopInit();
                // 2Dパーツ表示
                if (_cardSelectClass != null)
                {
                    _cardSelectClass.UiCardList.SetActive(false);
                    if (_cardSelectClass.UiCardDetail != null)
                    {
                        _cardSelectClass.UiCardDetail.gameObject.SetActive(false);
                    }
                }
                Destroy();
            }
        }
        #endregion

        /// <summary>
        /// This parameterless Destroy is this class's own teardown. The Destroy(gameObject) calls
        /// inside it are Unity's Object.Destroy.
        /// </summary>
        protected void Destroy()
        {
            isCreateObject = false;
            // Card list and detail are hidden only when a class-select view exists, since that
            // marks that CreateGameObject ran.
            if (_classSelectClass != null)
            {
                _roomUIClass.UiCardList.SetActive(false);
                if (_roomUIClass.CardDetail != null)
                {
                    _roomUIClass.CardDetail.Hide();
                }

                Destroy(_classSelectClass.gameObject);
            }
            if (_cardSelectClass != null)
            {
                Destroy(_cardSelectClass.gameObject);
            }

            // 上のルームID
            this._roomUIClass.RoomIDBaseObject.transform.parent = _roomUIClass.transform;
            this._roomUIClass.RoomIDBaseObject.transform.localPosition = _defaultRoomIdPosition;
            this._roomUIClass.RoomIDBaseObject.SetActive(false);
            this._roomUIClass.RoomIDBaseObject.SetActive(true);
            // The panel is reactivated before fading in, because InitCoroutine deactivated it.
            _roomUIClass.RoomBasePanel.gameObject.SetActive(true);
            TweenAlpha.Begin(_roomUIClass.RoomBasePanel.gameObject, IN_FADE_TIME, 1.0f);
            TweenAlpha.Begin(_RootObject, IN_FADE_TIME, 0.0f);
            // フッター
            UIManager.GetInstance().ShowFooterMenu(true);

            DeckCreateFlag = false;
            // The handle is dropped, not stopped. The exit paths call StopInit before Destroy.
            _initCoroutine = null;
        }

        /// <summary>
        /// クラス決定
        /// </summary>
        /// <param name="inSelectedClassId"></param>
        protected void ClassDecide(int inSelectedClassId)
        {
            //　クラスIDとスキンを一応セットしておく
            SelectClassId = inSelectedClassId;
            // クラス情報設定
            if (!_isWatch)
            {
                // A player uses the skin from the character parameters for the chosen class.
                SelectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(SelectClassId).skin_id;
            }
            else
            {
                // 対戦観戦の場合デッキはやらないので使ってない情報
                int charaId = Data.TwoPickInfo.classInfo.selectedCharacterId;
                // A watcher uses the skin of the character recorded as selected in TwoPickInfo.
                SelectSkinId = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId).skin_id;
            }
            // カード作成開始
            CardSelectInit();
        }

        /// <summary>
        /// CardSelectの初期化
        /// </summary>
        public void CardSelectInit()
        {
            // Requires both views to exist. The class view is hidden, then the card view is shown
            // and initialised.
            _classSelectClass.gameObject.SetActive(false);
            _cardSelectClass.gameObject.SetActive(true);
            _cardSelectClass.Init();
        }

        /// <summary>
        /// デッキ作成状態を通知
        /// </summary>
        /// <param name="inDisp"></param>
        public void SetAliveCheck(ePlayer inPlayer, bool inDisp)
        {
            // インスタンスが作成されていない
            if (_mineAliveCheck == null || _enemyAliveCheck == null)
            {
                // Positions are only adjusted when both indicators exist.
                return;
            }

            GameObject checkObj;
            GameObject otherObj;

            // どっちか指定
            if (inPlayer == ePlayer.Mine)
            {
                checkObj = _mineAliveCheck;
                otherObj = _enemyAliveCheck;
                _mineAliveCheck.SetActive(inDisp);
            }
            else
            {
                checkObj = _enemyAliveCheck;
                otherObj = _mineAliveCheck;
                _enemyAliveCheck.SetActive(inDisp);
            }

            // もう一方が非表示なら邪魔しないので起動位置変更しない
            if (!otherObj.activeSelf)
            {
                // The other indicator is hidden, so this one takes the default height of -280.
                checkObj.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0);
            }
            else
            {
                // 後から非表示にする時、自薦している方もずらす
                if (!inDisp)
                {
                    otherObj.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_DEFAULT_Y, 0);
                }
                checkObj.transform.localPosition = new Vector3(0, ALIVE_CHECK_OBJECT_UP_Y, 0);
            }
        }

        /// <summary>
        /// Decksetの初期化を中断
        /// </summary>
        private void StopInit()
        {
            // Only a running setup is stopped. It then closes the loading overlays that the
            // coroutine would have closed itself.
            if (_initCoroutine != null)
            {
                StopCoroutine(_initCoroutine);
                _initCoroutine = null;
                // 今のシーンを終了
                UIManager.GetInstance().closeInSceneCenterLoading(true);
                RoomBase.FinishDiloagLoading();
            }
        }

        //================================================================
        //================================================================

        /// <summary>
        /// 自分が他人にカード送ったら相手のデッキカウント番号を更新
        /// </summary>
        /// <param name="inNumber"></param>
        public void EmitDeckCreateNumber(int inNumber)
        {
            _roomUIClass.EmitDeckCreateNumber(inNumber);
        }

        /// <summary>
        /// 2Pick観戦ボタン表示消去
        /// </summary>
        public void Set2PickWatchDeckButton(bool inDisp)
        {
            _roomUIClass.Set2PickWatchDeckButton(inDisp);

            // ダイアログ出てたら消す
            if (!inDisp)
            {
                // Hiding the watch button also closes any open card list or card detail.
                _roomUIClass.UiCardList.SetActive(false);
                _roomUIClass.CardDetail.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// カードを読み込む
        /// </summary>
        /// <param name="inCardList"></param>
        public void CardLoad( List<int> inCardList, bool isUiCardSet )
        {
            // Started on this component, so the load is tied to this object's lifetime rather than
            // the card-select view's.
            StartCoroutine( _cardSelectClass.CardLoad(inCardList, isUiCardSet) );
        }

        private void OnClickDeckReCreateButton()
        {
            // Seを再生する
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // Asks for confirmation through the room UI before a deck is rebuilt.
            _roomUIClass.DeckCreateCheckDialog();
        }

        /// <summary>
        /// デッキ作成終了(観戦者のみ)
        /// </summary>
        public void OnFinishDeckCreateForWatch()
        {
            // Tells the card-select view that a watched player's deck creation has ended.
            _cardSelectClass.FinishDeckCreateForWatch = true;
        }
    }
}
