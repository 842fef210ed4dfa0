/*
 * Starts the looping not-attackable buff effect on the card's wrapper object. It ends inside Play,
 * so a sequence does not wait on it. NotBeAttackedStopVfx stops the same effect.
 */
namespace Wizard.Battle.View.Vfx
{
    public class NotBeAttackedStartVfx : VfxBase
    {
        private BattleCardView cardView;
        public NotBeAttackedStartVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }
        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_UNATTACKED_1, cardView.CardWrapObject);
            this.IsEnd = true;
        }
    }
}
