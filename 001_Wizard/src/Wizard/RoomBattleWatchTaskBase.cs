/*
 * Parses the response for watching a room battle. On result code 1 it records result_reason, and
 * when that is 0 it also records the owner and visitor profiles and the node server URL. It then
 * sets the GameMgr admin flags, derives the room rule and the data manager's battle type from
 * room_type, and reads the deck format. Callers read the public fields after the task completes.
 */
using System;
using System.Linq;
using Wizard;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// ルームバトル観戦タスク
	/// </summary>
	public class RoomBattleWatchTaskBase : BaseTask
	{
		public class UserInfo
		{
			public int viewerId;
			public int battlePoint;
			public int degreeId;
			public long emblemId;
			public string countryCode;
			public int rank;
			public string userName;
			public bool IsOfficialUser { get; set;}
		}

		public Format Format { private set; get;}
		public int result_reason;
		public string node_server_url;
		public UserInfo owner_info;
		public UserInfo visitor_info;
        public RoomMatch.RoomConnectController.eRule rule;
		/// <summary>
		/// データの解析.
		/// </summary>
		protected override int Parse()
		{
			int error_code = base.Parse();
			if (error_code != 1)
				return error_code;

			JsonData data = this.ResponseData["data"];
			this.result_reason = data["result_reason"].ToInt();
			// Only reason 0 fills the profiles and URL; other reasons leave them at their previous
			// values, while admin flags, rule and format are still updated.
			if(result_reason == 0){
				if(data.Keys.Contains("owner_info"))
					ParseUserInfo(data["owner_info"], ref owner_info);
				
				if(data.Keys.Contains("visitor_info"))
					ParseUserInfo(data["visitor_info"], ref visitor_info);

				this.node_server_url = data["node_server_url"].ToString();
			}
            // is_admin is read as an integer, and any nonzero value means true. A missing key
            // clears both admin flags.
            if (data.Keys.Contains("is_admin")) {
				var isAdmin = Convert.ToBoolean(data["is_admin"].ToInt());
				GameMgr.GetIns().IsAdmin = isAdmin;
				GameMgr.GetIns().HasAuthAdmin = isAdmin;
			} else {
				GameMgr.GetIns().IsAdmin = false;
				GameMgr.GetIns().HasAuthAdmin = false;
			}
            // The rule decides the battle type: two-pick rules give ROOMTWOPICK, and every other
            // rule gives ROOMBATTLE.
            rule = Wizard.RoomMatch.RoomConnectController.ServerRuleToRoomRule (this.ResponseData["data"]["room_type"].ToInt ());
            if (Wizard.RoomMatch.RoomConnectController.IsTwoPickRule (rule)) {
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMTWOPICK;
            } else {
                GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.ROOMBATTLE;
            }
			this.Format = Data.ParseApiFormat(this.ResponseData["data"]["deck_format"].ToInt());
			return error_code;
		}

		/// <summary>
		/// Assigns a new UserInfo through the ref so no values from an earlier parse are mixed in.
		/// A null input leaves the field unchanged.
		/// </summary>
		private void ParseUserInfo(JsonData receive, ref UserInfo info)
		{
			if( receive == null )
				return;

			info = new UserInfo();
			info.viewerId = receive["viewer_id"].ToInt();
			info.battlePoint = receive["battlePoint"].ToInt();
			info.degreeId = receive["degreeId"].ToInt();
			info.emblemId = receive["emblemId"].ToLong();
			info.countryCode = receive["country_code"].ToString();
			info.rank = receive["rank"].ToInt();
			info.userName = receive["userName"].ToString();
			// Only an isOfficial value of exactly 1 marks the user as official.
			info.IsOfficialUser = receive["isOfficial"].ToInt() == 1? true : false;
		}
	}
}
