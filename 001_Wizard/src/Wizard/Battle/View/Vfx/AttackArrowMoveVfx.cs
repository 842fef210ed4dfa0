/*
 * Moves the targeting arrow head halfway toward a given point and tilts it by the remaining
 * offset, finishing in the same play call.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// アタック/アクティブ発動の連動選択中の矢印移動
    /// </summary>
    public class AttackArrowMoveVfx : VfxBase
    {
        /// <summary>
        /// The point the arrow head moves toward.
        /// </summary>
        private readonly Vector3 _pos;
        private readonly GameObject _arrowHead;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="battleMgr">バトルマネージャー</param>
        /// <param name="arrowHead">矢印先端GameObject</param>
        /// <param name="Pos">マウスの座標</param>
        public AttackArrowMoveVfx(
            BattleMgrBase battleMgr, GameObject arrowHead, Vector3 Pos)
        {
            _pos = Pos;
            _arrowHead = arrowHead;
        }

        public override void Play()
        {
            MoveArrow(_arrowHead);
            IsEnd = true;
        }

        /// <summary>
        /// 矢印を移動
        /// </summary>
        /// <param name="arrowHead">矢印先端GameObject</param>
        private void MoveArrow(GameObject arrowHead)
        {
            // Each play covers half the remaining offset. Repeated plays toward the same point
            // therefore approach it geometrically: an offset of 0.2 becomes 0.1, then 0.05. The
            // tilt is 100 degrees per unit of offset and is not clamped.
            Vector3 moveVector = _pos - arrowHead.transform.position;
            arrowHead.transform.rotation = Quaternion.Euler(moveVector.y * 100f, moveVector.x * -100f, 0f);
            arrowHead.transform.position
                += moveVector * 0.5f;
        }
    }
}
