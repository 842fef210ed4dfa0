/*
 * Shows the battle manager's targeting arrow from a start object to an arrow head and finishes in
 * the same play call. AttackArrowMoveVfx moves the head afterwards, and StopArrowMoveVfx hides the
 * arrow.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// アタック/アクティブ発動の連動選択中の矢印移動
    /// </summary>
    public class StartArrowMoveVfx : VfxBase
    {
        private readonly bool _isTargettingEnemy;

        private readonly GameObject m_object;
        private readonly GameObject _startObject;
        private readonly GameObject _arrowHead;
        private readonly BattleMgrBase _battleMgr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        /// <param name="startObject">始点GameObject</param>
        /// <param name="arrowHead">矢印先端GameObject</param>
        public StartArrowMoveVfx(
            BattleMgrBase battleMgr, GameObject startObject, GameObject arrowHead, bool isTargettingEnemy)
        {
            _startObject = startObject;
            _arrowHead = arrowHead;
            _battleMgr = battleMgr;
            // Passed unchanged to ShowArrow when the step plays.
            _isTargettingEnemy = isTargettingEnemy;
        }

        public override void Play()
        {
            ArrowControl arrowControl = _battleMgr.ArrowControl;
            // The arrow control is read from the battle manager at play time, not when this step
            // is built.
            arrowControl.ShowArrow(_startObject, _arrowHead, _isTargettingEnemy);
            IsEnd = true;
        }
    }
}
