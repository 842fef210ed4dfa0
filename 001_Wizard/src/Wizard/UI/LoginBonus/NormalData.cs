/*
 * Adapts a JSON login-bonus entry to IBaseData: ConvertJsonData reads the name, current count,
 * next-reward flag and "reward" array into properties, while the background name, next-lap answer
 * and date bounds are fixed values.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
    public class NormalData : IBaseData
    {
        private readonly JsonData  _jsonData;
        private const string BG_IMAGE_NAME = "bg_shop";


        public NormalData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }
        
        public string BgImageName
        {
            get { return BG_IMAGE_NAME; }
        }

        public string Title { get; private set; }

        public List<Scripts.Network.Data.TaskData.Arena.Reward> RewardList { get; private set; }

        public int ThisTimeRewardIndex { get; private set; }

        public bool IsExistNextTimeReward { get; private set; }
        public bool IsExistNextLap { get { return true; } }
        /// <summary>
        /// No dates are read from JSON; these two return the widest possible DateTime range.
        /// </summary>
        public DateTime StartDate { get { return DateTime.MinValue;} }
        public DateTime EndDate { get { return DateTime.MaxValue; } }

        public void ConvertJsonData()
        {
            Title = _jsonData["name"].ToString ();
            // now_count is treated as one-based, so a count of 3 gives index 2 into RewardList and
            // a count of 0 gives -1.
            ThisTimeRewardIndex = _jsonData["now_count"].ToInt () - 1;
            IsExistNextTimeReward =  _jsonData["is_next_reward"].ToBoolean ();
            
            // A new list is built on each call, so converting twice does not duplicate rewards.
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
