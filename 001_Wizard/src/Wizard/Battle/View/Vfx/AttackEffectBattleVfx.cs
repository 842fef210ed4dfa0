/*
 * Builds a four-step attack effect sequence: a delay, then the effect's activation and sound
 * together with its launch motion, then a hold of attackTime, then a closing step that depends on
 * the move type. The fixed start position is wrapped in a lambda, so every read returns the same
 * point, and target type NONE is passed.
 */
using System;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class AttackEffectBattleVfx : EffectBattleVfxBase
    {
        public AttackEffectBattleVfx(EffectBattle effect, BattleCardView cardView, Vector3 startPosition
                                   , IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc
                                   , EffectMgr.MoveType moveType, float delay
                                   , float attackTime
                                   , bool isPlayer)
            : base(effect, cardView, resourceMgr, getTargetPositionFunc)
        {
            // With no effect nothing is registered, which leaves an empty sequence.
            if (effect == null)
            {
                return;
            }

            // ダメージの発射を遅らせる.
            Register(WaitVfx.Create(delay));

            // ダメージの発射
            Register(ParallelVfxPlayer.Create(
                         // 発射時のエフェクト
                         CreatePlayVfx(),

                         // 発射の移動後のアニメーション.
                         CreateStartTweenVfx(moveType, EffectMgr.TargetType.NONE, () => startPosition, attackTime,
                                             isPlayer)));

            // ダメージを受けるまで固定
            Register(WaitVfx.Create(attackTime));

            // ダメージの発射移動アニメーション後エフェクト
            Register(CreateAnimationAfterVfx(moveType));
        }
    }
}
