/*
 * Closes an open or convention room, with the API chosen by the constructor flag; the request
 * sends no fields and Parse returns the base result unchanged.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleCloseRoomTask : BaseTask
	{
        public OpenRoomBattleCloseRoomTask(bool isConvention)
		{
		    type = isConvention ? ApiType.Type.EventRoomBattleCloseRoom : ApiType.Type.OpenRoomBattleCloseRoom;
		}

		public void SetParameter()
		{
			var param = new OpenRoomBattleCloseRoomTaskParam();

            this.Params = param;
		}

		protected override int Parse()
		{
		    int result = base.Parse();
		    if (ApiResponse.SUCCESS != result)
		    {
		        return result;
		    }

		    return result;
		}

		public class OpenRoomBattleCloseRoomTaskParam : BaseParam
		{

		}
	}
}
