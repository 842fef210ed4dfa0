/*
 * Fetches guild chat messages starting from a message id in a chosen direction, or the latest log
 * through SetParameterLatestLog. On DATA_OK, Parse builds ChatInfo from the whole data object and
 * passes the maintenance card list to the data manager.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
	/// <summary>
	/// ギルドチャット情報取得API
	/// </summary>
	public class GuildChatInfoTask : BaseTask
	{
		public GuildChatInfo ChatInfo { get; private set; } //チャット情報
		/// <summary>
		/// Paired with LATEST_REQUEST_DIRECTION, so SetParameterLatestLog(w) sends the same request
		/// as SetParameter(0, GuildChat.eRequestDirection.OLD, w).
		/// </summary>
		private const int LATEST_REQUEST_MESSAGE_ID = 0;
		private const GuildChat.eRequestDirection LATEST_REQUEST_DIRECTION = GuildChat.eRequestDirection.OLD;

		public GuildChatInfoTask() : base()
		{
			type = ApiType.Type.GuildChatInfoList;
		}

		public void SetParameter(int startMessageId, GuildChat.eRequestDirection direction, int waitInterval)
		{
			var param = new GuildChatInfoTaskParam();
			param.start_message_id = startMessageId;
			// The direction enum travels as its integer value.
			param.direction = (int)direction;
			param.wait_interval = waitInterval;
			Params = param;
		}

		public void SetParameterLatestLog(int waitInterval)
		{
			var param = new GuildChatInfoTaskParam();
			param.start_message_id = LATEST_REQUEST_MESSAGE_ID;
			param.direction = (int)LATEST_REQUEST_DIRECTION;
			param.wait_interval = waitInterval;
			Params = param;
		}

		protected override int Parse()
		{
			var response = base.Parse();

			if (response != (int)eResponse.DATA_OK)
			{
				return response;
			}

			// On any other response code ChatInfo keeps its previous value.
			ChatInfo = new GuildChatInfo(ResponseData["data"]);

			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);

			return response;
		}

		public class GuildChatInfoTaskParam : BaseParam
		{
			public GuildChatInfoTaskParam()
			{
			}

			//取得を開始するメッセージID
			public int start_message_id { get; set; }

			//古い方I向けか新しい方向けか
			public int direction { get; set; }

			//次のリクエストが可能になるまで 秒
			public int wait_interval { get; set; }
		}
	}
}
