/*
 * Lays out the player's mulligan cards in a row and draws them all at once. The constructor flags
 * each card as drawn. It then registers a parallel group with each card's Draw vfx at its computed
 * slot.
 */
namespace Wizard.Battle.View.Vfx
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.Linq;

    public class PlayerMulliganDrawCardVfx : SequentialVfxPlayer
    {
        public PlayerMulliganDrawCardVfx(IEnumerable<BattleCardBase> drawCards)
        {
            // A null list skips only this flagging loop.
            if (drawCards != null)
            {
                foreach (var card in drawCards)
                {
                    card.SetOnDraw(true);
                }
            }

            Register(CardOpenVfx(drawCards));
        }

        /// <summary>
        /// カードオープンVfxを作成する
        /// </summary>
        /// <param name="drawCards">引いたカード</param>
        protected VfxBase CardOpenVfx(IEnumerable<BattleCardBase> drawCards)
        {
            // The row spans 90% of the aspect ratio, split into equal slots with each card at its
            // slot's centre. Example: 16:9 gives posWidth 1.6; with 3 cards the x values are
            // -0.533, 0 and 0.533. y is 3 × 0.02 − 0.25 = -0.19 and z is 3 × 0.15 − 1.3 = -0.85.
            var width = (float)Screen.width / (float)Screen.height;
            var posWidth = width * 0.9f;
            var sequentialPlayer = SequentialVfxPlayer.Create();
            var parallelPlayer = ParallelVfxPlayer.Create();

            var battleCardsList = drawCards.ToList();
            var cardCount = drawCards.Count();
            for (var i = 0; i < cardCount; i++)
            {
                var cardPos = new Vector3((posWidth / cardCount) * i + (posWidth / cardCount) * 0.5f - posWidth * 0.5f,
                    (cardCount * 0.02f) - 0.25f,
                    (cardCount * 0.15f) - 1.3f);
                // All Draw vfx go into one parallel player, so every card moves at the same time.
                parallelPlayer.Register(battleCardsList[i].Draw(cardPos));
            }

            sequentialPlayer.Register(parallelPlayer);

            return sequentialPlayer;
        }
    }
}
