/*
 * Sends the achievement reward claim built by SetParameter. When the base Parse reports success,
 * it replaces the cached mission info and updates owned goods from the reward list in the same
 * response. On any other result it changes nothing and returns that result unchanged.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using LitJson;
using UnityEngine;

namespace Wizard
{
    public class AchievementReceiveRewardTask : BaseTask
    {
        public AchievementReceiveRewardTask()
        {
            type = ApiType.Type.AchievementReceiveReward;
        }

        public void SetParameter(int achievement_type, int level)
        {
            var param = new AchievementReceiveRewardTaskParam();
            param.achievement_type = achievement_type;
            param.level = level;
            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != (int) ApiType.ResultType.Success) return result;
            
            // The whole mission info is replaced rather than merged. It is built from the same
            // data object that carries reward_list.
            Data.MissionInfo.data = new MissionInfoDetail(ResponseData["data"]);
            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
            
            return result;
        }

        public class AchievementReceiveRewardTaskParam : BaseParam
        {
            public int achievement_type;
            public int level;
        }
    }
}
