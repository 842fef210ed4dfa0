/*
 * Shows a leave indicator once 95 seconds have passed since startTick, as long as no disconnect
 * dialog is open on the manager set through SetBattleMgr. The first pass that meets both
 * conditions fires OnDisp, sets isDisp and stops the checker. EraseDisp and FinishChecker undo the
 * display.
 */
using System;
using UnityEngine;
using Cute;

/// <summary>
/// 離脱時間表示判定を行うインターバルチェッカー.
/// </summary>
public class WatcherLeaveChecker : NetworkBattleIntervalCheckerBase
{
    private const float DISP_LEAVE_INTERVAL = 95f;     //!< 離脱表示までの時間.

    // Managerを取得.
    private NetworkWatchBattleMgr WatchBattleMgr;

    /// <summary>
    /// Call this before 95 seconds have passed, because the manager is only read once the time test
    /// succeeds.
    /// </summary>
    public void SetBattleMgr( NetworkWatchBattleMgr battleMgr ){
        WatchBattleMgr = battleMgr;
    }

    //=========================================================================
    // イベント.
    //=========================================================================
    // 表示.
    public bool isDisp = false;
    public event Action OnDisp;

    // 非表示.
    public event Action OnErase;


	/// <summary>
	/// 表示の解除.
	/// </summary>
    public void EraseDisp()
    {
        if( !isDisp ) return;

        OnErase.Call();

        isDisp = false;
    }


	/// <summary>
	/// メインスレッドとは別のスレッドで行う処理.
	/// </summary>
    protected override void IntervalCheck()
    {
        base.IntervalCheck();

        //----------------------------.
        // 切断から一定時間超えると表示する.
        //----------------------------.
        if( NetworkUtility.GetTimeSpanSecond( startTick ) >= DISP_LEAVE_INTERVAL && WatchBattleMgr.disconnectDialog == null )
        {
            OnDisp.Call();

            this.isDisp = true;

            StopChecker();
        }
    }

    //=========================================================================
    // オーバーライド関数.
    //=========================================================================
    public override void FinishChecker()
    {
        base.FinishChecker();

        EraseDisp();
    }
}
