/*
 * Sets a deck by number through the separate HOF open-room API. It has no convention version, and
 * Parse just returns the base result.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class OpenRoomBattleSetDeckTaskHOF : BaseTask
	{
		public OpenRoomBattleSetDeckTaskHOF()
		{
			type = ApiType.Type.OpenRoomSetDeckHof;
		}

		public void SetParameter(int deck_no)
		{
			var param = new OpenRoomBattleSetDeckTaskHOFParam();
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

		public class OpenRoomBattleSetDeckTaskHOFParam : BaseParam
		{

			public int deck_no;
		}
	}

}
