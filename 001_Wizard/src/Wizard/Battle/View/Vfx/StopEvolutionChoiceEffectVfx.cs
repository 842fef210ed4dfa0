/*
 * Stops the EP icon effect that StartEvolutionChoiceEffectVfx started on the same object, and ends
 * at once. It must be given the same icon object for the effect to be found and stopped.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 行動コスト画像にかかっているエフェクトを止める奴。
    /// </summary>
    public class StopEvolutionChoiceEffectVfx : VfxBase
    {
        private readonly GameObject _epIconObject;
        
        public StopEvolutionChoiceEffectVfx(GameObject epIconObject)
        {
            _epIconObject = epIconObject;
        }
        
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.CMN_UI_EP_2, _epIconObject);
            IsEnd = true;
        }
    }
}
