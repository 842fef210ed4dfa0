/*
 * Stops the STT_LOOP_PROTECTION_2 loop on a card mesh, the loop that ProtectionClassStartVfx and
 * StartReflectionVfx start, and ends within the same Play call.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class ProtectionClassStopVfx : VfxBase
    {
        private GameObject _cardMesh;

        public ProtectionClassStopVfx(GameObject cardView)
        {
            _cardMesh = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, _cardMesh);
            IsEnd = true;
        }
    }
}
