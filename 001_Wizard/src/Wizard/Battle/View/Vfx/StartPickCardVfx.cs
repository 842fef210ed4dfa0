/*
 * A base sequence for a card picked to be played, holding the card, its view, and a step that
 * waits until the view is flagged as queued to play. Cancel swaps in a shorter cleanup only when
 * three things hold: it is not the card's owner's turn, the card has a play-time target-selection
 * condition, and the card is still in hand. That cleanup waits for queueing and then removes the
 * card from the play queue view. In every other case, cancelling returns the sequence itself.
 */
using System.Collections;
using Wizard.Battle.Extension;

namespace Wizard.Battle.View.Vfx
{
    public class StartPickCardVfx : SequentialVfxPlayer
    {
        protected readonly BattleCardBase _baseCard;
        protected readonly BattleCardView _cardView;
        protected readonly WaitUntilCardIsQueuedToBePlayedVfx _waitUntilCardIsInPlayQueueVfx;

        public StartPickCardVfx(BattleCardView cardView)
        {
            _baseCard = cardView.GameObject.GetBattleCard();
            _cardView = cardView;
            _waitUntilCardIsInPlayQueueVfx = new WaitUntilCardIsQueuedToBePlayedVfx(cardView);
        }

        public override VfxBase Cancel()
        {
            if (!_baseCard.IsSelfTurn &&
                _baseCard.Skills.CheckWhenPlaySelectTargetSkillCondition &&
                _baseCard.IsInHand)
            {
                return Create(
                    _waitUntilCardIsInPlayQueueVfx,
                    InstantVfx.Create(() =>
                    {
                        _baseCard.SelfBattlePlayer.BattleView.PlayQueueView.RemoveCardFromView(_cardView, false);
                    })
                );
            }
            else
            {
                return this;
            }
        }

        protected class WaitUntilCardIsQueuedToBePlayedVfx : VfxBase
        {
            private BattleCardView _cardView;

            public WaitUntilCardIsQueuedToBePlayedVfx(BattleCardView cardView)
            {
                _cardView = cardView;
            }

            public override void Play()
            {
                // If the card is already queued, the step ends at once without starting a
                // coroutine.
                if (_cardView._isCardQueuedToBePlayed)
                {
                    IsEnd = true;
                    return;
                }

                // Otherwise a coroutine polls once per frame and ends the step when the flag turns
                // on.
                BattleCoroutine.GetInstance().StartCoroutine(Wait());
            }

            private IEnumerator Wait()
            {
                while (!_cardView._isCardQueuedToBePlayed) yield return null;
                IsEnd = true;
            }
        }
    }
}
