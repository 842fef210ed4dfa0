/*
 * Manages one Socket.IO connection over WebSocket to a node server for real-time battles, matching
 * and rooms, and keeps it across scene loads. Messages that need an ack are numbered; stocked ones
 * are queued in stockEmitMessageMgr and sent one at a time. Each ack removes the front entry and
 * sends the next, and a resend coroutine re-emits the front every few seconds. Incoming messages
 * are unpacked with MessagePack, decrypted and parsed as JSON, then either dispatched at once or
 * stocked in stockReceiveMessageMgr, from which Update plays them to OnReceivedEvent in sequence
 * order. Gungnir and NetworkStatus track connection health, and their callbacks start and stop
 * sending; subclasses override the virtual hooks for battle-specific handling.
 */
using UnityEngine;
using Cute;
using BestHTTP.SocketIO;
using PlatformSupport.Collections.ObjectModel;
using BestHTTP.SocketIO.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using System.Linq;
using MiniJSON;
using MessagePack;
using DeviceManager = Cute.DeviceManager;
using Wizard;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View;
using Wizard.RoomMatch;
using Wizard.Battle.Recovery;

public class RealTimeNetworkAgent : MonoBehaviour
{
    /// <summary>
    /// True while the stocked receive count has stayed the same and non-zero since the previous
    /// frame; PlayReceiveData uses it to time a stall.
    /// </summary>
    bool IsCheckTime;
    /// <summary>
    /// Receive stock count seen on the previous PlayReceiveData call, compared with the current
    /// count to detect a stall.
    /// </summary>
    int OldReceiveDataCount;

    /// <summary>
    /// Start of the current stall. It is restamped every frame while IsCheckTime is false, so it
    /// marks the first frame on which the count stopped changing.
    /// </summary>
    DateTime _elapsedTime = DateTime.MinValue;

    private const float RECEIVE_WAIT_ERROR_LOG_TIME = 60.0f;        //受信にかかる待機中のログを保存する間隔

    /// <summary>
    /// Timestamped Base64 dumps of packed outgoing messages, filled by CreatePackEmitData during a
    /// battle. When a resend follows, the entries move to _trySerializeList, so that list keeps the
    /// data sent around retries.
    /// </summary>
    public List<string> _serializeList = new List<string>();
    public List<string> _trySerializeList = new List<string>();

    /// <summary>
    /// Sent as the integer under the "cat" key of every message built by EmitMsgPack.
    /// </summary>
    public enum EmitCategory : int
    {
        battle = 1,
        matching = 2,
        room = 3,
        watch = 11,
        general = 99,
    }

    #region 定数
    /// <summary>
    /// Socket.IO event names: "msg" carries encrypted dictionary messages and "hand" carries
    /// unencrypted hand lists.
    /// </summary>
    private const string EmitMsg = "msg";
    private const string EmitHand = "hand";

    //受信Uri
    public const string RECEIVE_URI = "uri";

    //JSONデータキー
    private static readonly string status_try = "try";
    /// <summary>
    /// Key under which EmitHandData stores the hand list inside a queued emit entry. Its presence
    /// marks the entry as hand data throughout the send and ack path.
    /// </summary>
    private const string HAND_DATA_KEY = "StockHandData";

    private const string CategoryParameter = "cat";                             // ビューワーのカテゴリー情報(戦闘中、観戦中、マッチング中)

    /// <summary>
    /// Sequence keys: pubSeq is written on outgoing acked messages, and playSeq names the number
    /// the receive stock reads from incoming ones.
    /// </summary>
    public const string SEND_SEQ_NAME = "pubSeq";
    public const string RECEIVE_SEQ_NAME = "playSeq";

    // 初回通信用
    private const float RECEIVE_WAIT_INIT_NETWORK_TIMER = 15.0f;       // 初回通信を永続的に続ける最大時間
    private const float INIT_NETWORK_EMIT_INTERVAL = 3.0f;             // 初回通信を送る間隔

    protected const int ERROR_MAINTENANCE = 5;

    /// <summary>
    /// Set when an InitNetwork message comes back in OnReceived, or directly by Connect when the
    /// exchange is skipped; KeepEmitInitNetwork polls it every frame.
    /// </summary>
    private bool _initNetworkSuccess = false;
    private Coroutine _initNetworkCoroutine = null;

    #endregion

    #region プロパティ
    /// <summary>
    /// 途中参加時はtrue
    /// </summary>
    protected bool _isRecovery = false;
    /// <summary>
    /// 戦闘開始フラグ
    /// </summary>
    protected bool _isBattleStart = false;
    private const float DELAY_TIME_EMIT_STOCK = 1.0f;                   //メッセージを再送する間隔

    public void SetIsRecovery(bool flg) { _isRecovery = flg; }
    public bool IsRecovery { get { return _isRecovery; } }
    public bool IsBattleStart { get { return _isBattleStart; } }
    public void SetIsBattleStart(bool flag) { _isBattleStart = flag; }

    //初回通信に使う回数
    private int _tryNum = 0;
    /// <summary>
    /// _tryNum holds the try count of the message being sent, set by EmitDataToAckCallBack.
    /// _currentTryNum holds its value at the previous CreatePackEmitData call. Together they decide
    /// when the serialize dumps are kept, moved or dropped.
    /// </summary>
    private int _currentTryNum = 0;
    #endregion

    #region メンバ変数
    /// <summary>
    /// ソケット
    /// </summary>
    protected BestHTTP.SocketIO.SocketManager Manager = null;
    /// <summary>
    /// 自分のID
    /// </summary>
    private int viewerId = 0;
    /// <summary>
    /// バトルID
    /// </summary>
    private string battleRoomId = null;
    /// <summary>
    /// 通信が切れたときに動くメソッド
    /// </summary>
    private Action _onEveryTimeFail = null;

    //ログ用に使用
    protected string bid = string.Empty;
    /// <summary>
    /// Holds the last error text written, so a run of identical socket errors is logged once.
    /// </summary>
    private string errorLog = string.Empty;             //エラーログは初回と再接続で重複を避ける

    /// <summary>
    /// 整合性保障していない受信データ
    /// </summary>
    protected StockReceiveMgr stockReceiveMessageMgr = null;
    /// <summary>
    /// 送信待ちデータ
    /// </summary>
    protected StockEmitMgr stockEmitMessageMgr = null;

    /// <summary>
    /// emit成功時に呼び出すコールバック
    /// </summary>
    private Action _onFinishedEmit = null;

    /// <summary>
    /// プレイヤーの通信状態確認
    /// </summary>
    protected NetworkStatus playerNetworkStatus = null;
    /// <summary>
    /// Forwarded from NetworkStatus through the matching On...Callback methods.
    /// </summary>
    public Action OnPlayerAlive = null;
    public Action OnPlayerConnect = null;
    public Action OnPlayerDisconnect = null;
    /// <summary>
    /// ラグ・スパイクに対してのハンドリング
    /// </summary>
    protected Gungnir _gungnir = null;

    /// <summary>
    /// Receives node error codes, and only while the matching status is below Play.
    /// </summary>
    public Action<int> OnNodeError = null;
    /// <summary>
    /// Called with each acked queue entry, or with null when the acked number matches no queued
    /// entry.
    /// </summary>
    public Action<Dictionary<string, object>> OnAck = null;

    /// <summary>
    /// Coroutine running DelayEmitStockData for the front queued message. At most one runs, because
    /// each start stops the previous one.
    /// </summary>
    private Coroutine emitCoroutine = null;
    /// <summary>
    /// Set by the socket error handler while an emit coroutine exists; cleared whenever that
    /// coroutine is stopped or restarted.
    /// </summary>
    protected bool isEmitError = false;
    /// <summary>
    /// When true, Update stops playing stocked received messages.
    /// </summary>
    public bool _isNotPlayReceivingData = false;

    public BestHTTP.SocketIO.SocketManager SocketManager { get { return Manager; } }
    /// <summary>
    /// Returns -1 when no battle id is set; otherwise bid must parse as a long, or long.Parse
    /// throws.
    /// </summary>
    public long GetBattleId() { return string.IsNullOrEmpty(bid) ? -1 : long.Parse(bid); }

    public int StockReceiveCount { get { return stockReceiveMessageMgr.GetSequenceDataCount(); } }
    public int MaxMessageSequenceNumber { get { return stockReceiveMessageMgr.GetMaxSequenceNumber(); } }

    public int StockEmitCount { get { return stockEmitMessageMgr.GetSequenceDataCount(); } }
    /// <summary>
    /// 最後に送信したSequenceNumber
    /// </summary>
    public int LastEmitSeqNumber { get; private set; }
    /// <summary>
    /// タイトルへ戻るエラーを受信した
    /// </summary>
    public bool IsExistTitleReturnError { get; private set; } = false;

