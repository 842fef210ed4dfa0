/*
 * Parses a UI change command. In the callback run by scenario.Exec, it switches the scenario UI's
 * display type via ChangeDispUiType.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.ScenarioCommand
{
    public class UiChangeCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            // Must be supplied by the タイプ key: the callback reads type.Value and throws
            // InvalidOperationException otherwise.
            ScenarioFormat.DISP_UI_TYPE? type = null;
            var delay = 0.0f;
            var isCanceled = false;

            // Pairs are read key first. DISP_UI_TYPE is cast from the integer string without a
            // range check, so any integer passes through.
            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.CHANGEUI_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.CHANGEUI_KEY.タイプ: {
                    type = (ScenarioFormat.DISP_UI_TYPE)int.Parse(data);
                    break;
                }
                case ScenarioFormat.CHANGEUI_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }
                case ScenarioFormat.CHANGEUI_KEY.実行遅延遷移時キャンセル: {
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                scenarioUI.ChangeDispUiType(type.Value, false);
            };

            scenario.Exec(delay, onEndDelegate, isCanceled);
        }
    }
}
