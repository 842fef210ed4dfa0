/*
 * Parses a text box show command. In the callback run by scenario.Exec, it shows or hides the text
 * box through scenarioUI.SetActiveTextBox.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    public class TextboxShowCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            // Required in practice: the callback reads show.Value, which throws
            // InvalidOperationException when the 表示 key was never given.
            ScenarioFormat.SHOW? show = null;
            var delay = 0.0f;
            var isCanceled = false;

            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.TEXTBOX_SHOW_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.TEXTBOX_SHOW_KEY.表示: {
                    show = (ScenarioFormat.SHOW)int.Parse(data);
                    break;
                }
                case ScenarioFormat.TEXTBOX_SHOW_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.TEXTBOX_SHOW_KEY.実行遅延遷移時キャンセル: {
                    // A value of 0 sets the cancel flag; other integers leave it false.
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                // Only SHOW.ON shows the box; every other value hides it.
                scenarioUI.SetActiveTextBox(show.Value == ScenarioFormat.SHOW.ON);
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
