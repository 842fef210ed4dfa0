/*
 * Enters a convention room. SetParameter sends the room and convention IDs; once the base parse
 * succeeds, Parse records the room ID and display room ID that the server returns.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class ConventionRoomBattleEnterRoomTask : BaseRoomBattleEnterRoomTask
	{
		public ConventionRoomBattleEnterRoomTask()
		{
			type = ApiType.Type.EventRoomBattleEnterRoom;
		}

		public string RoomID
		{ get; private set; }
		public string DisplayRoomID
		{ get; private set; }

		public void SetParameter(string room_id, string conventionId)
		{
			var param = new ConventionRoomBattleEnterRoomTaskParam();
			param.room_id = room_id;
			param.tournament_id = conventionId;

			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ApiResponse.SUCCESS)
			{
				return result;
			}

			// Both keys are read without checking that they exist, so every success response must
			// carry them under data.
			RoomID = ResponseData["data"]["room_id"].ToString();
			DisplayRoomID = ResponseData["data"]["display_room_id"].ToString();

			return result;
		}

		public class ConventionRoomBattleEnterRoomTaskParam : BaseParam
		{

			public string room_id;
			public string tournament_id;
		}
	}

}
