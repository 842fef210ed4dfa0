/*
 * Fetches received friend applications into the shared Data.ReceiveFriendApplyInfo store, along
 * with the approved-apply count and the server time from data_headers. Parse also exposes an
 * optional mission schedule through MissionSchedule.
 */
using System;
using Wizard;
using LitJson;
using System.Xml.Serialization;
using static Wizard.UIFriend.Friend;

namespace Wizard
{
	public class ReceiveFriendApplyInfoTask : BaseTask
	{
		/// <summary>
		/// When the response has no mission_schedule key, this keeps its prior value, which is null
		/// on a fresh task.
		/// </summary>
		public MissionSchedule MissionSchedule { get; private set; }

		public ReceiveFriendApplyInfoTask() : base()
		{
			type = ApiType.Type.ReceiveFriendApplyInfo;
		}

		public void SetParameter()
		{
			var param = new ReceiveFriendApplyInfoTaskParam();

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
			Data.ReceiveFriendApplyInfo.Initizalize();

			var applyListData = ResponseData["data"]["receive_applies"];
			for (int i = 0; i < applyListData.Count; ++i)
			{
				var applyData = applyListData[i];
				var apply = new FriendApply(applyData);
				Data.ReceiveFriendApplyInfo.data.applyList.Add(apply);
			}

			// LitJson's explicit int conversion throws InvalidCastException unless the value is a
			// JSON integer.
			Data.ReceiveFriendApplyInfo.data.approveApplyCount = (int)ResponseData["data"]["approve_apply_count"];
			Data.ReceiveFriendApplyInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();

			if (ResponseData["data"].Keys.Contains("mission_schedule"))
			{
				var schedule = ResponseData["data"]["mission_schedule"];
				// DateTime.Parse uses the current culture and throws FormatException on unreadable
				// text, after the apply list is already stored.
				var beginTime = DateTime.Parse(schedule["begin_time"].ToString());
				var endTime = DateTime.Parse(schedule["end_time"].ToString());
				MissionSchedule = new MissionSchedule(beginTime, endTime);
			}

			return response;
		}

		public class ReceiveFriendApplyInfoTaskParam : BaseParam
		{
			public ReceiveFriendApplyInfoTaskParam()
			{ }
		}
	}
}
