/*
 * Stops the looping not-attackable buff effect. It uses the same effect type and wrapper object as
 * NotBeAttackedStartVfx, and ends inside Play.
 */
namespace Wizard.Battle.View.Vfx
{
    public class NotBeAttackedStopVfx : VfxBase
    {
        private BattleCardView cardView;
        public NotBeAttackedStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_UNATTACKED_1, cardView.CardWrapObject);
            this.IsEnd = true;
        }
    }
}
