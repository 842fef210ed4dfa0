
namespace Cute
{
	/// <summary>
	/// A check of a network battle that runs every INTERVAL_MS on a timer thread, apart from the
	/// main thread, from StartChecker until StopChecker, and skipped while the network battle's
	/// IsStopIntervalCheck is set. startTick holds when it was started, so
	/// that a subclass can measure how long its condition has lasted. FinishChecker also forgets
	/// the start.
	/// </summary>
	public abstract class NetworkBattleIntervalCheckerBase
	{
		private const int INTERVAL_MS = 1000;

		//開始時刻(TimeUtil.GetAbsoluteTimeのTicks)
		protected long startTick;

		private bool isStarted;
		private System.Threading.Timer timer;
		private readonly object checkLock = new object();

		public bool IsStarted()
		{
			return isStarted;
		}

		public virtual void StartChecker()
		{
			DisposeTimer();
			startTick = TimeUtil.GetAbsoluteTime().Ticks;
			isStarted = true;
			timer = new System.Threading.Timer(OnTimer, null, INTERVAL_MS, INTERVAL_MS);
		}

		public void StartCheckerIfNotStarted()
		{
			if (!IsStarted())
			{
				StartChecker();
			}
		}

		/// <summary>
		/// Stops the checks; the start stays recorded.
		/// </summary>
		public virtual void StopChecker()
		{
			DisposeTimer();
		}

		public virtual void FinishChecker()
		{
			StopChecker();
			isStarted = false;
			startTick = 0;
		}

		/// <summary>
		/// メインスレッドとは別のスレッドで行う処理
		/// </summary>
		protected virtual void IntervalCheck()
		{
		}

		private void DisposeTimer()
		{
			System.Threading.Timer running = timer;
			timer = null;
			if (running != null)
			{
				running.Dispose();
			}
		}

		private void OnTimer(object state)
		{
			lock (checkLock)
			{
				// No check runs while the network battle has its interval checks stopped (before
				// the battle starts and after it ends).
				if (timer != null && !(BattleMgrBase.GetIns() is NetworkBattleManagerBase manager && manager.IsStopIntervalCheck))
				{
					IntervalCheck();
				}
			}
		}
	}
}
