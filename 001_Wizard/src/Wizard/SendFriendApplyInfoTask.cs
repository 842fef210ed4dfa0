/*
 * Fetches sent friend applications into the shared Data.SendFriendApplyInfo store, with the
 * remaining and maximum apply counts and the server time from data_headers, and exposes an
 * optional mission schedule. It follows the same steps as ReceiveFriendApplyInfoTask but reads
 * send_applies and two count fields.
 */
using System;
using Wizard;
using LitJson;
using System.Xml.Serialization;
using static Wizard.UIFriend.Friend;

namespace Wizard
{
	public class SendFriendApplyInfoTask : BaseTask
	{
		public MissionSchedule MissionSchedule { get; private set; }

		public SendFriendApplyInfoTask() : base()
		{
			type = ApiType.Type.SendFriendApplyInfo;
		}

		public void SetParameter()
		{
			var param = new SendFriendApplyInfoTaskParam();

			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			// データの初期化
			Data.SendFriendApplyInfo.Initizalize();

			var applyListData = ResponseData["data"]["send_applies"];
			for (int i = 0; i < applyListData.Count; ++i)
			{
				var applyData = applyListData[i];
				var apply = new FriendApply(applyData);
				Data.SendFriendApplyInfo.data.applyList.Add(apply);
			}

			// Both counts use LitJson's explicit int conversion, which throws InvalidCastException
			// unless the value is a JSON integer.
			Data.SendFriendApplyInfo.data.remainingApplyCount = (int)ResponseData["data"]["remaining_apply_count"];
			Data.SendFriendApplyInfo.data.sendApplyMaxCount = (int)ResponseData["data"]["send_apply_max_count"];
			Data.SendFriendApplyInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();

			// Without mission_schedule, MissionSchedule keeps its prior value, null on a fresh
			// task; unreadable dates make DateTime.Parse throw FormatException after the store is
			// already filled.
			if (ResponseData["data"].Keys.Contains("mission_schedule"))
			{
				var schedule = ResponseData["data"]["mission_schedule"];
				var beginTime = DateTime.Parse(schedule["begin_time"].ToString());
				var endTime = DateTime.Parse(schedule["end_time"].ToString());
				MissionSchedule = new MissionSchedule(beginTime, endTime);
			}

			return response;
		}

		public class SendFriendApplyInfoTaskParam : BaseParam
		{
			public SendFriendApplyInfoTaskParam()
			{ }
		}
	}
}
