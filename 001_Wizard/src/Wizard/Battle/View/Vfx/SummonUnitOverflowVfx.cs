/*
 * Summon sequence for a unit placed in overflow. Unless the card is a token or the battle is in
 * recovery, the orb flight is queued first, followed by a parallel group holding the camera shake
 * and SummonOverflowCardInPlayVfx. The card's scale is reset at construction, not at playback.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SummonUnitOverflowVfx : SequentialVfxPlayer
    {
        public SummonUnitOverflowVfx(BattleCardBase pickCard, int overflowIndex, bool isToken, IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
        {
            var parallel = ParallelVfxPlayer.Create();

            pickCard.BattleCardView.GameObject.transform.localScale = UnityEngine.Vector3.one;
            if (!isToken && !BattleMgrBase.GetIns().IsRecovery)
            {
                this.Register(new SummonCardTransformToOrbVfx(pickCard));

                parallel.Register(new SummonCardShakeCameraVfx(pickCard));
            }

            parallel.Register(new SummonOverflowCardInPlayVfx(pickCard, overflowIndex, resourceMgr, summonEffect));
            Register(parallel);
        }
    }
}
