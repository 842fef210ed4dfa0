/*
 * Kicks a player from an open or convention room, with the API chosen by the constructor flag.
 * IsSuccess turns true only after a successful base parse whose data.room_result is 1.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleKickRoomTask : BaseTask
	{
        public OpenRoomBattleKickRoomTask(bool isConvention)
		{
			type = isConvention ? ApiType.Type.EventRoomBattleKickRoom : ApiType.Type.OpenRoomBattleKickRoom;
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

            int roomResult = ResponseData["data"]["room_result"].ToInt();
            if (roomResult == 1)
            {
                this.IsSuccess = true;
            }

            return result;
        }
	}
}
