/*
 * An AI move that plays the card Src through the battle's operate manager, passing Targets as the
 * targets of its select skills.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Playing a hand card, with the targets of its select skills.
    /// </summary>
    internal class AIPlayMove : AIMove
    {
        public AIPlayMove(BattleCardBase src, List<BattleCardBase> targets)
            : base(AIMoveType.Play)
        {
            Src = src;
            Targets = targets;
        }

        public BattleCardBase Src { get; private set; }
        public List<BattleCardBase> Targets { get; private set; }

        public override void RunOperation(BattleMgrBase mgr, bool isPlayer)
        {
            // The caller's isPlayer picks the playing side, and PlayCard's result is registered
            // with the VFX manager as a sequential effect.
            mgr.VfxMgr.RegisterSequentialVfx(mgr.OperateMgr.PlayCard(Src, isPlayer, Targets, false, null));
        }
    }
}
