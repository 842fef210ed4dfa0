/*
 * Stops the STT_LOOP_PROTECTION_2 loop on a card mesh, the loop StartReflectionVfx starts, and
 * ends within the same Play call.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class StopReflectionVfx : VfxBase
    {
        private readonly GameObject m_cardMesh;

        public StopReflectionVfx(GameObject cardMesh)
        {
            m_cardMesh = cardMesh;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);

            IsEnd = true;
        }
    }
}
