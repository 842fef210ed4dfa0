/*
 * Readies summoned cards before their arrival animation, with all work inside one instant step so
 * it happens at playback. Each card view hides its hand info, is attached to the owner's in-play
 * view with unit scale and no rotation, and is deactivated. Non-overflow cards are then flagged
 * isHiddenFromInPlayView and added to the in-play layout with a 0.1 argument; overflow cards are
 * attached but never added.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.View.Vfx
{
    public class SummonCardPreperationVfx : SequentialVfxPlayer
    {
        public SummonCardPreperationVfx(BattleCardBase pickCard)
        {
            this.Register(InstantVfx.Create(() =>
            {
                PrepareCardForSummon(pickCard, false);
                pickCard.BattleCardView.InitializeBattleCardIcon(pickCard, pickCard.Skills);
            }));
        }

        /// <summary>
        /// Summoned cards are added with a single AddCardsToView call; overflow cards go through
        /// PrepareCardForSummon one at a time.
        /// </summary>
        public SummonCardPreperationVfx(IEnumerable<BattleCardBase> summonedCards, IEnumerable<BattleCardBase> overflowCards)
        {
            this.Register(InstantVfx.Create(() =>
            {
                PrepareCardsForSummon(summonedCards);
                foreach (var c in overflowCards)
                {
                    PrepareCardForSummon(c, true);
                }
            }));
        }

        private void PrepareCardForSummon(BattleCardBase pickCard, bool isOverflow)
        {
            AttachInPlayView(pickCard);
            pickCard.BattleCardView.GameObject.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
            if (!isOverflow)
            {
                var ownerPlayer = pickCard.SelfBattlePlayer;
                pickCard.BattleCardView.isHiddenFromInPlayView = true; // prepare for UpdateCards()
                ownerPlayer.BattleView.InPlayView.AddCardToView(pickCard.BattleCardView, 0.1f);
            }
        }

        private void PrepareCardsForSummon(IEnumerable<BattleCardBase> cards)
        {
            // Empty input returns here, because First() below throws on an empty sequence.
            if (!cards.Any()) return;
            foreach (var pickCard in cards)
            {
                AttachInPlayView(pickCard);
            }

            // Every view goes to the first card's owner, so the batch must come from one player.
            var ownerPlayer = cards.First().SelfBattlePlayer;
            var cardViews = cards.Select(c => c.BattleCardView).ToList();
            foreach (var pickCard in cards)
            {
                pickCard.BattleCardView.isHiddenFromInPlayView = true; // prepare for UpdateCards()
            }
            ownerPlayer.BattleView.InPlayView.AddCardsToView(cardViews, 0.1f);
        }

        private void AttachInPlayView(BattleCardBase card)
        {
            var cardView = card.BattleCardView;

            cardView.HideHandCardInfo();
            cardView.Transform.localScale = UnityEngine.Vector3.one;
            card.SelfBattlePlayer.BattleView.InPlayView.AttachCardView(cardView);
            cardView.Transform.rotation = UnityEngine.Quaternion.identity;
            // SummonCardInPlayVfx activates the card again later.
            cardView.GameObject.SetActive(false);
        }
    }
}
