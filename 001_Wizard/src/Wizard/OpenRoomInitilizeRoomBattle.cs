/*
 * Starts a room battle and records its state in shared data. SetParameter sends the room ID. Parse
 * writes both players' per-round results and the tweet dialog settings into
 * Data.InitializeRoomBattle. The static GetResultMap and GetResultMapRoomRecovery turn JSON
 * objects keyed by user ID and round number into nested EventBattleResult dictionaries;
 * GetResultMap is also used by RoomBattleGetHistoryTaskBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// 若メタルームバトル開始処理
    /// </summary>
	public class OpenRoomInitilizeRoomBattle : BaseTask
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OpenRoomInitilizeRoomBattle(bool isConvention)
		{
			// The convention flag picks between the event room API type and the open room API
			// type.
			this.type = isConvention ? ApiType.Type.EventRoomInitializeRoomBattle : ApiType.Type.OpenRoomInitializeRoomBattle;
		}

        public class OpenRoomInitializeRoomBattleTaskParam : BaseParam
        {
            public OpenRoomInitializeRoomBattleTaskParam()
            {
            }

            public string room_id;
        }
        public void SetParameter (string room_id)
        {
            OpenRoomInitializeRoomBattleTaskParam param = new OpenRoomInitializeRoomBattleTaskParam ();
            param.room_id = room_id;
            this.Params = param;
        }

        /// <summary>
		/// データの解析.
		/// </summary>
		protected override int Parse()
		{
			int error_code = base.Parse();

            // The result code is not checked here; shared data is filled whenever the response has
            // a data key.
            if (this.ResponseData.Keys.Contains("data"))
            {
                JsonData data = this.ResponseData["data"];
                try
                {
                    Data.InitializeRoomBattle.MyResultMap = GetResultMap(data, "my_battle_result");
                    Data.InitializeRoomBattle.OppoResultMap = GetResultMap(data, "opponent_battle_result");

                    // ルーレット情報
                    var lottery = Data.InitializeRoomBattle.LotteyDataInRoom;
                    // A missing key falls back to false or an empty string, and show_tweet_dialog
                    // counts as true only when it equals 1.
                    lottery.IsShowTweetDialog = data.Keys.Contains("show_tweet_dialog") ? (data["show_tweet_dialog"].ToInt() == 1) : false;
                    lottery.BannerNameOnTweetDialog = data.Keys.Contains("campaign_banner") ? data["campaign_banner"].ToString() : string.Empty;
                }
                catch (InvalidOperationException)
                {
                    return error_code;
                }
            }

			return error_code;
		}

		/// <summary>
		/// Returns an empty dictionary when parentKey is missing or empty. Otherwise the outer key
		/// is the user ID and the inner key is the round number: for example,
		/// {"my_battle_result":{"123":{"1":2}}} gives map[123][1] = (EventBattleResult)2.
		/// </summary>
		public static Dictionary<int, Dictionary<int, EventBattleResult>> GetResultMap(JsonData data, string parentKey)
		{
			Dictionary<int, Dictionary<int, EventBattleResult>> uiDictionary = new Dictionary<int, Dictionary<int, EventBattleResult>>();
			if (data.Keys.Contains(parentKey) && data[parentKey].Count > 0)
			{
				foreach (string userKey in data[parentKey].Keys)
				{
					// Int32.Parse throws FormatException for a non-numeric key, and the catch in
					// Parse does not cover that exception type.
					int userId = Int32.Parse(userKey);
					uiDictionary[userId] = new Dictionary<int, EventBattleResult>();
					foreach (string roundKey in data[parentKey][userKey].Keys)
					{
						int roundNumber = Int32.Parse(roundKey);
						uiDictionary[userId][roundNumber] = (EventBattleResult)data[parentKey][userKey][roundKey].ToInt();
					}
				}
			}
			return uiDictionary;
		}

        /// <summary>
        /// Reads only the viewer's own entry. The result always contains viewerId, with an empty
        /// inner map when the parent value is empty. Unlike GetResultMap, it indexes parentKey
        /// without checking that it exists, and when the value is non-empty it expects an entry for
        /// viewerId.
        /// </summary>
        public static Dictionary<int, Dictionary<int, EventBattleResult>> GetResultMapRoomRecovery(JsonData data, string parentKey, int viewerId)
		{
			Dictionary<int, Dictionary<int, EventBattleResult>> uiDictionary = new Dictionary<int, Dictionary<int, EventBattleResult>>();

            uiDictionary[viewerId] = new Dictionary<int, EventBattleResult>();
            if (data[parentKey].Count == 0)
            {
                return uiDictionary;
            }

            string playerId = viewerId.ToString();

            foreach (string roundKey in data[parentKey][playerId].Keys)
            {
                int roundNumber = Int32.Parse(roundKey);
                uiDictionary[viewerId][roundNumber] = (EventBattleResult)data[parentKey][playerId][roundKey].ToInt();
            }
			return uiDictionary;
		}

	}
}
