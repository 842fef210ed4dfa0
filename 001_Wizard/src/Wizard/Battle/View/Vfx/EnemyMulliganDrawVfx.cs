/*
 * Opponent mulligan draw that passes the drawn cards straight to OpponentMulliganDrawCardVfx; the
 * isHideCard argument is not read here.
 */
namespace Wizard.Battle.View.Vfx
{
    using System.Collections.Generic;

    /// <summary>
    /// 相手マリガンドローVFX
    /// </summary>
    public class EnemyMulliganDrawVfx : OpponentMulliganDrawCardVfx
    {
        public EnemyMulliganDrawVfx(IEnumerable<BattleCardBase> drawCards, bool isHideCard)
            : base(drawCards)
        {
        }
    }
}
