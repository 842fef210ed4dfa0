/*
 * Calls a caller-supplied action on a Unity coroutine hosted by the given MonoBehaviour: once
 * right away, then after each interval. The interval is ten seconds unless one is given. The
 * coroutine handle is the only state. StartReporter creates it, StopReporter stops and clears it,
 * and ResetReporter restarts it only when it is already running.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

/// <summary>
/// 接続状態を定期的に送信するクラス
/// </summary>
public class ConnectionReporter
{
    private Coroutine coroutine;
    private const float DEFAULT_INTERVAL = 10f;
    private readonly float interval;
    private readonly MonoBehaviour runner;
    private readonly Action report;
    
    public ConnectionReporter(MonoBehaviour runner, Action report, float interval = DEFAULT_INTERVAL)
    {
        this.runner = runner;
        this.report = report;
        this.interval = interval;
    }
    
    /// <summary>
    /// レポーターを終了する
    /// </summary>
    public void StopReporter()
    {
        if (coroutine != null)
        {
            runner.StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    /// <summary>
    /// レポーターを開始する
    /// </summary>
    public void StartReporter()
    {
        // A second start while running does nothing, and so does a null runner, so at most one
        // loop runs per reporter.
        if (coroutine == null && runner != null)
        {
            coroutine = runner.StartCoroutine(LoopCoroutine());
        }
    }

    /// <summary>
    /// レポーターをリセットする
    /// </summary>
    public void ResetReporter()
    {
        if (coroutine == null)
        {
            return;
        }
        
        runner.StopCoroutine(coroutine);
        coroutine = null;
        // Restarting fires the report at once and counts the interval again from now.
        coroutine = runner.StartCoroutine(LoopCoroutine());
    }

    /// <summary>
    /// レポートのLoop処理
    /// </summary>
    private IEnumerator LoopCoroutine()
    {
        // One WaitForSeconds instance is reused for every cycle.
        WaitForSeconds secondWait = new WaitForSeconds(interval);
        
        for (;;)
        {
            // The report runs before the first wait. The loop never ends by itself; only
            // StopCoroutine ends it.
            report.Call();
            
            yield return secondWait;
        }
        // ReSharper disable once IteratorNeverReturns
    }
}
