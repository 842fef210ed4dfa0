/*
 * Sends whether the official mark is shown, converting the bool to 1 or 0 for the request.
 */
using System;

namespace Wizard
{
	public class OfficialMarkDisplayTask : BaseTask
	{
		public OfficialMarkDisplayTask()
		{
			type = ApiType.Type.OfficialMarkDisplay;
		}

		public void SetParameter( bool is_official_mark_displayed)
		{
			var p = new OfficialMarkDisplayTaskParam();
			// Parse stores nothing locally, even on success.
			p.is_official_mark_displayed = is_official_mark_displayed ? 1 : 0;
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
		public class OfficialMarkDisplayTaskParam : BaseParam
		{
			public int is_official_mark_displayed;
		}
	}
}
