/*
 * Starts the looping hold buff effect on the card's wrapper object and finishes at once.
 * ForceCantAttackStop removes the same effect type from the same object.
 */
namespace Wizard.Battle.View.Vfx
{
    public class ForceCantAttackPlay : VfxBase
    {
        private BattleCardView cardView;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cardView">バフの付いているビューカード</param>
        public ForceCantAttackPlay(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            // カード強制ターンスキップバフ開始演出
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_HOLD_3, cardView.CardWrapObject);
            // Finishes in the same call; the looping effect keeps playing after this step ends.
            IsEnd = true;
        }
    }
}
