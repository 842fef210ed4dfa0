/*
 * Parses a sound effect play command. Through a callback given to scenario.Exec, it plays the
 * effect named by ID on the game's sound manager with a fade-in time and a start position. Both of
 * these default to 0 when their keys are absent.
 */
using UnityEngine;
using System.Collections.Generic;
using static Cute.Toolbox;

namespace Wizard.ScenarioCommand
{
    public class SePlayCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            string id = null;
            float startPos = 0.0f;
            float fadeInTime = 0.0f;
            var delay = 0.0f;
            var isCanceled = false;

            // Each key string is cast to SE_PLAY_KEY and paired with the next entry; a list of odd
            // length throws on dataList[i + 1].
            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.SE_PLAY_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.SE_PLAY_KEY.ID: {
                    id = data;
                    break;
                }
                case ScenarioFormat.SE_PLAY_KEY.開始位置: {
                    startPos = float.Parse(data);
                    break;
                }
                case ScenarioFormat.SE_PLAY_KEY.フェードイン時間: {
                    fadeInTime = float.Parse(data);
                    break;
                }
                case ScenarioFormat.SE_PLAY_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.SE_PLAY_KEY.実行遅延遷移時キャンセル: {
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                // The start position is multiplied by 1000 and truncated to long: 1.25 becomes
                // 1250 and 0.0019 becomes 1.
                GameMgr.GetIns().GetSoundMgr().PlaySeByStr(id, fadeInTime, (long)(startPos * 1000));
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
