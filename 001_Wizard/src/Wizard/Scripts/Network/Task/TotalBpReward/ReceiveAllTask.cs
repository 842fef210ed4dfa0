/*
 * Claims every total BP reward for one period in a single request. SetParameter wraps the period
 * id in ReceiveAllParam. On a Normal result, Parse replaces the shared mission info, replaces
 * Wizard.Data.TotalBpRewardInfo with one built from data.total_bp_reward, and applies
 * data.reward_list to owned goods counts. ReceiveTask follows the same flow for a single reward.
 */
using System;
using Type = ApiType.Type;
using Wizard.Scripts.Network.Data.TaskData.TotalBpReward;

namespace Wizard.Scripts.Network.Task.TotalBpReward
{
    /// <summary>
    /// 報酬を一括で受け取るTask
    /// </summary>
    public class ReceiveAllTask : BaseTask
    {
        public ReceiveAllTask()
        {
            type = Type.TotalBpRewardReceiveAll;
        }

        /// <summary>
        /// パラメータをセットします。
        /// </summary>
        /// <param name="periodId">期間id</param>
        public void SetParameter(int periodId)
        {
            var param = new ReceiveAllParam(periodId);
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

        internal class ReceiveAllParam : BaseParam
        {
            public int period_id;

            public ReceiveAllParam(int periodId)
            {
                period_id = periodId;
            }
        }

        /// <summary>
        /// The whole data node, not a child of it, is passed to MissionInfoDetail.
        /// </summary>
        private void SetNextMissionInfo()
        {
            Wizard.Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);
        }

        /// <summary>
        /// A new RewardInfo object is assigned rather than the old one being updated, so references
        /// taken before this call still see the old values.
        /// </summary>
        private void SetRewardInfo()
        {
            var rewardJsonData = ResponseData["data"]["total_bp_reward"];
            Wizard.Data.TotalBpRewardInfo = new RewardInfo(rewardJsonData);
        }
    }
}
