/*
 * Sends a new user name; on success this task changes no local data.
 */
using System;

namespace Wizard
{
	public class NameUpdateTask : BaseTask
	{
		public NameUpdateTask()
		{
			type = ApiType.Type.NameUpdate;
		}

		/// <summary>
		/// The name is sent as given; this task checks neither its length nor its content.
		/// </summary>
		public void SetParameter(string name)
		{
			var p = new NameUpdateTaskParam();
			p.name = name;
			Params = p;
		}

		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}

			//送信成功の際はなにもしない

			return (int)returnCode;
		}

		//送信パラメータ
		public class NameUpdateTaskParam : BaseParam
		{
			public string name;
		}

	}

}
