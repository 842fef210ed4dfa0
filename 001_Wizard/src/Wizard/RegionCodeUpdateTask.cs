/*
 * Sends an initialize_flag integer to the region code endpoint; on success nothing is stored
 * locally.
 */
using System;

namespace Wizard
{
	public class RegionCodeUpdateTask : BaseTask
	{
		public RegionCodeUpdateTask()
		{
			type = ApiType.Type.RegionCodeUpdate;
		}

		public void SetParameter(int initialize_flag)
		{
			var p = new RegionCodeUpdateTaskParam();
			// The flag is passed through unchanged, and no range is enforced here.
			p.initialize_flag = initialize_flag;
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

		public class RegionCodeUpdateTaskParam : BaseParam
		{
			public int initialize_flag;
		}

	}
}
