/*
 * Claims a lottery reward for a single mission id and exposes the parsed lottery_reward as Result.
 * Unlike the double-chance request, it sends no campaign id. On a failed result, Result is left
 * unchanged.
 */
using System;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryReceiveTask : BaseTask
    {
        public LotteryReceiveTask()
        {
            type = ApiType.Type.LotteryReceive;
        }

        public LotteryRewardData Result { get; private set; }

        public void SetParameter(int mission_id)
        {
            var param = new LotteryReceiveTaskParam();
            param.mission_id = mission_id;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            Result = new LotteryRewardData(ResponseData["data"]["lottery_reward"]);
            return result;
        }

        public class LotteryReceiveTaskParam : BaseParam
        {
            public int mission_id;
        }
    }
}
