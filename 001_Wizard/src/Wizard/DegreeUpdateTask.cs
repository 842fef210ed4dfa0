/*
 * Sends the chosen degree_id; on success this task changes no local data.
 */
using System;

namespace Wizard
{
	public class DegreeUpdateTask : BaseTask
	{
		public DegreeUpdateTask()
		{
			type = ApiType.Type.DegreeUpdate;
		}

		/// <summary>
		/// Each call replaces Params with a new object, so only the last degree_id set is sent.
		/// </summary>
		public void SetParameter(int degree_id)
		{
			var p = new DegreeUpdateTaskParam();
			p.degree_id = degree_id;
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
		public class DegreeUpdateTaskParam : BaseParam
		{
			public int degree_id;
		}
	}
}
