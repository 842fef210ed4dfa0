/*
 * Runs on each drag update. It tilts the dragged card by its offset from the pointer, moves it
 * halfway there, and keeps the player's drag effect under the pointer. It also sets the drag-slide
 * sound's Speed AISAC from how far that effect moved. It finishes in the same play call. The slide
 * loop is started by StartCardMoveVfx and stopped by StopCardMoveVfx.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// カードのドラッグ移動中の演出
    /// </summary>
    public class CardMoveVfx : VfxBase
    {
        /// <summary>
        /// Degrees of tilt per unit of offset. A y offset of 0.1 gives 10 degrees about x, and 0.2
        /// gives 20, clamped to 15. An x offset of 0.1 gives -10 degrees about y.
        /// </summary>
        private const float CARD_ROT_X_COEFFICIENT = 100.0f;
        private const float CARD_ROT_Y_COEFFICIENT = -100.0f;
        private const float CARD_ROT_X_MIN = -15f;
        private const float CARD_ROT_X_MAX = 15f;
        private const float CARD_ROT_Y_MIN = -15f;
        private const float CARD_ROT_Y_MAX = 15f;

        private readonly IBattleCardView _cardView;
        
        private Vector3 _pos;
        /// <summary>
        /// Holds the effect's local position from before this update. It stays zero when there is
        /// no move effect object, so the distance is then measured from the origin.
        /// </summary>
        Vector3 oldPoint = Vector3.zero;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetCardView">移動対象のビューカード</param>
        /// <param name="pos">移動先の座標</param>
        public CardMoveVfx(IBattleCardView targetCardView, Vector3 pos)
        {
            _cardView = targetCardView;
            _pos = pos;
        }

        public override void Play()
        {
            Transform targetTrans = _cardView.GameObject.transform;

            // カードの傾きを変化させる
            Vector3 moveVector = _pos - targetTrans.position;
            float rotX = Mathf.Clamp(moveVector.y * CARD_ROT_X_COEFFICIENT, CARD_ROT_X_MIN, CARD_ROT_X_MAX);
            float rotY = Mathf.Clamp(moveVector.x * CARD_ROT_Y_COEFFICIENT, CARD_ROT_Y_MIN, CARD_ROT_Y_MAX);
            // Sets the world rotation outright, so the tilt from earlier updates does not
            // accumulate.
            targetTrans.rotation = Quaternion.Euler(rotX, rotY, 0.0f);

            // カード座標をマウスに追随させる
            targetTrans.position += moveVector * 0.5f;

            // 移動エフェクトを同期
            var player = (BattlePlayer)((BattleCardBase)_cardView.CardInfo).SelfBattlePlayer;
            GameObject moveEffectObj = player.PlayerBattleView.CardMoveEffect;
            // Without a move effect object the card still moves and tilts; only the effect sync is
            // skipped.
            if (moveEffectObj != null)
            {
                oldPoint = moveEffectObj.transform.localPosition;
                // The z is taken from the card's position after the move above, plus the same
                // offset StartCardMoveVfx uses.
                moveEffectObj.transform.localPosition = new Vector3(_pos.x, _pos.y, _cardView.GameObject.transform.position.z + StartCardMoveVfx.EFFECT_POS_Z);
            }

            {
                // The Vector3 values convert to Vector2 here, so z is ignored.
                float dist = Vector2.Distance(oldPoint, _pos);
                // 変化量を元にAISAC値を算出
                float aisac = Mathf.Min(1f, dist * 10);
                // The AISAC value is ten times the distance, capped at 1. Example: a distance of
                // 0.05 gives 0.5, and 0.1 or more gives 1.
                GameMgr.GetIns().GetSoundMgr()
                    .SetAisac(Se.TYPE.SYS_DRAG_SLIDE, "Speed", aisac);
            }
            
            {
                IsEnd = true;
            }
        }
    }
}
