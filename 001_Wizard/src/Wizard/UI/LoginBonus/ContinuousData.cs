/*
 * Wraps a JSON object, and once ConvertJsonData is called, turns each element of its "reward"
 * array into a Reward in RewardList.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
    public class ContinuousData
    {
        private readonly JsonData  _jsonData;

        public ContinuousData(JsonData jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// Stays null until ConvertJsonData runs, and each call replaces it with a new list.
        /// </summary>
        public List<Scripts.Network.Data.TaskData.Arena.Reward> RewardList { get; private set; }

        public void ConvertJsonData ()
        {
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
