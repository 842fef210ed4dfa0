/*
 * Finishes battle loading. It switches the HUD scene to battle, then asks the UI manager to ready
 * the view scene, and it ends only when that request's callback activates the battle container.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// バトルロード演出
    /// </summary>
    public class BattleLoadingEndVfx : VfxBase
    {
        private readonly BattleMgrBase _battleMgr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        public BattleLoadingEndVfx(BattleMgrBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public override void Play()
        {
            base.Play();
            // Runs before the UI request, so the HUD is already in battle mode when the view
            // opens.
            VideoHostingUtil.SetHUDScene(VideoHostingUtil.HUDScene.Battle);

            LocalLog.AccumulateLastTraceLog("BattleLoadingEndVfx CreatFadeOpen");
            UIManager.GetInstance().OnReadyViewScene(
                true,
                () =>
                {
                    // IsEnd is set only inside this callback, so the step stays running until the
                    // UI manager invokes it.
                    _battleMgr.BtlContainer.SetActive(true);
                    // 自動終了
                    IsEnd = true;
                },
                null
            );
        }
    }
}
