/*
 * A scenario command that changes one 3D object looked up by id in the scenario's _3dObjectList.
 * It parses alternating key/value pairs into nullable values: visibility, position and rotation
 * axes, a scale and an execution delay. A delegate scheduled through scenario.Exec then applies
 * only the values given. Position and rotation are passed to the object as nullable triples.
 */
using System;
using System.Collections.Generic;
using Wizard.ScenarioData;

namespace Wizard.ScenarioCommand
{ 
    public class _3dObjectCommand : CommandInterface
    {

        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            String id = null;
            ScenarioFormat.SHOW? show = null;
            float? posX = null;
            float? posY = null;
            float? posZ = null;
            float? rotateX = null;
            float? rotateY = null;
            float? rotateZ = null;
            float? scale = null;
            float delayTime = 0f;
            bool isCanceledTransit = false;
            bool isSetPos = false;
            bool isSetRotate = false;

            for (int i = 0; i < dataList.Count; i += 2)
            {
                // Pairs of key code and value. An odd-length list throws when the last key's value
                // is read.
                ScenarioFormat._3DOBJECT_KEY key = (ScenarioFormat._3DOBJECT_KEY)int.Parse(dataList[i]);
                String value = dataList[i + 1];

                switch (key)
                {
                    case ScenarioFormat._3DOBJECT_KEY.ID:
                        id = value;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.表示:
                        show = (ScenarioFormat.SHOW?)int.Parse(value);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.位置X:
                        posX = float.Parse(value);
                        isSetPos = true;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.位置Y:
                        posY = float.Parse(value);
                        isSetPos = true;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.位置Z:
                        posZ = float.Parse(value);
                        isSetPos = true;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.X軸回転:
                        rotateX = float.Parse(value);
                        isSetRotate = true;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.Y軸回転:
                        rotateY = float.Parse(value);
                        isSetRotate = true;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.Z軸回転:
                        rotateZ = float.Parse(value);
                        isSetRotate = true;
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.スケール:
                        scale = float.Parse(value);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.実行遅延時間:
                        delayTime = float.Parse(value);
                        break;
                    case ScenarioFormat._3DOBJECT_KEY.実行遅延遷移時キャンセル:
                        // A value of 0 sets isCanceledTransit to true, and any other number leaves
                        // it false.
                        isCanceledTransit = (int.Parse(value) == 0) ? true : false;
                        break;
                }
            }

            Timer.OnEndDelegate onEnd = delegate() {
                // The lookup happens every time the command fires, so an id is required even for a
                // command that only changes visibility.
                var _3dObject = scenario._3dObjectList[id];

                if (show != null)
                {
                    // SHOW.ON activates the object, and any other value deactivates it.
                    _3dObject.SetActive(show == ScenarioFormat.SHOW.ON);
                }
                if (isSetPos)
                {
                    // Null axes are passed through as null. Which axes keep their value is decided
                    // by SetPos, and SetRotate does the same for rotation.
                    _3dObject.SetPos(posX,posY,posZ);
                }
                if (isSetRotate)
                {
                    _3dObject.SetRotate(rotateX, rotateY, rotateZ);
                }
                if (scale != null)
                {
                    // A single float is passed to SetScale.
                    _3dObject.SetScale((float)scale);
                }
            };

            // The delay and the cancel flag decide when the delegate runs and whether a transition
            // cancels it.
            scenario.Exec(delayTime, onEnd, isCanceledTransit);
        }
    }

}
