/*
 * Sets how the scenario advances to its next step. With a 条件 value it only sets the tap and
 * movie-end transition flags. Without one it clears both flags and schedules a timed advance
 * through scenario.Exec that either resumes execution or ends the scenario.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    public class TransConditionCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            ScenarioFormat.TRANS_CONDITION? cond = null;
            // 条件_時間 is read only when no 条件 is given, and is then required: delay.Value throws if
            // it was never set.
            float? delay = null;

            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.TRANS_CONDITION_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.TRANS_CONDITION_KEY.条件: {
                    cond = (ScenarioFormat.TRANS_CONDITION)int.Parse(data);
                    break;
                }
                case ScenarioFormat.TRANS_CONDITION_KEY.条件_時間: {
                    delay = float.Parse(data);
                    break;
                }
                }
            }

            if (cond != null) {
                // A condition matching neither value clears both flags.
                scenario.IsTransCondition_Tap            = cond == ScenarioFormat.TRANS_CONDITION.メッセージ終了後にタップされたら;
                scenario.IsTransCondition_EndPlayMovie   = cond == ScenarioFormat.TRANS_CONDITION.動画再生が終了したら;
            } else {
                scenario.IsTransCondition_Tap          = false;
                scenario.IsTransCondition_EndPlayMovie = false;

                Timer.OnEndDelegate onEndDelegate = () => {
                    // Returns to EXEC while data remain and to ALL_END after the last entry; the
                    // cancel flag passed to Exec below is fixed to false.
                    scenario.SetState(!scenario.IsExecutedAllData() ? Scenario.STATE.EXEC : Scenario.STATE.ALL_END); 
                };

                scenario.Exec(delay.Value, onEndDelegate, false);
            }
        }
    }
}
