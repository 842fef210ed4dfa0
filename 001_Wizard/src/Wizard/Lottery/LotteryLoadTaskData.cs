/*
 * Reads lottery period info from a JSON response and answers whether the current moment falls
 * inside the campaign window or the receive window. Parse keeps the server time and the local
 * startup clock at the moment of receipt. Both query methods estimate the current time from that
 * pair and compare it with the parsed bounds. When the period block is missing or null, IsEnable
 * stays false and every query returns false.
 */
using System;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Wizard.Lottery
{
    public class LotteryLoadTaskData
    {
        // この抽選情報がきちんと得られているかどうか
        private bool IsEnable { get; set; }

        // 抽選期間のスタートとエンドの時刻
        private DateTime StartTime { get; set; }
        private DateTime EndTime { get; set; }

        private DateTime CloseTime { get; set; }

        // JSONデータを受信した時刻
        private int ReceiveServerTime { get; set; }
        private double ReceiveSinceStartUpTime { get; set; }

        public bool IsExistReward { get; private set; }

        public LotteryLoadTaskData()
        {
        }

        /// <summary>
        /// Expects json to hold a "data" object. Without the "lottery_period_info" key, only the
        /// default instance comes back, with IsEnable false and IsExistReward false.
        /// </summary>
        public static LotteryLoadTaskData Parse(JsonData json)
        {
            // 抽選情報を集約するモデルを作る
            LotteryLoadTaskData instance = new LotteryLoadTaskData();

            // キーがなければ抽選情報自体が含まれていないのでIsEnableはfalse
            if (json["data"].Keys.Contains("lottery_period_info"))
            {
                // JSONから抽選期間情報データを取得する
                JsonData periodTask = json["data"]["lottery_period_info"];

                if (periodTask != null)
                {
                    // DateTime.Parse throws on a string it cannot read, so a bad start, end or
                    // close time makes Parse throw instead of returning a disabled instance.
                    DateTime startLocalDateTime = DateTime.Parse(periodTask["start_time"].ToString());
                    DateTime endLocalDateTime = DateTime.Parse(periodTask["end_time"].ToString());

                    // ダイアログ表示可能な時刻をセットしておく
                    instance.IsEnable = true;
                    instance.StartTime = startLocalDateTime;
                    instance.EndTime = endLocalDateTime;
                    instance.CloseTime = DateTime.Parse(periodTask["close_time"].ToString());

                    // 現在時刻を割り出すための情報を保持しておく
                    instance.ReceiveServerTime = json["data_headers"]["servertime"].ToInt();
                    // Sampled in the same step as servertime so the pair anchors the elapsed-time
                    // estimate used by IsTimeEnablePeriod.
                    instance.ReceiveSinceStartUpTime = Time.realtimeSinceStartup;

                    // 未精算の報酬があるかどうか
                    instance.IsExistReward = periodTask["has_reward"].ToBoolean();
                }
                else
                {
                    instance.IsEnable = false;
                }
            }
            else
            {
                instance.IsEnable = false;
            }

            return instance;
        }

        /// <summary>
        /// 現在時刻を計算して、抽選期間内かどうかを答える
        /// </summary>
        /// <returns>抽選期間内であればtrue</returns>
        public bool IsCampaignTimeNow()
        {
            return IsTimeEnablePeriod(StartTime, EndTime);
        }

        /// <summary>
        /// 現在時刻を計算して、抽選受取期間内かどうかを答える
        /// </summary>
        /// <returns>抽選受取期間内であればtrue</returns>
        public bool IsReceiveTimeNow()
        {
            // Shares StartTime with the campaign check but runs until CloseTime instead of
            // EndTime.
            return IsTimeEnablePeriod(StartTime, CloseTime);
        }

        /// <summary>
        /// 現在時刻を計算して、有効期間内かどうかを答える
        /// </summary>
        /// <returns>有効期間内であればtrue</returns>
        private bool IsTimeEnablePeriod(DateTime start, DateTime end)
        {
            if (!IsEnable)
                return false;

            double startTime = Wizard.ConvertTime.DateTimeToUnixTime(start);
            double endTime = Wizard.ConvertTime.DateTimeToUnixTime(end);

            // 現在時刻の推定方法
            // 現在時刻（UnixTime） = リクエスト後に受け取ったUnixTime + （UnityのTime.realtimeSinceStartupの結果 - リクエスト後のTime.realtimeSinceStartup）
            //                      = ReceiveServerTime + Time.realtimeSinceStartup - ReceiveSinceStartUpTime
            double currentTime = ReceiveServerTime + Time.realtimeSinceStartup - ReceiveSinceStartUpTime;

            // The window includes its start and excludes its end. Example: start 1000, end 2000,
            // received servertime 1500 and 30 seconds elapsed since then gives 1530, which is
            // inside, so the result is true; exactly 2000 would return false.
            if (currentTime < startTime || currentTime >= endTime)
                return false;

            return true;
        }
    }
}
