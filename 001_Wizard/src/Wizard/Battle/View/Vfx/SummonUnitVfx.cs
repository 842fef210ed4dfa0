/*
 * Summon sequence for a unit. For a non-token outside recovery with the SHOW_SIDE_LOG preference
 * on, a side log with the card's skill text is handed to ImmediateVfxMgr. Then comes the orb
 * flight, then the camera shake in parallel with SummonCardInPlayVfx. Tokens and recovery skip the
 * log, the orb and the shake.
 */
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SummonUnitVfx : SequentialVfxPlayer
    {
        public SummonUnitVfx(BattleCardBase pickCard, bool isToken, bool playVoice, IBattleResourceMgr resourceMgr, VfxBase summonEffect = null)
        {
            if (!isToken && !BattleMgrBase.GetIns().IsRecovery && PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_SIDE_LOG))
            {
                // Read at construction, so the text reflects the card as it was at build time.
                string skillDesc = pickCard.GetCardSkillDescription(true, null);
                this.Register(InstantVfx.Create(() =>
                {
                    ImmediateVfxMgr.GetInstance().Register(new ShowSideLogVfx(pickCard, null, pickCard.SelfBattlePlayer.BattleView.GetSideLogControl(false), skillDesc, 3f, false));
                }));
            }
            var parallel = ParallelVfxPlayer.Create();
            if (!isToken && !BattleMgrBase.GetIns().IsRecovery)
            {
                this.Register(new SummonCardTransformToOrbVfx(pickCard));

                parallel.Register(new SummonCardShakeCameraVfx(pickCard));
            }
            var card = new SummonCardInPlayVfx(pickCard, playVoice, resourceMgr, summonEffect);
            parallel.Register(card);
            Register(parallel);
        }
    }
}
