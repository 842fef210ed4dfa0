/*
 * Room-owner player that reports IsOwner as true and returns, as Deck, the last deck passed to
 * SelectDeck.
 */
using UnityEngine;

namespace Wizard {
    namespace RoomMatch {
        public class RoomOwner : Player
        {
            private DeckData m_deck;

            public override bool IsOwner
            {
                get
                {
                    return true;
                }
            }

            public override DeckData Deck
            {
                get
                {
                    return m_deck;
                }
            }

            /// <summary>
            /// Stores the deck before the base call, so Deck already returns it during
            /// base.SelectDeck.
            /// </summary>
            public override void SelectDeck(DeckData deck)
            {
                m_deck = deck;
                base.SelectDeck(deck);
            }
        }
    }
}
