/*
 * Animates an opponent draw. Every drawn card plays its own Draw movement at the same time, each
 * to an X position spread across a range. After all of them finish, one step clears each card's
 * draw flag. In admin watch mode the range and the Y and Z targets are worked out from the screen
 * aspect ratio and the number of cards drawn.
 */
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 対戦相手がドローした時のVFX
    /// </summary>
    public class OpponentDrawCardVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Z移動座標の倍数最大値(管理者) 最大値を超えると行き過ぎてしまう
        /// /行き過ぎるとカードの見た目が爆発する
        /// </summary>
        private const float MAX_Z_POSITION_MULTIPLIER = 7;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="drawCards">カード</param>
        public OpponentDrawCardVfx(System.Collections.Generic.IEnumerable<BattleCardBase> drawCards)
        {
            // During recovery no steps are registered, so neither the draw movement nor the flag
            // reset runs.
            if (BattleMgrBase.GetIns().IsRecovery) return;

            Register(MoveSpinVfx(drawCards));
            Register(InstantVfx.Create(() =>
            {
                foreach (var drawnCard in drawCards)
                {
                    drawnCard.SetOnDraw(false);
                }
            }));
        }

        /// <summary>
        /// カードを出す演出（敵）
        /// </summary>
        /// <param name="drawCards">ドローしたカード</param>
        /// <returns></returns>
        private VfxBase MoveSpinVfx(System.Collections.Generic.IEnumerable<BattleCardBase> drawCards)
        {
            const float maxXRange = 800.0f;

            float xPosition,xRange;
            float normalZ = 0f;
            float normalY = 0f;
            xRange = maxXRange;

            var parallelVfx = ParallelVfxPlayer.Create();
            // Outside admin watch mode, Y and Z stay at 0 and the range stays at 800.
            int drawCardsCount = drawCards.Count();

            // 管理者も小さいので対応
            if (GameMgr.GetIns().IsAdminWatch)
            {
                // The range here comes from the screen's width-to-height ratio. For a 16:9 screen
                // it is 1.778 × 0.9 ≈ 1.6.
                float aspectRatio = (float)Screen.width / Screen.height;
                xRange = aspectRatio * 0.9f;
                // For one card Z is fixed at -0.7. Otherwise Z is min(count, 7) × 0.15 − 1.3: 3
                // cards give -0.85, and 10 cards are capped at 7, giving -0.25.
                normalZ = drawCardsCount <= 1
                    ? -0.7f
                    : Mathf.Min(drawCardsCount, MAX_Z_POSITION_MULTIPLIER) *
                      0.15f - 1.3f;
                // Y rises with the card count: 1 card gives -0.13, and 5 cards give -0.05.
                normalY = drawCardsCount * 0.02f - 0.15f; // ドローした枚数が1の時はそのままだと見づらいので少し上に上げる
            }

            // ドロー枚数が1枚以上の場合はずらした位置にする
            for (int i = 0; i < drawCardsCount; i++)
            {
                // Slots are centred on zero and then scaled by 0.5 + count × 0.1. With 2 cards and
                // a range of 800, the slots are (200 − 400) × 0.7 = -140 and (600 − 400) × 0.7 =
                // 140.
                xPosition = (xRange / drawCardsCount * i + xRange / drawCards.Count() * 0.5f - xRange * 0.5f) *
                            (0.5f + (drawCards.Count() * 0.1f));
                // ToList runs on every pass, so card i is always the i-th element in the
                // collection's own order.
                parallelVfx.Register(drawCards.ToList()[i].Draw(new Vector3(xPosition, normalY, normalZ)));
            }

            return parallelVfx;
        }
    }
}
