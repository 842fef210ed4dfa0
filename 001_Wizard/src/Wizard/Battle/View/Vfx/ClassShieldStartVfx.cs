/*
 * Starts the looping STT_LOOP_PROTECTION_2 buff effect on the given card mesh through the effect
 * manager and ends at once. The loop keeps running until ClassShieldStopVfx stops the same effect
 * type.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ClassShieldStartVfx : VfxBase
    {
        #region Fields
        public ClassShieldStartVfx(GameObject cardMesh)
        {
            m_cardMesh = cardMesh;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// シールドをつけたいカードのMesh
        /// </summary>
        private readonly GameObject m_cardMesh;
        #endregion

        #region VfxBase

        /// <summary>
        /// 実行
        /// </summary>
        public override void Play() 
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);

            // IsEnd is set in the same call, so whatever waits on this Vfx moves on while the
            // shield keeps looping.
            IsEnd = true;
        }
        #endregion
    }
}
