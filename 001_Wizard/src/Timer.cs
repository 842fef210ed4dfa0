/*
 * One-shot countdown driven by per-frame Update calls. Each call subtracts Time.deltaTime, and
 * once the remaining time reaches zero the timer marks itself ended and raises its event once.
 * Cancel ends it without raising the event. DelayMethod is a separate coroutine helper that calls
 * its action after a wait.
 */
using UnityEngine;
using System.Collections;

public class Timer
{
    public delegate void OnEndDelegate();

    public Timer(float time, OnEndDelegate onEndEvent)
    {
        fRemain = time;
        this.onEndEvent = onEndEvent;
        IsEnd = false;
    }

    public event OnEndDelegate onEndEvent;
    public bool IsEnd { get; protected set; }

    /// <summary>
    /// Seconds left; RepeatTimer resets it to rearm.
    /// </summary>
    protected float fRemain;

    public virtual void Update()
    {
        if (IsEnd)
        {
            return;
        }

        fRemain -= Time.deltaTime;

        if (fRemain > 0)
        {
            return;
        }
        IsEnd = true;

        CallEvent();
    }

    protected void CallEvent()
    {
        onEndEvent();
    }

    public void Cancel()
    {
        IsEnd = true;
    }

    //Coroutineで使う用の処理
    static public IEnumerator DelayMethod(float waitTime, System.Action process)
    {
        yield return new WaitForSeconds(waitTime);
        if (process != null)
        {
            process();
        }
    }
}
