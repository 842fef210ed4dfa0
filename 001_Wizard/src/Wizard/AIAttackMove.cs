namespace Wizard
{
    /// <summary>
    /// An attack of a card in play on a card or the leader of the other side.
    /// </summary>
    internal class AIAttackMove : AIMove
    {
        public AIAttackMove(BattleCardBase src, BattleCardBase target)
            : base(AIMoveType.Attack)
        {
            Src = src;
            Target = target;
        }

        public BattleCardBase Src { get; private set; }
        public BattleCardBase Target { get; private set; }

        public override void RunOperation(BattleMgrBase mgr, bool isPlayer)
        {
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.Attack(Src, Target, isPlayer));
        }
    }
}
