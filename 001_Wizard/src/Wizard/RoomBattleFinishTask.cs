/*
 * Ends a room battle. The constructor picks the event or open room finish API. When the code is
 * not an effective error and response data exists, Parse replaces Data.RoomMatchFinish.data with a
 * new detail that BattleFinishResponsProcessing fills. The hall-of-fame subclass only changes the
 * API type.
 */
using System;
using Wizard;
using LitJson;

namespace Wizard
{
	public class RoomBattleFinishTask : FinishTaskBase
	{

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomBattleFinishTask(bool isConvention)
		{
			this.type = isConvention ? ApiType.Type.EventRoomMatchFinish: ApiType.Type.OpenRoomMatchFinish;
		}


        /// <summary>
        /// データの解析時に呼ばれる
        /// </summary>
        protected override int Parse()
		{
			int error_code = base.Parse();

			// IsEffectiveErrorCode, not a comparison with 1, decides whether to stop before shared
			// finish data is replaced.
			if ( this.IsEffectiveErrorCode( error_code ) )
			{
				return error_code;
			}

			if ( !this.IsResponseDataExist( this.ResponseData ) )
			{
				return error_code;
			}

			Data.RoomMatchFinish.data = new RoomMatchFinishDetail();
            Data.RoomMatchFinish.data.class_chara_experience = 0;
            Data.RoomMatchFinish.data.class_chara_level = 0;
			BattleFinishResponsProcessing processing = new BattleFinishResponsProcessing();
            processing.Processing(this.ResponseData, Data.RoomMatchFinish.data);

			return error_code;
		}
	}

	/// バトル終了(殿堂ルーム用)
	public class RoomBattleFinishTaskHOF: RoomBattleFinishTask
	{
		public RoomBattleFinishTaskHOF()
			:base(false)
		{
			this.type = ApiType.Type.OpenRoomMatchFinishHof;
		}
	}
}
