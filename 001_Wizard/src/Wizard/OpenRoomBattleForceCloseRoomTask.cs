/*
 * Force-closes an open or convention room, with the API chosen by the constructor flag. After a
 * successful base parse, IsSuccess becomes true only when data.room_result is 1; otherwise it
 * stays false.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomForceCloseTask : BaseTask
	{
        public OpenRoomForceCloseTask(bool isConvention)
		{
			type = isConvention ? ApiType.Type.EventRoomForceClose : ApiType.Type.OpenRoomForceClose;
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
