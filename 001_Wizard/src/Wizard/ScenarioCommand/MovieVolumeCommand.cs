/*
 * Parses a movie volume command. Once scenario.Exec invokes the deferred callback, it passes the
 * volume to SetMovieVolume on the game's sound manager.
 */
using UnityEngine;
using System.Collections.Generic;
using static Cute.Toolbox;

namespace Wizard.ScenarioCommand
{
    public class MovieVolumeCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            // Nullable so a missing 音量 key can be detected; the callback reads volume.Value, which
            // throws InvalidOperationException if the key never appeared.
            float? volume = null;
            var delay = 0.0f;
            var isCanceled = false;

            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.MOVIE_VOLUME_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.MOVIE_VOLUME_KEY.音量: {
                    volume = float.Parse(data);
                    break;
                }
                case ScenarioFormat.MOVIE_VOLUME_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.MOVIE_VOLUME_KEY.実行遅延遷移時キャンセル: {
                    // As in the other scenario commands, 0 means true here and any other integer
                    // means false.
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                GameMgr.GetIns().GetSoundMgr().SetMovieVolume(volume.Value);
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
