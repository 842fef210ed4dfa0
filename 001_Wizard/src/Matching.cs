/*
 * Runs online-battle matchmaking in stages: a matching request, handled by a subclass's
 * DoMatching, repeats until the server returns a battle id. The class then creates a realtime
 * battle agent, connects it, sends InitBattle and exchanges Matched messages with the opponent,
 * loads the battle scene, emits Loaded, and enters the battle when BattleStart arrives. Every
 * coroutine runs on a hidden GameObject made in the constructor, so DestroyCoroutineObject stops
 * them all at once. A single timeout coroutine is restarted with a different length at each stage.
 * Failures end in TimeOutAction or the error dialogs, which call DisConnect before showing
 * anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using static Wizard.Data;

/// <summary>
/// Subclasses supply the matching request (DoMatching), the InitBattle URI, the finish task and the
/// scene and dialog overrides; the staging and timeouts live here.
/// </summary>
public class Matching
{
    #region Define
    /// <summary>
    /// FirstSetting passes FIRST and RetryDoMatchingCoroutine passes RETRY to DoMatching.
    /// </summary>
    public enum DO_MATCHING_LOG
    {
        TEST,
        FIRST,
        RETRY,
        DEBUG
    }

    /// <summary>
    /// DoMatchingResultSetting casts the server's matchingState into this enum, and
    /// OnFinishedDoMatching switches on it; values without a case fall to default, which neither
    /// retries nor reports an error.
    /// </summary>
    public enum DoMatchingResult
    {
        NONE = 0,

        RC_BATTLE_MATCHING_ILLEGAL = 3001, //GW認証不備（エラーハンドリング結合待ち）
        RC_BATTLE_MATCHING_RETRY = 3002,   //(一定時間(4秒以上)待って再送) ※対戦相手がマッチング中
        RC_BATTLE_MATCHING_WAITING = 3003,   //(1秒待って再送)  ※対戦相手がまだ対戦対象になっていない（対戦準備中）
        RC_BATTLE_MATCHING_SUCCEEDED = 3004,   //検索完了
        RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR = 3005,   //(2秒以上待つ必要がある旨のエラー処理)
        RC_BATTLE_MATCHING_INIT = 3006,   //(1秒待って検索済みフラグを下ろして初期化(init:1)をつけて再送) ※前回のマッチング中にチジミフ切断の場合の特別処理
        RC_BATTLE_MATCHING_SUCCEEDED_OWNER = 3007,   //検索完了(オーナー)
        COLOSSEUM_BATTLE_MATCHING_RETRY = 3008, // 抜けてから再度マッチングまで時間を空ける必要がある旨（短時間に連続でマッチングさせない）

        /// <summary>
        /// No case in OnFinishedDoMatching handles this value, so it reaches default and only the
        /// running timeout can end the wait.
        /// </summary>
        RC_BATTLE_MATCHING_IN_BATTLE_PHASE = 3009

    }

    #endregion

    /// <summary>
    /// These are the matching type ids that IsMatchingTypeTwoPick accepts.
    /// </summary>
    private enum MatchingTypeValue
    {
        TWO_PICK_ARENA          = 11,
        TWO_PICK_ROOM           = 13,
        TWO_PICK_DRAFT_ROOM     = 14,
        TWO_PICK_COLOSSEUM      = 28,
        TWO_PICK_COLOSSEUM_ARENA = 29,
    }

    /// <summary>
    /// Set once StartBattleLoad begins loading data; it blocks a second load and decides which
    /// dialog and return route the error paths use.
    /// </summary>
    private bool _isStartBattleLoad = false;
    /// <summary>
    /// Set when CancelMatching is emitted; from then on, Retry requests from the server are
    /// ignored.
    /// </summary>
    private bool _isEmitCancelMatching = false;
    /// <summary>
    /// FirstSetting stores the chosen deck in these three fields in both the recovery and normal
    /// paths.
    /// </summary>
    protected int selectDeckID = 0;
    protected int selectDefaultDeckClassId = 0;
    protected bool isSelectDefaultDeck = false;
    /// <summary>
    /// Handle of KeepEmitMatched, which resends Matched(false) for a non-owner; it is stopped when
    /// the opponent's Matched arrives.
    /// </summary>
    private Coroutine _keepEmitMatchedCoroutine = null;
    /// <summary>
    /// The one active timeout; StartTimeOut replaces it and StopTimeOut clears it.
    /// </summary>
    private Coroutine _matchingTimeOutCoroutine = null;
    /// <summary>
    /// Pending delayed resend of DoMatching, cancelled at the start of each OnFinishedDoMatching.
    /// </summary>
    private Coroutine _doMatchingRetrySend = null;
    /// <summary>
    /// WaitToCancelMatching, started when Loaded is first emitted.
    /// </summary>
    private Coroutine _loadeadToCancelMatchingCoroutine = null;
    /// <summary>
    /// CheckTimeOutCancelMatching, started after CancelMatching is emitted.
    /// </summary>
    private Coroutine _cancelMatchingWaitCoroutine = null;
    /// <summary>
    /// RetryDelayLoaded, started when the server asks for Loaded again.
    /// </summary>
    private Coroutine _retryToLoadeadCoroutine = null;
    /// <summary>
    /// Seconds of wait, used for the first matching response and again after the node connection
    /// opens.
    /// </summary>
    private const int MATCHID_RECEIVE_WAIT_TIMER = 30;
    private const int LOADING_TIMER = 90;
    /// <summary>
    /// Seconds the owner waits after the InitBattle ack.
    /// </summary>
    private const int GAMESTART_MATCHING = 30;
    /// <summary>
    /// Number of failure callbacks from Connect after which CheckNetworkStatus gives up and calls
    /// TimeOutAction.
    /// </summary>
    public const int CONNECT_TRY_COUNT = 4;
    /// <summary>
    /// Seconds after the first Loaded emit before CancelMatching is sent if the battle has not
    /// started.
    /// </summary>
    private const int CANCEL_MATCHING_WAIT_TIMER = 25;
    /// <summary>
    /// Seconds after CancelMatching before TimeOutAction runs if the battle still has not started.
    /// </summary>
    private const int WAIT_CANCEL_MATCHING = 10;
    /// <summary>
    /// OnFailed maps every failure except CALL_API_RUNNING_AGAIN to this code before OnErrorAPI.
    /// </summary>
    protected const int CONNECT_ERROR_CODE = 12;
    /// <summary>
    /// Incremented by the failure callback given to Connect and compared with CONNECT_TRY_COUNT in
    /// CheckNetworkStatus.
    /// </summary>
    private int _connectFailCount = 0;
    /// <summary>
    /// Set by DisConnect so that a matching response arriving afterwards is dropped by
    /// OnFinishedDoMatching.
    /// </summary>
    private bool _isStopDoMatching = false;
    /// <summary>
    /// Cached so that several errors in a row fill one dialog instead of opening more.
    /// </summary>
    private DialogBase _errorDialog = null;
    /// <summary>
    /// Coroutines started by ConnectAPI; StopDomatchingAPICoroutine stops them all once matching
    /// succeeds.
    /// </summary>
    private List<Coroutine> _doMatchingAPICoroutineList = new List<Coroutine>();
    protected bool isGoBattle = false;
    public bool isDisplayCancelButton = true;
    public bool isOffViewAllEnable = true;
    /// <summary>
    /// Holds the latest matching result, written by DoMatchingResultSetting and read by
    /// OnFinishedDoMatching.
    /// </summary>
    protected DoMatchingResult doMatchingResultKind = DoMatchingResult.NONE;
    /// <summary>
    /// True until the first matching response arrives; that response swaps the fixed first timeout
    /// for the server's timeoutPeriod.
    /// </summary>
    private bool _isDomatchingReceiveFirstFlag = false;
    /// <summary>
    /// Label of the second button in ErrorDialog; subclasses can replace it.
    /// </summary>
    protected string errorDialogReturnText = Data.SystemText.Get("Battle_0414");
    /// <summary>
    /// Seconds from the server: the overall matching timeout and the wait before each retry.
    /// </summary>
    private int _doMatchingTimeoutPeriod;
    private int _doMatching_RetryPeriod;
    /// <summary>
    /// Battle id from a successful matching response, passed to Connect in CheckGameMgr.
    /// </summary>
    private string _doMatchingBattleId;
    /// <summary>
    /// Set on SUCCEEDED_OWNER. A non-owner keeps emitting Matched(false); the owner emits
    /// Matched(true) only when the opponent's Matched arrives.
    /// </summary>
    protected bool isOwner;

    #region Coroutine
    /// <summary>
    /// Every coroutine of this class runs on this object's component, so destroying it stops all of
    /// them together.
    /// </summary>
    private GameObject _coroutineObject = null;
    protected MonoBehaviour _coroutineMonoBehaviour = null;
    #endregion Coroutine

    /// <summary>
    /// Taken from the BattleStart message and handed to StartPreparedStartTimer in GotoBattle.
    /// </summary>
    private DateTime _battleStartDate;

    /// <summary>
    /// Event handlers are registered here only if an agent already exists at construction time.
    /// </summary>
    public Matching()
    {
        _coroutineObject = new GameObject("MatchingCoroutine");
        _coroutineObject.AddComponent<MatchingCoroutine>();
        // The new object has no other MonoBehaviour, so this returns the MatchingCoroutine that
        // was just added.
        _coroutineMonoBehaviour = _coroutineObject.GetComponent<MonoBehaviour>();

        if (Wizard.ToolboxGame.RealTimeNetworkBattle != null)
        {
            SettingRealTimeNetworkEvent();
        }
    }

    /// <summary>
    /// False when no battle manager exists; otherwise it mirrors the manager's IsRecovery flag.
    /// </summary>
    private bool _isRecovery
    {
        get
        {
            return BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().IsRecovery ? true : false;
        }
    }

    /// <summary>
    /// Returns true for ids 11, 13, 14, 28 and 29; for example, 12 returns false.
    /// </summary>
    public static bool IsMatchingTypeTwoPick(int type)
    {
        return  type == (int)MatchingTypeValue.TWO_PICK_ARENA ||
                type == (int)MatchingTypeValue.TWO_PICK_ROOM ||
                type == (int)MatchingTypeValue.TWO_PICK_DRAFT_ROOM ||
                type == (int)MatchingTypeValue.TWO_PICK_COLOSSEUM ||
                type == (int)MatchingTypeValue.TWO_PICK_COLOSSEUM_ARENA;
    }

    #region 初回設定
    /// <summary>
    /// Entry point. In recovery the matching API is skipped: the deck is stored, the battle loads
    /// directly and the timeout is cleared. Otherwise the per-attempt state is reset, the first
    /// request is sent with need_init 1, and a 30-second timeout starts.
    /// </summary>
    public virtual void FirstSetting(int classId, int selDeck, bool def, bool isRecovery = false)
    {
        // The finish task is set on a static field before any matching step runs, so it is ready
        // whichever path follows.
        RealTimeNetworkBattleAgent._finishTaskBase = GetBattleFinishTask();

        if (Wizard.ToolboxGame.RealTimeNetworkBattle != null)
        {
            Wizard.ToolboxGame.RealTimeNetworkBattle.InitCurrentMatchingStatus();
        }

        if (isRecovery)
        {
            isSelectDefaultDeck = def;
            selectDeckID = selDeck;
            selectDefaultDeckClassId = classId;
            StartBattleLoad();
            StopTimeOut();
        }
        else
        {
            _isEmitCancelMatching = false;
            _doMatchingBattleId = string.Empty;
            _isStartBattleLoad = false;
            isSelectDefaultDeck = def;
            selectDeckID = selDeck;
            selectDefaultDeckClassId = classId;
            isOwner = false;

            // Makes the first response replace this 30-second timeout with the server's period.
            _isDomatchingReceiveFirstFlag = true;
            _isStopDoMatching = false;
            LocalLog.AccumulateLastTraceLog("Domatching First");

            DoMatching(OnFinishedDoMatching, 1, Matching.DO_MATCHING_LOG.FIRST);
            StartTimeOut(MATCHID_RECEIVE_WAIT_TIMER);
        }
    }

    /// <summary>
    /// The base does nothing. Calls from this class only act through an override, which receives
    /// OnFinishedDoMatching as its completion callback.
    /// </summary>
    protected virtual void DoMatching(System.Action onFinished, int need_init, DO_MATCHING_LOG log) { }

    /// <summary>
    /// Copies the response into the fields that OnFinishedDoMatching and RetryDoMatchingCoroutine
    /// read. It must run before the completion callback for them to see this response.
    /// </summary>
    protected void DoMatchingResultSetting()
    {
        // A matchingState outside the enum stays an undefined value and ends up in the switch's
        // default case.
        doMatchingResultKind = (DoMatchingResult)Data.DoMatchingDetail.data.matchingState;
        _doMatchingTimeoutPeriod = Data.DoMatchingDetail.data.timeoutPeriod;
        _doMatching_RetryPeriod = Data.DoMatchingDetail.data.retryPeriod;
        CustomPreference.SetNodeServerURL(Data.DoMatchingDetail.data.nodeServerUrl);
    }

    /// <summary>
    /// Dispatches on the latest matching result: it retries after the server's delay, moves on to
    /// the node connection on success, or shows an error dialog.
    /// </summary>
    protected virtual void OnFinishedDoMatching()
    {
        if (_isStopDoMatching)
        {
            return;
        }
        // For example, with timeoutPeriod 60 the timeout now ends 60 seconds after the first
        // response, not 30 seconds after the request.
        if (_isDomatchingReceiveFirstFlag)
        {
            StartTimeOut(_doMatchingTimeoutPeriod);
            _isDomatchingReceiveFirstFlag = false;
        }

        LocalLog.AccumulateLastTraceLog("Domatching matchingResult" + doMatchingResultKind);

        // Clears any pending resend so that one response never leaves two retries running.
        StopDomatchingRetryCoroutine();

        switch (doMatchingResultKind)
        {
            //GW認証不備
            case DoMatchingResult.RC_BATTLE_MATCHING_ILLEGAL:
                ErrorDialogWithReturn(Data.SystemText.Get("Error_3001"), Data.SystemText.Get("ErrorHeader_3001"));
                break;
            //当該ユーザが別の対戦相手とマッチング中
            case DoMatchingResult.RC_BATTLE_MATCHING_RETRY:
            case DoMatchingResult.RC_BATTLE_MATCHING_WAITING:
            case DoMatchingResult.COLOSSEUM_BATTLE_MATCHING_RETRY:
                // These three results resend after _doMatching_RetryPeriod seconds with need_init
                // 0.
                _doMatchingRetrySend = _coroutineMonoBehaviour.StartCoroutine(RetryDoMatchingCoroutine());
                break;
            //当該ユーザの対戦相手が決まった
            case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED:
                // Stops the remaining request coroutines and the network manager's connect
                // coroutine before moving on to the node connection.
                StopDomatchingAPICoroutine();
                _doMatchingBattleId = Data.DoMatchingDetail.data.battleId;
                _coroutineMonoBehaviour.StartCoroutine(CheckGameMgr());
                isOwner = false;
                break;
            //リトライ間隔エラー
            case DoMatchingResult.RC_BATTLE_MATCHING_RETRY_PERIOD_ERROR:
                ErrorDialogWithReturn(Data.SystemText.Get("Error_3005"), Data.SystemText.Get("ErrorHeader_3005"));
                break;
            //初期化して再送する
            case DoMatchingResult.RC_BATTLE_MATCHING_INIT:
                // Same delay as the other retries, but the resend carries need_init 1.
                _doMatchingRetrySend = _coroutineMonoBehaviour.StartCoroutine(RetryDoMatchingCoroutine(1));
                break;
            //オーナー決定
            case DoMatchingResult.RC_BATTLE_MATCHING_SUCCEEDED_OWNER:
                StopDomatchingAPICoroutine();
                _doMatchingBattleId = Data.DoMatchingDetail.data.battleId;
                _coroutineMonoBehaviour.StartCoroutine(CheckGameMgr());
                isOwner = true;
                break;
            default:
                break;
        }
    }

    private void StopDomatchingRetryCoroutine()
    {
        LocalLog.AccumulateLastTraceLog("StopDomatchingIntervalSend" + doMatchingResultKind);
        if (_doMatchingRetrySend != null)
        {
            _coroutineMonoBehaviour.StopCoroutine(_doMatchingRetrySend);
            _doMatchingRetrySend = null;
        }
    }

    /// <summary>
    /// Stops every stored request coroutine and starts a fresh list.
    /// </summary>
    private void StopDomatchingAPICoroutine()
    {
        for (int i = 0; i < _doMatchingAPICoroutineList.Count; i++)
        {
            _coroutineMonoBehaviour.StopCoroutine(_doMatchingAPICoroutineList[i]);
            _doMatchingAPICoroutineList[i] = null;
        }
        _doMatchingAPICoroutineList = new List<Coroutine>();
        Cute.Toolbox.NetworkManager.StopConnectCoroutine();
    }

    /// <summary>
    /// Polls every frame against absolute time. With a retry period of 4, the resend goes out on
    /// the first frame at least 4 seconds later; with a period of 0 or less, it goes out on the
    /// first frame.
    /// </summary>
    IEnumerator RetryDoMatchingCoroutine(int need_Init = 0)
    {
        DateTime nowTimer = TimeUtil.GetAbsoluteTime();

        long oldTimer = nowTimer.Ticks;

        while (true)
        {
            if (NetworkUtility.GetTimeSpanSecond(oldTimer) >= _doMatching_RetryPeriod)
            {
                LocalLog.AccumulateLastTraceLog("Domatching Retry");
                DoMatching(OnFinishedDoMatching, need_Init, Matching.DO_MATCHING_LOG.RETRY);
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// ゲーム全体が立ち上がっているかのチェックを兼ねたCoroutine
    /// 立ち上がっていると、RealTimeNetworkBattleAgentがある。両方のGameObjectがあればOKとする
    /// </summary>
    /// <returns></returns>
    IEnumerator CheckGameMgr()
    {
        // Waits for the global load flag before touching the agent.
        while (!Global.IS_LOAD_ALLDONE)
        {
            yield return null;
        }
        // Any earlier battle agent is destroyed before a fresh one is created, so the connection
        // below is never made on a stale agent.
        if (Wizard.ToolboxGame.RealTimeNetworkBattle != null)
        {
            Wizard.ToolboxGame.DestroyNetworkAgent();
        }

        if (Wizard.ToolboxGame.RealTimeNetworkBattle == null)
        {
            yield return Wizard.ToolboxGame.CreateRealTimeNetworkBattleAgent();
            // Reset just before Connect, so CheckNetworkStatus counts only failures of this
            // connection.
            _connectFailCount = 0;
            yield return Wizard.ToolboxGame.RealTimeNetworkBattle.Connect(Wizard.PlayerStaticData.UserViewerID, _doMatchingBattleId, (() => { ++_connectFailCount; }), this, false);
        }
        // Runs whether a new agent was created or not, then polls until the connection opens.
        _coroutineMonoBehaviour.StartCoroutine(CheckNetworkStatus());
    }

    /// <summary>
    /// NodeServerに対してポーリングして、Node通信が立ち上がっているかのチェックを行うCoroutine
    /// </summary>
    /// <returns></returns>
    protected IEnumerator CheckNetworkStatus()
    {
        // Polls every frame. Four failure callbacks end matching through TimeOutAction. The
        // timeout started in OnFinishedDoMatching is still running, so a connection that never
        // opens or fails still times out.
        while (!Wizard.ToolboxGame.RealTimeNetworkBattle.isOpen())
        {
            if (_connectFailCount >= CONNECT_TRY_COUNT)
            {
                TimeOutAction();
                yield break;
            }
            yield return null;
        }

        // 対戦準備画面(InSceneLoading)を非表示にする
        UIManager.GetInstance().closeInSceneLoading(true);
        // Sends InitBattle and gives the rest of the handshake a fresh 30-second timeout.
        ConnectClient();
        StartTimeOut(MATCHID_RECEIVE_WAIT_TIMER);
    }

    /// <summary>
    /// NodeServerとの接続後、InitBattle通信を行い、対戦相手が来るのを待つ。
    /// </summary>
    protected void ConnectClient()
    {
        // Status moves to Connect here, then to Entry on the ack; the Matched handler acts only in
        // Entry.
        Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Connect);

        // Clearing before adding leaves exactly one handler, so repeated calls do not stack
        // handlers.
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnNodeError = null;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnNodeError += NodeErrorDisconnect;

        Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(GetInitBattleUri(), null, null, true, -1, false);
        // The handler clears OnAck itself, so only the first ack after InitBattle is handled.
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnAck = null;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnAck += ((Dictionary<string, object> objs) =>
        {
            Wizard.ToolboxGame.RealTimeNetworkBattle.OnAck = null;
            Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Entry);

            LocalLog.AccumulateTraceLog("InitBattle Finish");
            // Subclass hook that runs before the owner check below.
            SettingOwnerToMatchingState();

            if (!isOwner)
            {
                // オーナーでない場合は対戦相手の決定を待つ(Matchedイベント)
                if (_keepEmitMatchedCoroutine != null)
                {
                    _coroutineMonoBehaviour.StopCoroutine(_keepEmitMatchedCoroutine);
                }
                // Any earlier resend loop is stopped first, so only one loop emits Matched.
                _keepEmitMatchedCoroutine = _coroutineMonoBehaviour.StartCoroutine(KeepEmitMatched());
            }
            else
            {
                // オーナーの場合は対戦相手の始動を待つ(BattleSartイベント)
                StartTimeOut(GAMESTART_MATCHING);
            }
        });
    }

    protected virtual NetworkBattleDefine.NetworkBattleURI GetInitBattleUri()
    {
        return NetworkBattleDefine.NetworkBattleURI.InitBattle;
    }

    protected virtual void SettingOwnerToMatchingState() { }

    /// <summary>
    /// Emits Matched(false) at once and again every 5 seconds. Sends go out at 0, 5, 10, 15, 20, 25
    /// and 30 seconds; the send at 30 seconds makes matchedSendNum 6 and triggers TimeOutAction.
    /// </summary>
    IEnumerator KeepEmitMatched()
    {
        DateTime nowTimer = TimeUtil.GetAbsoluteTime();

        long matchedTimer = nowTimer.Ticks;

        int matchedSendNum = 0;

        Matched(false);

        while (true)
        {
            if (NetworkUtility.GetTimeSpanSecond(matchedTimer) >= 5)
            {
                nowTimer = TimeUtil.GetAbsoluteTime();
                matchedTimer = nowTimer.Ticks;
                Matched(false);
                matchedSendNum++;
                if (matchedSendNum >= 6)
                {
                    TimeOutAction();
                    break;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// The parameter shadows the field; it is sent as 1 or 0 under the isOwner key.
    /// </summary>
    protected void Matched(bool isOwner)
    {
        LocalLog.AccumulateTraceLog("Matched Emit");

        Dictionary<string, object> emitKeyValue = new Dictionary<string, object>();
        emitKeyValue.Add(NetworkBattleDefine.NetworkParameter.isOwner.ToString(), isOwner ? 1 : 0);

        Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.Matched, emitKeyValue, null, true, -1, true);
    }

    /// <summary>
    /// Swaps the loading screen, loads battle data, sets both decks and sleeves, switches to the
    /// Battle view and, for a live battle, schedules Loaded. The screen swap comes before the
    /// guard, so a repeated call still refreshes the screen without loading twice.
    /// </summary>
    protected void StartBattleLoad()
    {
        Wizard.ToolboxGame.UIManager.CloseInSceneLoadingMatching();
        LoadingInScene loadingScene = Wizard.ToolboxGame.UIManager.createInSceneLoadingBattle(false, false);
        if (!_isRecovery)
        {
            // The wait-for-opponent indicator is shown only outside recovery.
            loadingScene.ProgressObj.IsOpponentWait = true;
        }

        if (_isStartBattleLoad)
        {
            return;
        }

        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        _isStartBattleLoad = true;
        GameMgr.GetIns().IsNetworkBattle = true;
        dataMgr.Load();

        NetworkUserInfoData info = GameMgr.GetIns().GetNetworkUserInfoData();

        long opponentSleeveId = info.GetOpponentSleeveId();

        List<CardDataModel> enemyDeckCardModel = info.GetOpponentDeck();

        // Only card ids are passed to the data manager.
        dataMgr.SetCurrentEnemyDeckData(enemyDeckCardModel.Select(x => x.CardId).ToList());
        dataMgr.SetEnemySleeveId(opponentSleeveId);

        List<CardDataModel> playerDeckCardModel = info.GetSelfDeck();

        // When watching, the viewed player's character comes from their chara id, falling back to
        // their class default.
        if (GameMgr.GetIns().IsWatchBattle)
        {
            ClassCharacterMasterData charaPrm = dataMgr.GetCharaPrmByCharaId(info.GetSelfCharaId());
            if (charaPrm == null)
            {
                charaPrm = dataMgr.GetCharaPrmByClassId(info.GetSelfClassId(), false);
            }
            dataMgr.SetPlayerCharaId(charaPrm.chara_id);
            dataMgr.SetPlayerSleeveId(info.GetSelfSleeveId());
            Data.RoomTwoPickBeforeBattleInfo.SelfInfoDeckCopyTwoPickDraftData();
        }

        dataMgr.SetCurrentDeckData(playerDeckCardModel.Select(x => x.CardId).ToList());
        dataMgr.LoadEnemyClassData();

        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        // NotWait is applied for every battle; keeping views and dialogs depends on the replay
        // check below.
        param.NotWait();

        // リプレイ中はタイトル系のダイアログだけで描画するのに非表示にしたら表示されず戦闘が開始されないため処理しない
        if (!GameMgr.GetIns().IsReplayBattle)
        {
            param.IsInactive_AllView = false;
            param.IsDestroy_AllDialog = false;
        }

        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
        // Loaded is emitted only in a live battle that is not a recovery or a watched battle.
        if (!_isRecovery && !GameMgr.GetIns().IsWatchBattle)
        {
            _coroutineMonoBehaviour.StartCoroutine(EmitLoadedAfterLoad());
        }
        // The matching timeout ends here; after Loaded, WaitToCancelMatching guards the wait
        // instead.
        StopTimeOut();
    }

    /// <summary>
    /// Clearing each delegate before adding leaves one handler on each.
    /// </summary>
    public virtual void SettingRealTimeNetworkEvent()
    {
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnMatchingReceiveUri = null;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnMatchingReceiveUri += ReactionReceiveUri;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnEmit = null;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnEmit += SettingCancelMatchingCoroutine;
    }

    /// <summary>
    /// Handles server messages during matching: Matched, CancelMatching, Retry and BattleStart.
    /// </summary>
    private void ReactionReceiveUri(NetworkBattleDefine.NetworkBattleURI uri, Dictionary<string, object> synchronizeData)
    {
        switch (uri)
        {
            case NetworkBattleDefine.NetworkBattleURI.Matched:
                // Matched is acted on only in Entry status. Once status becomes Matched, a
                // duplicate message is ignored, so the owner replies and the load starts only
                // once.
                if (Wizard.ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus == RealTimeNetworkBattleAgent.MatchingStatus.Entry)
                {
                    Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Matched);

                    if (!isOwner)
                    {
                        _coroutineMonoBehaviour.StopCoroutine(_keepEmitMatchedCoroutine);
                        _keepEmitMatchedCoroutine = null;
                    }
                    else
                    {
                        Matched(true);
                    }
                    StartBattleLoad();
                }
                break;

            case NetworkBattleDefine.NetworkBattleURI.CancelMatching:
                // A CancelMatching from the server ends matching the same way a timeout does.
                TimeOutAction();
                break;

            case NetworkBattleDefine.NetworkBattleURI.Retry:
                // After this side has sent CancelMatching, requests to resend are ignored.
                if (_isEmitCancelMatching)
                {
                    return;
                }
                // The target URI arrives as a name; only a defined name equal to Loaded is resent.
                // Any pending resend is stopped first, so at most one is queued.
                string retryUriName = synchronizeData[NetworkBattleDefine.NetworkParameter.targetUri.ToString()].ToString();
                if (Enum.IsDefined(typeof(NetworkBattleDefine.NetworkBattleURI), retryUriName))
                {
                    NetworkBattleDefine.NetworkBattleURI retryUri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), retryUriName);
                    if (retryUri == NetworkBattleDefine.NetworkBattleURI.Loaded)
                    {
                        StopRetryToLoaded();
                        _retryToLoadeadCoroutine = _coroutineMonoBehaviour.StartCoroutine(RetryDelayLoaded());
                    }
                }
                break;

            case NetworkBattleDefine.NetworkBattleURI.BattleStart:
                // The date is sent as microseconds since the Unix epoch; without it, local time is
                // used.
                if (synchronizeData.ContainsKey(NetworkBattleDefine.NetworkParameter.battleStartDate.ToString()))
                {
                    _battleStartDate = TimeUtil.MicroTimeToFromUnixTime(long.Parse(synchronizeData[NetworkBattleDefine.NetworkParameter.battleStartDate.ToString()].ToString()));
                }
                else
                {
                    _battleStartDate = DateTime.Now;
                }

                Wizard.ToolboxGame.RealTimeNetworkBattle.SetNetworkInfo(synchronizeData, ref uri);
                // Status becomes Prepared, which still lets EmitCancelMatching send, until
                // GotoBattle runs.
                Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
                _coroutineMonoBehaviour.StartCoroutine(CheckNetworkInfo(() =>
                    {
                        // Setting isGoBattle makes WaitToCancelMatching and
                        // CheckTimeOutCancelMatching exit on their next frame.
                        isGoBattle = true;
                        StopLoadeadToCancelMatching();
                        StopTimeOut();
                        GotoBattle();
                    }));
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Runs the callback only once the battle manager's start control reports ready, checking every
    /// frame.
    /// </summary>
    private IEnumerator CheckNetworkInfo(Action callback)
    {
        while (!BattleMgrBase.GetIns().BattleStartControl.IsReady)
        {
            yield return null;
        }
        callback.Call();
    }

    /// <summary>
    /// Starts the 25-second cancel watchdog when Loaded is first emitted, then unsubscribes so the
    /// RetryDelayLoaded resends do not restart it.
    /// </summary>
    private void SettingCancelMatchingCoroutine(NetworkBattleDefine.NetworkBattleURI uri)
    {
        if (uri == NetworkBattleDefine.NetworkBattleURI.Loaded)
        {
            StopLoadeadToCancelMatching();
            _loadeadToCancelMatchingCoroutine = _coroutineMonoBehaviour.StartCoroutine(WaitToCancelMatching());
            Wizard.ToolboxGame.RealTimeNetworkBattle.OnEmit -= SettingCancelMatchingCoroutine;
        }
    }

    /// <summary>
    /// Detaches all matching handlers so that battle-time messages no longer reach this class.
    /// </summary>
    private void RemoveRealTimeNetworkEvent()
    {
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnMatchingReceiveUri = null;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnEmit = null;
        Wizard.ToolboxGame.RealTimeNetworkBattle.OnNodeError = null;
    }

    /// <summary>
    /// Once the battle scene has loaded in a live battle, the server is told (Loaded); its
    /// BattleStart follows, and the received data plays from Loaded on.
    /// </summary>
    IEnumerator EmitLoadedAfterLoad()
    {
        while (BattleMgrBase.GetIns() == null || BattleMgrBase.GetIns().SBattleLoad == null || !BattleMgrBase.GetIns().SBattleLoad.isLoadEnd) yield return null;
        // The emit below fires OnEmit, which starts the cancel watchdog through
        // SettingCancelMatchingCoroutine.
        Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Loaded);
        Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.Loaded, null, null, true, -1, true);
    }

    /// <summary>
    /// Unlike the other waits here, this one uses WaitForSeconds, which follows scaled game time
    /// rather than absolute time.
    /// </summary>
    protected IEnumerator RetryDelayLoaded()
    {
        yield return new WaitForSeconds(1.0f);
        Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.Loaded, null, null, true, -1, true);
    }

    /// <summary>
    /// Sets the opponent's character, hands the agent over to the battle, starts the prepared-start
    /// timer and recording, hides outside views, then tears down the coroutine host.
    /// </summary>
    public virtual void GotoBattle()
    {
        SettingOpponentClassDataAndLoadObject();

        RemoveRealTimeNetworkEvent();

        //戦闘にイベント登録
        if (Wizard.ToolboxGame.RealTimeNetworkBattle)
        {
            // Covers calls that arrive without passing through BattleStart, such as a subclass
            // calling GotoBattle directly.
            if (Wizard.ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus != RealTimeNetworkBattleAgent.MatchingStatus.Prepared)
            {
                Wizard.ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Prepared);
            }

            if (!_isRecovery)
            {
                // The cast assumes the current battle manager is a NetworkBattleManagerBase; it is
                // done only outside recovery.
                NetworkBattleManagerBase networkBattleMgr = BattleMgrBase.GetIns() as NetworkBattleManagerBase;
                networkBattleMgr.IsStopIntervalCheck = false;
            }

            Wizard.ToolboxGame.RealTimeNetworkBattle.StartPreparedStartTimer(_battleStartDate);
            Wizard.ToolboxGame.RealTimeNetworkBattle.StartRecoveryRecording();
        }

        UIManager.GetInstance().OffViewAllOutside(UIManager.ViewScene.Battle);


        if (!_isRecovery)
        { 
            Wizard.ToolboxGame.UIManager.CloseInSceneLoadingBattle();
        }

        // Done last, because it stops every matching coroutine, including the timeout and the
        // cancel watchdog.
        DestroyCoroutineObject();
    }

    /// <summary>
    /// Uses the opponent's chara id, falling back to the class default when the id has no entry or
    /// the player's preference forces default skins.
    /// </summary>
    protected void SettingOpponentClassDataAndLoadObject()
    {
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        NetworkUserInfoData info = GameMgr.GetIns().GetNetworkUserInfoData();
        ClassCharacterMasterData charaPrm = dataMgr.GetCharaPrmByCharaId(info.GetOpponentCharaId());
        bool forceOpponentDefaultSkin = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN);
        if (charaPrm == null || forceOpponentDefaultSkin)
        {
            charaPrm = dataMgr.GetCharaPrmByClassId(info.GetOpponentClassId(), false);
        }
        dataMgr.SetEnemyCharaId(charaPrm.chara_id);
    }

    /// <summary>
    /// The base returns a plain FinishTaskBase; subclasses can supply their own for FirstSetting.
    /// </summary>
    protected virtual FinishTaskBase GetBattleFinishTask()
    {
        return new FinishTaskBase();
    }
    #endregion

    /// <summary>
    /// True once StartBattleLoad has started loading.
    /// </summary>
    public bool GetMatchingDataReady()
    {
        return _isStartBattleLoad;
    }

    #region 切断
    /// <summary>
    /// Stops coroutines before destroying the agent, then sets the stop flag so late matching
    /// responses are dropped, then runs the callback.
    /// </summary>
    public void DisConnect(Action onDisconnected)
    {
        DestroyCoroutineObject();
        if (Wizard.ToolboxGame.RealTimeNetworkBattle)
        {
            Wizard.ToolboxGame.RealTimeNetworkBattle.DestroyObj();
        }

        _isStopDoMatching = true;
        onDisconnected.Call();
    }

    /// <summary>
    /// After this, _coroutineMonoBehaviour is null, so no new coroutine can start on this instance.
    /// </summary>
    protected void DestroyCoroutineObject()
    {
        if (_coroutineMonoBehaviour != null)
        {
            _coroutineMonoBehaviour.StopAllCoroutines();
            _coroutineMonoBehaviour = null;
        }
        if (_coroutineObject != null)
        {
            GameObject.Destroy(_coroutineObject);
            _coroutineObject = null;
        }
    }

    /// <summary>
    /// Error 501 requests a CancelMatching instead of a full disconnect; every other node error
    /// disconnects with no follow-up action.
    /// </summary>
    private void NodeErrorDisconnect(int errorCode)
    {
        if (errorCode == 501)
        {
            EmitCancelMatching();
            return;
        }
        DisConnect(null);
    }

    /// <summary>
    /// There are three routes. If the battle is loaded and a battle controller exists, the battle
    /// ends first and the player goes home. If it is loaded without a controller, the player goes
    /// straight home. If it is not loaded, the player returns to deck selection.
    /// </summary>
    public virtual void ReturnScene()
    {

        // Views are turned off only before the battle load starts and only when the flag allows
        // it.
        if (_isStartBattleLoad == false && isOffViewAllEnable)
        {
            UIManager.GetInstance().OffViewAll();
        }

        // The agent is destroyed before any scene change.
        Wizard.ToolboxGame.DestroyNetworkAgent();

        if (GetMatchingDataReady() && GameMgr.GetIns().GetBattleCtrl() != null)
        {
            UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(GotoHomeScene));
        }
        else
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            if (GetMatchingDataReady())
            {
                GotoHomeScene();
            }
            else
            {
                GotoDeckSelectScene();
            }
        }
    }

    /// <summary>
    /// Opens MyPage on menu index 0 with both loading screens closed.
    /// </summary>
    protected virtual void GotoHomeScene()
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = 0;
        param.IsCutCardMotion = true;

        UIManager.GetInstance().CloseInSceneLoadingMatching();
        UIManager.GetInstance().CloseInSceneLoadingBattle();
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    /// <summary>
    /// Opens MyPage on menu index 2. Once the view has changed, it reopens the deck menu and the
    /// deck dialog, whose selection goes to deckSelectEnd.OnSelectDeck.
    /// </summary>
    protected virtual void GotoDeckSelectScene()
    {
        UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
        param.MyPageMenuIndex = 2;
        param.OnFinishChangeView = () =>
        {
            UIManager.GetInstance().CloseInSceneLoadingMatching();
            UIManager.GetInstance().CloseInSceneLoadingBattle();
            // デッキ選択画面に移動すると、つられてデッキ一覧が表示されなくなるのでを記入
            MyPageMenu.Instance.ChangeMenu(2, false);
            System.Action<DeckData> onSelected = deckSelectEnd.OnSelectDeck;
            UIManager.GetInstance().CreateDeckDialogSingleFormat(null, true, null, onSelected, true, null, true, null, Wizard.Format.Max, null, false);
        };
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param);
    }

    /// <summary>
    /// Disconnects first; the return to a scene runs only from the disconnect callback.
    /// </summary>
    public void QuitMatching(bool isReturnScene = true)
    {
        DisConnect(() =>
        {
            if (isReturnScene)
            {
                ReturnScene();
            }
        });
    }

    /// <summary>
    /// Stops the previous timeout first, so only one runs. With no callback, expiry calls
    /// TimeOutAction.
    /// </summary>
    protected void StartTimeOut(int timer, System.Action onTimeOut = null)
    {
        StopTimeOut();
        _matchingTimeOutCoroutine = _coroutineMonoBehaviour.StartCoroutine(StartTimeOutCorutine(timer, onTimeOut));
    }

    protected void StopTimeOut()
    {
        if (_matchingTimeOutCoroutine != null)
        {
            _coroutineMonoBehaviour.StopCoroutine(_matchingTimeOutCoroutine);
            _matchingTimeOutCoroutine = null;
        }
    }

    /// <summary>
    /// Runs until the elapsed seconds reach the timer. For example, a timer of 30 fires on the
    /// first frame after 30 seconds; a timer of 0 fires at once, inside StartCoroutine.
    /// </summary>
    private IEnumerator StartTimeOutCorutine(int timer, System.Action onTimeOut = null)
    {
        DateTime nowTimer = TimeUtil.GetAbsoluteTime();

        long oldTimer = nowTimer.Ticks;

        while (timer - NetworkUtility.GetTimeSpanSecond(oldTimer) > 0)
        {
            yield return null;
        }

        if (onTimeOut != null)
        {
            onTimeOut.Invoke();
        }
        else
        {
            TimeOutAction();
        }
    }

    /// <summary>
    /// If the battle has not started 25 seconds after the first Loaded emit, CancelMatching is
    /// emitted.
    /// </summary>
    private IEnumerator WaitToCancelMatching()
    {
        DateTime nowTimer = TimeUtil.GetAbsoluteTime();

        while (true)
        {
            if (isGoBattle)
            {
                yield break;
            }
            if (NetworkUtility.GetTimeSpanSecond(nowTimer.Ticks) >= CANCEL_MATCHING_WAIT_TIMER)
            {
                EmitCancelMatching();
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Sends only while status is at or before Prepared in the enum's order. It marks the cancel,
    /// drops any pending Loaded resend, emits, and starts the 10-second wait.
    /// </summary>
    private void EmitCancelMatching()
    {
        if (Wizard.ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus <= RealTimeNetworkBattleAgent.MatchingStatus.Prepared)
        {
            _isEmitCancelMatching = true;
            StopRetryToLoaded();
            Wizard.ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.CancelMatching, null, null, true, -1, true);
            _cancelMatchingWaitCoroutine = _coroutineMonoBehaviour.StartCoroutine(CheckTimeOutCancelMatching());
        }
    }

    private void StopLoadeadToCancelMatching()
    {
        if (_loadeadToCancelMatchingCoroutine != null)
        {
            _coroutineMonoBehaviour.StopCoroutine(_loadeadToCancelMatchingCoroutine);
            _loadeadToCancelMatchingCoroutine = null;
        }
    }

    private void StopCancelMatchingWait()
    {
        if (_cancelMatchingWaitCoroutine != null)
        {
            _coroutineMonoBehaviour.StopCoroutine(_cancelMatchingWaitCoroutine);
            _cancelMatchingWaitCoroutine = null;
        }
    }

    private void StopRetryToLoaded()
    {
        if (_retryToLoadeadCoroutine != null)
        {
            _coroutineMonoBehaviour.StopCoroutine(_retryToLoadeadCoroutine);
            _retryToLoadeadCoroutine = null;
        }
    }

    /// <summary>
    /// Exits once the battle starts. Otherwise, after 10 seconds it calls TimeOutAction, whose
    /// StopCancelMatchingWait stops this coroutine.
    /// </summary>
    private IEnumerator CheckTimeOutCancelMatching()
    {
        DateTime nowTimer = TimeUtil.GetAbsoluteTime();

        long aliveSendTimer = nowTimer.Ticks;

        while (true)
        {
            if (isGoBattle)
            {
                yield break;
            }
            if (NetworkUtility.GetTimeSpanSecond(aliveSendTimer) >= WAIT_CANCEL_MATCHING)
            {
                TimeOutAction();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Before the battle load starts, the player gets a dialog that offers a retry; after it
    /// starts, the dialog only returns.
    /// </summary>
    public virtual void TimeOutAction()
    {
        StopCancelMatchingWait();
        if (_isStartBattleLoad)
        {
            ErrorDialogWithReturn(Data.SystemText.Get("Battle_0404"), Data.SystemText.Get("Battle_0412"));
            return;
        }
        TimeOutMessageToRetry();
    }

    protected virtual void TimeOutMessageToRetry()
    {
        ErrorDialogWithRetry(Data.SystemText.Get("Battle_0405"), Data.SystemText.Get("Battle_0412"));
    }
    #endregion 切断

    #region API
    /// <summary>
    /// Turns off the network library's own popups so that failures reach OnFailed and OnErrorAPI.
    /// The handle is stored so StopDomatchingAPICoroutine can stop it.
    /// </summary>
    protected void ConnectAPI(NetworkTask task, Action<NetworkTask.ResultCode> callbackOnSuccess = null)
    {
        task.SkipAllCuteResultCodeCheckErrorPopup();
        task.SkipCuteTimeOutPopup();
        task.SkipCuteHttpStatusErrorPopup();
        _doMatchingAPICoroutineList.Add(_coroutineMonoBehaviour.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, callbackOnSuccess, ((NetworkTask.ResultCode result) => { OnFailed((int)result); }), OnErrorAPI, true, false, true)));
    }

    protected virtual void OnFailed(int code)
    {
        int errorCode = code;

        // Here the dialog is skipped, and only the loading screen is closed and the connection
        // dropped.
        if (code == (int)NetworkTask.ResultCode.CALL_API_RUNNING_AGAIN)
        {
            //MyPageAPIからの動作が続いていると、同時にこのAPIが発行されてしまうためエラーコードを受けたとしても無視する
            UIManager.GetInstance().closeInSceneLoading(true);
            DisConnect(null);
            return;
        }
        errorCode = CONNECT_ERROR_CODE;
        OnErrorAPI(errorCode);
    }

    /// <summary>
    /// Closes the loading screen, looks up the message for the code, and picks a dialog by code.
    /// Code 317 returns after closing the loading screen, with no dialog.
    /// </summary>
    private void OnErrorAPI(int code)
    {
        UIManager.GetInstance().closeInSceneLoading(true);

        string title;
        string text;
        TaskManager.GetErrorMsgFromCode(code, out title, out text);

        if (code == 317)
        {
            return;
        }

        // Code 101 sends the player to the title screen; the 2000–2999 range (a feature's
        // maintenance) shows an OK-only dialog that returns to the previous screen.
        bool isNotMobile = code == 101;
        bool isErrorPopupIsOKDialog = code >= 2000 && code <= 2999;
        
        if (isNotMobile)
        {
            NetworkUI.GetInstance().OpenGoToTitleErrorPopUp(text, Data.SystemText.Get("Battle_0409"), code.ToString());
        }
        else if (isErrorPopupIsOKDialog)
        {
            ErrorDialogWithReturn(title, text);
        }
        else
        {
            ErrorDialogWithRetry(title, text);
        }
    }

    /// <summary>
    /// Reuses the cached dialog if one exists, otherwise creates one and caches it.
    /// </summary>
    protected DialogBase CreateDialogBase()
    {
        DialogBase dialogBase = null;
        if (_errorDialog != null)
        {
            dialogBase = _errorDialog;
        }
        else
        {
            dialogBase = UIManager.GetInstance().CreateDialogClose(false);
            _errorDialog = dialogBase;
        }
        return dialogBase;
    }

    /// <summary>
    /// Disconnects, then shows a one-button dialog whose close runs ReturnScene.
    /// </summary>
    protected void ErrorDialogWithReturn(string text, string title)
    {
        DisConnect(() => {
            DialogBase dialog = CreateDialogBase();
            dialog.SetTitleLabel(title);
            dialog.SetText(text, false);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn);
            dialog.SetButtonText(Data.SystemText.Get("Common_0132"), null, null);
            dialog.SetFadeButtonEnabled(false);
            dialog.SetPanelDepth(5400);
            dialog.OnClose = ReturnScene;
        });
    }

    /// <summary>
    /// Disconnects, then shows the two-button dialog from ErrorDialog.
    /// </summary>
    protected void ErrorDialogWithRetry(string text, string title)
    {
        DisConnect(() => {
            ErrorDialog(text, title);
        });
    }

    /// <summary>
    /// The first button destroys the agent and opens the RankMatch view, ending a loaded battle
    /// first. The other three button slots all run ReturnScene.
    /// </summary>
    protected virtual void ErrorDialog(string text, string title)
    {
        DialogBase dialog = CreateDialogBase();
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(title);
        dialog.SetText(text, false);
        dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
        dialog.SetButtonText(Data.SystemText.Get("System_0012"), errorDialogReturnText, null);
        dialog.SetFadeButtonEnabled(false);
        dialog.SetPanelDepth(5400);
        dialog.ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL_TRANS;
        EventDelegate retry = new EventDelegate(() =>
        {
            Wizard.ToolboxGame.DestroyNetworkAgent();

            System.Action onTransitionAction = () =>
            {
                UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
                param.OnChange = () =>
                {
                    UIManager.GetInstance().CloseInSceneLoadingBattle();
                };

                UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch, param);
            };

            if (_isStartBattleLoad)
            {
                UIManager.GetInstance().StartCoroutine(BattleEndCoroutin(onTransitionAction));
            }
            else
            {
                onTransitionAction();
            }
        });
        EventDelegate ok = new EventDelegate(() => ReturnScene());
        dialog.SetButtonDelegate(retry, ok, ok, ok);
    }

    /// <summary>
    /// Waits one frame, then waits for the battle load to end before ending the battle, and runs
    /// the callback after BattleEnd finishes.
    /// </summary>
    protected IEnumerator BattleEndCoroutin(Action callback)
    {
        yield return null;

        SBattleLoad battleLoad = BattleMgrBase.GetIns().SBattleLoad;
        // 戦闘終了する戦闘が開始してない場合は、開始を待ってから終了しないと適切にインスタンスが破棄されず、UIが意図しない形でロードされてしまうのを抑制
        // ※ロードは、不適切ではあるが、マッチング失敗がバトルロード前に発生した場合に行われる。
        while (!battleLoad.isLoadEnd)
        {
            yield return null;
        }

        yield return GameMgr.GetIns().GetBattleCtrl().BattleEnd(null);
        callback.Invoke();
    }
    #endregion API
}
