/*
 * Hides the battle manager's targeting arrow that StartArrowMoveVfx showed, and finishes in the
 * same play call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// アタック発動の連動選択中の矢印移動停止
    /// </summary>
    public class StopArrowMoveVfx : VfxBase
    {
        private readonly BattleMgrBase _battleMgr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        public StopArrowMoveVfx(BattleMgrBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public override void Play()
        {
            // The arrow control is read from the battle manager at play time.
            ArrowControl arrowControl = _battleMgr.ArrowControl;
            arrowControl.HideArrow();
            IsEnd = true;
        }
    }
}
