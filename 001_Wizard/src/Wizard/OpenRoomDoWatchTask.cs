/*
 * Sends the watch action for an open room with only its room ID. Unlike the convention version it
 * sends no tournament_id, and the base class handles the rest.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomDoWatchTask : RoomDoWatchTaskBase
	{
		public OpenRoomDoWatchTask() : base()
        {
            this.type = ApiType.Type.OpenRoomDoWatch;
        }

        public void SetParameter(string roomId)
        {
            var param = new OpenRoomDoWatchTaskParam();
            param.room_id = roomId;

            this.Params = param;
        }

        public class OpenRoomDoWatchTaskParam : BaseParam
        {
            public string room_id;
        }
	}
}
