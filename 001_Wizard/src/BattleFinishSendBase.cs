/*
 * Sends the end-of-battle request for a network battle. The constructor captures the network
 * manager and the battle manager passed in. SendMatchingFinish stores the finish task, fills it
 * with results read from the battle manager's player and enemy, stores the success callback, then
 * starts the connection as a coroutine on BattleCoroutine. The task and callback live in fields so
 * StartMatchingFinish can read them, so both must be set before it runs.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Text.RegularExpressions; using System.Reflection;
using UnityEngine;
using LitJson;

using Cute;

/// <summary>
/// 対戦終了処理で送信する処理の共通部分
/// </summary>
public class BattleFinishSendBase {
    //----クラス変数--------------------------------------------------------------------
    FinishTaskBase      _finishTaskBase;
    /// <summary>
    /// Success callback handed to Connect; set by SendMatchingFinish and read only when the
    /// connection is started.
    /// </summary>
    Action<NetworkTask.ResultCode> _onSuccess;
    
    private NetworkManager _networkManager;                                     //!< ネットワークマネージャ
    private NetworkBattleManagerBase _networkBattleMgr;
    //----クラス変数--------------------------------------------------------------------

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BattleFinishSendBase(NetworkBattleManagerBase mgr)
    {
        _networkManager = Toolbox.NetworkManager;
        _networkBattleMgr = mgr;
    }

    /// <summary>
    /// 対戦終了を送信する
    /// </summary>
    public void SendMatchingFinish(
        FinishTaskBase finishTaskBase, 
        Action<NetworkTask.ResultCode> callbackOnSuccess
        )
    {
        _finishTaskBase = finishTaskBase;

        // The results are written into the task before Connect runs, so the request carries the
        // turn and evolution counts of the battle that just ended.
        SettingFinishBattleParameter(finishTaskBase);

        _onSuccess = callbackOnSuccess;
		StartMatchingFinish();
    }
    /// <summary>
    /// マッチング終了
    /// </summary>
    void StartMatchingFinish()
    {
        Wizard.LocalLog.AccumulateLastTraceLog("StartMatchingFinish");
        // Connect is marked critical and its polling cannot be cancelled. A trace log entry is
        // recorded just before it starts.
        BattleCoroutine.GetInstance().StartCoroutine(_networkManager.Connect(_finishTaskBase, onSuccess: _onSuccess, isCritical: true, pollingCancellable: false));
    }

    private void SettingFinishBattleParameter(FinishTaskBase data)
    {
        // Evolution counts are cumulative over the battle for each side. They are read from the
        // player and enemy of the battle manager given to the constructor.
        var playerEvoCount   = _networkBattleMgr.BattlePlayer._cumulativeEvolutionCount;
        var enemyEvoCount    = _networkBattleMgr.BattleEnemy._cumulativeEvolutionCount;
        
        DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
        
        // taskに対戦結果を渡す
        data.SettingFinishBattleParameter(
            dataMgr.GetPlayerClassId(), 
            _networkBattleMgr.BattlePlayer.Turn,    // ターン数
            playerEvoCount,     // エボリューション回数（自分）
            enemyEvoCount        // エボリューション回数（相手）
            );
    }
}
