/*
 * Extends the vfx manager with a recovery switch. While the switch is on, both immediate and
 * sequential vfx are dropped instead of being passed to the base manager. StartDataRecovery turns
 * it on and EndDataRecovery turns it off; vfx dropped in between are not kept for later.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    ///     再接続によるリカバリ中に「VFXを発生させない」というフラグを持つ
    ///     VFXマネージャクラス
    /// </summary>
    public class RecoveryVfxMgr : VfxMgr
    {
        /// <summary>
        /// False by default, so a new manager passes every vfx on.
        /// </summary>
        private bool m_isRecovering;

        public RecoveryVfxMgr()
        {
        }

        /// <summary>
        ///     即時再生系VFXの追加
        /// </summary>
        /// <param name="vfx"></param>
        /// <typeparam name="T"></typeparam>
        public override void RegisterImmediateVfx<T>(T vfx)
        {
            if (m_isRecovering)
            {
                // The vfx is discarded, not stored.
                return;
            }

            base.RegisterImmediateVfx(vfx);
        }

        /// <summary>
        ///     順次再生系VFXの追加
        /// </summary>
        /// <param name="vfx"></param>
        /// <typeparam name="T"></typeparam>
        public override void RegisterSequentialVfx<T>(T vfx)
        {
            if (m_isRecovering)
            {
                // The vfx is discarded, not stored.
                return;
            }

            base.RegisterSequentialVfx(vfx);
        }

        public void StartDataRecovery()
        {
            m_isRecovering = true;
        }

        public void EndDataRecovery()
        {
            m_isRecovering = false;
        }
    }
}
