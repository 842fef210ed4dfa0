/*
 * Runs a network battle for a viewer rather than a player. It builds watch-specific touch, data,
 * receiver and operation objects on top of NetworkBattleManagerBase, and it empties the hooks that
 * would send turns or block input. Received retire, special-win and finish results are replayed as
 * end-of-battle effects. Two checkers, one for the viewer's own connection and one for a
 * competitor leaving the room, open a shared dialog whose OK button ends the battle, returns to
 * MyPage and clears the room info. A hand card selected by either side is lifted or lowered by 45
 * local units through queued vfx, and it is moved back when played, destroyed, banished, returned
 * or metamorphosed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Wizard;
using static Wizard.Data;
using Wizard.RoomMatch;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

public class NetworkWatchBattleMgr : NetworkBattleManagerBase
{
    /// <summary>
    /// Created in SetUpDisconnectCheck; its OnDisp and OnErase events drive StartWatcherDisconnect.
    /// </summary>
    public WatcherDisconnectChecker watcherDisconnectChecker;
    /// <summary>
    /// Started from OpponentDisconnectCallback and finished from OpponentAliveCallback, so it only
    /// runs while the opponent is reported disconnected; it drives StartCompetitorLeave.
    /// </summary>
    public WatcherLeaveChecker watcherLeaveChecker;

    /// <summary>
    /// Shared by both checker dialogs, so an erase from either checker closes whichever dialog was
    /// stored last.
    /// </summary>
    public DialogBase disconnectDialog;

    /// <summary>
    /// Copied from GameMgr's watch setting in the constructor and cleared again in
    /// DisposeBattleGameObj.
    /// </summary>
    public bool IsHandCardInvisible;

    /// <summary>
    /// Current selection for each side; null means that side has no lifted card. Set and cleared by
    /// ToggleSelectHandCardMove.
    /// </summary>
    private SelectObjectHandCard _cardSelectedByOwner;
    private SelectObjectHandCard _cardSelectedByGuest;

    /// <summary>
    /// Stays false when RoomBase has no connect controller; it decides which MyPage menu index the
    /// viewer returns to.
    /// </summary>
    private bool _isConventionWatch;

    /// <summary>
    /// Latched by the first FinishBattleSend so that any later call does nothing.
    /// </summary>
    protected bool isResultDone;

    /// <summary>
    /// Order matters: TouchControl must exist before OperateMgr receives it, and networkBattleData
    /// is built before the setup card event and CreateOperateReceive, which both take it.
    /// SetUpDisconnectCheck is virtual and called last, so a derived override runs before the
    /// derived constructor body.
    /// </summary>
    public NetworkWatchBattleMgr(Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
    {
        TouchControl = new WatchTouchControl(this, _battleCamera, _backGround);
        OperateMgr.SetTouchControl(TouchControl);
        networkBattleData = new NetworkWatchBattleData(this);
        networkReceiver = new NetworkWatchBattleReceiver(this);
        _networkBattleSetupCardEventBase = new NetworkWatchBattleSetupCardEvent(this, RegisterActionManager, networkBattleData);

        recoveryToDispChecker = new RecoveryToDispChecker();

        // CreateOperateReceive is virtual; the default builds a WatchOperateReceive from the
        // OperateMgr and networkBattleData already set.
        OperateReceive = CreateOperateReceive();

        //  相手の切断中演出
        opponentDisconnectToDispChecker.OnDisp += () => DispOpponentDisconnect(true);
        opponentDisconnectToDispChecker.OnErase += () => DispOpponentDisconnect(false);

        //  切断中のタッチ処理停止、演出
        disconnectToDispChecker.OnDisp += () => ControlDisconnectOffTouchAndView(true);
        disconnectToDispChecker.OnErase += () => ControlDisconnectOffTouchAndView(false);

        //  ゲームが終わるタイミングでのインターバルチェック停止
        BattleFinishToStopIntervalChecker();

        // The global flag is read and reset at once, so it applies only to the battle that
        // consumes it.
        IsHandCardInvisible = GameMgr.GetIns().IsWatchHandInvisible;
        GameMgr.GetIns().IsWatchHandInvisible = false;

        // Without a controller, _isConventionWatch keeps false and MyPageReturnIndex gives 2.
        RoomConnectController controller = RoomBase.ConnectController;
        if (null != controller)
        {
            _isConventionWatch = controller.IsConvention;
        }

        SetUpDisconnectCheck();
    }

    private int MyPageReturnIndex
    {
        get
        {
            // Example: a convention watch returns to menu 3; any other watch returns to menu 2,
            // which also triggers GoToRoomMatch after the scene change.
            return !_isConventionWatch ? 2 : 3;
        }
    }

    protected override void OpponentAliveCallback()
    {
        base.OpponentAliveCallback();

        // The leave check is only needed while the opponent is away, so it is ended when the
        // opponent comes back.
        watcherLeaveChecker.FinishChecker();
    }

    protected override void OpponentDisconnectCallback()
    {
        base.OpponentDisconnectCallback();

        // Pairs with the FinishChecker call in OpponentAliveCallback.
        watcherLeaveChecker.StartCheckerIfNotStarted();
    }

    /// <summary>
    /// Left empty so a disconnect never blocks the viewer's touch or view.
    /// </summary>
    protected override void ControlDisconnectOffTouchAndView(bool flag)
    {
        //  ViewerなのでOFFしない
    }

    public override void DisposeBattleGameObj()
    {
        base.DisposeBattleGameObj();

        // Stopping every coroutine on the BattleCoroutine instance also ends a field build started
        // through it, such as PlazField's.
        BattleCoroutine.GetInstance().StopAllCoroutines();

        // The null checks cover disposal before the checkers exist, or a derived
        // SetUpDisconnectCheck that left them unset.
        if (null != watcherDisconnectChecker)
        {
            watcherDisconnectChecker.FinishChecker();
        }

        if (null != watcherLeaveChecker)
        {
            watcherLeaveChecker.FinishChecker();
        }

        IsHandCardInvisible = false;
    }

    /// <summary>
    /// Virtual so a derived manager can set up other checkers. Each checker's OnDisp shows the
    /// dialog and its OnErase closes it; the leave checker also gets this manager through
    /// SetBattleMgr.
    /// </summary>
    protected virtual void SetUpDisconnectCheck()
    {
        //  切断検出用
        watcherDisconnectChecker = new WatcherDisconnectChecker();
        watcherDisconnectChecker.OnDisp += () => StartWatcherDisconnect(true);
        watcherDisconnectChecker.OnErase += () => StartWatcherDisconnect(false);

        //  check whether competitor leave the room
        watcherLeaveChecker = new WatcherLeaveChecker();
        watcherLeaveChecker.SetBattleMgr(this);
        watcherLeaveChecker.OnDisp += () => StartCompetitorLeave(true);
        watcherLeaveChecker.OnErase += () => StartCompetitorLeave(false);
    }

    //  遷移パラメータ取得
    private UIManager.ChangeViewSceneParam GetMyPageReturnParam()
    {
        // MyPageMenuIndex follows MyPageReturnIndex, and the card cut-in motion is always skipped.
        UIManager.ChangeViewSceneParam changeViewSceneParam = new UIManager.ChangeViewSceneParam();
        changeViewSceneParam.MyPageMenuIndex = MyPageReturnIndex;
        changeViewSceneParam.IsCutCardMotion = true;    //  カットイン廃止
        // Only the non-convention return, index 2, goes on to room match, and only after the view
        // change has finished.
        if (MyPageReturnIndex == 2)
        {
            //  観戦から観戦で戻る場合は 遷移後にボタンを作成
            changeViewSceneParam.OnFinishChangeView = delegate ()
            {
                MyPageMenu.Instance.GoToRoomMatch();
            };
        }

        return changeViewSceneParam;
    }

    //  切断を検出した時の処理
    private void StartWatcherDisconnect(bool flag)
    {
        // The checker is stopped first, whether the dialog is being shown or erased.
        watcherDisconnectChecker.StopChecker();

        if (flag)
        {
            BattleUIContainer.ButtonControl.HideBattleMenu(false);

            // ダイアログ表示後の操作を受け付けないように設定
            disconnectDialog = UIManager.GetInstance().CreateDialogClose(true);
            disconnectDialog.SetSize(DialogBase.Size.M);
            disconnectDialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
            disconnectDialog.SetText(Data.SystemText.Get("RoomBattle_0049"), false);
            disconnectDialog.AddButton(DialogBase.ButtonType.OK, true);
            disconnectDialog.SetPanelDepth(6000); // 上記OK/CLOSEボタンの上に表示するように、depthの値を大きくしておく
            disconnectDialog.SetFadeButtonEnabled(false);
            // OK starts BattleEnd as a UIManager coroutine, which changes to MyPage with
            // GetMyPageReturnParam when it calls back. DestroyMyRoomInfo runs as soon as
            // StartCoroutine returns, before BattleEnd has necessarily finished.
            disconnectDialog.onPushButton1 += () =>
            {
                UIManager.GetInstance().StartCoroutine(GetBattleControl().BattleEnd(() =>
                {
                    UIManager.ChangeViewSceneParam changeViewSceneParam = GetMyPageReturnParam();
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, changeViewSceneParam);
                }));

                //  観戦対象を離脱状態にする
                RoomBase.DestroyMyRoomInfo();
            };
        }
        else if (null != disconnectDialog)
        {
            // Erase only closes a dialog that is still stored; if the field is null there is
            // nothing to close.
            disconnectDialog.Close();
            disconnectDialog = null;
        }
    }

    //  対戦相手がルームから抜けた時の処理。
    private void StartCompetitorLeave(bool flag)
    {
        // Stopped first in both branches, as in StartWatcherDisconnect.
        watcherLeaveChecker.StopChecker();

        if (flag)
        {
            BattleUIContainer.ButtonControl.HideBattleMenu(false);

            // ダイアログ表示後の操作を受け付けないように設定
            disconnectDialog = UIManager.GetInstance().CreateDialogClose(true);
            disconnectDialog.SetSize(DialogBase.Size.M);
            disconnectDialog.SetTitleLabel(Data.SystemText.Get("Common_0021"));
            // Same dialog as StartWatcherDisconnect except for the message key, and it is kept in
            // the same disconnectDialog field.
            disconnectDialog.SetText(Data.SystemText.Get("RoomBattle_0098"), false);
            disconnectDialog.AddButton(DialogBase.ButtonType.OK, true);
            disconnectDialog.SetPanelDepth(6000); // 上記OK/CLOSEボタンの上に表示するように、depthの値を大きくしておく
            disconnectDialog.SetFadeButtonEnabled(false);
            disconnectDialog.onPushButton1 += () =>
            {
                UIManager.GetInstance().StartCoroutine(GetBattleControl().BattleEnd(() =>
                {
                    UIManager.ChangeViewSceneParam changeViewSceneParam = GetMyPageReturnParam();
                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, changeViewSceneParam);
                }));

                //  観戦対象を離脱状態にする
                RoomBase.DestroyMyRoomInfo();
            };
        }
        else if (null != disconnectDialog)
        {
            disconnectDialog.Close();
            disconnectDialog = null;
        }
    }

    /// <summary>
    /// Empty, so the viewer does no first-recovery setting.
    /// </summary>
    protected override void FirstRecoverySetting()
    {
    }

    /// <summary>
    /// Empty, so skill targets are not restored during recovery.
    /// </summary>
    public override void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards)
    {
    }

    protected override int CreateBackgroundId()
    {
        // The field id is taken from the network user info data.
        return GameMgr.GetIns().GetNetworkUserInfoData().GetFieldId();
    }

    /// <summary>
    /// Empty, so the battle menu buttons keep whatever visibility they already have.
    /// </summary>
    public override void SetBattleMenuBtnVisibility()
    {
    }

    public override void StartOpening(int FirstAttack)
    {
        base.StartOpening(FirstAttack);

        // After the base opening, the turn-end button is forced off and disabled, and the turn
        // timer is replaced by a watch version that is given this same button.
        TurnEndButtonUI turnEndButtonUI = BattlePlayer.PlayerBattleView.TurnEndButtonUI;
        turnEndButtonUI._isButtonForcedOff = true;
        turnEndButtonUI.DisableButton();

        turnEndTimeController = new WatchTurnEndTimeController(this, BattlePlayer, turnEndButtonUI);

        // Only admin watching also shows the skill side log.
        if (GameMgr.GetIns().IsAdminWatch)
        {
            ESelectSkillSideLog.SetActive(true);
        }
    }

    protected override void SetupEvent()
    {
        base.SetupEvent();
    }

    /// <summary>
    /// Empty, so no turn end is sent from this view.
    /// </summary>
    public override void SendTurnEnd()
    {
    }

    /// <summary>
    /// Left empty so a spectator never sends a turn start.
    /// </summary>
    public override void SendTurnStart()
    {
    }

    /// <summary>
    /// Adds viewer-side handlers after the base ones. Playing a card snaps any selection of it back
    /// at once, while destroy, banish, return and metamorphose queue an animated move back.
    /// </summary>
    public override void SetupCardEvent(BattleCardBase card)
    {
        base.SetupCardEvent(card);

        card.OnPlay += () => {
            // スペルブースターが0になっても、
            // 手札見えないオプション有効の観戦者からは
            // スペルブースターのカウントが見えるままだったので、
            // 明示的に非アクティブにしておく
            if (card.HasSpellCharge)
            {
                // Looked up by child name; if the child is missing, this step is skipped.
                GameObject spellBoostCount = card.BattleCardView.GetChild("SpellBoostCount");
                if (null != spellBoostCount)
                {
                    spellBoostCount.SetActive(false);
                }
            }
            
            ResetPositionHandCard(card);

            // NullVfx means nothing is queued for play, because the position reset above has
            // already happened.
            return NullVfx.GetInstance();
        };

        card.OnDestroy += CreateVfxResetPositionByCardBase;
        card.OnBanish += CreateVfxResetPositionByCardBase;
        card.OnReturnCard += CreateVfxResetPositionByCardBase;
        card.OnMetamorphose += CreateVfxResetPositionByCardBase;
    }

    /// <summary>
    /// Checks both sides independently and snaps the card's wrap object back to the position
    /// captured at selection, with no tween.
    /// </summary>
    private void ResetPositionHandCard(BattleCardBase card)
    {
        if ((null != _cardSelectedByOwner) && (card == _cardSelectedByOwner.CardBase))
        {
            _cardSelectedByOwner.ResetOriginalPosition();
        }

        if ((null != _cardSelectedByGuest) && (card == _cardSelectedByGuest.CardBase))
        {
            _cardSelectedByGuest.ResetOriginalPosition();
        }
    }

    /// <summary>
    /// The owner's selection is checked before the guest's, and at most one reset move is
    /// registered. A card selected by neither side gives an empty ParallelVfxPlayer.
    /// </summary>
    public VfxBase CreateVfxResetPositionByCardBase(BattleCardBase card, SkillProcessor skill)
    {
        ParallelVfxPlayer vfxPlayer = ParallelVfxPlayer.Create();

        if ((null != _cardSelectedByOwner) && (_cardSelectedByOwner.CardBase == card))
        {
            vfxPlayer.Register(_cardSelectedByOwner.CreateVfxResetPos());
        }
        else if ((null != _cardSelectedByGuest) && (_cardSelectedByGuest.CardBase == card))
        {
            vfxPlayer.Register(_cardSelectedByGuest.CreateVfxResetPos());
        }

        return vfxPlayer;
    }

    /// <summary>
    /// A null selectedCard deselects that side: the field is cleared before the reset move is
    /// queued, so a second null call finds nothing to reset. A non-null card is lifted. Example:
    /// the owner selects A, then B, which queues a reset of A and then a lift of B; selecting B
    /// again returns early with nothing queued.
    /// </summary>
    public void ToggleSelectHandCardMove(BattleCardBase selectedCard, bool isOwner)
    {
        if (null == selectedCard)
        {
            SelectObjectHandCard selectedCardData = null;

            if (isOwner)
            {
                selectedCardData = _cardSelectedByOwner;
                _cardSelectedByOwner = null;
            }
            else
            {
                selectedCardData = _cardSelectedByGuest;
                _cardSelectedByGuest = null;
            }

            if (null != selectedCardData)
            {
                VfxMgr.RegisterSequentialVfx(selectedCardData.CreateVfxResetPos());
            }
        }
        else
        {
            // If the selecting side is on its own turn, any current slide is cancelled before the
            // card moves.
            if (BattleMgrBase.GetIns().GetBattlePlayer(isOwner).IsSelfTurn)
            {
                SlideObjectReceiveCtrl.CancelSlide();
            }

            if (isOwner)
            {
                if (null != _cardSelectedByOwner)
                {
                    if (_cardSelectedByOwner.CardBase == selectedCard)
                    {
                        return;
                    }

                    VfxMgr.RegisterSequentialVfx(_cardSelectedByOwner.CreateVfxResetPos());
                }

                // The new selection captures the card's current local position as its rest
                // position when it is built, before its lift move is queued.
                _cardSelectedByOwner = new SelectObjectHandCard(selectedCard, isOwner);
                VfxMgr.RegisterSequentialVfx(_cardSelectedByOwner.CreateVfxSelectMove());
            }
            else
            {
                if (null != _cardSelectedByGuest)
                {
                    if (_cardSelectedByGuest.CardBase == selectedCard)
                    {
                        return;
                    }

                    VfxMgr.RegisterSequentialVfx(_cardSelectedByGuest.CreateVfxResetPos());
                }

                // Mirrors the owner branch for the guest side, which moves the card down instead
                // of up.
                _cardSelectedByGuest = new SelectObjectHandCard(selectedCard, isOwner);
                VfxMgr.RegisterSequentialVfx(_cardSelectedByGuest.CreateVfxSelectMove());
            }
        }
    }

    public override void SetupBattlePlayersEvent()
    {
        base.SetupBattlePlayersEvent();

        // The retire handler is added after the base player events are set up.
        SetUpRetireEvent();
    }

    protected virtual void SetUpRetireEvent()
    {
        // On retire, the battle ends into MyPage, the menu switches to MyPageReturnIndex, and room
        // match is entered only for index 2; the menu steps are skipped if no MyPageMenu instance
        // exists. DestroyMyRoomInfo runs right after BattleEnd is called.
        BattlePlayer.PlayerBattleView.OnRetire += () => {
            GetBattleControl().BattleEnd(UIManager.ViewScene.MyPage, () =>
            {
                if (MyPageMenu.Instance != null)
                {
                    MyPageMenu.Instance.ChangeMenu(MyPageReturnIndex, false);
                    if (MyPageReturnIndex == 2)
                    {
                        MyPageMenu.Instance.GoToRoomMatch();
                    }
                }
            });

            //  観戦対象を離脱状態にする
            RoomBase.DestroyMyRoomInfo();
        };
    }

    public override VfxBase StartBattle()
    {
        // Queues only the change to the main phase.
        SequentialVfxPlayer vfxPlayer = SequentialVfxPlayer.Create();
        vfxPlayer.Register(ChangePhase(PhaseCreator.CreateMainPhase()));
        return vfxPlayer;
    }

    protected override NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
    {
        // The watch collection shares the networkBattleData built in the constructor.
        return new WatchOperationCollection(this, OperateMgr, receivedData, networkBattleData, isPlayer);
    }

    protected override bool IsOperateReceiveCheck()
    {
        // Returns true unconditionally, so the operate receive check is always on for this
        // manager.
        return true;
    }

    public override void ReceiveRetire(bool isWin)
    {
        // The retire code is recorded first, so a later FinishBattleSend finds a non-Default code
        // and takes the retire branch.
        if (isWin)
        {
            JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireWin;

            SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.WIN);
            FinishBattleEffect(true);
        }
        else
        {
            JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireLose;

            SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.LOSE);
            FinishBattleEffect(true);
        }
    }

    public override void ReceiveSpecialWin(bool isWin)
    {
        // Sets the special code, then queues the game end through FinishBattleSpecialEffect with
        // WIN or LOSE.
        if (isWin)
        {
            JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.SpecialWin;

            FinishBattleSpecialEffect(BATTLE_RESULT_TYPE.WIN);
        }
        else
        {
            JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.SpecialLose;

            FinishBattleSpecialEffect(BATTLE_RESULT_TYPE.LOSE);
        }
    }

    protected override void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log, bool isWin = false, bool isNotRetry = false)
    {
        // Only the first call gets through. A code already received is kept. Otherwise
        // JudgeCurrentFinishStatus decides, and if that still gives Default, the result is
        // trace-logged and isWin picks DisconnectWin or DisconnectLose.
        if (!isResultDone)
        {
            isResultDone = true;

            if (NetworkBattleReceiver.RESULT_CODE.Default == JudgeResultReceiveCode)
            {
                JudgeResultReceiveCode = JudgeCurrentFinishStatus();

                if (NetworkBattleReceiver.RESULT_CODE.Default == JudgeResultReceiveCode)
                {
                    LocalLog.AccumulateLastTraceLog("FinishBattleSend NotStatus" + isWin);
                    if (isWin)
                    {
                        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectWin;
                    }
                    else
                    {
                        JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectLose;
                    }
                }
            }

            // Disconnect, first-card, turn-end, turn-start and retire results queue the losing
            // class's death before the end sequence. Life, deck-out, max-turn and special results
            // queue only the end sequence. No contest and invalid show the consistency result. A
            // code that no case matches does nothing, but isResultDone stays set.
            switch (JudgeResultReceiveCode)
            {
                case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
                case NetworkBattleReceiver.RESULT_CODE.FirstcardWin:
                case NetworkBattleReceiver.RESULT_CODE.TurnendWin:
                case NetworkBattleReceiver.RESULT_CODE.TurnstartWin:
                case NetworkBattleReceiver.RESULT_CODE.RetireWin:
                    {
                        //  SEの演奏中にシーンを切り替えると音が消えるので
                        //  消えないように最後の演出で切り替える
                        RegisterDestryoy(false);

                        // Registered after the death vfx in the sequential queue, so the end
                        // sequence follows it.
                        VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
                        {
                            InitiateGameEndSequence(true);
                        }));
                    }
                    break;

                case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
                case NetworkBattleReceiver.RESULT_CODE.FirstcardLose:
                case NetworkBattleReceiver.RESULT_CODE.TurnendLose:
                case NetworkBattleReceiver.RESULT_CODE.TurnstartLose:
                case NetworkBattleReceiver.RESULT_CODE.RetireLose:
                    {
                        // On a loss, the player's own class is the one destroyed.
                        RegisterDestryoy(true);

                        VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
                        {
                            InitiateGameEndSequence(false);
                        }));
                    }
                    break;

                case NetworkBattleReceiver.RESULT_CODE.MaxTurnLose:
                case NetworkBattleReceiver.RESULT_CODE.LifeLose:
                case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
                case NetworkBattleReceiver.RESULT_CODE.SpecialLose:
                    VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
                    {
                        InitiateGameEndSequence(false);
                    }));
                    break;

                case NetworkBattleReceiver.RESULT_CODE.LifeWin:
                case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
                case NetworkBattleReceiver.RESULT_CODE.SpecialWin:
                    VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
                    {
                        InitiateGameEndSequence(true);
                    }));
                    break;
                
                case NetworkBattleReceiver.RESULT_CODE.NoContest:
                case NetworkBattleReceiver.RESULT_CODE.Invalid:
                    {
                        // These codes go through FinishBattleEffect with false rather than the end
                        // sequence.
                        SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.CONSISTENCY);

                        FinishBattleEffect(false);
                    }
                    break;
            }

        }
    }

    protected void RegisterDestryoy(bool isPlayer)
    {
        // A class with life 0 or lower is skipped. Example: a class with life 3 is flagged as
        // destroyed by the killer and gets DeadClass queued with the current finish type; a class
        // with life 0 gets nothing queued.
        BattleCardBase card = GetBattlePlayer(isPlayer).Class;

        if (card.Life >= 1)
        {
            card.FlagCardAsDestroyedByKiller();

            FINISH_TYPE finishType = GetFinishTypeByStatus();
            VfxMgr.RegisterSequentialVfx(DeadClass(isPlayer, finishType));
        }
    }

    public void FinishBattleSpecialEffect(BATTLE_RESULT_TYPE battleResult)
    {
        // WIN and CONSISTENCY end as the player side and LOSE as the other side; any other value
        // keeps the initial true. CONSISTENCY first marks the result control as a consistency
        // finish.
        bool isPlayer = true;

        switch (battleResult)
        {
            case BATTLE_RESULT_TYPE.WIN:
                {
                    isPlayer = true;
                }
                break;

            case BATTLE_RESULT_TYPE.LOSE:
                {
                    isPlayer = false;
                }
                break;

            case BATTLE_RESULT_TYPE.CONSISTENCY:
                {
                    BattleResultControl.SetBattleFinishConsistency();

                    isPlayer = true;
                }
                break;
        }

        // The lambda reads isPlayer when the vfx runs, after the switch has set it.
        VfxMgr.RegisterSequentialVfx(InstantVfx.Create(() =>
        {
            InitiateGameEndSequence(isPlayer);
        }));
    }

    protected virtual OperateReceive CreateOperateReceive()
    {
        // Called from the constructor; a derived manager can override it to supply another operate
        // receiver.
        return new WatchOperateReceive(this, RegisterActionManager, OperateMgr, networkBattleData);
    }

    /// <summary>
    /// Holds one selected hand card with its rest position and its lifted local position.
    /// </summary>
    private class SelectObjectHandCard
    {
        /// <summary>
        /// Lift distance in local units along y.
        /// </summary>
        private const float SELECT_CARD_MOVE_POS_Y = 45f;

        private Vector3 OriginalPos;
        private Vector3 SelectedPos;

        public SelectObjectHandCard(BattleCardBase cardBase, bool isOwner)
        {
            CardBase = cardBase;

            // Captured once here; later moves of the card do not update it. Example: a rest y of 0
            // gives a selected y of 45 for the owner and -45 for the guest.
            OriginalPos = cardBase.BattleCardView.CardWrapObject.transform.localPosition;
            if (isOwner)
            {
                SelectedPos = new Vector3(OriginalPos.x, OriginalPos.y + SELECT_CARD_MOVE_POS_Y, OriginalPos.z);
            }
            else
            {
                SelectedPos = new Vector3(OriginalPos.x, OriginalPos.y - SELECT_CARD_MOVE_POS_Y, OriginalPos.z);
            }
        }

        public BattleCardBase CardBase { get; private set; }

        public VfxBase CreateVfxSelectMove()
        {
            return CreateVfxMoveHandCard(CardBase.BattleCardView.CardWrapObject, SelectedPos);
        }

        public VfxBase CreateVfxResetPos()
        {
            return CreateVfxMoveHandCard(CardBase.BattleCardView.CardWrapObject, OriginalPos);
        }

        public void ResetOriginalPosition()
        {
            // Snaps into place instantly, unlike CreateVfxResetPos, which tweens.
            CardBase.BattleCardView.CardWrapObject.transform.localPosition = OriginalPos;
        }

        private VfxBase CreateVfxMoveHandCard(GameObject cardObj, Vector3 position)
        {
            // The tween starts only when the vfx runs, so the queue controls when it starts. A
            // card object that Unity has destroyed by then compares equal to null and is skipped.
            // The move takes 0.2 seconds in local space.
            InstantVfx result = InstantVfx.Create(() =>
            {
                if (cardObj == null)
                    return;

                iTween.MoveTo(cardObj, iTween.Hash(
                    "position", position,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutExpo
                ));
            });

            return result;
        }
    }
}
