/*
 * Adds one instant step that starts the looping up buff effect on the card's wrapper object when
 * the sequence reaches it.
 */
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// バフ開始時の演出
    /// </summary>
    public class StartBuffVfx : SequentialVfxPlayer
    {
        public StartBuffVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo)
        {
            Register(InstantVfx.Create(() => {
                // The effect manager is fetched when the step runs, not when it is built.
                var effectMgr = GameMgr.GetIns().GetEffectMgr();
                // カードバフ開始演出
                effectMgr.StartBuff(EffectMgr.EffectType.STT_LOOP_UP_1, targetCardView.CardWrapObject);
            }));
        }
    }
}
