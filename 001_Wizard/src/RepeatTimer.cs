/*
 * Countdown that raises its end event every interval seconds and then rearms itself, so it keeps
 * firing until Cancel is called.
 */
using UnityEngine;

public class RepeatTimer : Timer
{
    float interval;

    public RepeatTimer(float time, OnEndDelegate onEndEvent)
        : base(time, onEndEvent)
    {
        interval = time;
    }

    public override void Update()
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
        OnFinish();
    }

    private void OnFinish()
    {
        CallEvent();
        // Restarts from the full interval, so any time overshot past zero is dropped.
        fRemain = interval;
        IsEnd = false;
    }
}
