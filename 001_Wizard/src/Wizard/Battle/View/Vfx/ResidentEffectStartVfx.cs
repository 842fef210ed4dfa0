/*
 * Queues one instant step that starts the looping buffer effect on the card's wrap object. The
 * stop counterpart removes that same effect type from the same object.
 */
using UnityEngine;
namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 継続エフェクトを開始するVFXクラス。
    /// </summary>
    public class ResidentEffectStartVfx : SequentialVfxPlayer
    {
        public ResidentEffectStartVfx(BattleCardView cardView)
        {
            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgr()
                    .StartBuff(EffectMgr.EffectType.STT_LOOP_BUFFER_1, cardView.CardWrapObject);
            }));
        }
    }
}
