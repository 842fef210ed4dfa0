/*
 * Starts the target-focus effect on the given object, plays the arrow-select sound, and ends at
 * once. The effect stays on the object until StopEvolutionTargetFocasVfx stops it.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class StartEvolutionTargetFocusVfx : VfxBase
    {
        private GameObject _gameObject;
        
        public StartEvolutionTargetFocusVfx(GameObject gameObject)
        {
            _gameObject = gameObject;
        }
        
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.CMN_CARD_TARGET_2, _gameObject);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_ARROW_SELECT);
            IsEnd = true;
        }
    }
}
