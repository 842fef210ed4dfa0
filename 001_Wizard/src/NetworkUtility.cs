/*
 * Converts a stored tick count into the time elapsed up to now.
 */
using Cute;
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

/// <summary>
/// ネットワーク周りのUtilityクラス
/// </summary>
public static class NetworkUtility
{
    /// <summary>
    /// 引数の時間から、現在時刻の時差を取得する
    /// </summary>
    /// <param name="oldTimer">経過秒数</param>
    /// <returns>引数となった経過秒数を返す</returns>
    public static int GetTimeSpanSecond(long oldTimer)
    {
        // A zero tick count is treated as unset and yields 0 rather than an elapsed time.
        if (oldTimer == 0)
        {
            return 0;
        }

        var target = TimeUtil.GetAbsoluteTime();
        var tickSpan = target.Ticks - oldTimer;
        var timeSpan = new TimeSpan(tickSpan);

        // The cast truncates, so 2.9 seconds gives 2. A future tick count gives a negative result.
        return (int)timeSpan.TotalSeconds;
    }

    public static float GetTimeSpanMilliSecond(long oldTimer)
    {
        if (oldTimer == 0)
        {
            return 0f;
        }

        // This measures against local DateTime.Now ticks and returns fractional seconds.
        var target = DateTime.Now;
        var tickSpan = target.Ticks - oldTimer;
        var timeSpan = new TimeSpan(tickSpan);

        return  (float)timeSpan.TotalSeconds;
    }
}
