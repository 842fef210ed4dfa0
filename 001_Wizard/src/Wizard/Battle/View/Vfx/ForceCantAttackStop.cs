/*
 * Stops the looping hold buff effect on the card's wrapper object and finishes at once, undoing
 * what ForceCantAttackPlay started.
 */
namespace Wizard.Battle.View.Vfx
{

    public class ForceCantAttackStop : VfxBase
    {
        private BattleCardView cardView;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardView">バフの付いているビューカード</param>
        public ForceCantAttackStop(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            // カード強制ターンスキップバフ終了演出
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_HOLD_3, cardView.CardWrapObject);
            // Finishes without waiting for the effect to fade.
            IsEnd = true;
        }
    }
}
