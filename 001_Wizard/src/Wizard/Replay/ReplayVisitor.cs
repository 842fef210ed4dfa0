using Wizard.RoomMatch;

namespace Wizard.Replay
{
    /// <summary>
    /// 視聴用プレイヤー(Visitor)を表すクラス
    /// </summary>
    public class ReplayVisitor : Player
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReplayVisitor() : base()
        {
        }

        /// <summary>
        /// プレイヤーかどうか
        /// </summary>
        public override bool IsOwner { get { return false; } }

        /// <summary>
        /// 獲得したデッキ
        /// </summary>
        public override DeckData Deck { get { return null; } }
    }
}
