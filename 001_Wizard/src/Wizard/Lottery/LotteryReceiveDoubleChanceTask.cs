/*
 * Claims a lottery double-chance reward for a campaign and mission pair and exposes the parsed
 * lottery_reward as Result. Result is set only when the base Parse reports success. After a
 * failure it keeps its previous value, which is null on a fresh instance.
 */
using System;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveDoubleChanceTask : BaseTask
    {
        public LotteryReceiveDoubleChanceTask()
        {
            type = ApiType.Type.LotteryReceiveDoubleChance;
        }

        public LotteryRewardData Result { get; private set; }

        /// <summary>
        /// Both ids go into one new parameter object, replacing any earlier Params.
        /// </summary>
        public void SetParameter(int campaignId, int missionId)
        {
            var param = new LotteryReceiveDoubleChanceTaskParam();
            param.campaign_id = campaignId;
            param.mission_id = missionId;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            Result = new LotteryRewardData(ResponseData["data"]["lottery_reward"]);

            return result;
        }

        public class LotteryReceiveDoubleChanceTaskParam : BaseParam
        {
            public int campaign_id;
            public int mission_id;
        }
    }
}
