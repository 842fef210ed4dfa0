/*
 * Works out battle display defaults from device GPU and memory levels and writes them to
 * PlayerPrefsWrapper whenever Start runs. It then binds two toggles that write every change back
 * to the same keys. GetBattleQualityLevel looks the two levels up in a small table, and
 * InitUIToggle sets each toggle's starting value and attaches a handler that skips the toggle
 * sound on its first call.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard.Dialog.Setting
{
    /// <summary>
    /// 戦闘設定(デバイス毎)Dialog
    /// </summary>
    public class SettingFirstBattle : MonoBehaviour
    {
        /// <summary>
        /// 端末が持つ画質設定
        /// </summary>
        enum eBattleQualityLevel
        {
            Level_1 = 0,
            Level_2,
        }

        [SerializeField]
        UIToggle _toggleBattleEffectDisplay;

        [SerializeField]
        UIToggle _toggleBattleLeaderAnimation;

        /// <summary>
        /// 端末のスペックから最適なバトル画質設定を取得するテーブル
        /// </summary>
        eBattleQualityLevel[][] _tableQualityLevelSetting = new eBattleQualityLevel[][]
        {
            new eBattleQualityLevel[] {eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_1},
            new eBattleQualityLevel[] {eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_1},
            new eBattleQualityLevel[] {eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_1},
            new eBattleQualityLevel[] {eBattleQualityLevel.Level_1, eBattleQualityLevel.Level_2},
        };

        /// <summary>
        /// 現在の端末スペックから
        /// バトル画質設定の最適解を返す。
        /// </summary>
        eBattleQualityLevel GetBattleQualityLevel()
        {
            QualityManager.GPUQualityLevel gpuLevel = QualityManager.GetGPUQualityLevel();
            QualityManager.MemoryQualityLevel memoryLevel = QualityManager.GetMemoryQualityLevel();

            // Indexed as [GPU level][memory level], so the values must lie in 0–3 and 0–1. Only
            // GPU 3 with memory 1 gives Level_2; every other pair gives Level_1.
            return _tableQualityLevelSetting[(int)gpuLevel][(int)memoryLevel];
        }

        void Start()
        {
            //デフォルト設定の一時保存変数
            bool isBattleEffectDisplay = false;
            bool isBattleLeaderAnimation = true;

            // Level_1 turns the effect display on and the leader animation off, and Level_2 does
            // the opposite.
            switch (GetBattleQualityLevel())
            {
                case eBattleQualityLevel.Level_1:
                    isBattleEffectDisplay = true;
                    isBattleLeaderAnimation = false;
                    break;
                case eBattleQualityLevel.Level_2:
                    isBattleEffectDisplay = false;
                    isBattleLeaderAnimation = true;
                    break;
                default:
                    break;
            }

            //現在の値を保存しておく(ゲームの判定に使う)
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, isBattleEffectDisplay);
            // These writes replace whatever was stored before, so the device-based defaults are
            // applied each time this component starts.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, isBattleLeaderAnimation);

            InitUIToggle(_toggleBattleEffectDisplay, isBattleEffectDisplay, () => {
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_BATTLE_EFFECT, _toggleBattleEffectDisplay.value);
            });
            InitUIToggle(_toggleBattleLeaderAnimation, isBattleLeaderAnimation, () => {
                PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.SHOW_LEADER_ANIMATION, _toggleBattleLeaderAnimation.value);
            });
        }

        /// <summary>
        /// UIToggleの設定に使う汎用的な処理
        /// </summary>
        private void InitUIToggle(UIToggle uiToggle, bool value, Action onChange)
        {
            // The value is set before the handler is added. The first handler call then writes
            // this same value again and plays no sound.
            uiToggle.value = value;

            var isInit = true;//Toggle作成時にも必ず呼び出されるメソッドが紐付いてしまう
            EventDelegate.Add(uiToggle.onChange, () =>
            {
                if(!isInit)
                {
                    GameMgr.GetIns().GetSoundMgr().PlayToggleSe(uiToggle.value);
                }
                isInit = false;
                onChange.Call();
            });
        }

    }
}
