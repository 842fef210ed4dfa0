/*
 * A scenario command that configures the scenario's 3D camera. It reads alternating key/value
 * pairs into nullable fields and builds a delegate that scenario.Exec runs after the given delay,
 * with the cancel flag. When it runs, the delegate can switch the 3D and character cameras on or
 * off and move the character and character-effect layers to match. It also overwrites the local
 * position axes, rotation axes, field of view and clip planes that were given. Any value left null
 * is not touched, so one command can change a single setting.
 */
using System;
using System.Collections.Generic;
using Wizard.ScenarioData;
using UnityEngine;

namespace Wizard.ScenarioCommand
{
    using SWITCH = ScenarioFormat.SWITCH;
    using KEY = ScenarioFormat._3DCAMERA_KEY;

    public class _3dCameraCommand : CommandInterface {

        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            SWITCH? sw = null;
            float? posX = null;
            float? posY = null;
            float? posZ = null;
            float? rotateX = null;
            float? rotateY = null;
            float? rotateZ = null;
            float? fieldOfView = null;
            float? nearClip = null;
            float? farClip = null;
            float delayTime = 0f;
            bool isCanceledTransit = false;
            bool isSetPos = false;
            bool isSetRotate = false;

            // Pairs of key code and value. An odd-length list throws when the last key's value is
            // read.
            for (int i = 0; i < dataList.Count; i += 2)
            {
                KEY key = (KEY)int.Parse(dataList[i]);
                String value = dataList[i + 1];

                switch (key)
                {
                    case KEY.スイッチ:
                        // The number is cast straight to SWITCH, so only SWITCH.ON counts as on in
                        // the delegate.
                        sw = (SWITCH?)int.Parse(value);
                        break;
                    case KEY.位置X:
                        posX = float.Parse(value);
                        isSetPos = true;
                        break;
                    case KEY.位置Y:
                        posY = float.Parse(value);
                        isSetPos = true;
                        break;
                    case KEY.位置Z:
                        posZ = float.Parse(value);
                        isSetPos = true;
                        break;
                    case KEY.X軸回転:
                        rotateX = float.Parse(value);
                        isSetRotate = true;
                        break;
                    case KEY.Y軸回転:
                        rotateY = float.Parse(value);
                        isSetRotate = true;
                        break;
                    case KEY.Z軸回転:
                        rotateZ = float.Parse(value);
                        isSetRotate = true;
                        break;
                    case KEY.視野:
                        fieldOfView = float.Parse(value);
                        break;
                    case KEY.ニアクリップ:
                        nearClip = float.Parse(value);
                        break;
                    case KEY.ファークリップ:
                        farClip = float.Parse(value);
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

            // The camera is fetched when the delegate runs, not when the command is parsed.
            Timer.OnEndDelegate onEnd = delegate() {
                var camera = scenarioUI.Get3dCamera();

                if (sw != null)
                {
                    var backCamera = scenarioUI.GetBackUiCamera();
                    var charaCamera = scenarioUI.GetCharaCamera();
                    // The 3D camera and the character camera are switched on or off together.
                    var isActive = (sw == SWITCH.ON);
                    camera.gameObject.SetActive(isActive);
                    charaCamera.gameObject.SetActive(isActive);

                    // When switched off, characters and their effects take the back UI camera's
                    // layer. When switched on, they take the character camera's layer.
                    int layer = (!isActive) ? backCamera.gameObject.layer : charaCamera.gameObject.layer;
                    scenarioUI.SetCharaLayer(layer);
                    scenarioUI.SetCharaEffectLayer(layer);
                }
                if (isSetPos)
                {
                    // Read-modify-write, so axes that were not given keep their current local
                    // value.
                    var position = camera.transform.localPosition; 
                    if (posX != null)
                    {
                        position.x = (float)posX;
                    }
                    if (posY != null)
                    {
                        position.y = (float)posY;
                    }
                    if (posZ != null)
                    {
                        position.z = (float)posZ;
                    }
                    camera.transform.localPosition = position;
                }
                if (isSetRotate)
                {
                    // Axes not given come from the current rotation read back as Euler angles.
                    // Unity returns those in the 0 to 360 range, so a stored -10 comes back as
                    // 350.
                    var rotate = camera.transform.localRotation.eulerAngles;
                    if (rotateX != null)
                    {
                        rotate.x = (float)rotateX;
                    }
                    if (rotateY != null)
                    {
                        rotate.y = (float)rotateY;
                    }
                    if (rotateZ != null)
                    {
                        rotate.z = (float)rotateZ;
                    }
                    // Rebuilds the rotation from the merged angles.
                    camera.transform.localRotation = Quaternion.Euler(rotate);
                }

                // Field of view and each clip plane are set independently of each other.
                if (fieldOfView != null)
                {
                    camera.fieldOfView = (float)fieldOfView;
                }
                if (nearClip != null)
                {
                    camera.nearClipPlane = (float)nearClip;
                }
                if (farClip != null)
                {
                    camera.farClipPlane = (float)farClip;
                }

            };

            // The delay and the cancel flag decide when the delegate runs and whether a transition
            // cancels it.
            scenario.Exec(delayTime, onEnd, isCanceledTransit);
        }
    }
}
