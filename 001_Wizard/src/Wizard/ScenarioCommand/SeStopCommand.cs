/*
 * Parses a sound effect stop command. Once scenario.Exec runs the callback, it stops the effect
 * named by ID through StopSe with a fade-out time.
 */
using UnityEngine;
using System.Collections.Generic;
using static Cute.Toolbox;

namespace Wizard.ScenarioCommand
{
    public class SeStopCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            string id = null;
            // Starts from the scenario-wide default, so a command without a フェードアウト時間 key still
            // uses scenario.SeStop_FadeOutTime; a key value replaces it.
            float fadeOutTime = scenario.SeStop_FadeOutTime;
            var delay = 0.0f;
            var isCanceled = false;

            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.SE_STOP_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.SE_STOP_KEY.ID: {
                    id = data;
                    break;
                }
                case ScenarioFormat.SE_STOP_KEY.フェードアウト時間: {
                    fadeOutTime = float.Parse(data);
                    break;
                }
                case ScenarioFormat.SE_STOP_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.SE_STOP_KEY.実行遅延遷移時キャンセル: {
                    // As in the other commands, 0 sets isCanceled and any other integer leaves it
                    // false.
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                // id is null when the ID key is absent and is passed to StopSe as is.
                GameMgr.GetIns().GetSoundMgr().StopSe(id, fadeOutTime);
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
