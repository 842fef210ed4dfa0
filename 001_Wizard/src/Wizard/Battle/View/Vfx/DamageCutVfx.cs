/*
 * Starts and stops the looping damage-reduction buff effect on a card's wrap object through the
 * effect manager. Each vfx finishes within its single Play call.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
	/// 与えるダメージ軽減仕様開始
	/// </summary>
    public class DamageCutStartVfx : VfxBase
    {
        BattleCardView cardView;

        public DamageCutStartVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_REDUCTION_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }

    /// <summary>
	/// 与えるダメージ軽減仕様終了
	/// </summary>
    public class DamageCutStopVfx : VfxBase
    {
        BattleCardView cardView;

        public DamageCutStopVfx(BattleCardView cardView)
        {
            this.cardView = cardView;
        }

        public override void Play()
        {
            // The stop call must use the same effect type and object as the start call, or the
            // looping effect is not removed.
            GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_REDUCTION_1, cardView.CardWrapObject);
            IsEnd = true;
        }
    }

}