    /// <summary>
    /// 自分が切断している
    /// </summary>
    public bool IsReceiveSelfDisconnect { get { return _gungnir != null && _gungnir._DisconnectStatus == Gungnir.DisconnectStatus.SELF_DISCONNECT; } }
    /// <summary>
    /// 相手が切断した
    /// </summary>
    public bool IsReceiveOpponentDisconnect { get { return _gungnir != null && _gungnir._DisconnectStatus == Gungnir.DisconnectStatus.OPPONENT_DISCONNECT; } }

    /// <summary>
    /// Receives each message passed to PlayReceiveData(Dictionary), whether it is dispatched at
    /// once, played from the stock, or is a Watch message.
    /// </summary>
    public Action<Dictionary<string, object>> OnReceivedEvent { get; set; }
    #endregion

    /// <summary>
    /// Starts as a NetworkNullLogger; subclasses replace it by overriding InitializeNetworkLogger.
    /// </summary>
    public INetworkLogger<NetworkLog> NetworkLogger { get; protected set; }

    /// <summary>
    /// Keeps the object across scene loads and builds the send and receive stocks before anything
    /// can emit. InitializePlayerNetworkStatus must run before InitializeGungnir, which subscribes
    /// playerNetworkStatus.ToKeepAlive and would throw on a null status. The pause tick is stamped
    /// so that the seven-second pause guard in IsResendable and DelayEmitStockData counts from
    /// creation.
    /// </summary>
    protected virtual void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        var manager = GameMgr.GetIns();
        manager.SetNetworkUserInfoData(new NetworkUserInfoData());

        stockReceiveMessageMgr = new StockReceiveMgr(RECEIVE_SEQ_NAME);
        stockEmitMessageMgr = new StockEmitMgr(SEND_SEQ_NAME);

        InitializeNetworkLogger();
        InitializePlayerNetworkStatus();
        InitializeGungnir();

        TaskManager.GetInstance().MyPageSend();

