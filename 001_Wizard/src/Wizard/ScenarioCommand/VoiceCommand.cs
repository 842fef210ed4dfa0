/*
 * Parses a voice command and records the voice ID on the scenario at once. The actual playback is
 * deferred to a callback run by scenario.Exec.
 */
using UnityEngine;
using System.Collections.Generic;
using static Cute.Toolbox;

namespace Wizard.ScenarioCommand
{
    public class VoiceCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            string id = null;
            var delay = 0.0f;
            var isCanceled = false;

            // A repeated key overwrites the earlier value.
            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.VOICE_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.VOICE_KEY.ID: {
                    id = data;
                    break;
                }
                case ScenarioFormat.VOICE_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.VOICE_KEY.実行遅延遷移時キャンセル: {
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            // Assigned before Exec and outside the callback, so it changes even while the delayed
            // playback has not run; without an ID key it becomes null.
            scenario.NowMessageVoice = id;

            Timer.OnEndDelegate onEndDelegate = () => {
                scenario.PlayVoice(id);
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
