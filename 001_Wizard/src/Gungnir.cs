/*
 * Sends a periodic "alive" emit over the agent's Socket.IO socket and tracks the server's replies
 * to judge whether this client and the opponent are still connected. A ConnectionReporter drives
 * EmitGungnir every five seconds between Start and Stop. Both the emit's acknowledgement and a
 * received Gungnir packet refresh LastSuccessTime and raise OnAlive. Received packets also report
 * self and opponent status, which raise the opponent callbacks. Once the agent says the battle has
 * started, these statuses also set _DisconnectStatus.
 */
using System;
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using Cute;
using UnityEngine.Assertions;

/// <summary>
/// 通信対戦の生存確認を行う対して、確認を行うURIを管理するクラス
/// </summary>
public class Gungnir : IDisposable
{
    /// <summary>
    /// 生存確認のURI
    /// </summary>
    public const string URI = "Gungnir";
    
    /// <summary>
    /// 生存確認で使用するクライアントコールイベント名
    /// </summary>
    private const string EMIT_ALIVE = "alive";

    /// <summary>
    /// 生存確認用時の送信元フロントメッセージのシーケンスキー
    /// </summary>
    private const string CURRENT_SEQUENCE = "currentSeq";
    
    /// <summary>
    /// 自分接続状態キー
    /// </summary>
    private const string OCS_KEY = "ocs";

    /// <summary>
    /// 相手接続状態キー
    /// </summary>
    private const string SCS_KEY = "scs";

    /// <summary>
    /// 接続状態
    /// </summary>
    private enum ConnectingStatus
    {
        /// <summary>オンライン</summary>
        ONLINE,
        
        /// <summary>待ち状態</summary>
        WAITING,
        
        /// <summary>オフライン</summary>
        OFFLINE,
        
        /// <summary>タイムアウト</summary>
        TIMEOUT,
    }
    
    /// <summary>
    /// 通信切断状態
    /// </summary>
    public enum DisconnectStatus
    {
        /// <summary>通信環境は正常</summary>
        NOT,
        
        /// <summary>自分が切断された</summary>
        SELF_DISCONNECT,
        
        /// <summary>相手が切断された</summary>
        OPPONENT_DISCONNECT,
    }

    /// <summary>
    /// With five seconds, the first alive goes out on Start and then one goes out every five
    /// seconds, e.g. at 0, 5 and 10 s.
    /// </summary>
    private const float REPORT_INTERVAL = 5f;

    private RealTimeNetworkAgent _agent;
    private ConnectionReporter _connectionReporter;
    
    public Action OnAlive;
    public Action OnOpponentAlive;
    public Action OnOpponentDisconnect;
    public Action OnOpponentOffLine;
    public Action OnOpponentTimeOut;

    /// <summary>
    /// When true, EmitGungnir sends nothing, but the reporter loop keeps running.
    /// </summary>
    public bool _isNotEmit;
    
    //--------------------------------------------------------------------------
    // Variables

    // 通信切断状態
    public DisconnectStatus _DisconnectStatus { get; private set; }


    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="agent"></param>
    public Gungnir(RealTimeNetworkAgent agent)
    {
        _agent = agent;

        // The agent is passed as the coroutine host, so RealTimeNetworkAgent is a MonoBehaviour.
        _connectionReporter = new ConnectionReporter(agent, EmitGungnir, REPORT_INTERVAL);

        // Stamping now means elapsed-time checks start from construction instead of from a zero
        // tick.
        Tick();

        _DisconnectStatus = DisconnectStatus.NOT;
    }

/// <summary>
/// 最後に通信が接続したTick時間。
/// </summary>
public long LastSuccessTime { get; private set; }

/// <summary>
/// Gungnir生存確認送信スタート
/// </summary>
public void Start()
{
	_agent.NetworkLogger.LogInfo("Gungnir: Start");
    _connectionReporter.StartReporter();
}

/// <summary>
/// Gungnir生存確認送信ストップ
/// </summary>
public void Stop()
{
    _connectionReporter.StopReporter();
    _agent.NetworkLogger.LogInfo("Gungnir: Stop");
}

    /// <summary>
    /// Reporterを再始動する
    /// </summary>
    public void Reset()
    {
        _connectionReporter.ResetReporter();
        _agent.NetworkLogger.LogInfo("Gungnir: Reset");
    }

/// <summary>
/// Gungnirの生存確認を送信
/// </summary>
public void EmitGungnir()
{
    // Watching a battle sends no alive, and neither does a true _isNotEmit or a closed socket.
    // These checks are made again on every tick, not once at Start.
    if (GameMgr.GetIns().IsWatchBattle)
    {
        return;
    }
    
    if (_isNotEmit)
    {
        return;
    }
    if( _agent.isOpen() )
    {
        // Sends the packed payload with OnAckPacket as the acknowledgement callback, so a server
        // ack counts as proof of life.
        _agent.SocketManager.Socket.Emit(EMIT_ALIVE, OnAckPacket, CreateEmitData());
    }
}

