/*
 * Reports a tutorial step and an action number; with no Parse override, the response gets
 * BaseTask's handling.
 */
using System;

namespace Wizard
{
	public class TutorialUpdateActionTask : BaseTask
	{
		public TutorialUpdateActionTask()
		{
			type = ApiType.Type.TutorialUpdateAction;
			// Called at construction, before any parameters are set.
			SkipAllNetworkChecks();
		}

		public void SetParameter(int tutorial_step, int tutorial_action_number)
		{
			var p = new TutorialUpdateActionTaskParam();
			p.tutorial_step = tutorial_step;
			p.tutorial_action_number = tutorial_action_number;
			Params = p;
		}

		//送信パラメータ
		private class TutorialUpdateActionTaskParam : BaseParam
		{
			public int tutorial_step;
			public int tutorial_action_number;
		}
	}
}
