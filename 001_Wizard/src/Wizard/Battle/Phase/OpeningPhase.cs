/*
 * Default opening phase: Setup plays the default opening over the battle background, the first
 * Update moves on to a mulligan phase with no vfx of its own, and Teardown and Pause do nothing.
 */
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    public class OpeningPhase : IPhase
    {
        protected readonly BattleMgrBase _battleMgr;

        public OpeningPhase(BattleMgrBase battleMgr)
        {
            _battleMgr = battleMgr;
        }

        public virtual VfxBase Setup()
        {
            return new DefaultOpeningVfx(_battleMgr.BackGround);
        }

        public virtual VfxWith<IPhase> Update(float dt)
        {
            // Moves on at the first call, whatever dt is.
            return new VfxWith<IPhase>(NullVfx.GetInstance(), _battleMgr.PhaseCreator.CreateMulliganPhase());
        }

        public virtual VfxBase Teardown()
        {
            return NullVfx.GetInstance();
        }

        public virtual void Pause()
        {
        }
    }
}
