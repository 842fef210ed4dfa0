/*
 * Queues one instant step that stops the looping buffer effect on the card's wrap object, undoing
 * the effect type the start counterpart began.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 継続エフェクトを外すVFXクラス。
    /// </summary>
    public class ResidentEffectStopVfx : SequentialVfxPlayer
    {
        public ResidentEffectStopVfx(BattleCardView cardView)
        {
            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgr()
                    .StopBuff(EffectMgr.EffectType.STT_LOOP_BUFFER_1, cardView.CardWrapObject);
            }));
        }
    }
}
