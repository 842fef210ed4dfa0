using System;

namespace Wizard
{
	/// <summary>
	/// Sends the chosen emblem; a normal return code leads to no local change.
	/// </summary>
	public class EmblemUpdateTask : BaseTask
	{
		public EmblemUpdateTask()
		{
			type = ApiType.Type.EmblemUpdate;
		}

		public void SetParameter(long emblem_id)
		{
			var p = new EmblemUpdateTaskParam();
			p.emblem_id = emblem_id;
			Params = p;
		}

		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}

			return (int)returnCode;
		}

		//送信パラメータ
		public class EmblemUpdateTaskParam : BaseParam
		{
			public long emblem_id;
		}
	}
}
