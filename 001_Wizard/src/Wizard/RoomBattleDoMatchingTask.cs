/*
 * Requests room battle matching and records its state. The constructor picks the event or open
 * room API type and turns off the automatic popups for timeouts, HTTP status errors and result
 * code errors. On success, Parse stores battle_state and matching_state in a new
 * Data.RoomBattleMatching.data. The hall-of-fame subclass only swaps the API type.
 */
using System;
using Wizard;
using LitJson;

namespace Wizard
{
	public class RoomBattleDoMatchingTask : DoMatchingBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomBattleDoMatchingTask(bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomBattleBattleDoMatching:  ApiType.Type.OpenRoomBattleBattleDoMatching;
            SkipCuteTimeOutPopup ();
            SkipCuteHttpStatusErrorPopup ();
            SkipAllCuteResultCodeCheckErrorPopup ();
		}

		/// <summary>
		/// データの解析時に呼ばれる
		/// </summary>
		protected override int Parse()
		{
			int error_code = base.Parse();
			if ( error_code != 1 )
			{
				return error_code;
			}

			// Each successful parse replaces the previous detail object, and the zeros below are
			// overwritten at once from the response.
			Data.RoomBattleMatching.data = new RoomBattleMatchingDetail();
			Data.RoomBattleMatching.data.battle_state = 0;
			Data.RoomBattleMatching.data.matching_state = 0;

			Data.RoomBattleMatching.data.battle_state = this.ResponseData["data"]["battle_state"].ToInt();
			Data.RoomBattleMatching.data.matching_state = this.ResponseData["data"]["matching_state"].ToInt();

			return error_code;
		}
	}

	public class RoomBattleDoMatchingTaskHOF : RoomBattleDoMatchingTask
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomBattleDoMatchingTaskHOF()
            :base(false)
		{
			this.type = ApiType.Type.OpenRoomBattleBattleDoMatchingHOF;
		}
	}
}
