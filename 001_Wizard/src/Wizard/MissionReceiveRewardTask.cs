namespace Wizard
{
    /// <summary>
    /// Receives the reward of the mission with the given id.
    /// </summary>
    public class MissionReceiveRewardTask : BaseTask
    {
        public MissionReceiveRewardTask()
        {
            type = ApiType.Type.MissionReceiveReward;
        }

        public void SetParameter(int id)
        {
            var param = new MissionReceiveRewardTaskParam();
            param.id = id;
            Params = param;
        }

        /// <summary>
        /// The success response carries the complete mission info, which replaces the cached copy,
        /// and the received rewards in reward_list, which update the owned item counts.
        /// </summary>
        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            // ミッション情報の更新
            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);

            return result;
        }

        public class MissionReceiveRewardTaskParam : BaseParam
        {
            public int id;
        }
    }
}
