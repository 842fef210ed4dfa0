/*
 * Stops the looping unselected buff effect that UntouchableStartVfx starts on the card's wrapper
 * object, ending within the same Play call.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 選択されなくなったら終了演出
    /// </summary>
    public class UntouchableStopVfx : VfxBase
    {
        private BattleCardView cardView;

        public UntouchableStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            UnityEngine.GameObject untouchableGameObject = cardView.CardWrapObject;
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_UNSELECTED_1, untouchableGameObject);

            IsEnd = true;
        }
    }
}
