/*
 * Starts the EP icon effect and tints its particles, then ends at once. The effect keeps running
 * until it is stopped by StopEvolutionChoiceEffectVfx.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 行動コスト画像にエフェクトを付けるやつ
    /// </summary>
    public class StartEvolutionChoiceEffectVfx : VfxBase
    {
        private readonly GameObject _epIconObject;

        /// <summary>
        /// When true the particles are tinted dark blue (0, 0.2, 0.4); otherwise they are tinted
        /// gold (1, 0.8, 0.2).
        /// </summary>
        private bool _isExeption;

        public StartEvolutionChoiceEffectVfx(GameObject epIconObject, bool isExeption)
        {
            _epIconObject = epIconObject;
            _isExeption = isExeption;
        }

        public override void Play()
        {
            GameObject effectGameObj = GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_UI_EP_2, _epIconObject).GetGameObjIns();
            if (_isExeption)
            {
                MotionUtils.ChangeParticleSystemColor(effectGameObj, new Color(0f, 0.2f, 0.4f, 1f), null);
            }
            else
            {
                MotionUtils.ChangeParticleSystemColor(effectGameObj, new Color(1f, 0.8f, 0.2f, 1f), null);
            }

            IsEnd = true;
        }
    }
}
