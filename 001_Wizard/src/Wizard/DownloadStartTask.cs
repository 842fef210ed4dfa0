/*
 * Sets only the DownloadStart API type; everything else is inherited from BaseTask.
 */
using System;

namespace Wizard
{
	public class DownloadStartTask : BaseTask
	{
		public DownloadStartTask()
		{
			type = ApiType.Type.DownloadStart;
		}
	}
}
