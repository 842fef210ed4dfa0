/*
 * Asks to watch an open room by its room ID; RoomBattleWatchTaskBase does all the response
 * parsing.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleWatchTask : RoomBattleWatchTaskBase
	{
		public OpenRoomBattleWatchTask()
		{
			type = ApiType.Type.OpenRoomBattleWatch;
		}

		public void SetParameter(string room_id)
		{
			var param = new OpenRoomBattleWatchTaskParam();
			param.room_id = room_id;

			this.Params = param;
		}

		public class OpenRoomBattleWatchTaskParam : BaseParam
		{
			public string room_id;
		}
	}
}
