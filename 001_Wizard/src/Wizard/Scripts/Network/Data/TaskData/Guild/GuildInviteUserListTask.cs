/*
 * Fetches the list of guild invitations and wraps each data.list entry as InviteUserInfo, holding
 * a user's details, the invite id and the invite time. SetParameter always asks for page 0 with
 * oldest_time 0, and Parse rebuilds InviteUserInfoList on each DATA_OK response.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルドへの招待取得API
	/// </summary>
	public class GuildInviteUserListTask : BaseTask
	{
		/// <summary>
		/// Null until a DATA_OK parse.
		/// </summary>
		public List<InviteUserInfo> InviteUserInfoList;

		public GuildInviteUserListTask() : base()
		{
			type = ApiType.Type.GuildInviteUserList;
		}

		public void SetParameter()
		{
			var param = new GuildInviteUserListTaskParam();
			param.page = 0;
			param.oldest_time = 0;
			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			InviteUserInfoList = new List<InviteUserInfo>();
			var memberData = ResponseData["data"]["list"];

			for (var i = 0; i < memberData.Count; i++)
			{
				var InviteUserInfo = new InviteUserInfo(memberData[i]);
				InviteUserInfoList.Add(InviteUserInfo);
			}

			return response;
		}

		public class InviteUserInfo
		{
			private DateTime _inviteTime;

			public InviteUserInfo(JsonData json)
			{
				UserData = new GuildUserInfo(
					json["viewer_id"].ToInt(),
					json["name"].ToString(),
					json["emblem_id"].ToLong(),
					json["country_code"].ToString(),
					json["rank"].ToInt(),
					json["degree_id"].ToInt()
				);
				
				InviteId = json["invite_id"].ToInt();
				// invite_time is read as an int Unix time, converted to a DateTime and then to
				// local time once, here; InviteTimeText formats this stored value afresh on every
				// read.
				_inviteTime = ConvertTime.ToLocalByDateTime(ConvertTime.UnixTimeToDateTime(json["invite_time"].ToInt()));
			}

			/// <summary>
			/// ユーザー情報取得
			/// </summary>
			public GuildUserInfo UserData { get; private set; }

			/// <summary>
			/// 招待ID
			/// </summary>
			public int InviteId { get; private set; }

			/// <summary>
			/// ○○前に招待
			/// </summary>
			public string InviteTimeText
			{
				get
				{
					return ConvertTime.DateTimeToAgoText(_inviteTime);
				}
			}
		}

		public class GuildInviteUserListTaskParam : BaseParam
		{
			public int page;
			public int oldest_time;
		}
	}
}
