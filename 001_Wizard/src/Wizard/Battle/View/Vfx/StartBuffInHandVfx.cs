/*
 * Refreshes a hand card's health and then its attack, one after the other. It then plays an effect
 * and sound for the player's own card, or for any card while the game is in admin watch. The
 * cost-down effect is used by default and the cost-up effect when isDebuff is true. Opponent cards
 * outside admin watch get only the two refreshes.
 */
using UnityEngine;

using Wizard.Battle.View;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 手札でバフ中の演出
    /// </summary>
    public class StartBuffInHandVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// Effect and sound pairs. The first pair is used when isDebuff is false, the second when
        /// it is true.
        /// </summary>
        private const string BUFF_EFFECT = "stt_act_costdown_1";
        private const string BUFF_EFFECT_SE = "se_stt_act_costdown_1";
        private const string DEBUFF_EFFECT = "stt_act_costup_1";
        private const string DEBUFF_EFFECT_SE = "se_stt_act_costup_1";

        /// <summary>
        /// isDebuff defaults to false, so callers that omit it get the cost-down effect.
        /// </summary>
        public StartBuffInHandVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDebuff=false)
        {
            // カードの体力を更新する
            Register<RefreshHealthVfx>(new RefreshHealthVfx(targetCardView, parameterChangeInfo.CurrentHealth, parameterChangeInfo.MaxHealth, parameterChangeInfo.BaseHealth));
            // カードの攻撃力を更新する
            Register<RefreshAttackVfx>(new RefreshAttackVfx(targetCardView, parameterChangeInfo.CurrentAtk, parameterChangeInfo.MaxAtk, parameterChangeInfo.BaseAtk, false));

            // 自分のカードの場合
            if (targetCardView.CardInfo.IsPlayer || GameMgr.GetIns().IsAdminWatch)
            {
                // The loaded effect object passes from the load step to the play step through a
                // captured local that is read only when the play step runs. The load step
                // therefore has to be registered first.
                string effectPath, sePath;
                // バフが付いたときとデバフが付いたときの処理を分ける
                if (!isDebuff)
                {
                    effectPath = BUFF_EFFECT;
                    sePath = BUFF_EFFECT_SE;
                }
                else
                {
                    effectPath = DEBUFF_EFFECT;
                    sePath = DEBUFF_EFFECT_SE;
                }
                // 再生するエフェクト
                GameObject effectGameObject = null;
                // Vfx読み込み開始
                Register<WaitLoadEffectAndSetSeVfx>(new WaitLoadEffectAndSetSeVfx(effectPath, sePath, (e) => { effectGameObject = e; }));
                // エフェクト
                Register<PlayEffectAndSeVfx>(new PlayEffectAndSeVfx(() => { return effectGameObject; } , targetCardView.Transform, false, false, true));
            }
        }
    }
}
