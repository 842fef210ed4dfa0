/*
 * Reports a tutorial step, optionally as skipped, and on success rebuilds the local tutorial state
 * from the response.
 */
using System;
using LitJson;

namespace Wizard
{
	public class TutorialUpdateTask : BaseTask
	{
		public TutorialUpdateTask()
		{
			type = ApiType.Type.TutorialUpdate;
		}

		public void SetParameter(int tutorial_step, bool isSkip)
		{
			var p = new TutorialUpdateTaskParam();
			p.tutorial_step = tutorial_step;
			// isSkip true is sent as 1 and false as 0.
			p.is_skip = isSkip ? 1 : 0;
			Params = p;
		}

		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}
			// Data.UserTutorial is reset to a new object before the loaded tutorial data is
			// updated from the response's data node.
			Data.UserTutorial = new UserTutorial();
			Data.Load.data.user_tutorial.Update(ResponseData["data"]);

			return (int)returnCode;
		}

		//送信パラメータ
		public class TutorialUpdateTaskParam : BaseParam
		{
			public int tutorial_step;
			public int is_skip;
		}
	}
}
