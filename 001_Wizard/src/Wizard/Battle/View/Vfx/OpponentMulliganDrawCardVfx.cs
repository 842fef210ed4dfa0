/*
 * Animates the cards the opponent draws during the mulligan, in four steps. First the card meshes
 * are hidden. Next each card is switched off and reset to the enemy card holder's position. Then
 * every card is turned on and moved together to a row of slots spaced CARD_SORT_OFFSET apart.
 * Last, each card's draw flag is cleared. During recovery the cards are placed directly at their
 * slots instead of being tweened.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 対戦相手がマリガン時にドローした時のVFX
    /// </summary>
    public class OpponentMulliganDrawCardVfx : SequentialVfxPlayer
    {
        /// <summary>カード1枚分のオフセット</summary>
        private const float CARD_SORT_OFFSET = 220.0f;

        /// <summary>カード座標X初期値</summary>
        private const float FIRST_CARD_POSITION_X = 180.0f;

        /// <summary>カードの高さ</summary>
        private const float CARD_POSITION_Y = 500.0f;

        /// <summary>カードの前後位置</summary>
        private const float CARD_POSITION_Z = -50.0f;

        /// <summary>カード、回転角度</summary>
        private static readonly Vector3 CARD_ROTATION = new Vector3(10, -180, 0f);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="drawCards">マリガンでドローしたカード集合</param>
        public OpponentMulliganDrawCardVfx(System.Collections.Generic.IEnumerable<BattleCardBase> drawCards)
        {
            // The meshes are hidden before any card is moved, so no card is seen jumping to the
            // holder in the next step.
            Register(HandViewBase.CreateHideCardMeshesVfx(drawCards));
            // The reset is wrapped in an instant step, so it happens when the sequence reaches it
            // and not during construction.
            Register(InstantVfx.Create(() => { CardDrawPrepare(drawCards); }));
            // The move block is built now, but its per-card steps read the recovery state only
            // when they play.
            Register(MoveSpinVfx(drawCards));
            // The draw flags are cleared only after the move block ends. Because the tweens are
            // started by instant steps, this can happen while the tweens are still moving.
            Register(InstantVfx.Create(() =>
            {
                foreach (var drawnCard in drawCards)
                {
                    drawnCard.SetOnDraw(false);
                }
            }));
        }

        /// <summary>
        /// カードドローの準備
        /// </summary>
        /// <param name="drawCards">ドローしたカード</param>
        private void CardDrawPrepare(System.Collections.Generic.IEnumerable<BattleCardBase> drawCards)
        {
            // いったん非表示にしていたカードを原点の場所に移動させておく
            foreach (var card in drawCards)
            {
                // The card object is turned off until its move step turns it back on, which keeps
                // it out of view while it sits at the holder.
                card.BattleCardView.GameObject.SetActive(false);
                // Only the card's wrap object is turned on here; it stays hidden while its parent
                // card object is inactive.
                card.BattleCardView.GameObject.GetComponent<CardTemplate>().CardWrapObjTemp.SetActive(true);
                // The start position is the local position of the enemy card holder, copied into
                // the card's local position.
                card.BattleCardView.GameObject.transform.localPosition =
                    BattleMgrBase.GetIns().ECardHolder.transform.localPosition;
                card.BattleCardView.GameObject.transform.rotation =
                    Quaternion.Euler(new Vector3(0f, FIRST_CARD_POSITION_X, 0f));
            }
        }

        /// <summary>
        /// カードを出す演出（敵）
        /// </summary>
        /// <param name="drawCards">ドローしたカード</param>
        /// <returns></returns>
        private VfxBase MoveSpinVfx(System.Collections.Generic.IEnumerable<BattleCardBase> drawCards)
        {
            var parallelVfx = ParallelVfxPlayer.Create();
            int cardIndex = 0;

            foreach (var card in drawCards)
            {
                // Slot X is FIRST_CARD_POSITION_X + index × CARD_SORT_OFFSET, so the first three
                // cards land at X = 180, 400 and 620, all at the same Y and Z.
                var position = new Vector3(FIRST_CARD_POSITION_X + cardIndex * CARD_SORT_OFFSET, CARD_POSITION_Y, CARD_POSITION_Z);
                var cardObject = card.BattleCardView.GameObject;
                parallelVfx.Register(InstantVfx.Create(() =>
                {
                    // The card is turned on before it is placed, in both branches, so it is
                    // visible as soon as its move begins.
                    cardObject.SetActive(true);

                    // The recovery check is made when the step plays, not when the player is
                    // built.
                    if (BattleMgrBase.GetIns().IsRecovery)
                    {
                        // VFX中断処理等ない復帰では直接値を代入する
                        cardObject.transform.localPosition = position;
                        cardObject.transform.localRotation = Quaternion.Euler(CARD_ROTATION);
                    }
                    else
                    {
                        // Both tweens last 0.4 seconds. Because each card has its own instant step
                        // in one parallel block, all cards move at once.
                        iTween.MoveTo(
                            cardObject,
                            iTween.Hash(
                                "position",
                                position,
                                "time",
                                0.4f,
                                "islocal",
                                true,
                                "easetype",
                                iTween.EaseType.easeOutCirc));

                        iTween.RotateTo(
                            cardObject,
                            iTween.Hash(
                                "rotation",
                                CARD_ROTATION,
                                "time",
                                0.4f,
                                "islocal",
                                true,
                                "easetype",
                                iTween.EaseType.easeOutCirc));
                        
                    }
                }));
                cardIndex++;
            }

            return parallelVfx;
        }
    }
}
