/*
 * Sends the convention watch action for a room, with the room ID and the convention ID as
 * tournament_id; RoomDoWatchTaskBase handles the response.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class ConventionRoomDoWatchTask : RoomDoWatchTaskBase
	{
		public ConventionRoomDoWatchTask() : base()
        {
            this.type = ApiType.Type.ConventionDoWatch;
        }

        public void SetParameter(string roomId, string conventionId)
        {
            var param = new ConventionRoomDoWatchTaskParam();
            param.room_id = roomId;
            param.tournament_id = conventionId;

            this.Params = param;
        }

        public class ConventionRoomDoWatchTaskParam : BaseParam
        {
            public string room_id;
            public string tournament_id;
        }
	}
}