    /// <summary>
    /// 送信に使用するデータを作成
    /// </summary>
    /// <returns>byte配列</returns>
    private byte[] CreateEmitData()
    {
        var emitData = _agent.CreateEmitData(URI, null, false);
        // Attaches the agent's highest message sequence number to the base Gungnir payload before
        // it is packed into bytes.
        emitData.Add(CURRENT_SEQUENCE, _agent.MaxMessageSequenceNumber);
        return _agent.CreatePackEmitData(emitData);
    }

    /// <summary>
    /// Ackコールバック
    /// </summary>
    /// <param name="socket"></param>
    /// <param name="originalPacket"></param>
    /// <param name="args"></param>
    private void OnAckPacket(Socket socket, Packet originalPacket, params object[] args)
    {
        Tick();
        
        OnAlive.Call();
    }

    /// <summary>
    /// 生存確認を受信
    /// </summary>
    /// <param name="socket"></param>
    /// <param name="originalPacket"></param>
    /// <param name="args"></param>
    public void ReceiveGungnir(Socket socket, Packet originalPacket, params object[] args)
    {
        var packetData = _agent.DeserializeEncryptedPacket(originalPacket);
        // Empty packets are dropped, as are packets whose "uri" is not the Gungnir URI. Neither
        // refreshes LastSuccessTime.
        if (packetData.Count == 0) { return; }
        
        if (packetData["uri"].ToString() != NetworkBattleDefine.NetworkBattleURI.Gungnir.ToString()) { return; }

        Tick();
        
        OnAlive.Call();

        // Self status is read from the "scs" key. Enum.Parse throws if the value is not one of the
        // four names.
        var selfConnect = (ConnectingStatus)Enum.Parse(typeof(ConnectingStatus), packetData[SCS_KEY].ToString());

        switch (selfConnect)
        {
            case ConnectingStatus.OFFLINE:
                _agent.NetworkLogger.LogInfo("Gungnir: Self Offline");
                // Self OFFLINE stops here, so the opponent status is not examined. Other self
                // states fall through to the opponent check.
                if (_agent.IsBattleStart)
                {
                    _DisconnectStatus = DisconnectStatus.SELF_DISCONNECT;
                }
                return;
        }

        // Opponent status is read from the "ocs" key.
        var opponentConnect = (ConnectingStatus)Enum.Parse(typeof(ConnectingStatus), packetData[OCS_KEY].ToString());

        switch (opponentConnect)
        {
            // ONLINE and WAITING only raise callbacks. OFFLINE and TIMEOUT also mark an opponent
            // disconnect once the battle has started.
            case ConnectingStatus.ONLINE:
                OnOpponentAlive.Call();
                break;
            case ConnectingStatus.WAITING:
                _agent.NetworkLogger.LogInfo("Gungnir: Opponent Disconnect");
                OnOpponentDisconnect.Call();
                break;
            case ConnectingStatus.OFFLINE:
                OpponentOffLine();
                _agent.NetworkLogger.LogInfo("Gungnir: Opponent Offline");
                OnOpponentOffLine.Call();
                break;
            case ConnectingStatus.TIMEOUT:
                OpponentOffLine();
                _agent.NetworkLogger.LogInfo("Gungnir: Opponent TimeOut");
                OnOpponentTimeOut.Call();
                break;
        }
    }

    /// <summary>
    /// 相手がオフラインだった時の挙動
    /// </summary>
    private void OpponentOffLine()
    {
        if (_agent.IsBattleStart)
        {
            // Nothing in this class sets the status back to NOT after construction.
            _DisconnectStatus = DisconnectStatus.OPPONENT_DISCONNECT;
        }
    }

    /// <summary>
    /// かちっと
    /// </summary>
    public void Tick()
    {
        // Ticks come from TimeUtil.GetAbsoluteTime, the same clock
        // NetworkUtility.GetTimeSpanSecond compares against.
        LastSuccessTime = TimeUtil.GetAbsoluteTime().Ticks;
    }

    public void Dispose()
    {
        // Dispose stops the loop and drops both references. Start, Stop, Reset and EmitGungnir all
        // dereference these, so they are not to be called afterwards.
        _connectionReporter.StopReporter();
        _connectionReporter = null;
        _agent = null;
    }
}