        UpdateLastApplicationPauseTick();
    }

    /// <summary>
    /// Plays stocked received messages in order once per frame, unless _isNotPlayReceivingData
    /// pauses it.
    /// </summary>
    void Update()
    {
        if(_isNotPlayReceivingData)
        {
            return;
        }
        PlayReceiveData();
    }

    protected virtual void InitializeNetworkLogger()
    {
        NetworkLogger = new NetworkNullLogger();
    }

    /// <summary>
    /// The three NetworkStatus events drive sending: connect flushes the queue and starts
    /// resending, and disconnect stops both.
    /// </summary>
    protected virtual void InitializePlayerNetworkStatus()
    {
        playerNetworkStatus = new NetworkStatus();
        playerNetworkStatus.OnConnect += OnPlayerConnectCallback;
        playerNetworkStatus.OnDisconnect += OnPlayerDisconnectCallback;
        playerNetworkStatus.OnAlive += OnPlayerAliveCallback;
    }

    protected virtual void InitializeGungnir()
    {
        _gungnir = new Gungnir(this);
        _gungnir.OnAlive += playerNetworkStatus.ToKeepAlive;
    }

    /// <summary>
    /// Stores the absolute time as ticks. IsResendable and DelayEmitStockData hold back resends and
    /// timeouts for seven seconds after this moment.
    /// </summary>
    private void UpdateLastApplicationPauseTick()
    {
        _lastApplicationPauseTick = TimeUtil.GetAbsoluteTime().Ticks;
    }

    /// <summary>
    /// Skipped in replays. Both pausing and resuming restamp the pause tick, so resend and
    /// emit-timeout checks wait after either. On pause, if a socket exists, a Kill message with
    /// state "pause" goes out directly on the socket, with no ack, queue or sequence number.
    /// </summary>
    void OnApplicationPause(bool appPause)
    {
        if (GameMgr.GetIns() != null && !GameMgr.GetIns().IsReplayBattle)
        {
            UpdateLastApplicationPauseTick();
            if (appPause)
            {
                if (Manager != null)
                {
                    var info = CreateEmitData(NetworkBattleDefine.NetworkBattleURI.Kill.ToString(), null);
                    info.Add("state", "pause");
                    Manager.Socket.Emit(EmitMsg, null, CreatePackEmitData(info));
                }
            }
        }
    }

    /// <summary>
    /// 受信データ処理
    /// </summary>
    protected virtual void PlayReceiveData()
    {
        //同じデータが蓄積されている場合は時間計測開始
        var workReceiveDataCount = stockReceiveMessageMgr.GetSequenceDataCount();
        // Stall detection: _elapsedTime is restamped each frame until two consecutive calls see
        // the same non-zero count. Example: counts 3 then 3 set IsCheckTime, and _elapsedTime
        // keeps the stamp of the second call; a new message that changes the count to 4 clears the
        // flag.
        if (!IsCheckTime)
        {
            _elapsedTime = TimeUtil.GetAbsoluteTime();
        }
        IsCheckTime = (OldReceiveDataCount == workReceiveDataCount) && (0 != workReceiveDataCount);
        OldReceiveDataCount = workReceiveDataCount;

        //現在処理通信Uriをログに残すため
        var receiveData = stockReceiveMessageMgr.FindData(stockReceiveMessageMgr.SequenceAlreadyNumber + 1);
        string uri = string.Empty;
        if (receiveData != null)
        {
            uri = receiveData[RECEIVE_URI].ToString();
        }

        // Subclasses can block playback here. While it is blocked and the count has been stalled
        // for RECEIVE_WAIT_ERROR_LOG_TIME seconds or more, VfxCheckLog dumps the loading effect
        // state and the stall timer starts over.
        if (!IsPlayReceiveDataOk(uri))
        {
            if (IsCheckTime && (NetworkUtility.GetTimeSpanSecond(_elapsedTime.Ticks) >= RECEIVE_WAIT_ERROR_LOG_TIME))
            {
                VfxCheckLog();
                IsCheckTime = false;
            }
            return;
        }

        // A BattleFinish message is held back while any outgoing message is still waiting for its
        // ack.
        if (!stockEmitMessageMgr.IsEmpty() && uri == "BattleFinish")
        {
            return;
        }

        if (receiveData == null)
        {
            return;
        }

        // Dispatch comes before the sequence update. In the Room and RoomRady matching states, the
        // processed number is not advanced and the entry is not removed from the stock.
        PlayReceiveData(receiveData);
        //通信タイプ判定
        if (
            RealTimeNetworkBattleAgent.MatchingStatus.Room
            != ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus
            &&
            RealTimeNetworkBattleAgent.MatchingStatus.RoomRady
            != ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus
            )
        {
            UpdateReciveSeqNumber(receiveData);
        }
    }

    /// <summary>
    /// Marks playData as processed in the receive stock, removes it from the stock, and writes the
    /// numbers before and after to the trace log; a null playData only logs.
    /// </summary>
    public void UpdateReciveSeqNumber(Dictionary<string, object> playData)
    {
        if (playData != null)
        {
            LocalLog.AccumulateLastTraceLog("Front Uri " + playData[RECEIVE_URI]);
            LocalLog.AccumulateLastTraceLog("UpdateReceiveSequenceBefore: Max " + stockReceiveMessageMgr.GetMaxSequenceNumber() + "Already" + stockReceiveMessageMgr.SequenceAlreadyNumber);
            stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(playData);
            stockReceiveMessageMgr.RemoveSelectData(playData);
        }
        LocalLog.AccumulateLastTraceLog("UpdateReceiveSequence: Max " + stockReceiveMessageMgr.GetMaxSequenceNumber() + "Already" + stockReceiveMessageMgr.SequenceAlreadyNumber);
    }

    /// <summary>
    /// Diagnostic only: writes the state of queued LoadAndPlayEffectVfx entries to the trace log.
    /// Any exception is caught and logged as a single line, so the receive loop carries on.
    /// </summary>
    private void VfxCheckLog()
    {
        //エフェクトで停止しているエフェクトを調査する
        try
        {
            var battleMgr = BattleMgrBase.GetIns();
            if (battleMgr != null)
            {
                var vfxList = battleMgr.VfxMgr.GetSequentialVfxQueues().ToList();
                var loadVfxList = vfxList.FindAll(x => x is LoadAndPlayEffectVfx);
                var loadEffectList = loadVfxList.ConvertAll(x => x as LoadAndPlayEffectVfx);
                foreach (var loadEffect in loadEffectList)
                {
                    if (loadEffect.LoadingVfx != null && loadEffect.LoadingVfx is SkillBase.WaitEffectLoadVfx)
                    {
                        var vfx = loadEffect.LoadingVfx as SkillBase.WaitEffectLoadVfx;
                        if (vfx.LoadVfx != null)
                        {
                            LocalLog.AccumulateLastTraceLog("LoadVfxIsEnd=" + vfx.LoadVfx.IsEnd);
                        }
                    }
                    LocalLog.AccumulateLastTraceLog("loadEffect.LoadFileName=" + loadEffect.LoadFileName);
                    if (loadEffect.WaitLoadEffectAndSetSeVfxData != null)
                    {
                        LocalLog.AccumulateLastTraceLog("WaitLoadEffectAndSetSeVfxData Step" + loadEffect.WaitLoadEffectAndSetSeVfxData.NowStep);
                    }
                    if (loadEffect.PlayEffectAndSeVfxData != null)
                    {
                        LocalLog.AccumulateLastTraceLog("PlayEffectAndSeVfxData Step" + loadEffect.PlayEffectAndSeVfxData.NowStep);
                    }
                }

            }
        }
        catch
        {
            LocalLog.AccumulateLastTraceLog("VfxCheckLog Error");
        }
    }

    /// <summary>
    /// 受信データ処理を行うか
    /// </summary>
    /// <param name="isWatchCheck">観戦中か</param>
    /// <returns></returns>
    public virtual bool IsPlayReceiveDataOk(string uri = null, bool isWatchCheck = false)
    {
        return true;
    }

    /// <summary>
    /// 引数の時間から現在までの時間を秒計算を返す
    /// </summary>
    /// <param name="oldTimer"></param>
    /// <returns></returns>
    private int GetTimeSpanSecond(long oldTimer)
    {
        DateTime nowTimer = TimeUtil.GetAbsoluteTime();
        long nowTimerTicks = nowTimer.Ticks - oldTimer;
        TimeSpan ts = new TimeSpan(nowTimerTicks);
        return (int)ts.TotalSeconds;
    }

    /// <summary>
    /// サーバへの接続
    /// </summary>
    /// <param name="viewerId"></param>
    /// <param name="battleId"></param>
    /// <returns></returns>
    public IEnumerator Connect(int viewerId, string battleId, Action onEveryTimeFail, Matching matching, bool isBeforeBattleStartRetry = false)
    {
        this.viewerId = viewerId;
        this.battleRoomId = battleId;
        this._onEveryTimeFail = onEveryTimeFail;

        var options = new BestHTTP.SocketIO.SocketOptions();
        options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
        options.AutoConnect = true;
        options.AdditionalQueryParams = new ObservableDictionary<string, string>();
        options.AdditionalQueryParams.Add("User-Agent", SystemInfo.operatingSystem.ToString());
        options.AdditionalQueryParams.Add("BattleId", battleId);
        Manager = new BestHTTP.SocketIO.SocketManager(new Uri(CustomPreference.GetNodeServerURL()), options);

        LocalLog.AccumulateTraceLog("ipAddress" + Toolbox.DeviceManager.GetIpAddress());

        // Reset before opening, so a success flag left from an earlier connection can't end the
        // new exchange early.
        _initNetworkSuccess = false;
        ConnectSocket();
        if (isBeforeBattleStartRetry)
        {
            _initNetworkSuccess = true;
        }
        else if (IsRecovery)
        {
            _initNetworkSuccess = true;
        }
        else
        {
            // 通常通信開始時
            _initNetworkCoroutine = StartCoroutine(KeepEmitInitNetwork(matching));
            yield return _initNetworkCoroutine;
            StopCoroutine(_initNetworkCoroutine);
        }


        if (matching != null)
        {
            matching.SettingRealTimeNetworkEvent();
        }
        if (!IsRecovery)
        {
            StartGungnir();
        }
    }

    /// <summary>
    /// Same socket setup as the coroutine overload, but with no InitNetwork exchange and no Gungnir
    /// start. Returns the manager state as read right after Open is called.
    /// </summary>
    public BestHTTP.SocketIO.SocketManager.States Connect(int viewerId, string battleId, Action onEveryTimeFail)
    {
        this.viewerId = viewerId;
        this.battleRoomId = battleId;
        this._onEveryTimeFail = onEveryTimeFail;

        var options = new BestHTTP.SocketIO.SocketOptions();
        options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;
        options.AutoConnect = true;
        options.AdditionalQueryParams = new ObservableDictionary<string, string>();
        options.AdditionalQueryParams.Add("User-Agent", SystemInfo.operatingSystem.ToString());
        options.AdditionalQueryParams.Add("BattleId", battleId);
        Manager = new BestHTTP.SocketIO.SocketManager(new Uri(CustomPreference.GetNodeServerURL()), options);

        LocalLog.AccumulateTraceLog("ipAddress" + Toolbox.DeviceManager.GetIpAddress());

        return ConnectSocket();
    }

    /// <summary>
    /// 初回通信を送り続ける
    /// </summary>
    /// <returns></returns>
    private IEnumerator KeepEmitInitNetwork(Matching matching)
    {
        // Does nothing in recovery. It first waits, frame by frame, for the socket to reach Open,
        // and gives up silently once four socket errors have been counted. It then sends
        // InitNetwork, and every INIT_NETWORK_EMIT_INTERVAL seconds resends it with a higher try
        // count until OnReceived sets _initNetworkSuccess.
        if (!IsRecovery)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            // Open通知を受け取るまで待つ
            while (true)
            {
                // Counted by the socket error handler in ConnectSocket, which resets it to zero on
                // each new connection.
                if (_connectFailedCount >= 4)
                {
                    yield break;
                }

                if (Manager.State == BestHTTP.SocketIO.SocketManager.States.Open)
                {
                    ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitNetwork,
                                                                  info,
                                                                  null,
                                                                  false,
                                                                  -1,
                                                                  false);
                    break;
                }

                yield return null;
            }

            DateTime nowTimer = TimeUtil.GetAbsoluteTime();
            long initNetworkTimer = nowTimer.Ticks;
            int initNetworkSendNum = 0;
            int tryCount = 0;
            while (true)
            {
                if (_initNetworkSuccess)
                {
                    break;
                }

                // 指定時間経過したら初回通信を再送
                if (NetworkUtility.GetTimeSpanSecond(initNetworkTimer) >= INIT_NETWORK_EMIT_INTERVAL)
                {
                    // Cleared so the dictionary carries only the try count set below.
                    info.Clear();

                    tryCount++;
                    nowTimer = TimeUtil.GetAbsoluteTime();
                    initNetworkTimer = nowTimer.Ticks;

                    // Try numbers start at 1 on the first resend; the first send carries an empty
                    // dictionary.
                    info[status_try] = tryCount;
                    ToolboxGame.RealTimeNetworkBattle.EmitMsgPack(NetworkBattleDefine.NetworkBattleURI.InitNetwork,
                                                                  info,
                                                                  null,
                                                                  false,
                                                                  -1,
                                                                  false);
                    initNetworkSendNum++;

                    // 送信回数が上限に達したらマッチング失敗処理
                    if (initNetworkSendNum >= RECEIVE_WAIT_INIT_NETWORK_TIMER / INIT_NETWORK_EMIT_INTERVAL)
                    {
                        if (matching != null)
                        {
                            matching.TimeOutAction();
                        }

                        // Left false so that callers of IsInitNetworkSuccess see the failure.
                        _initNetworkSuccess = false;
                        break;
                    }
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// ソケットの再取得とサーバへの再接続
    /// </summary>
    /// <returns></returns>
    public BestHTTP.SocketIO.SocketManager.States ReplaceSocket()
    {
        // Returns Initial without touching anything if no connection was ever made. Otherwise it
        // closes the old manager and reconnects through the synchronous Connect with the stored
        // viewer id, battle id and failure callback, so no InitNetwork exchange or Gungnir start
        // happens.
        if (viewerId == 0 || Manager == null)
        {
            return BestHTTP.SocketIO.SocketManager.States.Initial;
        }

        Manager.Close();

        return Connect(viewerId, battleRoomId, _onEveryTimeFail);
    }

    /// <summary>
    /// Registers handlers on the new manager's socket, resets the failure count and opens the
    /// socket. Each socket error calls the failure callback, raises the count read by
    /// KeepEmitInitNetwork, logs its first argument only when it differs from the last logged text,
    /// and flags isEmitError if a send is in flight.
    /// </summary>
    private BestHTTP.SocketIO.SocketManager.States ConnectSocket()
    {
        //イベント登録
        Manager.Socket.On("disconnect", OnDisconnect);
        Manager.Socket.On("opponent_lost", OnOpponentLost);
        Manager.Socket.On("synchronize", OnReceived);
        Manager.Socket.On(EmitHand, OnHandReceived);
        Manager.Socket.On("open_ping", OnPingCheck);
        Manager.Socket.On("alive", OnAlived);

        _connectFailedCount = 0;

        Manager.Socket.On(BestHTTP.SocketIO.SocketIOEventTypes.Error,
            (socket, packet, args) =>
            {
                _onEveryTimeFail.Call();

                _connectFailedCount++;

                if (args != null && args.Count() >= 1 && errorLog != args.First().ToString())
                {
                    errorLog = args.First().ToString();
                    LocalLog.AccumulateTraceLog(errorLog);
                }

                if (emitCoroutine != null)
                {
                    isEmitError = true;
                }
            });

        //ソケット起動
        Manager.Open();
        return Manager.State;
    }

    /// <summary>
    /// Stops the in-flight send and clears isEmitError. The front message stays queued, so a later
    /// EmitStockData call or resend sends it again.
    /// </summary>
    private void StopEmitCoroutine()
    {
        if (emitCoroutine != null)
        {
            StopCoroutine(emitCoroutine);
            emitCoroutine = null;
        }

        isEmitError = false;
    }

    private Coroutine resendCoroutine = null;

    /// <summary>
    /// A second call while the coroutine is running does nothing.
    /// </summary>
    private void StartResendCoroutine()
    {
        if (resendCoroutine != null)
        {
            return;
        }

        NetworkLogger.LogInfo("Start Resend Coroutine");
        resendCoroutine = StartCoroutine(ResendStockData());
    }

    private void StopResendCoroutine()
    {
        if (resendCoroutine == null)
        {
            return;
        }

        NetworkLogger.LogInfo("Stop Resend Coroutine");
        StopCoroutine(resendCoroutine);
        resendCoroutine = null;
    }

    /// <summary>
    /// 送信コールバック
    /// ack = sequenceNumberのため、sequenceNumberがわかればいい
    /// </summary>
    protected virtual void OnAckCallback(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet originalPacket, params object[] args)
    {
        //seqNumを取ってきて、そのデータのリストから削除
        int seqNum = int.Parse(args[0].ToString());
        // The server's first ack argument is read as the sequence number and must be an integer
        // string.
        EmitSuccessToNextEmitData(seqNum);
    }

    /// <summary>
    /// 送信したメッセージの成功が帰ってきた
    /// </summary>
    /// <param name="number"></param>
    public void EmitSuccessToNextEmitData(int number)
    {
        //送信リストから今送信したデータを削除する
        var data = stockEmitMessageMgr.GetSelectData(number);
        // OnAck fires even when the number matches no queued entry, in which case it gets null. A
        // late or duplicate ack then only logs and leaves the current send running.
        OnAck.Call(data);
        if (data == null)
        {
            LocalLog.AccumulateLastTraceLog("OnAckCallback Null " + number);
            return; //送信するデータがない場合
        }
        // Stopping the running send coroutine ends its 25-second timeout wait.
        StopEmitCoroutine();

        string uri = string.Empty;
        bool isHandData = false;
        //手データかどうかチェック
        if (data.ContainsKey(HAND_DATA_KEY))
        {
            isHandData = true;
            uri = GetHandUri(data);
        }
        else
        {
            uri = data[RECEIVE_URI].ToString();
        }

        // For hand entries the uri is the numeric hand type from the list's first element, so the
        // logging filter receives a number string.
        if (NetworkBattleGenericTool.IsLogURI(uri))
        {
            LocalLog.AccumulateLastTraceLog("OnAckCallback Uri " + uri + " number" + number);
        }

        //送信リストから削除
        stockEmitMessageMgr.RemoveSelectData(data);
        //次に送るデータがないか確認
        EmitStockData(DELAY_TIME_EMIT_STOCK);
        //バトルだったら受け取りデータチェック
        var manager = BattleMgrBase.GetIns() as NetworkBattleManagerBase;
        // Only non-hand acks reach the battle's SendDataCheck. Their uri is parsed into
        // NetworkBattleURI, so a uri outside that enum makes Enum.Parse throw.
        if (manager != null && !isHandData)
        {
            manager.SendIntervalTriggerMain.SendDataCheck(manager, (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), data[RECEIVE_URI].ToString()));
        }
    }

    /// <summary>
    /// Runs when NetworkStatus reports a connection: the front of the queue is sent after a
    /// one-second delay, and the periodic resend starts.
    /// </summary>
    protected virtual void OnPlayerConnectCallback()
    {
        NetworkLogger.LogInfo("OnPlayerConnect");
        LocalLog.AccumulateLastTraceLog("OnPlayerConnect");


        //コールバックがセットされていた場合は、それも呼ぶ
        OnPlayerConnect.Call();

        EmitStockData(DELAY_TIME_EMIT_STOCK);

        StartResendCoroutine();
    }

    /// <summary>
    /// Stops both the current send and the resend loop; queued messages stay and go out after the
    /// next connect.
    /// </summary>
    protected virtual void OnPlayerDisconnectCallback()
    {
        NetworkLogger.LogInfo("OnPlayerDisconnect");

        //コールバックがセットされていた場合は、それも呼ぶ
        OnPlayerDisconnect.Call();

        StopEmitCoroutine();
        StopResendCoroutine();
    }

    protected virtual void OnPlayerAliveCallback()
    {
        OnPlayerAlive.Call();
    }



    /// <summary>
    /// 送信データが残っていたら、送信する
    /// </summary>
    /// <returns></returns>
    private void EmitStockData(float delay = 0)
    {
        // Blocked entirely once _notEmit has been set after a failed recovery.
        if (_notEmit)
        {
            return;
        }
        var workData = stockEmitMessageMgr.GetSequenceAllData();
        // With an empty queue, the finish callback is taken and cleared before it runs. It
        // therefore fires once, and a new callback set by an EmitMsgPack call inside it is kept.
        if (workData == null || workData.Count == 0)
        {
            var onFinishedEmit = _onFinishedEmit;
            _onFinishedEmit = null;
            onFinishedEmit.Call();
            return;   //送信データがないならなにもしない
        }

        // Only the front entry is sent; the rest wait for its ack.
        EmitDataToAckCallBack(workData[0], delay);
    }

    /// <summary>
    /// Does nothing without a socket or while watching a battle. Any running send is replaced,
    /// since only one message is in flight at a time.
    /// </summary>
    public void EmitDataToAckCallBack(Dictionary<string, object> frontData, float delay = 0.0f)
    {
        if (Manager == null || GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        // The entry must carry a "try" value; CreateEmitData and EmitHandData both add it as 0.
        var currentTry = Convert.ToInt32(frontData[status_try].ToString());
        currentTry++;
        // The try count is raised in place on the queued entry. Example: try 0 becomes 1 and the
        // given delay is used; a resend turns 1 into 2, and from then on the delay is forced to
        // DELAY_TIME_EMIT_STOCK. _tryNum feeds the dump handling in CreatePackEmitData.
        _tryNum = currentTry;
        frontData[status_try] = currentTry;

        if (currentTry >= 2)
        {
            delay = DELAY_TIME_EMIT_STOCK;
        }

        if (emitCoroutine != null)
        {
            StopEmitCoroutine();
        }

        isEmitError = false;
        emitCoroutine = StartCoroutine(DelayEmitStockData(frontData, delay));
    }

    #region 送受信関連

    /// <summary>
    /// Timing of the acked send path, in seconds. A send times out after 25 seconds only while
    /// Gungnir has succeeded within the last 10 and no pause has happened in the last 7; the resend
    /// loop re-emits every 3.
    /// </summary>
    private const float EMIT_TIMEOUT_INTERVAL = 25.0f;
    private const float RESEND_INTERVAL = 3.0f;
    private const float GUNGNIR_INTERVAL_FOR_EMIT_TIMEOUT_CHECK = 10.0f;
    private const float EMIT_TIMEOUT_CHECK_INTERVAL_FOR_APPLICATION_PAUSE = 7.0f;

    /// <summary>
    /// Ticks of the last pause, resume or Awake.
    /// </summary>
    long _lastApplicationPauseTick;

    private IEnumerator DelayEmitStockData(Dictionary<string, object> frontData, float delay)
    {
        // Sends one queued entry. It waits until the socket is open and delay seconds have passed
        // since the start, counting time spent closed too. Hand entries go as an unencrypted list
        // on the hand event, others as an encrypted dictionary on the msg event; the ack returns
        // through OnAckCallback.
        if (_notEmit)
        {
            yield break;
        }

        var nowTimer = TimeUtil.GetAbsoluteTime();
        long i_timer = nowTimer.Ticks;

        //接続中かつ指定時間経過まで待機
        while (true)
        {
            if (isOpen() && NetworkUtility.GetTimeSpanSecond(i_timer) >= delay)
            {
                break;
            }

            yield return null;
        }

        string uri = string.Empty;
        byte[] sendData = null;
        string emitSymbol = EmitMsg;

        if (frontData.ContainsKey(HAND_DATA_KEY))
        {
            emitSymbol = EmitHand;
            List<object> parameters = frontData[HAND_DATA_KEY] as List<object>;
            uri = GetHandUri(frontData);
            sendData = CreatePackEmitHandData(parameters);

        }
        else
        {
            uri = frontData[RECEIVE_URI].ToString();
            sendData = CreatePackEmitData(frontData);
        }

        if (NetworkBattleGenericTool.IsLogURI(uri))
        {
            int convertValue = 0;
            // Hand uris are numeric, so a successful parse selects the hand-type name for the log.
            if (int.TryParse(uri, out convertValue))
            {
                string logStr = "Emit Hand " + Enum.GetName(typeof(NetworkBattleSender.HAND_URI_TYPE), convertValue);
                NetworkLogger.LogInfo(logStr);
                LocalLog.AccumulateLastTraceLog(logStr);
            }
            else
            {
                string logStr = "Emit Uri " + uri;
                LocalLog.AccumulateLastTraceLog(logStr);
                NetworkLogger.LogInfo(logStr);
            }
        }

        Manager.Socket.Emit(emitSymbol, OnAckCallback, sendData);
        
        // The timeout clock starts again at the emit. The loop fires only after 25 seconds with a
        // recent Gungnir success and no recent pause, so a silent link or a fresh resume holds the
        // timeout back. An ack or a new send stops the coroutine earlier.
        nowTimer = TimeUtil.GetAbsoluteTime();
        i_timer = nowTimer.Ticks;
        //待機時間
        while (true)
        {
            if (NetworkUtility.GetTimeSpanSecond(i_timer) >= EMIT_TIMEOUT_INTERVAL
                && NetworkUtility.GetTimeSpanSecond(_gungnir.LastSuccessTime) < GUNGNIR_INTERVAL_FOR_EMIT_TIMEOUT_CHECK
                && NetworkUtility.GetTimeSpanSecond(_lastApplicationPauseTick) >= EMIT_TIMEOUT_CHECK_INTERVAL_FOR_APPLICATION_PAUSE)
            {
                OnEmitTimeOut();
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// The base version does nothing; subclasses handle a send that got no ack in time.
    /// </summary>
    protected virtual void OnEmitTimeOut()
    {
    }

    /// <summary>
    /// Runs until StopResendCoroutine stops it. Each time IsResendable passes, it sends the front
    /// of the queue after a one-second delay and restarts its three-second clock.
    /// </summary>
    protected IEnumerator ResendStockData()
    {
        var nowTimer = TimeUtil.GetAbsoluteTime();
        long i_timer = nowTimer.Ticks;
        while (true)
        {
            if (IsResendable(i_timer))
            {
                EmitStockData(DELAY_TIME_EMIT_STOCK);
                nowTimer = TimeUtil.GetAbsoluteTime();
                i_timer = nowTimer.Ticks;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Allows a resend only when all of these hold: the socket is open, the player status is alive,
    /// the queue is not empty, at least RESEND_INTERVAL seconds have passed since the last resend,
    /// and at least seven seconds have passed since the last pause or resume.
    /// </summary>
    private bool IsResendable(long timer)
    {
        if (!isOpen())
        {
            return false;
        }

        if (!playerNetworkStatus.IsAlive)
        {
            return false;
        }

        if (stockEmitMessageMgr.IsEmpty())
        {
            return false;
        }

        if (NetworkUtility.GetTimeSpanSecond(timer) < RESEND_INTERVAL)
        {
            return false;
        }

        if (NetworkUtility.GetTimeSpanSecond(_lastApplicationPauseTick) < EMIT_TIMEOUT_CHECK_INTERVAL_FOR_APPLICATION_PAUSE)
        {
            return false;
        }

        return true;
    }

	/// <summary>
	/// Socket errors since the last ConnectSocket; four or more end the wait in
	/// KeepEmitInitNetwork.
	/// </summary>
	int _connectFailedCount = 0;

    #endregion

    /// <summary>
    /// JSONData→MessagePack用変換
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
	public byte[] CreatePackEmitData(Dictionary<string, object> info)
    {
        var work = JsonMapper.ToJson(info);
        var workData = Cute.CryptAES.encryptForNode(work);
        var packData = MessagePackSerializer.Serialize(workData);

        if (BattleMgrBase.GetIns() != null)
        {
            var uriPair = info.SingleOrDefault(s => s.Key == RECEIVE_URI);
            if (!uriPair.Equals(default(KeyValuePair<string, object>)) && uriPair.Value.ToString() != "Gungnir")
            {
                var nowTime = DateTime.Now.ToUniversalTime();
                _serializeList.Add(String.Format("{0}/{1}:{2}:{3}:{4:000}:{5}", nowTime.Day, nowTime.Hour, nowTime.Minute, nowTime.Second, nowTime.Millisecond.ToString("000"), "\n" + uriPair.Value + " serialize data = " + Convert.ToBase64String(packData)));
                // A resend (_tryNum above 1) right after a pack that saw try 1 or more moves the
                // dumps to _trySerializeList. When this pack and the previous one both had try 1,
                // the list is cleared, this dump included, and _tryNum is reset to 0. Example: a
                // first send at try 1 after _currentTryNum 0 keeps its dump; the next first send
                // finds 1 and 1 and clears both.
                if (_currentTryNum >= 1 && _tryNum > 1)
                {   //これまで送信してたデータ退避
                    _trySerializeList.AddRange(_serializeList);
                    _serializeList.Clear();
                }
                else if (_currentTryNum == 1 && _tryNum == 1)
                {   //直近の送信データを除去
                    _serializeList.Clear();
                    _tryNum = 0;
                }
            }
        }

        // Recorded for the next call's comparison, whether or not a dump was taken.
        _currentTryNum = _tryNum;

        return packData;
    }

    /// <summary>
    /// JSONData→MessagePack用変換
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private byte[] CreatePackEmitHandData(List<object> info)
    {
        // Hand lists are JSON then MessagePack only, without the encryption that
        // CreatePackEmitData applies; OnHandReceived reads them back the same way.
        var work = JsonMapper.ToJson(info);
        var packData = MessagePackSerializer.Serialize(work);
        return packData;
    }

    /// <summary>
    /// 受信メソッド
    /// </summary>
    /// <param name="packet"></param>
    protected void OnReceived(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Handler for the "synchronize" event. Nothing is processed once _notEmit is set or while
        // a recovery retire is shown.
        if (_notEmit)
        {
            return;
        }

        if (UIManager.GetInstance().isRecoveryRetire)
        {
            return;
        }

        // The payload is the first binary attachment, a MessagePack string holding encrypted JSON.
        // If unpacking fails, the message is dropped with an error log.
        var packData = packet.Attachments[0];
        var workData = new Dictionary<string, object>();

        var message = string.Empty;
        try
        {
            message = MessagePackSerializer.Deserialize<string>(packData);
        }
        catch (Exception e)
        {
            Debug.LogError("Unpack Error：" + e);
            return;
        }

        var workMessage = Cute.CryptAES.decryptForNode(message);
        workData = Json.Deserialize(workMessage) as Dictionary<string, object>;

        string Uri = workData[RECEIVE_URI].ToString();

        // An InitNetwork reply ends the resend loop in KeepEmitInitNetwork, and the message still
        // goes on to normal processing below.
        if (Uri == NetworkBattleDefine.NetworkBattleURI.InitNetwork.ToString())
        {
            _initNetworkSuccess = true;
        }

        if (Uri != PlayerControllerForWatching.SEND_PARAMETER.Watch.ToString())
        {
            if (NetworkBattleGenericTool.IsLogURI(Uri))
            {
                var logStr = "OnReceived URI:" + Uri;
                NetworkLogger.LogInfo(logStr);
                LocalLog.AccumulateLastTraceLog(logStr);
            }
        }

        bool isNodeError = false;
        if (Uri == NetworkBattleDefine.NetworkBattleURI.NodeError.ToString())
        {
            isNodeError = true;
        }

        if (Uri == NetworkBattleDefine.NetworkBattleURI.Resume.ToString())
        {
            //再開時、受信待ち管理用リストに対戦相手が落ちてから最初に送信したデータの通し番号から送られてきたデータの通し番号に差し替える
            ResumeToStockReceive(workData);
        }
        else if (Uri == NetworkBattleDefine.NetworkBattleURI.Maintenance.ToString())
        {
            //STOP
            StopNetworkBattle(false);
            // Shown after StopNetworkBattle and before DestroyObj closes the socket and drops the
            // callbacks.
            ShowMaintenanceError();
            DestroyObj();
        }
        else if (isNodeError)
        {
            // Without an errorType key, the code 1 is used.
            int errorCode = 1;
            if (workData.Keys.Contains(NetworkBattleDefine.NetworkParameter.errorType.ToString()))
            {
                errorCode = Convert.ToInt32(workData[NetworkBattleDefine.NetworkParameter.errorType.ToString()]);
            }

            // Matching means any status ordered before Play in MatchingStatus.
            var isMatching = ToolboxGame.RealTimeNetworkBattle.CurrentMatchingStatus <
                     RealTimeNetworkBattleAgent.MatchingStatus.Play;

            // Code 501 outside matching is reported through the battle manager as a RecoveryError
            // judge result, instead of going to HandleNodeError.
            if (!isMatching && errorCode == 501)
            {
                var manager = BattleMgrBase.GetIns() as NetworkBattleManagerBase;
                manager.NetworkSender.SendJudgeResult(NetworkBattleSender.JUDGE_RESULT_STATUS.RecoveryError);
            }
            else
            {
                HandleNodeError(errorCode, isMatching);
            }

            // During matching, the code is also passed to OnNodeError after HandleNodeError has
            // run.
            if (isMatching)
            {
                OnNodeError.Call(errorCode);
            }
        }
        else if (Uri == NetworkBattleDefine.NetworkBattleURI.Watch.ToString())
        {
            // Watch messages skip sequencing and go straight to OnReceivedEvent.
            PlayReceiveData(workData);
        }
        else
        {
            //データ受け取り送信データがあるか確認
            ProcessingRecivedData(workData);
        }
    }

    /// <summary>
    /// 手データ受信メソッド
    /// </summary>
    /// <param name="packet"></param>
    protected void OnHandReceived(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        // Handler for the "hand" event, blocked once _notEmit is set. The attachment is a
        // MessagePack string of a JSON list; if unpacking fails, the message is dropped with a
        // log.
        if (_notEmit)
        {
            return;
        }

        var packData = packet.Attachments[0];
        List<object> parameters = null;
        var message = string.Empty;
        try
        {
            message = MessagePackSerializer.Deserialize<string>(packData);
            parameters = Json.Deserialize(message) as List<object>;
        }
        catch (Exception e)
        {
            Debug.LogError("Unpack Error：" + e);
            return;
        }

        // Element 0 selects the case. The value 99 carries an error code in element 1 and is
        // handled as outside matching; any other value is a hand operation for PlayHandData.
        int syncType = int.Parse(parameters[0].ToString());
        if (syncType == 99)
        {
            //サーバーエラーの場合
            int errorCode = int.Parse(parameters[1].ToString());
            HandleNodeError(errorCode, false);
        }
        else
        {
            PlayHandData(parameters);
        }
    }

    /// <summary>
    /// Alive replies go straight to Gungnir.
    /// </summary>
    protected void OnAlived(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        _gungnir.ReceiveGungnir(socket, packet, args);
    }

    /// <summary>
    /// Same unpack, decrypt and parse steps as OnReceived, for other callers. It returns an empty
    /// dictionary instead of throwing when unpacking fails or the JSON isn't an object.
    /// </summary>
    public Dictionary<string, object> DeserializeEncryptedPacket(BestHTTP.SocketIO.Packet packet)
    {
        var packData = packet.Attachments[0];

        string encryptedData;
        Dictionary<string, object> data;

        try
        {
            encryptedData = MessagePackSerializer.Deserialize<string>(packData);
        }
        catch (Exception e)
        {
            Debug.LogError("Unpack Error：" + e);
            return new Dictionary<string, object>();
        }

        var decryptedData = Cute.CryptAES.decryptForNode(encryptedData);
        data = Json.Deserialize(decryptedData) as Dictionary<string, object>;

        return data ?? new Dictionary<string, object>();
    }

    /// <summary>
    /// Code 301 outside matching ends the battle as no contest, if a network battle manager exists.
    /// Otherwise code 201 first sets IsExistTitleReturnError. Outside matching the battle then
    /// stops, the code's dialog shows and this object is destroyed; during matching only the dialog
    /// shows, except for 501, which shows nothing.
    /// </summary>
    private void HandleNodeError(int errorCode, bool isMatching)
    {
        if (!isMatching && errorCode == 301)
        {
            var manager = BattleMgrBase.GetIns() as NetworkBattleManagerBase;
            if (manager != null)
            {
                manager.NodeErrorToNocontest();
            }
        }
        else
        {
            if (errorCode == 201)
            {
                IsExistTitleReturnError = true;
            }

            if (!isMatching)
            {
                StopNetworkBattle(false);
                Wizard.ErrorDialog.Dialog.Create(errorCode);
                DestroyObj();
            }
            else
            {
                if (errorCode != 501)
                {
                    Wizard.ErrorDialog.Dialog.Create(errorCode);
                }
            }
        }
    }

    /// <summary>
    /// The server's open_ping starts Gungnir during recovery, because Connect skipped it there; in
    /// other cases it only logs.
    /// </summary>
    private void OnPingCheck(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        NetworkLogger.LogInfo("OnPingCheck");
        LocalLog.AccumulateLastTraceLog("OnPingCheck");

        if (IsRecovery)
        {
            StartGungnir();
        }
    }

    private void StartGungnir()
    {
        //ガングニール送受信確認ルーチン呼ぶ
        _gungnir.Start();
    }

    /// <summary>
    /// 受け取ったキーに合わせて、送受信管理
    /// </summary>
    /// <param name="receivedMessage"></param>
    protected virtual void ProcessingRecivedData(Dictionary<string, object> receivedMessage)
    {
        // There are three outcomes. Messages the stock doesn't track play at once. Tracked ones
        // accepted by CheckStockData wait in the stock for Update to play them in order. The rest
        // are only logged.
        if (stockReceiveMessageMgr.IsNoStockData(receivedMessage)) // シーケンスナンバーが存在しない場合 or　Gungnirの場合
        {
            PlayReceiveData(receivedMessage);

            //受信したデータのシーケンスナンバーを一個足したら、投げたSequenceNumberに等しいか
            if (stockReceiveMessageMgr.IsIncludedSequenceName(receivedMessage) &&
                stockReceiveMessageMgr.GetSequenceNumber(receivedMessage) == stockReceiveMessageMgr.SequenceAlreadyNumber + 1)
            {
                // An untracked message that still carries the next expected number advances the
                // processed number, so Update won't wait for it. Example: with 7 processed, a
                // message numbered 8 moves it to 8; a message numbered 10 leaves it at 7.
                stockReceiveMessageMgr.UpdateSequenceAlreadyNumber(receivedMessage);
            }
        }
        else if (stockReceiveMessageMgr.CheckStockData(receivedMessage)) // シーケンスナンバーと付き合わせて、データをストックする場合
        {
            var logStr = "StockData Uri " + receivedMessage[RECEIVE_URI] + ":seqNum " + stockReceiveMessageMgr.GetSequenceNumber(receivedMessage);
            NetworkLogger.LogInfo(logStr);
            LocalLog.AccumulateLastTraceLog(logStr);
            stockReceiveMessageMgr.StockData(receivedMessage);
        }
        else
        {
            var logStr = "NotReceiveStock " + receivedMessage[RECEIVE_URI];
            NetworkLogger.LogInfo(logStr);
            LocalLog.AccumulateLastTraceLog(logStr);
        }
    }

    /// <summary>
    /// データ再送用で切断を起こしたクライアント側で利用
    /// </summary>
    /// <param name="receivedMessage">Resume用データ</param>
    private void ResumeToStockReceive(Dictionary<string, object> receivedMessage)
    {
        // Reads the "resume" list of missed messages. Each entry first updates the
        // opponent-disconnect number, then is stocked if CheckStockData accepts it, so Update
        // plays them in sequence. A message without the key does nothing.
        object result = null;
        if (receivedMessage.TryGetValue("resume", out result))
        {
            var synchronizeData = result as List<object>;

            for (int i = 0; i < synchronizeData.Count; ++i)
            {
                var data = synchronizeData[i] as Dictionary<string, object>;

                //対戦相手が落ちてから最初に送信したデータのシーケンスナンバーを記録する
                stockReceiveMessageMgr.SettingOppoDisconnectSequenceNumber(data);

                //受信したデータをストックしていいか中身から判断
                if (stockReceiveMessageMgr.CheckStockData(data))
                {
                    var logStr = "Resume StockData Uri " + data[RECEIVE_URI] + ":seqNum" + stockReceiveMessageMgr.GetSequenceNumber(data);
                    NetworkLogger.LogInfo(logStr);
                    LocalLog.AccumulateLastTraceLog(logStr);
                    stockReceiveMessageMgr.StockData(data);
                }
            }
        }
    }

    /// <summary>
    /// 受け取ったデータを受信イベントへ渡す
    /// </summary>
    /// <param name="synchronizeData"></param>
    public virtual void PlayReceiveData(Dictionary<string, object> synchronizeData)
    {
        OnReceivedEvent.Call(synchronizeData);
    }

    /// <summary>
    /// 受け取った手データを送受信管理
    /// </summary>
    /// <param name="synchronizeData"></param>
    public void PlayHandData(List<object> synchronizeData)
    {
        // As EmitHandData sends it: [hand uri, vid, udid, the sender's own emit number, the
        // operation's values]; it takes its place among the received messages under its name, as
        // the next of the battle's sequence (as the watch and replay logs number it), not under the
        // sender's number, which another received message may hold.
        var uri = int.Parse(synchronizeData[0].ToString()) == (int)NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI
            ? NetworkBattleDefine.NetworkBattleURI.SelectSkill : NetworkBattleDefine.NetworkBattleURI.SlideObject;
        // Skip(4) drops the four header elements, so only the operation's values are stored under
        // value.
        ProcessingRecivedData(new Dictionary<string, object>
        {
            { RECEIVE_URI, uri.ToString() },
            { "vid", synchronizeData[1] },
            { RECEIVE_SEQ_NAME, stockReceiveMessageMgr.GetMaxSequenceNumber() + 1 },
            { NetworkBattleDefine.NetworkParameter.value, synchronizeData.Skip(4).ToList() },
        });
    }

    private void OnOpponentLost(Socket socket, Packet packet, params object[] args)
    {
        LocalLog.AccumulateLastTraceLog("OnOpponentLost");
    }

    /// <summary>
    /// Hands the socket disconnect to playerNetworkStatus, whose OnDisconnect event was wired to
    /// OnPlayerDisconnectCallback in InitializePlayerNetworkStatus.
    /// </summary>
    private void OnDisconnect(BestHTTP.SocketIO.Socket socket, BestHTTP.SocketIO.Packet packet, params object[] args)
    {
        LocalLog.AccumulateLastTraceLog("OnDisconnect");
        playerNetworkStatus.ToDisconnect();
    }

    public void ResetGungnir()
    {
        _gungnir.Reset();
    }

    /// <summary>
    /// Also runs after DestroyObj, which has already closed the socket; ManagerClose accepts a null
    /// manager.
    /// </summary>
    protected virtual void OnDestroy()
    {
        LocalLog.AccumulateLastTraceLog("OnDestroy");
        ManagerClose();
    }

    /// <summary>
    /// Manager is set to null, so isOpen and IsInitNetworkSuccess return false and later closes do
    /// nothing.
    /// </summary>
    public void ManagerClose()
    {
        if (Manager != null)
        {
            Manager.Close();
        }
        Manager = null;
    }

    public bool isOpen()
    {
        if (Manager == null)
        {
            return false;
        }

        return Manager.State == BestHTTP.SocketIO.SocketManager.States.Open;
    }

    /// <summary>
    /// Returns false without a socket even if the flag was set, so the result reflects the current
    /// connection.
    /// </summary>
    public bool IsInitNetworkSuccess()
    {
        if (Manager == null)
        {
            return false;
        }

        return _initNetworkSuccess;
    }

    /// <summary>
    /// 全差分データ取得送信
    /// </summary>
    public void EmitMsgPack(
        string uri,
        EmitCategory emitCategory,
        Dictionary<string, object> info,
        Action onFinishedSend = null,
        bool isGetableAck = true,
        bool isStockData = true,
        int fixedSeqNumber = -1)
    {
        // Entry point for dictionary messages. The category is added under "cat" with Add, so info
        // must not hold that key already. The finish callback is stored for EmitStockData to run
        // once the queue empties, and each call replaces one that hasn't run yet. CreateEmitData
        // completes the message before it is queued or sent.
        if (info == null)
        {
            info = new Dictionary<string, object>();
        }
        info.Add(CategoryParameter, (int)emitCategory);
        this._onFinishedEmit = onFinishedSend;

        info = CreateEmitData(uri, info);
        EmitMsgUriPack(info, isGetableAck, isStockData, fixedSeqNumber);
    }

    /// <summary>
    /// Sends hand operations. Skill selections and slides go through the acked queue: a slide is
    /// dropped if an identical one is queued, and so is a skill selection unless
    /// isSkipDuplicateCheck is set. Every other hand type is emitted at once, with no ack or queue.
    /// Nothing is sent after a failed recovery, while watching, or without a socket.
    /// </summary>
    public void EmitHandData(List<object> parameters, NetworkBattleSender.HAND_URI_TYPE uri, bool isSkipDuplicateCheck = false)
    {
        if (_notEmit)
        {
            return;
        }

        if (GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        List<object> i_sendData = CreateEmitHandData(parameters, (int)uri);

        if (Manager != null)
        {
            if (uri == NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI ||
                uri == NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI
                )
            {
                if (uri == NetworkBattleSender.HAND_URI_TYPE.SLIDE_OBJECT_URI)
                {
                    if (IsDuplicateSlideData(i_sendData))
                    {
                        return;
                    }
                }

                if (!isSkipDuplicateCheck)
                {
                    if (uri == NetworkBattleSender.HAND_URI_TYPE.SELECT_SKILL_URI)
                    {
                        if (IsDuplicateSelectSkillData(i_sendData))
                        {
                            return;
                        }
                    }
                }

                Dictionary<string, object> EmitSendData = new Dictionary<string, object>();
                EmitSendData.Add(HAND_DATA_KEY, i_sendData);
                // A try of 0 lets EmitDataToAckCallBack count sends the same way as for dictionary
                // messages.
                EmitSendData.Add(status_try, 0);

                EmitMsgUriPack(EmitSendData, true, true, -1, true);
            }
            else
            {
                Manager.Socket.Emit(EmitHand, CreatePackEmitHandData(i_sendData));
            }
        }
    }

    /// <summary>
    /// Compares against queued hand entries whose first element is 2. Queued lists carry the
    /// sequence number inserted at index 3, so each send index is one below its queued counterpart:
    /// send elements 4 and 5 match queued 5 and 6. A five-element send list returns false without
    /// checking, and any exception is logged and treated as no duplicate.
    /// </summary>
    private bool IsDuplicateSelectSkillData(List<object> parameters)
    {
        if (parameters.Count == 5)
        {
            return false;
        }

        try
        {
            var dataList = stockEmitMessageMgr.GetStockDataList();
            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                if (!data.ContainsKey(HAND_DATA_KEY))
                {
                    continue;
                }

                var cacheParameters = data[HAND_DATA_KEY] as List<object>;
                var handMode = 2;
                var handKey = (int)cacheParameters[0];
                if (handKey != handMode)
                {
                    continue;
                }

                var sendSkillUid = parameters[4].ToString();
                var sendTargetViewerId = parameters[5].ToString();
                var cacheSkillUid = cacheParameters[5].ToString();
                var cacheTargetViewerId = cacheParameters[6].ToString();

                if (cacheSkillUid.Equals(sendSkillUid) && cacheTargetViewerId.Equals(sendTargetViewerId))
                {
                    return true;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            return false;
        }

        return false;
    }

    /// <summary>
    /// Same scheme for queued entries whose first element is 5: send elements 3 and 4 match queued
    /// 4 and 5, shifted by the inserted sequence number. Any exception counts as no duplicate.
    /// </summary>
    private bool IsDuplicateSlideData(List<object> parameters)
    {
        try
        {
            var dataList = stockEmitMessageMgr.GetStockDataList();
            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                if (!data.ContainsKey(HAND_DATA_KEY))
                {
                    continue;
                }

                var cacheParameters = data[HAND_DATA_KEY] as List<object>;
                var handMode = 5;
                var handKey = (int)cacheParameters[0];
                if (handKey != handMode)
                {
                    continue;
                }

                var sendSlideData1 = parameters[3].ToString();
                var sendSlideData2 = parameters[4].ToString();
                var cacheSlideData1 = cacheParameters[4].ToString();
                var cacheSlideData2 = cacheParameters[5].ToString();

                if (cacheSlideData1.Equals(sendSlideData1) && cacheSlideData2.Equals(sendSlideData2))
                {
                    return true;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            return false;
        }

        return false;
    }

    /// <summary>
    /// Fills in the common fields. The uri is added only if absent; viewer id and udid are always
    /// added with Add, so they must not be present already; the battle id is added when known; and
    /// a try count of 0 is added unless one exists or isTrySend is false. The dictionary passed in
    /// is changed and returned.
    /// </summary>
    public Dictionary<string, object> CreateEmitData(string uri, Dictionary<string, object> sendData, bool isTrySend = true)
    {
        if (sendData == null)
        {
            sendData = new Dictionary<string, object>();
        }

        if (!sendData.Any(s => s.Key == RECEIVE_URI))
        {
            sendData.Add(RECEIVE_URI, uri);
        }

        sendData.Add(NetworkBattleDefine.NetworkBattleCommonKey.viewerId.ToString(), viewerId);
        sendData.Add(NetworkBattleDefine.NetworkBattleCommonKey.uuid.ToString(), Certification.Udid);

        if (!string.IsNullOrEmpty(bid))
        {
            sendData.Add(NetworkBattleDefine.NetworkBattleCommonKey.bid.ToString(), bid.ToString());
        }

        if (isTrySend)
        {
            if (!sendData.Any(s => s.Key == status_try))
            {
                sendData.Add(status_try, 0);
            }
        }

        return sendData;
    }

    /// <summary>
    /// Builds [hand uri, viewer id, udid, parameters...]; EmitMsgUriPack later inserts the sequence
    /// number at index 3.
    /// </summary>
    private List<object> CreateEmitHandData(List<object> parameters, int uri)
    {
        List<object> sendData = new List<object>();
        sendData.Add(uri);
        sendData.Add(viewerId);
        sendData.Add(Certification.Udid);
        sendData.AddRange(parameters);

        return sendData;
    }

    /// <summary>
    /// Returns the first element of the hand list as a string, the int hand type added by
    /// CreateEmitHandData.
    /// </summary>
    private string GetHandUri(Dictionary<string, object> data)
    {
        var handData = data[HAND_DATA_KEY] as List<object>;
        return handData[0].ToString();
    }

    protected void ResetSequenceNo()
    {
        stockEmitMessageMgr.ResetSequence();
    }

    /// <summary>
    /// Routes a finished message. An acked message gets the next sequence number, or fixedSeqNumber
    /// without advancing the counter; the number goes under pubSeq and, for hand lists, at index 3.
    /// Example: with SequenceNumber 4 the message is numbered 5 and AddSequenceNumber is called.
    /// Unstocked acked messages are sent directly; unacked ones are emitted once, with no retry.
    /// </summary>
    private void EmitMsgUriPack(Dictionary<string, object> info, bool isGetableAck, bool isStockData, int fixedSeqNumber, bool isHandData = false)
    {
        string uri = string.Empty;

        //データ種類取得
        if (!isHandData)
        {
            uri = info[RECEIVE_URI].ToString();
        }
        else
        {
            uri = GetHandUri(info);
        }
        if (_notEmit)
        {
            LocalLog.AccumulateLastTraceLog("EmitMsgUriPack _notEmit " + uri);
            return;
        }

        //ack要求あり
        if (isGetableAck)
        {
            var seqNum = stockEmitMessageMgr.SequenceNumber + 1;
            if (fixedSeqNumber == -1)
            {
                LastEmitSeqNumber = stockEmitMessageMgr.SequenceNumber + 1;
                stockEmitMessageMgr.AddSequenceNumber();
            }
            else
            {
                seqNum = fixedSeqNumber;
            }

            info.Add(SEND_SEQ_NAME, seqNum);

            if (isHandData)
            {
                var handData = info[HAND_DATA_KEY] as List<object>;
                handData.Insert(3, seqNum);
            }

            if (isStockData)
            {
                stockEmitMessageMgr.StockData(info);

                //送信リストを確認して、1個だけだったら送信する
                var checkWorkData = stockEmitMessageMgr.GetSequenceAllData();
                // A count of one means nothing else is in flight, so this entry starts the chain
                // and each later ack sends the next one; otherwise the entry waits.
                if (checkWorkData != null && checkWorkData.Count == 1)
                {
                    EmitStockData();
                }
                else
                {
                    if (NetworkBattleGenericTool.IsLogURI(uri))
                    {
                        if (isHandData)
                        {
                            LocalLog.AccumulateLastTraceLog("Emit StockHand " + Enum.GetName(typeof(NetworkBattleSender.HAND_URI_TYPE), int.Parse(uri)));
                        }
                        else
                        {
                            LocalLog.AccumulateLastTraceLog("Emit Stock " + uri);
                        }
                    }
                }
            }
            else
            {
                EmitDataToAckCallBack(info);
            }
        }
        else//ack要求なし
        {
            Manager.Socket.Emit(EmitMsg, CreatePackEmitData(info));


            if (uri != PlayerControllerForWatching.SEND_PARAMETER.Watch.ToString())
            {
                if (NetworkBattleGenericTool.IsLogURI(uri))
                {
                    //バトルで送信したデータをログで確認したい時に使う
                    var logStr = "Emit NotWait Uri " + info[RECEIVE_URI];
                    NetworkLogger.LogInfo(logStr);
                    LocalLog.AccumulateLastTraceLog(logStr);
                }
            }
        }
    }

    protected virtual void ShowMaintenanceError()
    {
        Wizard.ErrorDialog.Dialog.Create(ERROR_MAINTENANCE);
    }

    /// <summary>
    /// The base version does nothing; OnReceived and HandleNodeError call it before showing an
    /// error and destroying the object.
    /// </summary>
    public virtual void StopNetworkBattle(bool isNotCloseWindow = false)
    {
    }

    #region 切断

    /// <summary>
    /// Set by EndRecovery after a failed recovery. From then on, queue sends, dictionary and hand
    /// emits, and both receive handlers return early.
    /// </summary>
    bool _notEmit;

    /// <summary>
    /// Stops sending and resending, clears the logger and closes the socket, then drops the stored
    /// callbacks before destroying the GameObject.
    /// </summary>
    public void DestroyObj()
    {
        //諸々終了
        StopEmitCoroutine();
        StopResendCoroutine();

        NetworkLogger.ClearLog();
        LocalLog.AccumulateLastTraceLog("RealtimeNetwork DestroyObj");
        ManagerClose();
        _onEveryTimeFail = null;
        _onFinishedEmit = null;
        OnPlayerAlive = null;
        OnPlayerConnect = null;
        OnPlayerDisconnect = null;
        OnReceivedEvent = null;
        OnNodeError = null;
        OnAck = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Replaces the receive stock with a new one. Handlers added through
    /// SetUpdateSequenceNumberEvent stay on the old instance.
    /// </summary>
    public void InitStockReceive()
    {
        stockReceiveMessageMgr = new StockReceiveMgr(RECEIVE_SEQ_NAME);
    }

    /// <summary>
    /// Subscribes the same action both to max-number updates of the receive stock and to counter
    /// updates of the emit stock.
    /// </summary>
    public void SetUpdateSequenceNumberEvent(Action method)
    {
        stockReceiveMessageMgr.OnUpdateMaxSequenceNumber += method;
        stockEmitMessageMgr.OnUpdateCurrentSequenceNumber += method;
    }

    #endregion

    #region リカバリ

    /// <summary>
    /// Marks recovery, stores the battle id, passes the receive max to the receive stock and gives
    /// the send counter to the emit stock.
    /// </summary>
    public virtual void StartRecovery(
        string battleId,
        int maxSequenceNumber,
        int currentSequenceNumber
        )
    {
        SetIsRecovery(true);
        this.bid = battleId;
        stockReceiveMessageMgr.Recovery(maxSequenceNumber);
        stockEmitMessageMgr.Recovery(currentSequenceNumber);
    }

    public void FinishRecovery(
        string battleId,
        int maxSequenceNumber,
        int currentSequenceNumber
        )
    {
        ToolboxGame.RealTimeNetworkBattle.SetCurrentMatchingStatus(RealTimeNetworkBattleAgent.MatchingStatus.Play);
    }

    public virtual void EndRecovery()
    {
        // A failed recovery sets _notEmit before recovery mode ends, and nothing in this class
        // clears it again.
        if (RecoveryManagerBase.failedRecoveryFlag)
        {
            _notEmit = true;
        }
        SetIsRecovery(false);
    }
    #endregion

    /// <summary>
    /// リカバリ情報を取得する
    /// </summary>
    public virtual void GetRecoveryInfo(
        out string battleId,
        out int maxSequenceNumber,
        out int currentSequenceNumber,
        out int turnState_
        )
    {
        // Reports the last processed receive number, not the stock's maximum; the turn state is -1
        // in the base version.
        battleId = bid;
        maxSequenceNumber = stockReceiveMessageMgr.SequenceAlreadyNumber;
        currentSequenceNumber = stockEmitMessageMgr.SequenceNumber;
        turnState_ = -1;
    }

    public int GetCurrentSequenceNumber()
    {
        return stockEmitMessageMgr.SequenceNumber;
    }

    /// <summary>
    /// シーケンス番号を持つデータか
    /// </summary>
    /// <returns></returns>
    protected bool IsDataHaveSequenceNumber(Dictionary<string, object> data)
    {
        // The inverse of IsNoStockData: true when the receive stock would track this message by
        // number.
        if (stockReceiveMessageMgr.IsNoStockData(data))
        {
            return false;
        }

        return true;
    }

    public void UpdateLastGungnirSuccessTime()
    {
        _gungnir.Tick();
    }

    protected bool IsMatchingURI(string uri)
    {
        if (
            uri == NetworkBattleDefine.NetworkBattleURI.InitBattle.ToString()
            ||
            uri == NetworkBattleDefine.NetworkBattleURI.InitRoomBattle.ToString()
            ||
            uri == NetworkBattleDefine.NetworkBattleURI.Matched.ToString()
            ||
            uri == NetworkBattleDefine.NetworkBattleURI.CancelMatching.ToString()
            ||
            uri == NetworkBattleDefine.NetworkBattleURI.InitNetwork.ToString()
        )
        {
            return true;
        }
        return false;
    }

    public void SetRoomWatchMode(bool isWatchRoom)
    {
        // While watching a room, Gungnir's own emits are turned off through its _isNotEmit field.
        _gungnir._isNotEmit = isWatchRoom;
    }

    public void ClearStockEmitData()
    {
        stockEmitMessageMgr.ClearSequenceDataList();
    }
}
