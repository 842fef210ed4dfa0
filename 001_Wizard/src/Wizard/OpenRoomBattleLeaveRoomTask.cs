/*
 * Leaves an open or convention room, with the API chosen by the constructor flag. ResultReason
 * starts as INVALID_VALUE and changes only when a success response has data.result_reason; only
 * then is room_result read, and a value of 1 sets IsSuccess.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleLeaveRoomTask : BaseTask
	{
        public OpenRoomBattleLeaveRoomTask(bool isConvention)
		{
			type = isConvention ? ApiType.Type.EventRoomBattleLeaveRoom : ApiType.Type.OpenRoomBattleLeaveRoom;
			ResultReason = ResultReasonType.INVALID_VALUE;
		}

		public enum ResultReasonType
		{
			INVALID_VALUE = -1,

			CLOSED_ROOM = 9,

		}

		public ResultReasonType ResultReason { get; set; }

		public bool IsSuccess
		{
			get;
			private set;
		}

		public void SetParameter(string room_id)
		{
			var param = new OpenRoomBattleLeaveRoomTaskParam();
			param.room_id = room_id;
			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (ApiResponse.SUCCESS != result)
			{
				return result;
			}


			if (ResponseData.Keys.Contains("data"))
			{
				var data = ResponseData["data"];

				if (data.Keys.Contains("result_reason"))
				{
					// The cast accepts any integer, so reasons other than -1 and 9 are kept as
					// unnamed enum values.
					ResultReason = (ResultReasonType)data["result_reason"].ToInt();
					int roomResult = ResponseData["data"]["room_result"].ToInt();
					if (roomResult == 1)
					{
						this.IsSuccess = true;
					}

				}
			}

			return result;
		}

		public class OpenRoomBattleLeaveRoomTaskParam : BaseParam
		{

			public string room_id;
		}
	}

}
