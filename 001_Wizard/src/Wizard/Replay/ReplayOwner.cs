using Wizard.RoomMatch;

namespace Wizard.Replay
{
    /// <summary>
    /// プレイヤー(リプレイ作成者）を表すクラス
    /// </summary>
    public class ReplayOwner : Player
    {
        /// <summary>
        /// プレイヤーが選択したデッキ
        /// </summary>
        private DeckData m_deck;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReplayOwner() : base()
        {
        }

        /// <summary>
        /// プレイヤーかどうか
        /// </summary>
        public override bool IsOwner { get { return true; } }

        /// <summary>
        /// 獲得したデッキ
        /// </summary>
        public override DeckData Deck { get { return m_deck; } }

        /// <summary>
        /// デッキ選択承認
        /// </summary>
        /// <param name="deck"></param>
        public override void SelectDeck(DeckData deck)
        {
            // The deck is stored before the base call so that Deck returns it. A visitor always
            // returns null instead.
            m_deck = deck;
            base.SelectDeck(deck);
        }
    }
}
