/*
 * Force-kicks from an open or convention room, with the API chosen by the constructor flag.
 * IsSuccess is set only when the base parse succeeds and data.room_result is 1; an error or any
 * other value leaves it false.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleForceKickRoomTask : BaseTask
	{
        public OpenRoomBattleForceKickRoomTask(bool isConvention)
		{
		    type = isConvention ? ApiType.Type.EventRoomBattleForceKickRoom : ApiType.Type.OpenRoomBattleForceKickRoom;
		}

        public bool IsSuccess
        {
            get;
            private set;
        }

		protected override int Parse()
		{
		    int result = base.Parse();
		    if (ApiResponse.SUCCESS != result)
		    {
		        return result;
		    }

            var roomResult = ResponseData["data"]["room_result"].ToInt();
            if (roomResult == 1)
            {
                this.IsSuccess = true;
            }

		    return result;
		}
	}
}
