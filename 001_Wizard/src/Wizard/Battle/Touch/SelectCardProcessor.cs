/*
 * Runs one pointer interaction on a single card, from press until release or cancellation, as an
 * ITouchProcessor. Start records whether the interaction is already cancelled. Update is called
 * repeatedly: it drags a player's hand card with the pointer and sets either the stop flag or the
 * release flag. CheckIsEnd reports the end once either flag is set, and End restores the UI and
 * returns the follow-up processor. Most checks branch on BattleMgrBase.UseCustomMouse, which
 * brings in the mouse start position, click and double-click events; the default mode looks only
 * at press and up.
 */
namespace Wizard.Battle.Touch
{
    using UnityEngine;
    using Wizard.Battle.UI;
    using Wizard.Battle.View;
    using Wizard.Battle.View.Vfx;
    using Wizard.Dialog.Setting;

    /// <summary>
    /// カード選択じの処理
    /// </summary>
    public class SelectCardProcessor : ITouchProcessor
    {
        /// <summary>
        /// 管理している対象カード
        /// </summary>
        protected readonly BattleCardBase _actCard;

        /// <summary>
        /// バトル管理
        /// </summary>
        protected readonly BattleMgrBase _battleManager;

        /// <summary>
        /// 入力管理
        /// </summary>
        protected readonly InputMgr _inputManager;

        /// <summary>
        /// 操作管理
        /// </summary>
        protected readonly OperateMgr _operateMgr;

        /// <summary>
        /// プレイヤー
        /// </summary>
        protected readonly BattlePlayer _battlePlayer;

        /// <summary>
        /// プレイヤーの表示用
        /// </summary>
        protected readonly BattlePlayerView _battlePlayerView;

        /// <summary>
        /// タッチ操作の管理
        /// </summary>
        private readonly TouchControl _touchControl;

        /// <summary>
        /// バトルシーンのUI格納
        /// </summary>
        private readonly BattleUIContainer _battleUIContainer;

        /// <summary>
        /// 操作の禁止フラグ
        /// </summary>
        private bool _stopSelectFlag;

        /// <summary>
        /// カードを離したフラグ
        /// </summary>
        private bool _isReleaseCard;

        /// <summary>
        /// カードが押下されているか
        /// </summary>
        private bool _isPressCard;

        /// <summary>
        /// PCのドラッグ検知距離の最小値[画素]
        /// </summary>
        private const float DRAG_DISTANCE_PC = 300f;

