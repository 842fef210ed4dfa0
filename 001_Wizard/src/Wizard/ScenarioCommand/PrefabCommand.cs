/*
 * Parses a prefab command into optional settings and applies them to a background or character
 * effect picked by ID, inside a callback passed to scenario.Exec. Each setting is held as a
 * nullable or guarded by a flag, so only the properties the command names are touched. The effect
 * can also be given a lifetime that ends at message end, at the next transition or after a timer;
 * all three paths call InactivePrefab.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Wizard.ScenarioData;

namespace Wizard.ScenarioCommand
{
    public class PrefabCommand : CommandInterface
    {
        public void Exec(Scenario scenario, ScenarioUI scenarioUI, List<string> dataList)
        {
            ScenarioFormat.PREFAB_TYPE? type = null;
            string id = null;
            ScenarioFormat.SHOW? show = null;
            ScenarioFormat.VISIBILITY? visibility = null;
            ScenarioFormat.PREFAB_VALID_PERIOD? period = null;
            float? time = null;
            // These flags record that at least one axis was given, so SetPos and SetPosOffset are
            // each called once with all three nullable axes, including those the command left
            // null.
            var        isSetPos      = false;
            float?     posX          = null;
            float?     posY          = null;
            float?     posZ          = null;
            var        isSetPosOffset = false;
            // Extra Y offset from the special scale strings, kept apart from posOffsetY so the two
            // can be summed in the callback whatever order the keys came in.
            float?     scalePosOffsetY = null;
            float?     posOffsetY    = null;
            float?     posOffsetX    = null;
            float?     posOffsetZ    = null;
            ScenarioFormat.DIR?  dir = null;
            float?               scale = null;
            string               followCharaId = null;
            ScenarioFormat.CHARA_LAYER? layer = null;
            var delay = 0.0f;
            var isCanceled = false;

            // Keys arrive as integer strings cast to PREFAB_KEY, each followed by its value; keys
            // without a case are ignored.
            for (int i = 0; i < dataList.Count; i += 2) {
                var key = (ScenarioFormat.PREFAB_KEY)int.Parse(dataList[i]);
                var data = dataList[i + 1];

                switch (key) {
                case ScenarioFormat.PREFAB_KEY.タイプ: {
                    type = (ScenarioFormat.PREFAB_TYPE)int.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.ID: {
                    id = data;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.表示: {
                    show = (ScenarioFormat.SHOW)int.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.可視: {
                    visibility = (ScenarioFormat.VISIBILITY)int.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.有効期間: {
                    period = (ScenarioFormat.PREFAB_VALID_PERIOD)int.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.有効期間_時間: {
                    time = float.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.位置X: {
                    posX = float.Parse(data);
                    isSetPos = true;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.位置Y: {
                    posY = float.Parse(data);
                    isSetPos = true;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.位置Z: {
                    posZ = float.Parse(data);
                    isSetPos = true;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.位置オフセットX: {
                    posOffsetX = float.Parse(data);
                    isSetPosOffset = true;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.位置オフセットY: {
                    posOffsetY = float.Parse(data);
                    isSetPosOffset = true;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.位置オフセットZ: {
                    posOffsetZ = float.Parse(data);
                    isSetPosOffset = true;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.向き: {
                    dir = (ScenarioFormat.DIR)int.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.スケール: {
                    // The two named scales are read from scenarioUI while parsing, not when the
                    // callback runs. Both also shift the prefab by -0.0625 on Y and force the
                    // offset step. Any other string must parse as a float.
                    if (data == "BG_EFFECT_SCALE") {
                        scale = scenarioUI.GetBgEffectScale().x;
                        scalePosOffsetY = -0.0625f;
                        isSetPosOffset = true;
                    } else if (data == "CHARA_STILL_SCALE") {
                        scale = scenarioUI.GetCharaStillScale();
                        scalePosOffsetY = -0.0625f;
                        isSetPosOffset = true;
                    } else {
                        scale = float.Parse(data);
                    } 
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.キャラ追従: {
                    followCharaId = data;
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.前後関係: {
                    layer = (ScenarioFormat.CHARA_LAYER)int.Parse(data);
                    break;
                }
                case ScenarioFormat.PREFAB_KEY.実行遅延時間: {
                    delay = float.Parse(data);
                    break;
                }

                case ScenarioFormat.PREFAB_KEY.実行遅延遷移時キャンセル: {
                    isCanceled = int.Parse(data) == 0;
                    break;
                }
                }
            }

            Timer.OnEndDelegate onEndDelegate = () => {
                // A missing type compares unequal to 背景エフェクト, so it falls through to
                // scenario.CharaEffectList.
                var prefab = type == ScenarioFormat.PREFAB_TYPE.背景エフェクト ? (PrefabData)scenario.BgEffectList[id] : scenario.CharaEffectList[id];

                // 表示
                if (show != null) {
                    // Any SHOW value other than ON deactivates the prefab.
                    prefab.SetActive(show == ScenarioFormat.SHOW.ON);
                }

                // 可視
                if (visibility != null) {
                    prefab.SetVisibility(visibility == ScenarioFormat.VISIBILITY.ON);
                }

                // 有効期間
                if (period != null) {
                    if (period != null) {
                        // A 有効期間 value takes precedence, and 有効期間_時間 is used only when no period
                        // was given. The handler added to the scenario event captures this prefab.
                        // Period values without a case add nothing.
                        switch (period) {
                        case ScenarioFormat.PREFAB_VALID_PERIOD.メッセージが終わるまで:
                            scenario.OnEndMessageCallback += () => {
                                InactivePrefab(prefab, type.GetValueOrDefault());
                            };
                            break;
                        case ScenarioFormat.PREFAB_VALID_PERIOD.次に遷移するまで:
                            scenario.OnTransNextCallback += () => {
                                InactivePrefab(prefab, type.GetValueOrDefault());
                            };
                            break;
                        }
                    }
                } else if (time != null) {
                    // Adds a Timer of time.Value to scenario.TimerMgr whose end callback
                    // deactivates the prefab.
                    scenario.TimerMgr.Add(new Timer(time.Value, () => {
                        InactivePrefab(prefab, type.GetValueOrDefault());
                    }));
                }

                // 位置
                if (isSetPos) {
                    prefab.SetPos(posX, posY, posZ);
                }

                // 位置オフセット
                if (isSetPosOffset) {
                    if (scalePosOffsetY != null) {
                        // Adds the scale-driven shift to any explicit Y offset. An offset of 0.5
                        // with BG_EFFECT_SCALE becomes 0.4375, and with no Y offset given it
                        // becomes -0.0625.
                        posOffsetY = !posOffsetY.HasValue ? scalePosOffsetY : (posOffsetY + scalePosOffsetY);
                    }

                    prefab.SetPosOffset(posOffsetX, posOffsetY, posOffsetZ);
                }

                // 向き
                if (dir != null) {
                    prefab.SetDir(dir.Value);
                }

                // スケール
                if (scale != null) {
                    prefab.SetScale(scale.Value);
                }

                // キャラ追従
                if (followCharaId != null) {
                    // "-" clears the follow target by passing null; any other value is looked up
                    // in scenario.CharaList.
                    prefab.SetFollowTargetChara(followCharaId == "-" ? null : scenario.CharaList[followCharaId]);
                }

                // 前後関係
                if (layer != null) {
                    prefab.SetLayer(layer.Value);
                }
            };

            // The prefab lookup by ID runs only when the callback is invoked, so the effect must
            // be in its list by then, not at parse time.
            scenario.Exec(delay, onEndDelegate, isCanceled);
        }

        /// <summary>
        /// Shared end action for all three lifetime paths above.
        /// </summary>
        private void InactivePrefab (PrefabData prefab, ScenarioFormat.PREFAB_TYPE type)
        {
            prefab.SetActive(false);
        }
    }
}
