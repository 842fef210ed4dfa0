/*
 * Raises a display event once a disconnect flag has been set from outside, and raises an erase
 * event when that display is cleared. SetIsDisconnect sets the flag that each IntervalCheck pass
 * reads. The first pass that sees the flag true fires OnDisp, marks isDisp and stops the checker.
 * The StopChecker override also clears the flag. Reset restarts checking and erases any display
 * that is shown, and FinishChecker erases it as well.
 */
using System;
using UnityEngine;
using Cute;

/// <summary>
/// 相手の切断を表示する確認を行うインターバルチェッカー.
/// </summary>
public class OpponentDisconnectToDispChecker : NetworkBattleIntervalCheckerBase
{
    //=========================================================================
    // メンバ変数.
    //=========================================================================
    private bool isDisconnect = false;						//!< 切断したか.



    //=========================================================================
    // オーバーライド関数.
    //=========================================================================
    /// <summary>
    /// メインスレッドとは別のスレッドで行う処理.
    /// </summary>
    protected override void IntervalCheck()
    {
        base.IntervalCheck();

        //----------------------------.
        // 切断したか.
        //----------------------------.
        if( !isDisconnect ) return;

        this.OnDisp.Call();

        // isDisp is set after OnDisp fires. It is what lets EraseDisp later raise OnErase exactly
        // once for this display.
        this.isDisp = true;

        //----------------------------.
        // 実行したので停止.
        // ※切断の取りやめは未対応のため.
        //----------------------------.
        StopChecker();
    }

    // 表示.
    public bool isDisp = false;
    public event Action OnDisp;
    
    // 非表示.
    public event Action OnErase;


    //=========================================================================
    // 公開関数.
    //=========================================================================
    /// <summary>
    /// 切断したかを設定.
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void SetIsDisconnect(bool flag)
    {
        this.isDisconnect = flag;
    }


    //=========================================================================
    // プライベート関数.
    //=========================================================================
    /// <summary>
    /// 表示の解除.
    /// </summary>
    private void EraseDisp()
    {
        // This guard stops OnErase from firing when nothing was shown or the display was already
        // erased. For example, calling Reset twice raises OnErase at most once.
        if( !this.isDisp ) return;

        this.OnErase.Call();

        this.isDisp = false;
    }


    /// <summary>
    /// リセット.
    /// </summary>
    public void Reset()
    {
        //----------------------------.
        // インターバルチェッカーの開始.
        //----------------------------.
        StartChecker();

        //----------------------------.
        // フラグの再設定.
        //----------------------------.
        SetIsDisconnect(false);

        //----------------------------.
        // 表示を消す.
        //----------------------------.
        EraseDisp();
    }


    public override void StopChecker()
    {
        // Clearing the flag here means a restarted checker begins as not disconnected, even
        // without a call to Reset.
        SetIsDisconnect(false);

        base.StopChecker();
    }


    //=========================================================================
    // オーバーライド関数.
    //=========================================================================
    public override void FinishChecker()
    {
        base.FinishChecker();

        // Erasing after the base finish removes any display left over from a completed check.
        EraseDisp();
    }
}
