/*
 * Stops the STT_LOOP_PROTECTION_1 buff on the card's CardWrapObject that DevineStartVfx started,
 * and ends at once.
 */
namespace Wizard.Battle.View.Vfx
{
    public class DevineStopVfx : VfxBase
    {
        private BattleCardView cardView;

        public DevineStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }
}
