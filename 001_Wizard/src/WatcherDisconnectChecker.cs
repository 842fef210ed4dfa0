/*
 * Shows a disconnect indicator once GetTimeSpanSecond(startTick) reaches 30 seconds, and hides it
 * when the checker finishes. The pass that crosses the threshold fires OnDisp, sets isDisp and
 * stops the checker, so the display is raised once per run. EraseDisp is public here and raises
 * OnErase only while isDisp is true.
 */
using System;
using UnityEngine;
using Cute;

/// <summary>
/// ディスコネ時間の表示判定を行うインターバルチェッカー.
/// </summary>
public class WatcherDisconnectChecker : NetworkBattleIntervalCheckerBase
{
    private const float DISP_DISCONNECT_INTERVAL = 30f;     //!< ディスコネ表示までの時間.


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
        // Returning early when nothing is shown stops OnErase from firing for a display that never
        // appeared.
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
        if( NetworkUtility.GetTimeSpanSecond( startTick ) >= DISP_DISCONNECT_INTERVAL )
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
