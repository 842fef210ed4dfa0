/*
 * Pairs the two battle players, self and opponent, and keeps both the full objects and read-only
 * views of the same instances through the base class. VirtualClone builds a matching pair of
 * virtual players that refer to each other.
 */
namespace Wizard
{
    /// <summary>
    /// 戦闘用プレイヤーペア
    /// </summary>
    public class BattlePlayerPair : BattlePlayerReadOnlyInfoPair
    {
        /// <summary>
        /// The base gets the same instances, so ReadOnlySelf and Self start out as the same object.
        /// </summary>
        public BattlePlayerPair(BattlePlayerBase self, BattlePlayerBase opponent) : base(self, opponent)
        {
            Self = self;
            Opponent = opponent;
        }

        public BattlePlayerBase Self { get; protected set; }
        public BattlePlayerBase Opponent { get; protected set; }

        /// <summary>
        /// 仮想クローンペアを作成する
        /// </summary>
        /// <param name="cloneFlags">クローンのフラグ設定</param>
        /// <returns></returns>
        public BattlePlayerPair VirtualClone(CloneActualFlags cloneFlags)
        {
            // Both virtual players must exist before either SetupClone call, since each is given
            // the other as its opponent; Setup runs only after both are cloned.
            var selfP = Self.CreateVirtualPlayer();
            var opponentP = Opponent.CreateVirtualPlayer();

            selfP.SetupClone(Self, opponentP, cloneFlags);
            opponentP.SetupClone(Opponent, selfP, cloneFlags);

            selfP.Setup(opponentP);
            opponentP.Setup(selfP);

            return new BattlePlayerPair(selfP, opponentP);
        }
    }
}
