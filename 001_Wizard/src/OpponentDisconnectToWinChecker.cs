/*
 * Decides that this side wins after the opponent drops, either by a timeout or by a server notice.
 * Each IntervalCheck pass returns early while the manager's disconnectToLoseChecker reports a
 * disconnect on this side. Otherwise it fires OnOpponentDisconnectToWin and stops the checker as
 * soon as either condition holds.
 */
using System;
using UnityEngine;
using Cute;
using Wizard;

/// <summary>
/// 相手が切断したときの勝ち判定を行うインターバルチェッカー.
/// </summary>
public class OpponentDisconnectToWinChecker : NetworkBattleIntervalCheckerBase
{
    //=========================================================================
    // プライベート変数.
    //=========================================================================
    private NetworkBattleManagerBase _networkBattleBaseManager;     //!< 対戦の管理.
    private const float OPPONENT_DISCONNECT_TIMEMAX = 79f;          //!< 勝ち判定までにかかる時間.
    /// <summary>
    /// Set from the 79-second constant in the constructor. It is compared with
    /// GetTimeSpanSecond(startTick), so a pass at 80 seconds declares the win.
    /// </summary>
    private float _timeoutDisconnect;                               //!< 勝ち判定までにかかる時間.


    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public OpponentDisconnectToWinChecker( NetworkBattleManagerBase manager )
    {
        _networkBattleBaseManager = manager;
        _timeoutDisconnect = OPPONENT_DISCONNECT_TIMEMAX;
    }


    //=========================================================================
    // イベント.
    //=========================================================================
    // 相手接続切断.
    public event Action OnOpponentDisconnectToWin;


    /// <summary>
    /// メインスレッドとは別のスレッドで行う処理.
    /// </summary>
    protected override void IntervalCheck()
    {
        base.IntervalCheck();

        // A disconnect on this side takes priority, so no win is declared while it lasts.
        if( _networkBattleBaseManager.disconnectToLoseChecker.IsDisconnect() ) return;

        //----------------------------.
        // 切断から一定時間超えると勝ち判定.
        // あるいは.
        // サーバーから対戦を終了してと通知が来たら切断判定.
        //----------------------------.
        if ( NetworkUtility.GetTimeSpanSecond( startTick ) >= _timeoutDisconnect || ToolboxGame.RealTimeNetworkBattle.IsReceiveOpponentDisconnect )
        {
            OnOpponentDisconnectToWin.Call();
            // Stopping right after the event keeps the win from being raised again on later
            // passes.
            StopChecker();
        }
    }
}
