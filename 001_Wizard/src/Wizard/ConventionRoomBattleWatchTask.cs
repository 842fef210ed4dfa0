/*
 * Asks to watch a convention room. SetParameter sends room_id and tournament_id, and a successful
 * Parse also builds ConventionInfo from the tournament object in the response.
 */
using UnityEngine;
using LitJson;

namespace Wizard
{
	public class ConventionRoomBattleWatchTask : RoomBattleWatchTaskBase
	{
		public ConventionRoomBattleWatchTask()
		{
			type = ApiType.Type.EventRoomBattleWatch;
		}
		public ConventionInfo ConventionInfo
		{ get; private set; }

		public void SetParameter(string room_id, string conventionId)
		{
			var param = new ConventionRoomBattleWatchTaskParam();
			param.room_id = room_id;
			param.tournament_id = conventionId;

			this.Params = param;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ApiResponse.SUCCESS)
			{
				return result;
			}

			// ConventionInfo is assigned only after the base parse succeeds, so it stays null when
			// that parse reports an error.
			ConventionInfo = new ConventionInfo(ResponseData["data"]["tournament"]);

			return result;
		}

		public class ConventionRoomBattleWatchTaskParam : BaseParam
		{

			public string room_id;
			public string tournament_id;
		}
	}
}
