/*
 * Parses a movie play command and defers the playback to a callback that goes to scenario.Exec
 * with the parsed delay and cancel flag. When invoked, the callback registers
 * scenario.OnEndPlayMovie, plays the entry that ID selects from scenario.MovieSubtitlesList, and
 * keeps the screen awake.
 */
using UnityEngine;
using System.Collections.Generic;
using static Cute.Toolbox;

namespace Wizard.ScenarioCommand
{
    public class MoviePlayCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            string id = null;
            var delay = 0.0f;
            var isCanceled = false;

            // Keys and values alternate, so the loop steps by two; unknown keys are skipped and a
            // repeated key keeps its last value.
            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.MOVIE_PLAY_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.MOVIE_PLAY_KEY.ID: {
                    id = data;
                    break;
                }
                case ScenarioFormat.MOVIE_PLAY_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.MOVIE_PLAY_KEY.実行遅延遷移時キャンセル: {
                    // A value of 0 yields true and any other integer yields false.
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                MovieManager.SetCallbackEnd(scenario.OnEndPlayMovie); // 終了時のコールバック
                MovieManager.PlayWithSubtitles(scenario.MovieSubtitlesList[id]);
                Screen.sleepTimeout = SleepTimeout.NeverSleep; // オートスリープをOFFにしておく
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
