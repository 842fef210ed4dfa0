/*
 * Shows or hides the particle frame around a hand card. Showing activates the root object, then
 * recolors its particle systems and sets their simulation speed from a five-entry table indexed by
 * the effect type. When Show is given NULL, the type comes from the Func passed to the
 * constructor. A static helper turns a comma-separated string into an array of effect types.
 */
using System;
using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// 手札枠のフレームエフェクト
    /// スキル属性により、色と再生速度を切り替える
    /// </summary>
    public class HandCardFrameEffectControl
    {
        /// <summary>
        /// 表示するフレームエフェクト種別を取得するFunc
        /// </summary>
        private Func<HandCardFrameEffectType> _funcGetFrameEffectType = null;

        public HandCardFrameEffectControl(Func<HandCardFrameEffectType> func)
        {
            // This Func is called only when Show is given HandCardFrameEffectType.NULL.
            this._funcGetFrameEffectType = func;
        }
        public void Show(GameObject root, HandCardFrameEffectType type = HandCardFrameEffectType.NULL)
        {
            // The root is activated before recoloring, even when the type then turns out to be out
            // of range.
            root.SetActive(true);
            if (type == HandCardFrameEffectType.NULL)
            {
                // The Func decides the type at the moment Show runs.
                type = this._funcGetFrameEffectType();
            }
            this._InitParticle(root, type);
        }
        public void Hide(GameObject root)
        {
            root.SetActive(false);
        }

        private const float FRAME_PLAYBACK_SPEED_NORMAL = 0.5f;
        private const float FRAME_PLAYBACK_SPEED_ADDED_EFFECT = 1.0f;
        /// <summary>
        /// Indexed by the integer value of HandCardFrameEffectType, so the entry order must follow
        /// the enum order. Entries 0 and 4 play at 0.5 speed, and entries 1 to 3 play at 1.0 speed.
        /// </summary>
        readonly static FrameEffectData[] FRAME_EFFECT_DATA = new FrameEffectData[]
        {
            new FrameEffectData(Global.FRAME_COLOR_CAN_ACT,          FRAME_PLAYBACK_SPEED_NORMAL),
            new FrameEffectData(Global.FRAME_COLOR_SKILL_YELLOW,     FRAME_PLAYBACK_SPEED_ADDED_EFFECT),     // (黄色)
            new FrameEffectData(Global.FRAME_COLOR_SKILL_PURPLE,     FRAME_PLAYBACK_SPEED_ADDED_EFFECT),     // (紫)
            new FrameEffectData(Global.FRAME_COLOR_SKILL_LIGHT_BLUE, FRAME_PLAYBACK_SPEED_ADDED_EFFECT), // (水色)
            new FrameEffectData(Global.FRAME_COLOR_SELECTABLE,       FRAME_PLAYBACK_SPEED_NORMAL),           // (金色)
        };

        private struct FrameEffectData
        {
            public Color _col;
            public float _speed;
            public FrameEffectData(Color col, float speed)
            {
                this._col = col;
                this._speed = speed;
            }
        }

        private void _InitParticle(GameObject root, HandCardFrameEffectType type)
        {
            // A type whose integer value is negative or 5 or more leaves the frame visible with
            // its current colors and speed.
            if ((int)type < 0 || (int)type >= FRAME_EFFECT_DATA.Length)
            {
                return;
            }

            Color color = FRAME_EFFECT_DATA[(int)type]._col;
            float simSpeed = FRAME_EFFECT_DATA[(int)type]._speed;

            // Each ParticleSystem handed to the callback has its main module's simulation speed
            // set to the table value.
            MotionUtils.ChangeParticleSystemColor(
                root,
                color,
                (ParticleSystem particleSystem) =>
                {
                    var main = particleSystem.main;
                    main.simulationSpeed = simSpeed;
                }
            );
        }

        /// <summary>
        /// カンマ区切りの文字列からフレームエフェクト種別の配列を作る
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static HandCardFrameEffectType[] ToStrFrameEffect(string str)
        {
            // Null or empty input gives an empty array, so callers can loop over the result
            // without a null check.
            if (string.IsNullOrEmpty(str)) return new HandCardFrameEffectType[0]; // nullで返すと辛いかも

            // 「,」で分割
            string[] splitAppear = str.Split(',');
            // The result has one slot per comma-separated piece, including empty pieces: "A,"
            // gives two slots.
            var appears = new HandCardFrameEffectType[splitAppear.Length];
            for (int i = 0, imax = splitAppear.Length; i < imax; i++)
            {
                // Each piece is trimmed before parsing, and NONE is passed to ParseEnum as the
                // fallback value.
                appears[i] = SkillFilterCreator.ParseEnum(splitAppear[i].Trim(), HandCardFrameEffectType.NONE);
            }
            return appears;
        }
    }
}
