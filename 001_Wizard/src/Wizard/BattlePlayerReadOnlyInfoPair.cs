/*
 * Holds read-only views of the self and opponent battle players, set in the constructor;
 * subclasses may replace them through the protected setters.
 */
namespace Wizard
{
    /// <summary>
    /// 戦闘用読み込み専用プレイヤー情報ペア
    /// </summary>
    public class BattlePlayerReadOnlyInfoPair
    {
        public BattlePlayerReadOnlyInfoPair(IBattlePlayerReadOnlyInfo self, IBattlePlayerReadOnlyInfo opponent)
        {
            ReadOnlySelf = self;
            ReadOnlyOpponent = opponent;
        }

        public IBattlePlayerReadOnlyInfo ReadOnlySelf { get; protected set; }
        public IBattlePlayerReadOnlyInfo ReadOnlyOpponent { get; protected set; }
    }
}
