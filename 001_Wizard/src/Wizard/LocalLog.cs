using System;
using Cute;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The client's trace logs, sent to the server for support: the trace log of the run, and the
	/// last trace log of a network battle, kept in PlayerPrefs so that it outlives a crash and is
	/// sent on the next visit of MyPage. Each keeps its newest MAX_LOG_LENGTH characters.
	/// </summary>
	public static class LocalLog
	{
		public enum TRACELOG_TYPE
		{
			TRACE_LOG,
			TRACE_LAST_LOG,
			TRACE_ALL_LOG,
		}

		//勝敗チェックログの種類
		public enum RecordType
		{
			CERBERUS,
			HADES,
		}

		private const string LAST_LOG_KEY = "LAST_TRACE_LOG";
		private const int MAX_LOG_LENGTH = 20000;

		private static string traceLog = string.Empty;

		public static void AccumulateTraceLog(string log)
		{
			traceLog = Append(traceLog, log);
		}

		public static void AccumulateLastTraceLog(string log)
		{
			PlayerPrefs.SetString(LAST_LOG_KEY, Append(PlayerPrefs.GetString(LAST_LOG_KEY, string.Empty), log));
		}

		/// <summary>
		/// 勝敗の記録
		/// </summary>
		public static void RecordCheckLog(RecordType type, bool isWin)
		{
			AccumulateTraceLog(string.Format("{0}:{1}", type, isWin ? "win" : "lose"));
		}

		public static void RecordMemoryOnLastTurnLog()
		{
			AccumulateLastTraceLog("Memory : " + GC.GetTotalMemory(false));
		}

		public static void ClearTraceLog()
		{
			traceLog = string.Empty;
		}

		public static void ClearLastLogKey()
		{
			PlayerPrefs.DeleteKey(LAST_LOG_KEY);
		}

		public static void ClearAllLog()
		{
			ClearTraceLog();
			ClearLastLogKey();
		}

		/// <summary>
		/// The device's details and the trace log; onFinish is called however the request ends.
		/// </summary>
		public static void SendClientInfoTraceLog(Action onFinish)
		{
			var task = new SendTraceLogTask(TRACELOG_TYPE.TRACE_LOG);
			task.SetParameter(ClientInfo() + traceLog);
			Send(task, onFinish, null);
		}

		/// <summary>
		/// The last trace log, which is cleared once the server has it.
		/// </summary>
		public static void SendLastTraceLog(Action onFinish = null)
		{
			var task = new SendTraceLogTask(TRACELOG_TYPE.TRACE_LAST_LOG);
			task.SetParameter(PlayerPrefs.GetString(LAST_LOG_KEY, string.Empty));
			Send(task, onFinish, ClearLastLogKey);
		}

		public static void SendAllClientTraceLog(Action onFinish)
		{
			var task = new SendTraceLogTask(TRACELOG_TYPE.TRACE_ALL_LOG);
			task.SetParameter(ClientInfo() + traceLog, PlayerPrefs.GetString(LAST_LOG_KEY, string.Empty));
			Send(task, onFinish, null);
		}

		private static void Send(SendTraceLogTask task, Action onFinish, Action onSuccess)
		{
			NetworkManager manager = Toolbox.NetworkManager;
			manager.StartCoroutine(manager.Connect(task,
				code => { onSuccess.Call(); onFinish.Call(); },
				code => onFinish.Call(),
				code => onFinish.Call(),
				false, false, false));
		}

		private static string ClientInfo()
		{
			DeviceManager device = Toolbox.DeviceManager;
			if (device == null)
			{
				return string.Empty;
			}
			return string.Format("app:{0} os:{1} device:{2}\n", device.GetAppVersionName(), device.GetOsVersion(), device.GetDeviceName());
		}

		private static string Append(string log, string text)
		{
			log += string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} {1}\n", DateTime.Now, text);
			return log.Length > MAX_LOG_LENGTH ? log.Substring(log.Length - MAX_LOG_LENGTH) : log;
		}
	}
}