        /// <summary>
        /// Screen position of the mouse when the processor is constructed. It is read only in
        /// custom mouse mode, as the origin for the drag distance check in
        /// IsOverDragDistanceHandPlay.
        /// </summary>
        private Vector2 _mousePositionStart = Vector2.zero;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトル管理クラス</param>
        /// <param name="actCard">対象カード</param>
        /// <param name="inputMgr">入力管理</param>
        /// <param name="isPressCard">カードが押下されているか</param>
        public SelectCardProcessor(BattleMgrBase battleMgr, BattleCardBase actCard, InputMgr inputMgr, bool isPressCard)
        {
            this._battleManager = battleMgr;
            this._battlePlayer = battleMgr.BattlePlayer;
            this._battlePlayerView = this._battlePlayer.PlayerBattleView;
            this._operateMgr = battleMgr.OperateMgr;
            this._actCard = actCard;
            this._inputManager = inputMgr;
            this._touchControl = this._battleManager.TouchControl;
            this._battleUIContainer = this._battleManager.BattleUIContainer;
            this._isPressCard = isPressCard;
            _mousePositionStart = Input.mousePosition;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        /// <returns>演出</returns>
        public VfxBase Start()
        {
            // If a cancel condition already holds, CheckIsEnd reports true at once and End takes
            // the stop branch without Update ever moving the card.
            this._stopSelectFlag = this.IsCancel();

            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="dt">前フレームからの経過時間（秒）</param>
        /// <param name="camera">イベントを立てた地点のカメラ</param>
        /// <returns>演出</returns>
        public VfxBase Update(float dt, Camera camera)
        {
            // Cancellation removes the drag arrow and target lock-on and refreshes the turn-end
            // pulse before marking the stop, so End finds nothing left to tear down except a
            // custom-mouse hand card.
            if (this.IsCancel())
            {
                this._battlePlayerView.DragArrowStop(this._battleManager);
                this._battlePlayerView.ReleaseLockOnTarget();
                this._battlePlayerView.UpdateTurnEndPulseEffect();
                this._stopSelectFlag = true;
                return NullVfx.GetInstance();
            }

            if (BattleMgrBase.UseCustomMouse)
            {
                // Unlike a cancel, an open menu or lost window focus does not return early here,
                // so the rest of this Update still runs once before End.
                if (this._battlePlayerView.IsMenuOpen || !BattleMgrBase.GetIns().HasFocus)
                {
                    this._stopSelectFlag = true;
                }
            }

            var mousePos = Input.mousePosition;
            // The z value is the distance from the camera that ScreenToWorldPoint uses, so the
            // dragged card is placed on a plane at that depth.
            var orgPos = new Vector3(mousePos.x, mousePos.y, 1.5f);

            if (this.IsContinueSelection())
            {
                // In any of these states the frame is skipped without touching the flags, so the
                // processor simply keeps waiting.
                if (this._battlePlayerView.IsFieldDetailOn()
                    || this._battlePlayerView.IsSelecting
                    || !this._battleManager.BattlePlayer.IsSelfTurn
                    || this._actCard.IsOnDraw)
                {
                    return NullVfx.GetInstance();
                }

                // 手札操作
                if (this._actCard.IsPlayer && this._actCard.IsInHand)
                {
                    // Only a player's hand card that is already following the pointer is
                    // repositioned.
                    if (this._actCard.IsOnMove)
                    {
                        // UIを触ってしまったためにカードが移動したらUIを操作できない問題対策 2019.10.03
                        if (this._battleUIContainer.IsEnableMenu())
                        {
                            // Both the menu and the log button are restored unconditionally in
                            // End.
                            this._battleUIContainer.DisableMenu();
                            BattleLogManager.GetInstance().DisableButton();
                        }

                        var pos = this._battleManager.Camera.Camera.ScreenToWorldPoint(orgPos);
                        this._battlePlayerView.MoveCard(this._actCard, pos);

                        // The input has passed the general drag threshold but not the hand-play
                        // distance, so the card goes back to hand and the selected object is
                        // cleared; in custom mouse mode this also ends the processor.
                        if (!IsOverDragDistanceHandPlay() && this._inputManager.WentOverDrag)
                        {
                            this._touchControl.StopMovingHandCard(this._actCard);
                            EmitHandUtility.SendSelectObject(this._battleManager, null);
                            if (BattleMgrBase.UseCustomMouse)
                            {
                                _stopSelectFlag = true;
                            }
                        }
                    }
                    else if (this.IsOverDragDistanceHandPlay() && !this._touchControl.WillPlayCardFromHand(!BattleMgrBase.UseCustomMouse))
                    {
                        return NullVfx.GetInstance();
                    }
                }
            }
            else if (this.IsStopSelection())
            {
                // The alert is hidden here only in the default mode; in custom mouse mode it is
                // left for End to handle.
                if (!BattleMgrBase.UseCustomMouse)
                {
                    this.HideAlert();
                }
                this._battlePlayerView.DragArrowStop(this._battleManager);
                // Setting the release flag makes End decide between playing the card, returning it
                // and opening its detail.
                this._isReleaseCard = true;
            }

            return NullVfx.GetInstance();
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <returns>演出</returns>
        public virtual VfxWith<ITouchProcessor> End()
        {
            // Runs in every branch, undoing the menu and log button lock applied while a hand card
            // was being moved.
            BattleLogManager.GetInstance().EnableButton();
            this._battleUIContainer.EnableMenu();

            SequentialVfxPlayer vfxPlayer = SequentialVfxPlayer.Create();
            ITouchProcessor processor = null;

            // The stop flag takes precedence over the release flag, so a cancelled interaction
            // never plays the card even if it was also released.
            if (this._stopSelectFlag)
            {
                this._battlePlayerView.DragArrowStop(this._battleManager);
                this._battlePlayerView.ReleaseLockOnTarget();

                if (BattleMgrBase.UseCustomMouse)
                {
                    if (_actCard.IsInHand)
                    {
                        StopMovingHandCard();
                    }
                }
            }
            else if (this._isReleaseCard)
            {
                if (this._actCard.IsOnMove)
                {
                    // The card is first moved back from its current local position and rotation,
                    // and only then is it decided whether it is played.
                    this._battlePlayerView.MoveCardCancel(
                            this._actCard,
                            this._actCard.BattleCardView.GameObject.transform.localPosition,
                            this._actCard.BattleCardView.GameObject.transform.localRotation, false);

                    // Play happens when the card was dragged far enough or when the play shortcut
                    // is set to double click and one occurred; the new set-card processor is
                    // handed back through the return value.
                    if (this.OverDragDistancePlay() || this.UsePlayShortcutDoubleClick())
                    {
                        processor = this._touchControl.CreateSetCardProcessor(this._actCard);
                        EmitHandUtility.SendSelectObject(this._battleManager, null);
                    }
                    else if (this._actCard.IsPlayer && this._actCard.IsInHand)
                    {
                        // Otherwise a player's hand card is returned to hand, and the detail view
                        // may open if the detail shortcut is set to double click.
                        StopMovingHandCard();

                        if (this.UseDetailShortcutDoubleClick())
                        {
                            this.HideAlert();
                            // The second argument is whether the cursor is on the left half of
                            // the screen.
                            this._touchControl.StartOpenHandDetail(
                                this._actCard,
                                Input.mousePosition.x < Screen.width / 2f);
                        }
                    }
                }
            }
            else if (BattleMgrBase.UseCustomMouse)
            {
                // In custom mouse mode, ending with neither flag set still returns a hand card and
                // clears the selected object.
                if(_actCard.IsInHand)
                    StopMovingHandCard();
                EmitHandUtility.SendSelectObject(this._battleManager, null);
            }

            // The effect player is returned empty; processor stays null unless the card is being
            // played.
            return new VfxWith<ITouchProcessor>(vfxPlayer, processor);
        }

        public virtual bool CheckIsEnd()
        {
            // Either flag ends the processor; End then checks the stop flag first.
            return _isReleaseCard || _stopSelectFlag;
        }

        /// <summary>
        /// 手札による操作を止める
        /// </summary>
        private void StopMovingHandCard()
        {
            this._touchControl.StopMovingHandCard(this._actCard);
        }

        /// <summary>
        /// ALERTダイアログの処理
        /// </summary>
        private void HideAlert()
        {
            // While watching a battle the alert dialogue is left untouched.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                return;
            }

            this._battlePlayerView.HideAlertDialogue();
        }

        /// <summary>
        /// ダブルクリックでの詳細表示の利用判定
        /// </summary>
        /// <returns>ダブルクリックでの詳細表示の利用判定</returns>
        private bool UseDetailShortcutDoubleClick()
        {
            SettingBase.ShortcutDetail detailShortcut = SettingBase.ShortcutDetailPanel;
            // Both the panel setting and an actual double click from the input manager are
            // required.
            return detailShortcut == SettingBase.ShortcutDetail.DoubleClick && this._inputManager.IsDoubleClick();
        }

        /// <summary>
        /// ダブルクリックでの開始処理の利用判定
        /// </summary>
        /// <returns>ダブルクリックでの開始処理の利用判定</returns>
        private bool UsePlayShortcutDoubleClick()
        {
            SettingBase.Shortcut shortcut = SettingBase.ShortcutPlay;
            return shortcut == SettingBase.Shortcut.DoubleClick && this._inputManager.IsDoubleClick();
        }

        /// <summary>
        /// 指定のドラッグ距離を超えて、PCカスタムの場合はカードが一定の場所まで移動したかの判定
        /// </summary>
        /// <returns>手札プレイの開始判定</returns>
        private bool OverDragDistancePlay()
        {
            // Example: in custom mouse mode the drag passes the hand-play distance but the card's
            // local y is 250, which is not above 300, so the result is false and End returns the
            // card to hand instead of playing it.
            bool overDragDistance = this.IsOverDragDistanceHandPlay();
            if (BattleMgrBase.UseCustomMouse)
            {
                return overDragDistance
                       && this._actCard.BattleCardView.GameObject.transform.localPosition.y > DRAG_DISTANCE_PC;
            }

            return overDragDistance;
        }

        /// <summary>
        /// キャンセル判定
        /// </summary>
        /// <returns>キャンセル判定</returns>
        private bool IsCancel()
        {
            // Any one of these is enough to cancel: an open menu, a forced end, a disconnect, the
            // opponent's turn, or the quit dialog being shown.
            return this._battlePlayer.PlayerBattleView.IsMenuOpen
                   || this._battleManager.TouchControl.IsForceEnd
                   || this._battleManager.TouchControl.IsDisconnect
                   || !this._battlePlayer.IsSelfTurn
                   || UIManager.GetInstance().IsQuitDialog();
        }

        /// <summary>
        /// 処理継続判定
        /// </summary>
        /// <returns>処理継続判定</returns>
        private bool IsContinueSelection()
        {
            // In custom mouse mode, cards in play or class cards never continue and a double click
            // always ends continuation. A pressed card being dragged continues while it stays
            // under the drag threshold or once it reaches the hand-play distance; otherwise it
            // continues only while the input state is none. The default mode continues while the
            // pointer is pressed.
            if (BattleMgrBase.UseCustomMouse)
            {
                if (this._actCard != null)
                {
                    if (this._actCard.IsInplay || this._actCard.IsClass)
                    {
                        return false;
                    }
                }

                if (this._inputManager.IsDoubleClick())
                {
                    return false;
                }

                if (this._inputManager.IsDownMoved() && this._isPressCard)
                {
                    return !this._inputManager.WentOverDrag || this.IsOverDragDistanceHandPlay();
                }
                return this._inputManager.IsNone();
            }
            return this._inputManager.IsPress();
        }

        /// <summary>
        /// 処理停止判定
        /// </summary>
        /// <returns>処理停止判定</returns>
        private bool IsStopSelection()
        {
            // Checked only after IsContinueSelection is false. For a pressed card being dragged,
            // its condition is the exact complement of the continue case: past the drag threshold
            // but short of the hand-play distance.
            if (BattleMgrBase.UseCustomMouse)
            {
                if (this._actCard != null)
                {
                    if (this._actCard.IsInplay || this._actCard.IsClass)
                    {
                        return true;
                    }
                }

                if (this._inputManager.IsDownMoved() && this._isPressCard)
                {
                    return this._inputManager.WentOverDrag && !this.IsOverDragDistanceHandPlay();
                }
                // Up, click and double click all count as a release here, which is how a
                // double-click shortcut reaches End with the release flag set.
                return this._inputManager.IsUp() || this._inputManager.IsDoubleClick() || this._inputManager.IsClick();
            }
            return this._inputManager.IsUp();
        }

        /// <summary>
        /// ドラッグ量による手札プレイ判定
        /// </summary>
        private bool IsOverDragDistanceHandPlay()
        {
            // Custom mouse mode measures from the position captured at construction; the default
            // mode uses the input manager's own reference point.
            if (BattleMgrBase.UseCustomMouse)
            {
                return _inputManager.IsOverDragDistanceHandPlay(_mousePositionStart);
            }

            return _inputManager.IsOverDragDistanceHandPlay();
        }
    }
}
