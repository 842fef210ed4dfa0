/*
 * Plays a one-shot reflection effect just in front of a card mesh and starts the
 * STT_LOOP_PROTECTION_2 loop on the mesh, ending within the same Play call. Unlike
 * ProtectionClassStartVfx, it does not check for a running loop and sets no colour.
 */
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View.Vfx
{
    public class StartReflectionVfx : VfxBase
    {
        private readonly GameObject m_cardMesh;
        private readonly Vector3 EFFECT_OFFSET_FROM_MESH = new Vector3(0, 0, -0.01f);

        public StartReflectionVfx(GameObject cardMesh)
        {
            m_cardMesh = cardMesh;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().Start(
                EffectMgr.EffectType.STT_ACT_REFLECTION_1, m_cardMesh.transform.position + EFFECT_OFFSET_FROM_MESH, null);

            GameMgr.GetIns().GetEffectMgr().StartBuff(
                EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);

            IsEnd = true;
        }
    }
}
