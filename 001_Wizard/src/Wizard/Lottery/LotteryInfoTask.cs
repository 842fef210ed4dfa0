/*
 * Requests lottery info for one campaign id and builds a LotteryInfoData in Result. Parse reads
 * the campaign id, info URL, three times, and the banner and background names. It builds the
 * reward list from lottery_reward_list in response order and adds double-chance data only when
 * that key is present. Result is left untouched when the base Parse reports a failure.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Wizard.Lottery
{
    public class LotteryInfoTask : BaseTask
    {
        public LotteryInfoTask()
        {
            type = ApiType.Type.LotteryInfo;
        }

        public LotteryInfoData Result { get; private set; }

        public void SetParameter(int campaign_id)
        {
            var param = new LotteryInfoTaskParam();
            param.campaign_id = campaign_id;
            Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;

            var rootData = ResponseData["data"];

            var campaignId = rootData["campaign_id"].ToInt();
            var infoUrl = rootData["info_url"].ToString();
            // DateTime.Parse, unlike TryParse, throws on a malformed string. A bad start, end or
            // close time therefore stops Parse before Result is assigned.
            DateTime startTime = DateTime.Parse(rootData["start_time"].ToString());
            DateTime endTime = DateTime.Parse(rootData["end_time"].ToString());
            DateTime closeTime = DateTime.Parse(rootData["close_time"].ToString());

            var lotteryRewardList = new List<LotteryRewardData>();

            var bannerFileName = rootData["campaign_banner"].ToString();
            var backGround = rootData["campaign_bg_image"].ToString();

            var rewardList = rootData["lottery_reward_list"];
            // An empty lottery_reward_list gives an empty list, not null.
            for (int i = 0; i < rewardList.Count; i++)
            {
                var reward = new LotteryRewardData(rewardList[i]);
                lotteryRewardList.Add(reward);
            }

            // Stays null when the response has no double_chance key, so DoubleChanceReward is null
            // for campaigns without one.
            DoubleChanceData doubleChaceReward = null;
            if (rootData.Keys.Contains("double_chance"))
            {
                var doubleChance = rootData["double_chance"];
                doubleChaceReward = new DoubleChanceData(doubleChance);
            }

            Result = new LotteryInfoData(campaignId, infoUrl, startTime, endTime, closeTime,
                lotteryRewardList, doubleChaceReward, bannerFileName, backGround);

            return result;
        }

        /// <summary>
        /// Holds one campaign's parsed info. Every member is set once in the constructor, but
        /// LotteryRewardList is a public field that callers can replace or modify.
        /// </summary>
        public class LotteryInfoData
        {
            #region Properties

            public List<LotteryRewardData> LotteryRewardList;

            /// <summary>
            /// Arguments are stored as passed, with no null checks and no copy of the list.
            /// </summary>
            public LotteryInfoData(int campaign_id, string info_url, DateTime start_time, DateTime end_time,
                DateTime close_time, List<LotteryRewardData> lotteryRewardList, DoubleChanceData doubleChanceData,
                string bannerFileName, string backGround)
            {
                CampaignId = campaign_id;
                InfoUrl = info_url;
                StartTime = start_time;
                EndTime = end_time;
                CloseTime = close_time;
                LotteryRewardList = lotteryRewardList;
                DoubleChanceReward = doubleChanceData;
                BannerFileName = bannerFileName;
                BackGroundFileName = backGround;
            }

            public int CampaignId { get; private set; }
            public string InfoUrl { get; private set; }
            public DateTime StartTime { get; private set; }
            public DateTime EndTime { get; private set; }
            public DateTime CloseTime { get; private set; }
            public DoubleChanceData DoubleChanceReward { get; private set; }
            
            public string BannerFileName { get; private set; }
            public string BackGroundFileName { get; private set; }

            #endregion
        }

        public class LotteryInfoTaskParam : BaseParam
        {
            public int campaign_id;
        }
    }
}
