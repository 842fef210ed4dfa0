using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wizard
{
	/// <summary>
	/// Runs work off the main thread; the caller polls the job (each frame, say) until it is done.
	/// </summary>
	public static class ParallelJob
	{
		public class Job
		{
			private int _isDone;

			/// <summary>
			/// True once the work has returned or thrown.
			/// </summary>
			public bool isDone => Volatile.Read(ref _isDone) == 1;

			internal void Finish()
			{
				Volatile.Write(ref _isDone, 1);
			}
		}

		public static Job Dispatch(Action action)
		{
			var job = new Job();
			Task.Run(() =>
			{
				try
				{
					action();
				}
				finally
				{
					job.Finish();
				}
			});
			return job;
		}
	}
}
