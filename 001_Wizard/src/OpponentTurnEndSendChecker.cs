/*
 * Fires OnOpponentTurnEndSend once GetTimeSpanSecond(startTick) reaches 95 seconds, then stops, so
 * the event is raised a single time per run. Passes are skipped while the manager's
 * disconnectToLoseChecker reports a disconnect.
 */
using System;
using Cute;

/// <summary>
/// 相手のターンエンド送信を受け取った後に行う判定を行うインターバルチェッカー.
/// </summary>
public class OpponentTurnEndSendChecker : NetworkBattleIntervalCheckerBase
{
    private const float TURN_END_OPPONENT_INTERVAL = 95f;           //!< 一定時間経過後に送信する.

    // 対戦の管理.
    private NetworkBattleManagerBase networkBattleManager;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public OpponentTurnEndSendChecker( NetworkBattleManagerBase manager )
    {
        networkBattleManager = manager;
    }


	// 相手ターンエンド送信.
    public event Action OnOpponentTurnEndSend;


	/// <summary>
	/// メインスレッドとは別のスレッドで行う処理.
	/// </summary>
    protected override void IntervalCheck()
    {
        base.IntervalCheck();

        // A disconnect on this side skips the send for that pass without stopping the checker, so
        // a later pass can still send it.
        if (networkBattleManager.disconnectToLoseChecker.IsDisconnect()) return;

        //----------------------------.
        // 一定時間超えるとターンエンドの送信.
        //----------------------------.
        if( NetworkUtility.GetTimeSpanSecond( startTick ) >= TURN_END_OPPONENT_INTERVAL )
        {
            OnOpponentTurnEndSend.Call();
            StopChecker();
        }
    }
}
