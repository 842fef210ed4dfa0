/*
 * Starts the looping unselected buff effect on the card's wrapper object and ends within the same
 * Play call; UntouchableStopVfx stops the same effect on the same object.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 選択されなくなったら開始演出
    /// </summary>
    public class UntouchableStartVfx : VfxBase
    {
        private BattleCardView cardView;

        public UntouchableStartVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            UnityEngine.GameObject untouchableGameObject = cardView.CardWrapObject;
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_UNSELECTED_1, untouchableGameObject);

            IsEnd = true;
        }
    }
}
