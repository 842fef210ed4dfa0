/*
 * Flashes an effect at the card's skill icon when a reactive skill fires, then waits 0.1 seconds.
 * During recovery nothing is registered. If the card template or its skill icon is missing, only
 * the wait is registered.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// リアクティブスキル発動時のVFX
    /// </summary>
    public class ReactiveSkillActivationVfx : SequentialVfxPlayer
    {
        // リアクティブスキル発動の待機時間
        private const float WAIT_REACTIVE_TIME = 0.1f;

        /// <summary>リアクティブスキル発動</summary>
        public ReactiveSkillActivationVfx(BattleCardBase ownerCard)
        {
            if (BattleMgrBase.GetIns().IsRecovery)
            {
                //処理しない
                return;
            }

            // リアクティブスキル発光エフェクトの表示
            if (null != ownerCard.BattleCardView.CardTemplate
                && null != ownerCard.BattleCardView.CardTemplate.SkillIconTemp)
            {
                Register(InstantVfx.Create(
                    delegate
                    {
                        var effectPosition = ownerCard.BattleCardView.CardTemplate.SkillIconTemp.transform.position;
                        GameMgr.GetIns().GetEffectMgr().Start(
                            EffectMgr.EffectType.STT_ACT_FLAG_1,
                            effectPosition,
                            ownerCard.BattleCardView.CardTemplate.SkillIconTemp.gameObject);
                    }));
            }

            // The wait is registered even when no flash is shown.
            Register(WaitVfx.Create(WAIT_REACTIVE_TIME));
        }
    }
}
