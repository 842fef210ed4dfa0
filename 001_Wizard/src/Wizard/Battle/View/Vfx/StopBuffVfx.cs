/*
 * Adds one instant step that stops the looping up buff effect StartBuffVfx started on the card's
 * wrapper object.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// バフ停止時の演出
    /// </summary>
    public class StopBuffVfx : SequentialVfxPlayer
    {
        public StopBuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
        {
            Register(InstantVfx.Create(() => {
                // The effect manager is fetched when the step runs, not when it is built.
                var effectMgr = GameMgr.GetIns().GetEffectMgr();
                // カードバフ停止演出
                effectMgr.StopBuff(EffectMgr.EffectType.STT_LOOP_UP_1, targetCardView.CardWrapObject);
            }));
        }
    }
}
