/*
 * For a living card, refreshes the health and attack displays side by side and then, unless the
 * card evolved, waits 0.3 s. For a dead card nothing is registered, so the sequence has no steps.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// パラメータ変化演出
    /// </summary>
    public class ParameterChangeVfx : SequentialVfxPlayer
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetCardView">演出対象のビューカード</param>
        /// <param name="parameterChangeInfo">変化内容の情報</param>
        /// <param name="isDead">能力演出対象カードが死亡しているか</param>
        /// <param name="isEvolve">能力演出対象カードが進化したかどうか</param>
        public ParameterChangeVfx(BattleCardView targetCardView, BattleCardBase.ParameterChangeInformation parameterChangeInfo, bool isDead, bool isEvolve)
        {
            // Created in every case but registered only for a living card, so the refreshes never
            // play on a dead one.
            ParallelVfxPlayer parallelVfxPlayer = ParallelVfxPlayer.Create();
            if (isDead == false)
            {
                // カードの体力表示を更新
                parallelVfxPlayer.Register(new RefreshHealthVfx(targetCardView, parameterChangeInfo.CurrentHealth, parameterChangeInfo.MaxHealth, parameterChangeInfo.BaseHealth));
                // カードの攻撃力表示を更新
                parallelVfxPlayer.Register(new RefreshAttackVfx(targetCardView, parameterChangeInfo.CurrentAtk, parameterChangeInfo.MaxAtk, parameterChangeInfo.BaseAtk, false));
                // Registering the parallel group as one step means both refreshes must finish
                // before the wait begins.
                Register(parallelVfxPlayer);

                // The 0.3 s pause is skipped for an evolving card.
                if (isEvolve == false)
                    Register(WaitVfx.Create(0.3f));
            }
        }
    }
}
