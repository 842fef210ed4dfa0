/*
 * Sends exceptions and assertions that Unity logs to the local trace log, folding repeats. Init
 * runs at load and registers one cached delegate. A message identical to the last written one
 * within a second only raises a counter, and the next written entry is prefixed with that count.
 */
using UnityEngine;

namespace Wizard
{
  public class ExceptionHandler
  {
    /// <summary>
    /// DateTime ticks are 100 ns, so 10,000,000 ticks is one second.
    /// </summary>
    private const long SAME_LOG_INTERVAL_TICKS = 10 * 1000 * 1000; // 1 sec

    private static Application.LogCallback ieh;

    private static long _lastLogTimeTicks = System.DateTime.Now.Ticks;
    private static string _lastCondtion = null;
    private static string _lastStackTrace = null;
    private static int _sameLogCount = 0;

    [RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
      if (ieh == null)
      {
        ieh = new Application.LogCallback(LogCallbackHandler);
      }
      Application.logMessageReceived += ieh;
    }

    public static void LogCallbackHandler(string condition, string stackTrace, LogType type)
    {
      if (type != LogType.Exception && type != LogType.Assert)
      {
        return;
      }

      var currentTicks = System.DateTime.Now.Ticks;

      // The window starts at the last written entry, since the time updates only after writing:
      // identical messages at 0 s, 0.5 s and 1.2 s give one skip, then "same log : 1".
      if (condition == _lastCondtion && stackTrace == _lastStackTrace
        && (currentTicks - _lastLogTimeTicks) < SAME_LOG_INTERVAL_TICKS)
      {
        ++_sameLogCount;
        return;
      }

      LocalLog.AccumulateTraceLog(
        string.Format("{0}{1}\n{2} stack {3}"
          , _sameLogCount <= 0 ? string.Empty : string.Format("same log : {0}\n", _sameLogCount)
          , type, condition, stackTrace)
        );

      _lastLogTimeTicks = currentTicks;
      _lastCondtion = condition;
      _lastStackTrace = stackTrace;
      _sameLogCount = 0;
    }
  }
}
