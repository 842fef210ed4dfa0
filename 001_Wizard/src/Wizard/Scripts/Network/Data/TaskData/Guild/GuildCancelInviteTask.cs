/*
 * Cancels a guild invitation identified by invite_id, which SetParameter stores in Params; Parse
 * returns the base response code without reading any data.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	//ギルドの招待をキャンセルする
	public class GuildCancelInviteTask : BaseTask
	{
		public GuildCancelInviteTask() : base()
		{
			type = ApiType.Type.GuildCancelInvite;
		}

		public void SetParameter(int invite_id)
		{
			var param = new GuildCancelInviteTaskParam();
			param.invite_id = invite_id;

			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			return response;
		}

		public class GuildCancelInviteTaskParam : BaseParam
		{
			public int invite_id;
		}
	}
}
