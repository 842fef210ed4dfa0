/*
 * Fetches friends for the guild invite screen and pairs each with whether they already belong to a
 * guild. Parse treats data itself as the array and builds one InviteFriendData per element from
 * six user fields plus is_join_guild.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;
using System.Xml.Serialization;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルド承認画面/フレンドリスト取得API
	/// </summary>
	public class GuildFriendListTask : BaseTask
	{
		/// <summary>
		/// Replaced by a new list on each DATA_OK parse; null before the first successful one.
		/// </summary>
		public List<InviteFriendData> _inviteFriendList;

		/// <summary>
		/// Read-only from outside: both properties have private setters and are fixed by the
		/// constructor.
		/// </summary>
		public class InviteFriendData
		{
			public InviteFriendData(GuildUserInfo user, bool isJoinedGuild)
			{
				this.UserInfo = user;
				IsJoinedGuild = isJoinedGuild;
			}

			public GuildUserInfo UserInfo { get; private set; }

			public bool IsJoinedGuild { get; private set; }
		}

		public GuildFriendListTask() : base()
		{
			type = ApiType.Type.GuildFriendList;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			_inviteFriendList = new List<InviteFriendData>();
			var guildFriendData = ResponseData["data"];

			for (var i = 0; i < guildFriendData.Count; i++)
			{
				var guildFriendDataParam = guildFriendData[i];
				var userData = new GuildUserInfo(guildFriendDataParam["viewer_id"].ToInt(),
												 guildFriendDataParam["name"].ToString(),
												 guildFriendDataParam["emblem_id"].ToLong(),
												 guildFriendDataParam["country_code"].ToString(),
												 guildFriendDataParam["rank"].ToInt(),
												 guildFriendDataParam["degree_id"].ToInt());

				// is_join_guild goes through ToBoolean rather than a comparison with 1.
				var result = new InviteFriendData(userData, guildFriendDataParam["is_join_guild"].ToBoolean());
				_inviteFriendList.Add(result);
			}
			return response;
		}
	}
}
