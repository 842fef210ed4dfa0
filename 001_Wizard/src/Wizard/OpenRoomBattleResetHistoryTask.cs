/*
 * Resets the match history of an open or convention room, with the API chosen by the constructor
 * flag. SetParameter sends is_deck_reset as 1 when is_rematch is true and 0 otherwise.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleResetHistoryTask : BaseTask
	{
        public OpenRoomBattleResetHistoryTask(bool isConvention)
		{
			type = isConvention ? ApiType.Type.EventRoomMultiResetHistory : ApiType.Type.OpenRoomMultiResetHistory;
		}

        public void SetParameter(bool is_rematch)
		{
			var param = new OpenRoomBattleResetHistoryTaskParam();
            param.is_deck_reset = is_rematch ? 1 : 0;
			this.Params = param;
		}

        public class OpenRoomBattleResetHistoryTaskParam : BaseParam
		{
            public int is_deck_reset;
        }
	}

}
