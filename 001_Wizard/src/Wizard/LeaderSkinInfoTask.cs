/*
 * Fetches owned leader skin ids and marks the Chara master entry tied to each skin as acquired.
 */
using System;
using LitJson;

namespace Wizard
{
	public class LeaderSkinInfoTask : BaseTask
	{
		public LeaderSkinInfoTask()
		{
			type = ApiType.Type.LeaderSkinInfo;
		}

		public void SetParameter()
		{
			// The request carries a plain BaseParam with no task-specific fields.
			Params = new BaseParam();
		}


		protected override int Parse()
		{
			ReturnCode returnCode = (ReturnCode)base.Parse();
			if (returnCode != ReturnCode.Code_Nomal)
			{
				return (int)returnCode;
			}

			JsonData leader_skin_ids = ResponseData["data"]["user_leader_skin_ids"];
			for (int i = 0; i < leader_skin_ids.Count; i++)
			{
				int skin_id = leader_skin_ids[i].ToInt();

				//Charaマスタから、スキンidに紐づくキャラデータを取得して獲得設定する
				var charaMasterData = GameMgr.GetIns().GetDataMgr().GetCharaPrmBySkinId(skin_id);
				// A skin id with no Chara master entry is skipped without error.
				if(charaMasterData != null)
				{
					charaMasterData.Acquired();
				}
			}

			return (int)returnCode;
		}
	}
}
