/*
 * Sets a deck by number in an open or convention room, with the API chosen by the constructor
 * flag. Parse only returns the base result, so the task exposes no response data.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleSetDeckTask : BaseTask
	{
        public OpenRoomBattleSetDeckTask(bool isConvention)
		{
			type = isConvention ? ApiType.Type.EventRoomBattleSetDeck : ApiType.Type.OpenRoomBattleSetDeck;
		}

		public void SetParameter(int deck_no)
		{
			var param = new OpenRoomBattleSetDeckTaskParam();
			param.deck_no = deck_no;
			this.Params = param;
		}

		protected override int Parse()
		{
		    int result = base.Parse();
		    if (result != ApiResponse.SUCCESS)
		    {
		        return result;
		    }

		    return result;
		}

		public class OpenRoomBattleSetDeckTaskParam : BaseParam
		{

			public int deck_no;
		}

	}

}
