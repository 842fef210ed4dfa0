/*
 * Finishes the player's draw. The drawn cards are gathered into the hand in one step through their
 * owner, and then their drawing flag is cleared. The two steps run in order, so the flag stays set
 * until the move to the hand has finished.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    ///     ドロー演出終わりにカードが中央に集まる演出
    /// </summary>
    public class PlayerEndDrawVfx : SequentialVfxPlayer
    {
        /// <summary>
        ///     ドロー演出終わりにカードが中央に集まる演出
        /// </summary>
        /// <param name="drawCards">ドローするカード</param>
        public PlayerEndDrawVfx(IEnumerable<BattleCardBase> drawCards)
        {
            // An empty list registers nothing.
            if (!drawCards.Any())
            {
                return;
            }

            // The owner of the first card moves every card, so all cards are treated as belonging
            // to one player.
            var cardList = drawCards.ToList();

            // 1つまとめる演出
            Register(cardList[0].SelfBattlePlayer.MoveToHand(cardList));

            // ドローが終わったのでフラグを落とす
            Register(
                InstantVfx.Create(
                    delegate
                    {
                        // The original drawCards is enumerated again when this step plays, not the
                        // copied list.
                        foreach (var card in drawCards)
                        {
                            card.SetOnDraw(false);
                        }
                    }));
        }
    }
}
