/*
 * Player view recovery contract; both methods return a VfxBase, and only one takes a doseFirst
 * flag.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
    public interface IBattlePlayerView
    {
        //============================================================
        // リカバリー時の復元
        //============================================================
        VfxBase Recovery(bool doseFirst);

        VfxBase RecoveryTurnStart();
    }
}
