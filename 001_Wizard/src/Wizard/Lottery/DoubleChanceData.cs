/*
 * Builds itself from one JSON object. It reads require_num, then passes the same object to
 * LotteryRewardData, so that object must also carry every lottery reward key.
 */
using LitJson;

namespace Wizard.Lottery
{
    public class DoubleChanceData
    {
        /// <summary>
        /// 実施に必要な数
        /// </summary>
        public int RequireNum { get; private set; }

        /// <summary>
        /// 報酬情報
        /// </summary>
        public LotteryRewardData RewardData { get; private set; }

        public DoubleChanceData(JsonData data)
        {
            RequireNum = data["require_num"].ToInt();
            RewardData = new LotteryRewardData(data);
        }
    }
}
