/*
 * Two effect sequences built on the shared base. Skill effects come either from skill build info
 * or from explicit attack parameters with an optional particle tint; summon effects come from the
 * card's summon settings. Skill sequences register a delay, the play and motion steps in parallel,
 * a wait as long as the motion, and the closing step. Summon sequences register only the parallel
 * step and the wait.
 */
using System;
using UnityEngine;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
    public class SkillEffectBattleVfx : EffectBattleVfxBase
    {
        #region CONSTRUCTOR
    
        /// <summary>
        /// エフェクト作成情報からVFX生成。
        /// </summary>
        public SkillEffectBattleVfx(EffectBattle effect, Func<Vector3> startPosition, IBattleResourceMgr resourceMgr
                                  , Func<Vector3> getTargetPositionFunc, float delay,
                                    bool isPlayer, SkillParameter SkillPrm, BattleCardView targetCardView = null)
            : base(effect, SkillPrm.ownerCard.BattleCardView,
                   resourceMgr, getTargetPositionFunc)
        {
            if (effect == null)
            {
                return;
            }

            // Move type, target type and duration all come from the skill's build info. SkillPrm
            // is also dereferenced in the base call before the null check, so it must be non-null
            // even when effect is null.
            EffectMgr.MoveType moveType = SkillPrm.buildInfo._effectMoveType;
            EffectMgr.TargetType targetType = SkillPrm.buildInfo._effectTargetType;
            float animationTime = SkillPrm.buildInfo._effectTime;
            InitializeSkillEffectVfx(delay, moveType, targetType, startPosition, animationTime, isPlayer, targetCardView);
        }
        /// <summary>
        /// 攻撃エフェクト生成用。
        /// </summary>
        public SkillEffectBattleVfx(EffectBattle effect, BattleCardView cardView, IBattleResourceMgr resourceMgr
                                    , Func<Vector3> startPosition, Func<Vector3> getTargetPositionFunc, float delay
                                    , float animationTime, EffectMgr.MoveType moveType, bool isPlayer, Color color)
            : base(effect, cardView, resourceMgr, getTargetPositionFunc)
        {
            if (effect == null)
            {
                return;
            }
            // The attack path has no target type, so DIRECT_DECK picks the holder by isPlayer
            // alone, and no target card view reaches DIRECT_LEADER.
            EffectMgr.TargetType targetType = EffectMgr.TargetType.NONE;
            InitializeSkillEffectVfx(delay, moveType, targetType, startPosition, animationTime, isPlayer);

            // Color.clear means no tint; any other color recolors the particle systems under the
            // effect object directly at construction, not as a registered step.
            if (!color.Equals(Color.clear))
            {
                MotionUtils.ChangeParticleSystemColor(m_effectObject, color);
            }
        }
        /// <summary>
        /// Shared by both skill constructors; with a delay of 0 the leading wait is still
        /// registered.
        /// </summary>
        private void InitializeSkillEffectVfx(float delay, EffectMgr.MoveType moveType, EffectMgr.TargetType targetType, Func<Vector3> startPosition, float animationTime, bool isPlayer, BattleCardView targetCardView = null)
        {
            // ダメージの発射を遅らせる.
            Register(WaitVfx.Create(delay));

            // ダメージの発射
            Register(ParallelVfxPlayer.Create(
                         // 発射時のエフェクト
                         CreatePlayVfx(),

                         // 発射の移動後のアニメーション.
                         CreateStartTweenVfx(moveType, targetType, startPosition, animationTime, isPlayer, targetCardView)
                         ));

            // ダメージを受けるまで固定
            Register(WaitVfx.Create(animationTime));

            // ダメージの発射移動アニメーション後エフェクト
            Register(CreateAnimationAfterVfx(moveType));
        }

        #endregion
    }

    /// <summary>
    /// 登場エフェクトの再生。
    /// </summary>
    public class SummonEffectBattleVfx : EffectBattleVfxBase
    {
        #region CONSTRUCTOR
        /// <summary>
        /// No leading delay and no closing step are registered. getTargetPositionFunc serves as
        /// both start and target, so a moving type such as LINEAR goes from the target to that same
        /// point. The side comes from the card's own IsPlayer.
        /// </summary>
        public SummonEffectBattleVfx(EffectBattle effect, BattleCardView cardView
                                   , IBattleResourceMgr resourceMgr, Func<Vector3> getTargetPositionFunc)
            : base(effect, cardView, resourceMgr, getTargetPositionFunc)
        {
            if (effect == null)
            {
                return;
            }

            // cardView is dereferenced here, so it must be non-null whenever an effect is given;
            // SummonTime sets both the motion length and the wait after it.
            CardParameter cardPrm = cardView.CardInfo.BaseParameter;
            // 登場の発射
            Register(ParallelVfxPlayer.Create(
                         // 発射時のエフェクト
                         CreatePlayVfx(),

                         // 発射の移動後のアニメーション.
                         CreateStartTweenVfx(cardPrm.SummonMoveType, EffectMgr.TargetType.NONE, getTargetPositionFunc, cardPrm.SummonTime, cardView.CardInfo.IsPlayer)));

            // ダメージを受けるまで固定
            Register(WaitVfx.Create(cardPrm.SummonTime));
        }

        #endregion 
    }
}
