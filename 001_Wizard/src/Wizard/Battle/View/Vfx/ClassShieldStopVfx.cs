/*
 * Stops the STT_LOOP_PROTECTION_2 buff effect on the given card mesh and ends in the same frame.
 * It pairs with ClassShieldStartVfx, which starts that effect type.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class ClassShieldStopVfx : VfxBase
    {
        #region Fields
        public ClassShieldStopVfx(GameObject cardMesh)
        {
            m_cardMesh = cardMesh;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// シールドを消したいカードのMesh
        /// </summary>
        private readonly GameObject m_cardMesh;
        #endregion

        #region VfxBase

        /// <summary>
        /// 実行
        /// </summary>
        public override void Play() 
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);
            
            // It finishes as soon as the stop request is made and does not wait for any fade of
            // the effect.
            IsEnd = true;
        }
        #endregion        
    }
}
