/*
 * Requests the user's degrees and, on a normal return code, marks each listed degree_id as
 * acquired in the degree master.
 */
using System;
using LitJson;

namespace Wizard
{
	public class DegreeInfoTask : BaseTask
	{
		public DegreeInfoTask()
		{
			type = ApiType.Type.DegreeInfo;
		}

		/// <summary>
		/// degree_id is 0 when the caller leaves it out.
		/// </summary>
		public void SetParameter(int degree_id = 0)
		{
			var p = new DegreeInfoTaskParam();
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

			var user_degree_list = ResponseData["data"]["user_degree_list"];
			// Entries go to Acquired in list order; an empty list marks nothing.
			for (int i = 0; i < user_degree_list.Count; i++)
			{
				Data.Master.DegreeMgr.Acquired((int)user_degree_list[i]["degree_id"]);
			}

			return (int)returnCode;
		}

		public class DegreeInfoTaskParam : BaseParam
		{
			public int degree_id;
		}
	}
}
