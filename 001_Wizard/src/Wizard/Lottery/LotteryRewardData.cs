/*
 * Parses one lottery reward entry from server JSON into typed fields: mission, grade, lottery ID
 * and URL, dialog and description text, and a state. Rewards that were already granted are parsed
 * into NormalGotRewardData objects, and each of those resolves its image name lazily. The raw
 * reward_list JSON is held separately. It reaches the player's owned goods counts only when
 * UpdateHaveUserGoodsByNormalRwardList is called, and it is dropped after that call. An entry
 * counts as special when its lottery ID is greater than zero.
 */
using System.Collections.Generic;
using LitJson;
using System;

namespace Wizard.Lottery
{
    public class LotteryRewardData
    {

        /// <summary>
        /// 補填用データ
        /// </summary>
        public class NormalGotRewardData
        {
            public NormalGotRewardData(UserGoods.Type reward_type, long reward_id, int reward_got_num)
            {
                RewardType = reward_type;
                RewardId = reward_id;
                RewardGotNum = reward_got_num;
            }
            /// <summary>
            /// 報酬種別
            /// </summary>
            public UserGoods.Type RewardType { get; private set; }

            /// <summary>
            /// 報酬ID
            /// </summary>
            public long RewardId { get; private set; }

            /// <summary>
            /// 報酬数
            /// </summary>
            public int RewardGotNum { get; private set; }

            /// <summary>
            /// 画像名
            /// </summary>
            private string _textureName = string.Empty;
            /// <summary>
            /// The name is looked up on first read and then cached. An empty string marks "not
            /// loaded yet", so a lookup that itself returns an empty string is repeated on every
            /// read.
            /// </summary>
            public string TextureName
            {
                get
                {
                    if (_textureName == string.Empty)
                    {
                        _textureName = UserGoods.GetUserGoodsImageName(RewardType, RewardId);
                    }

                    return _textureName;
                }
            }
        }

		/// <summary>
		/// Values come straight from the server status integer through the cast in the constructor.
		/// An integer outside 0 to 6 is kept as an unnamed enum value and is not rejected.
		/// </summary>
		public enum eLotteryRewardState
		{
			None         = 0,                     // なし(リストで使用)
            Unapplied    = 1,                     // 未応募     
			Applied		= 2,			// 応募済み
			WaitResult    = 3,                     //  結果待ち中
			NotReceived    = 4,                     // 未受取     
			Received    = 5,                  // 受取済み
            NotAchieved = 6,                    // 未達成
		}

		/// <summary>
		/// A public mutable field, unlike the other members, which have private setters.
		/// </summary>
		public eLotteryRewardState state; // 状態

        // 所持数反映前の通常報酬リスト
        private JsonData NormalRewardList;

        public LotteryRewardData(JsonData lotteryRewardData)
		{
            // データ情報を取得
			MissionId       = lotteryRewardData["mission_id"].ToInt();
			// The cast does no range check: a status of 4 becomes NotReceived, and a status of 9
			// stays as the value 9.
			state           = (LotteryRewardData.eLotteryRewardState)lotteryRewardData["status"].ToInt();
			GradeId         = lotteryRewardData["grade_id"].ToInt();
			// is_current is an integer flag. Only exactly 1 gives true, so 0, 2 or -1 all give
			// false.
			IsCurrent       = lotteryRewardData["is_current"].ToInt() == 1;
			LotteryId       = lotteryRewardData["lottery_id"].ToInt();
			LotteryUrl      = lotteryRewardData["lottery_url"].ToString();
			DialogMessage   = lotteryRewardData["dialog_message"].ToString();
            // Parsed now into objects. reward_list on the next line is kept as raw JSON until it
            // is applied to owned goods.
            NormalGotRewardList = ParseGotRewardList(lotteryRewardData["got_reward_list"]);
            NormalRewardList = lotteryRewardData["reward_list"];

            // Turns each literal backslash followed by n into a real line break, so "A\nB" as sent
            // by the server shows as two lines.
            Description = lotteryRewardData["description_message"].ToString().Replace("\\n", "\n");
        }

        /// <summary>
        /// ミッションID
        /// </summary>
        public int MissionId { get; private set; }

        /// <summary>
        /// グレードID
        /// </summary>
        public int GradeId { get; private set; }

        /// <summary>
        /// 現在のミッションかどうか
        /// </summary>
        public bool IsCurrent { get; private set; }

        /// <summary>
        /// 抽選ID
        /// </summary>
        public int LotteryId { get; private set; }

        /// <summary>
        /// 抽選URL
        /// </summary>
        public string LotteryUrl { get; private set; }

        /// <summary>
        /// 公開確認ダイアログの表記
        /// </summary>
        public string DialogMessage { get; private set; }

        /// <summary>
        /// 説明
        /// </summary>
        public string Description { get; private set; }

		/// <summary>
		/// 報酬結果一覧
		/// </summary>
		public List<NormalGotRewardData> NormalGotRewardList { get; private set; }

        // 特殊報酬かどうか
        public bool IsSpecial { get { return LotteryId > 0; } }

        /// <summary>
        /// 取得した通常報酬を、報酬リスト(実際に持っているもの)に反映する
        /// </summary>
        public void UpdateHaveUserGoodsByNormalRwardList()
        {
            // Applies the held reward_list to the player's owned goods counts, then clears it. A
            // second call therefore changes nothing, and an entry built with a null reward_list
            // applies nothing.
            if (NormalRewardList != null)
            {
                PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(NormalRewardList);
                NormalRewardList = null;
            }
        }

        /// <summary>
        /// Converts each array element into one NormalGotRewardData, in array order. For example,
        /// an element with reward_type 1, reward_id 100 and reward_got_num 3 becomes type
        /// (UserGoods.Type)1, ID 100 and count 3. An empty array gives an empty list.
        /// </summary>
        private List<NormalGotRewardData> ParseGotRewardList(JsonData data)
        {
            var lists = new List<NormalGotRewardData>();
            for (int i = 0; i < data.Count; ++i)
            {
                JsonData rewardData = data[i];
                UserGoods.Type reward_type = (UserGoods.Type)rewardData["reward_type"].ToInt();
                long reward_id = rewardData["reward_id"].ToLong();
                int reward_got_num = rewardData["reward_got_num"].ToInt();

                lists.Add(new NormalGotRewardData(reward_type,reward_id,reward_got_num));
            }
            return lists;
        }
    }
}
