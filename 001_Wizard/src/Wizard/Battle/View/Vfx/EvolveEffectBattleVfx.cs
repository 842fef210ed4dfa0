/*
 * Puts the loaded effect at the target position when it starts, plays it, then waits the card's
 * evolve time from its base parameters. With a null effect nothing is registered.
 */
using UnityEngine;
using System;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 進化用のバトルエフェクト
    /// </summary>
    public class EvolveEffectBattleVfx : EffectBattleVfxBase
    {
        public EvolveEffectBattleVfx(EffectBattle effect, BattleCardView cardView, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc)
            : base(effect, cardView, resourceMgr, getTargetPositionFunc)
        {
            if (effect == null)
            {
                return;
            }

            // The position is read here, when the step plays, not when the player is built.
            Register(InstantVfx.Create(() =>
            {
                m_effectObject.transform.position = m_getTargetPositionFunc();
            }));
            Register(CreatePlayVfx());
            Register(WaitVfx.Create(cardView.CardInfo.BaseParameter.EvolTime));
        }
    }
}
