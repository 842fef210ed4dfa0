/*
 * Owns a list of timers and updates them on each call. Any timer that reports ended, whether it
 * finished or was cancelled, is dropped; repeating timers stay because they rearm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TimerMgr {

    IList<Timer> timerList = new List<Timer>();

    public void Dispose()
    {
        timerList.Clear();
    }

    public void Update()
    {
        // Walking backward keeps RemoveAt from shifting unvisited entries and skipping one.
        for (int i = timerList.Count - 1; 0 <= i; i--)
        {
            Timer t = timerList[i];
            t.Update();
            if (t.IsEnd)
            {
                timerList.RemoveAt(i);
            }
        }
    }

    public void Add(Timer timer)
    {
        timerList.Add(timer);
    }

    public void Remove(Timer timer)
    {
        timerList.Remove(timer);
    }
}
