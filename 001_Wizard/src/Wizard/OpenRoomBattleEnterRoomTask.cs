/*
 * Enters an open room by its room ID; BaseRoomBattleEnterRoomTask parses the response.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleEnterRoomTask : BaseRoomBattleEnterRoomTask
	{
		public OpenRoomBattleEnterRoomTask()
		{
			type = ApiType.Type.OpenRoomBattleEnterRoom;
		}

		public void SetParameter(string room_id)
		{
			var param = new OpenRoomBattleEnterRoomTaskParam();
			param.room_id = room_id;

			this.Params = param;
        }

        public class OpenRoomBattleEnterRoomTaskParam : BaseParam
		{

			public string room_id;
		}
	}

}
