/*
 * Adapts a JSON login-bonus entry to IBaseData with a date range and its own background image:
 * ConvertJsonData fills the title, current index, start and end dates, image name and rewards,
 * while the next-reward and next-lap answers are fixed.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
    public class SpecialData : IBaseData
    {
        private readonly JsonData  _jsonData;

        public SpecialData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }
        
        /// <summary>
        /// This, like the other set-only properties, holds its default until ConvertJsonData runs.
        /// </summary>
        public string BgImageName { get; private set; }

        public string Title { get; private set; }

        public List<Scripts.Network.Data.TaskData.Arena.Reward> RewardList { get; private set; }

        public int ThisTimeRewardIndex { get; private set; }

        public bool IsExistNextTimeReward { get { return true; } }
        public bool IsExistNextLap { get { return false; } }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }

        public void ConvertJsonData()
        {
            Title = _jsonData["name"].ToString ();
            // Converts the one-based now_count to a zero-based index, so 1 becomes 0.
            ThisTimeRewardIndex = _jsonData["now_count"].ToInt () - 1;
            // DateTime.Parse uses the current culture and throws FormatException if the text is
            // not a date.
            StartDate = DateTime.Parse (_jsonData["start_date"].ToString ());
            EndDate = DateTime.Parse (_jsonData["end_date"].ToString ());
            BgImageName = _jsonData["img"].ToString ();
            
            RewardList = new List<Scripts.Network.Data.TaskData.Arena.Reward>();

            for (int i = 0, end = _jsonData["reward"].Count; i < end; i++)
            {
                RewardList.Add (new Scripts.Network.Data.TaskData.Arena.Reward
                (
                    _jsonData["reward"][i]
                ));
            }
        }
    }
}
