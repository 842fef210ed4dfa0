/*
 * Claims one total BP reward identified by a period id and a reward id. SetParameter must run
 * before the request so that Params holds both ids. On a Normal result, Parse rebuilds the shared
 * mission info from the full data node, replaces the total BP reward info from
 * data.total_bp_reward, and updates owned goods from data.reward_list. Apart from the extra
 * reward_id, the flow matches ReceiveAllTask.
 */
using System;
using Type = ApiType.Type;
using Wizard.Scripts.Network.Data.TaskData.TotalBpReward;

namespace Wizard.Scripts.Network.Task.TotalBpReward
{
    /// <summary>
    /// 報酬を受け取るTask
    /// </summary>
    public class ReceiveTask : BaseTask
    {
        public ReceiveTask()
        {
            type = Type.TotalBpRewardReceive;
        }

        /// <summary>
        /// パラメータをセットします。
        /// </summary>
        /// <param name="periodId">期間id</param>
        /// <param name="rewardId">報酬id</param>
        public void SetParameter(int periodId, int rewardId)
        {
            var param = new ReceiveParam(periodId, rewardId);
            Params = param;
        }

        /// <summary>
        /// 報酬受取情報を解析します。
        /// </summary>
        protected override int Parse()
        {
            var retVal = base.Parse();

            if (retVal != ResultNo.Normal)
            {
                return retVal;
            }

            // ミッション一覧情報を更新します。
            SetNextMissionInfo();

            SetRewardInfo();

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return retVal;
        }

        /// <summary>
        /// period_id and reward_id are set only through the constructor, and neither is
        /// range-checked here.
        /// </summary>
        internal class ReceiveParam : BaseParam
        {
            public int period_id;
            public int reward_id;

            public ReceiveParam(int periodId, int rewardId)
            {
                period_id = periodId;
                reward_id = rewardId;
            }
        }

        /// <summary>
        /// MissionInfoDetail is built from the whole data node, so the mission fields are expected
        /// alongside total_bp_reward and reward_list.
        /// </summary>
        private void SetNextMissionInfo()
        {
            Wizard.Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);
        }

        /// <summary>
        /// Replacing the reference means anything holding the earlier RewardInfo keeps the stale
        /// object.
        /// </summary>
        private void SetRewardInfo()
        {
            var rewardJsonData = ResponseData["data"]["total_bp_reward"];
            Wizard.Data.TotalBpRewardInfo = new RewardInfo(rewardJsonData);
        }
    }
}
