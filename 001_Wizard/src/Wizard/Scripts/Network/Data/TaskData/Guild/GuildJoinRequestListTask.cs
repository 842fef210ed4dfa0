/*
 * Fetches guild join requests and wraps each data.list entry as RequestUserInfo with a user's
 * details, an official-mark flag and the request time. SetParameter always asks for page 0 with
 * oldest_time 0, and Parse replaces RequestUserInfoList on each DATA_OK response.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルドに参加リクエスト取得API
	/// </summary>
	public class GuildJoinRequestListTask : BaseTask
	{
		/// <summary>
		/// Null until a DATA_OK parse.
		/// </summary>
		public List<RequestUserInfo> RequestUserInfoList;

		public GuildJoinRequestListTask() : base()
		{
			type = ApiType.Type.GuildJoinRequestList;
		}

		public void SetParameter()
		{
			var param = new GuildJoinRequestListTaskParam();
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

			RequestUserInfoList = new List<RequestUserInfo>();
			var memberData = ResponseData["data"]["list"];

			for (var i = 0; i < memberData.Count; i++)
			{
				var requestUserInfo = new RequestUserInfo(memberData[i]);
				RequestUserInfoList.Add(requestUserInfo);
			}

			return response;
		}

		public class RequestUserInfo
		{
			private DateTime _applyTime;

			public RequestUserInfo(JsonData json)
			{
				UserData = new GuildUserInfo(
					json["viewer_id"].ToInt(),
					json["name"].ToString(),
					json["emblem_id"].ToLong(),
					json["country_code"].ToString(),
					json["rank"].ToInt(),
					json["degree_id"].ToInt()
				);

				// True only when is_official_mark_displayed is exactly 1; for example, 0 or 2 both
				// give false.
				OfficialUser = (json["is_official_mark_displayed"].ToInt() == 1);
				// request_time is an int Unix time turned into a local DateTime once, here;
				// RequestTimeText formats this stored value afresh on each read.
				_applyTime = ConvertTime.ToLocalByDateTime(ConvertTime.UnixTimeToDateTime(json["request_time"].ToInt()));
			}

			/// <summary>
			/// ユーザー情報取得
			/// </summary>
			public GuildUserInfo UserData { get; private set; }

			public bool OfficialUser { get; private set; }

			/// <summary>
			/// ○○前に参加リクエスト
			/// </summary>
			public string RequestTimeText
			{
				get
				{
					return ConvertTime.DateTimeToAgoText(_applyTime);
				}
			}
		}

		public class GuildJoinRequestListTaskParam : BaseParam
		{
			public int page;
			public int oldest_time;
		}
	}
}
