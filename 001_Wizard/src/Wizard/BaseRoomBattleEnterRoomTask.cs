/*
 * Base task for entering a room battle. Parse reads the opponent's profile, the guild relation,
 * deck format, room rule and node server URL from the response into public fields and properties.
 * Everything beyond result_reason is read only when result_reason is 0; otherwise those members
 * keep their previous values. The static GetGuildResponse holds the guild comparison so it can be
 * applied to any response of the same shape.
 */
using System;
using LitJson;
using UnityEngine;
using Cute;

using Wizard;
using Wizard.RoomMatch;

namespace Wizard
{
    /// <summary>
    /// 各イベント対応タスクの基底タスク
    /// </summary>
    public class BaseRoomBattleEnterRoomTask : BaseTask
    {
		public int result_reason;
		public int battlePoint;
		public int degreeId;
		public long emblemId;
		public string countryCode;
		public int rank;
		public int HighFormatRank
		{
			get; private set;
		}
		public bool IsOfficialUser { get; set; }
		public string userName;
		public int viewerId;
		public bool isFriend;
		public string node_server_url;
		public Wizard.Format Format
		{
			get; private set;
		}

		public bool IsEnableInviteGuild
		{
			get; private set;
		}

		/// <summary>
		/// 対戦相手が所属しているギルドが自分と同じギルドかどうかを取得する
		/// </summary>
		public bool IsSameGuildMember
		{
			get; private set;
		}

		/// <summary>
		/// 対戦相手がどこかのギルドに所属しているかを取得する
		/// </summary>
		public bool IsJoinGuildOpponent
		{
			get; private set;
		}

		/// <summary>
		/// 自分がどこかのギルドに所属しているかを取得する
		/// </summary>
		public bool IsJoinGuildOwn
		{
			get; private set;
		}

		/// <summary>
		/// A guild ID of 0 or less means no guild. For example, own 12 and opponent 12 give same
		/// guild true, while own 0 and opponent 0 give false, because the shared ID must be above
		/// 0.
		/// </summary>
		public static void GetGuildResponse(LitJson.JsonData response, out bool isSameGuild, out bool isOpponentJoinGuild, out bool isOwnJoinGuild)
		{
			var ownGuildId = response["data"]["guild_id"].ToInt();
			var opponentGuildId = response["data"]["oppo_guild_id"].ToInt();

			isSameGuild = ownGuildId > 0 && ownGuildId == opponentGuildId;
			isOpponentJoinGuild = opponentGuildId > 0;
			isOwnJoinGuild = ownGuildId > 0;
		}

		public RoomConnectController.eRule rule;           // サーバ側から指定されたドラフト形式

        protected override int Parse()
        {
			var res = base.Parse();
			if (res != 1) { return res; }

			// A nonzero reason skips all parsing below, though the method still returns the base
			// result.
			result_reason = ResponseData["data"]["result_reason"].ToInt();
			if(result_reason == 0)
			{
				// Only the value 1 counts as a friend.
				isFriend = ResponseData["data"]["is_friend"].ToInt() == 1 ? true : false;

				GetGuildResponse(ResponseData, out bool isSameGuildMember, out bool isOpponentJoinGuild, out bool isOwnJoinGuild);
				this.IsSameGuildMember = isSameGuildMember;
				this.IsJoinGuildOpponent = isOpponentJoinGuild;
				this.IsJoinGuildOwn = isOwnJoinGuild;

				viewerId = ResponseData["data"]["oppo_info"]["oppoId"].ToInt();
				battlePoint = ResponseData["data"]["oppo_info"]["battlePoint"].ToInt();
				degreeId = ResponseData["data"]["oppo_info"]["degreeId"].ToInt();
				emblemId = ResponseData["data"]["oppo_info"]["emblemId"].ToLong();
				countryCode = ResponseData["data"]["oppo_info"]["country_code"].ToString();
				rank = ResponseData["data"]["oppo_info"]["rank"].ToInt();
				HighFormatRank = ResponseData["data"]["oppo_info"]["max_rank"].ToInt();
				userName = ResponseData["data"]["oppo_info"]["userName"].ToString();
				node_server_url = ResponseData["data"]["node_server_url"].ToString();
				IsOfficialUser = ResponseData["data"]["oppo_info"]["isOfficial"].ToInt() == 1;

				this.Format = Wizard.Data.ParseApiFormat(ResponseData["data"]["deck_format"].ToInt());

				// is_invitation_user is optional. When it is absent, IsEnableInviteGuild keeps its
				// earlier value, which is false on a new instance.
				if (ResponseData["data"].Keys.Contains("is_invitation_user"))
				{
					this.IsEnableInviteGuild = ResponseData["data"]["is_invitation_user"].ToBoolean();
				}

				// The server's room_type number is mapped to the client's room rule enum.
				this.rule = Wizard.RoomMatch.RoomConnectController.ServerRuleToRoomRule(ResponseData["data"]["room_type"].ToInt());
            }

			return res;
        }
    }
}
