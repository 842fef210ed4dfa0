/*
 * A scenario command that reads key/value pairs and, after an optional delay, swaps the background
 * sprites and changes the camera background colour. The sprites are taken from the scenario's
 * BgList entry for the given id. Colour channels are applied only when given, and all other values
 * are kept. The work is packed into a delegate and scheduled through scenario.Exec, which receives
 * the delay and the cancel flag.
 */
using System;
using System.Collections.Generic;
using Wizard.ScenarioData;
using UnityEngine;

namespace Wizard.ScenarioCommand
{
    using KEY = ScenarioFormat.BG_KEY;

    public class BgCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            String id = null;
            float? r = null;
            float? g = null;
            float? b = null;
            float delayTime = 0f;
            bool isCanceledTransit = false;
            bool isSetColor = false;

            // Entries alternate key code and value, so the list must hold an even count. A
            // trailing key with no value makes dataList[i + 1] throw.
            for (int i = 0; i < dataList.Count; i += 2)
            {
                KEY key = (KEY)int.Parse(dataList[i]);
                String value = dataList[i + 1];

                switch (key)
                {
                    case KEY.ID:
                        id = value;
                        break;
                    case KEY.R:
                        r = float.Parse(value);
                        isSetColor = true;
                        break;
                    case KEY.G:
                        g = float.Parse(value);
                        isSetColor = true;
                        break;
                    case KEY.B:
                        b = float.Parse(value);
                        isSetColor = true;
                        break;
                    case KEY.実行遅延時間:
                        delayTime = float.Parse(value);
                        break;
                    case KEY.実行遅延遷移時キャンセル:
                        // A value of 0 sets isCanceledTransit to true, and any other number leaves
                        // it false.
                        isCanceledTransit = (int.Parse(value) == 0) ? true : false;
                        break;
                }
            }

            // Runs when scenario.Exec fires it. It uses the values captured from the parse above.
            Timer.OnEndDelegate onEnd = delegate () {

                if (id != null)
                {
                    // Back, front and filter sprites are all replaced together from the same
                    // entry.
                    var bgData = scenario.BgList[id];

                    scenarioUI.SetBackBgSprite(bgData.BackSprite);
                    scenarioUI.SetFrontBgSprite(bgData.FrontSprite);
                    scenarioUI.SetFilterSprite(bgData.FilterSprite);
                }
                if (isSetColor)
                {
                    // Starts from the current colour, so any channel not given is kept, and alpha
                    // is never changed. For example, a command with only R=0.5 leaves G and B as
                    // they were.
                    var color = scenarioUI.GetCamraBgColor();
                    if (r != null)
                    {
                        color.r = (float)r;
                    }
                    if (g != null)
                    {
                        color.g = (float)g;
                    }
                    if (b != null)
                    {
                        color.b = (float)b;
                    }
                    scenarioUI.SetCameraBgColor(color);
                }
            };

            scenario.Exec(delayTime, onEnd, isCanceledTransit);
        }
    }
}
