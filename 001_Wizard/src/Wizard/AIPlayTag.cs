/*
 * Turns one raw play-tag asset into a typed tag. InitFromTextAsset parses the type name, builds
 * the argument object through CreateArgument and compiles an optional condition. It sets Type only
 * after both of those succeed. Callers then use CheckCondition to ask whether the tag applies, and
 * EvalArg or EvaluateArgument to get an argument's number, either on a virtual field or on battle
 * cards. A tag that was never initialized, or whose parsing threw, has null arguments and no
 * condition. Its evaluations then give 0 and its condition check passes.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// One play tag of a card's AI data: its type, its parsed arguments and the condition under
    /// which it applies.
    /// </summary>
    public class AIPlayTag
    {
        public AIPlayTag()
        {
            // None marks a tag that InitFromTextAsset has not accepted. The parser rejects None as
            // a type name, so an accepted asset never leaves it here.
            Type = AIPlayTagType.None;
        }

        /// <summary>
        /// Changed only at the end of a successful InitFromTextAsset.
        /// </summary>
        public AIPlayTagType Type { get; private set; }

        /// <summary>
        /// Null until InitFromTextAsset parses it, and reset to null when parsing throws. Every
        /// evaluation method below checks for null and then gives 0.
        /// </summary>
        public AIScriptArgumentExpressions ArgumentExpressions { get; private set; }

        /// <summary>
        /// Null when the tag has no condition, and then it always applies.
        /// </summary>
        public AIPolishConvertedExpression Condition { get; private set; }

        /// <summary>
        /// Returns false, leaving the tag as None, when the type is unknown or a text can't be
        /// parsed.
        /// </summary>
        public bool InitFromTextAsset(AIPlayTagAsset asset)
        {
            // Rejects a null asset, an empty type, a trimmed name that is no AIPlayTagType member,
            // and the None member itself. Enum.TryParse here is case-sensitive and also accepts
            // numeric strings, which then reach the default branch of CreateArgument when they
            // name no listed member.
            AIPlayTagType type;
            if (asset == null || string.IsNullOrEmpty(asset.Type) || !Enum.TryParse(asset.Type.Trim(), out type) || type == AIPlayTagType.None)
            {
                return false;
            }
            // Bad argument or condition text surfaces as an exception. It is caught here so the
            // tag is logged and reported as false instead of the exception reaching the caller.
            try
            {
                // A missing Arg becomes empty text. The base InitExpressions drops empty parts, so
                // a plain argument built from it holds no expressions and GetExpression(0) returns
                // null.
                ArgumentExpressions = CreateArgument(type, asset.Arg ?? string.Empty);
                // A condition that is null, empty or only whitespace becomes null, which
                // CheckCondition treats as met. Anything else is compiled once here into polish
                // order.
                string condition = asset.Condition != null ? asset.Condition.Trim() : string.Empty;
                Condition = condition.Length > 0 ? new AIPolishConvertedExpression(condition) : null;
            }
            catch (Exception e)
            {
                DebugTool.LogError("AIPlayTag " + asset.Type + ": " + e.Message);
                // Both fields are cleared so that arguments parsed before a failing condition are
                // not left behind. Type is not touched on this path and keeps its earlier value.
                ArgumentExpressions = null;
                Condition = null;
                return false;
            }
            // Assigned last, so Type only changes when the arguments and the condition both
            // parsed.
            Type = type;
            return true;
        }

        public bool CheckCondition(AIVirtualCard tagOwner, List<int> playPtn, AIParamQuery query, AIVirtualField field, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            if (Condition == null)
            {
                return true;
            }
            // Any nonzero result counts as met, matching the 1 or 0 that comparisons, AND and OR
            // produce. For example, a condition that evaluates to 0.5 also passes.
            return Condition.EvalArg(tagOwner, playPtn, query, field, tagTarget, clashTarget) != 0f;
        }

        /// <summary>
        /// The value of the first argument.
        /// </summary>
        public float EvalArg(AIVirtualCard tagOwner, List<int> playPtn, AIParamQuery query, AIVirtualField field, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // Only argument 0 is read. When the tag has no arguments, or they failed to parse, the
            // value is 0.
            var expr = ArgumentExpressions != null ? ArgumentExpressions.GetExpression(0) : null;
            return expr != null ? expr.EvalArg(tagOwner, playPtn, query, field, tagTarget, clashTarget) : 0f;
        }

        /// <summary>
        /// The value of the first argument, as EvalArg with the arguments in another order.
        /// </summary>
        public float EvaluateArgument(List<int> playPtn, AIParamQuery query, AIVirtualField field, AIVirtualCard tagOwner, AIVirtualCard tagTarget, AIVirtualCard clashTarget)
        {
            return EvalArg(tagOwner, playPtn, query, field, tagTarget, clashTarget);
        }

        /// <summary>
        /// The value of the argIndex-th argument, evaluated on the battle; 0 past the last one.
        /// </summary>
        public float EvalArg(BattleCardBase tagOwner, List<int> playPtn, AIParamQuery query, BattleCardBase tagTarget, int argIndex)
        {
            // An argIndex outside the list, negative included, gives null from GetExpression's
            // bounds check and so 0 here.
            var expr = ArgumentExpressions != null ? ArgumentExpressions.GetExpression(argIndex) : null;
            // This overload builds a new virtual field from the battle on every call and looks the
            // cards up in it, so each call repeats that work.
            return expr != null ? expr.EvalArg(tagOwner, playPtn, query, tagTarget) : 0f;
        }

        /// <summary>
        /// True when an argument uses one of the EVAL_ functions.
        /// </summary>
        public bool IsHoldingEVAL()
        {
            // Scans every argument expression for a function token whose name starts with EVAL_. A
            // tag with no parsed arguments gives false.
            return ArgumentExpressions != null && ArgumentExpressions.IsHoldingEval();
        }

        /// <summary>
        /// Maps each tag type to the argument class that reads its text, passing the raw text to
        /// its constructor. Several types share one class: the five token tags all use
        /// AICommonTokenArgument, and the three evo-bonus tags use AIOtherEvoBonus. Types not
        /// listed fall through to the plain AIScriptArgumentExpressions, whose Execute does
        /// nothing.
        /// </summary>
        private static AIScriptArgumentExpressions CreateArgument(AIPlayTagType type, string text)
        {
            switch (type)
            {
                case AIPlayTagType.AddDeck: return new AIAddDeck(text);
                case AIPlayTagType.AllyClashDamage: return new AIAllyClashDamage(text);
                case AIPlayTagType.AttachStyle: return new AIAttachStyle(text);
                case AIPlayTagType.AttachTag: return new AIAttachTag(text);
                case AIPlayTagType.AttackBounce: return new AIAttackBounce(text);
                case AIPlayTagType.AttackBuff: return new AIAttackBuff(text);
                case AIPlayTagType.AttackDamage: return new AIAttackDamage(text);
                case AIPlayTagType.AttackDestroy: return new AIAttackDestroy(text);
                case AIPlayTagType.AttackDestroyDamage: return new AIAttackDestroyDamage(text);
                case AIPlayTagType.BreakBuff: return new AIBreakBuff(text);
                case AIPlayTagType.BreakDamage: return new AIBreakDamage(text);
                case AIPlayTagType.BreakDestroy: return new AIBreakDestroy(text);
                case AIPlayTagType.ClashDamage: return new AIClashDamage(text);
                case AIPlayTagType.ClashDestroy: return new AIClashDestroy(text);
                case AIPlayTagType.FanfareToken:
                case AIPlayTagType.PlayToken:
                case AIPlayTagType.AttackToken:
                case AIPlayTagType.LeaveToken:
                case AIPlayTagType.MetamorphoseToken: return new AICommonTokenArgument(text);
                case AIPlayTagType.DamageToAll: return new AIDamageToAll(text);
                case AIPlayTagType.EvoBanish: return new AIEvoBanish(text);
                case AIPlayTagType.EvoEvo: return new AIEvoEvo(text);
                case AIPlayTagType.EvoToken: return new AIEvoToken(text);
                case AIPlayTagType.EvoBuff: return new AIEvoBuff(text);
                case AIPlayTagType.GiveQuick: return new AIGiveQuick(text);
                case AIPlayTagType.GiveTag: return new AIGiveTag(text);
                case AIPlayTagType.HealBuff: return new AIHealBuff(text);
                case AIPlayTagType.HealDamage: return new AIHealDamage(text);
                case AIPlayTagType.IgnoreTarget: return new AIIgnoreTarget(text);
                case AIPlayTagType.LastwordBanish: return new AILastwordBanish(text);
                case AIPlayTagType.LastwordDamage: return new AILastwordDamage(text);
                case AIPlayTagType.LastwordToken: return new AILastwordToken(text);
                case AIPlayTagType.LastwordReanimate: return new AIReanimate(text);
                case AIPlayTagType.EvoBonus:
                case AIPlayTagType.MemberEvoBonus:
                case AIPlayTagType.EnemyEvoBonus: return new AIOtherEvoBonus(text);
                case AIPlayTagType.PlayBounce: return new AIPlayBounce(text);
                case AIPlayTagType.PlayDamage: return new AIPlayDamage(text);
                case AIPlayTagType.PlayDestroy: return new AIPlayDestroy(text);
                case AIPlayTagType.PlayHeal: return new AIPlayHeal(text);
                // PlaySkip and PlaySkipEnemy both pass false. Only PlaySkipWithEvo passes true to
                // the same class.
                case AIPlayTagType.PlaySkip:
                case AIPlayTagType.PlaySkipEnemy: return new AIPlaySkip(text, false);
                case AIPlayTagType.PlaySkipWithEvo: return new AIPlaySkip(text, true);
                // Both PP-recovery tags read their text the same way.
                case AIPlayTagType.RecoverPP:
                case AIPlayTagType.PlayRecoverPP: return new AIRecoverPp(text);
                case AIPlayTagType.RemoveBarrier: return new AIRemoveBarrier(text);
                case AIPlayTagType.SummonBarrier: return new AISummonBarrier(text);
                case AIPlayTagType.SummonDamage: return new AISummonDamage(text);
                case AIPlayTagType.SummonEvo: return new AISummonEvo(text);
                case AIPlayTagType.SummonRush: return new AISummonRush(text);
                case AIPlayTagType.SummonBuff: return new AISummonBuff(text);
                case AIPlayTagType.SurvivedBuff: return new AISurvivedBuff(text);
                case AIPlayTagType.SurvivedDamage: return new AISurvivedDamage(text);
                case AIPlayTagType.SurvivedToken: return new AISurvivedToken(text);
                case AIPlayTagType.TurnEndBanish: return new AITurnEndBanish(text);
                case AIPlayTagType.TurnEndDamage: return new AITurnEndDamage(text);
                case AIPlayTagType.TurnEndDestroy: return new AITurnEndDestroy(text);
                case AIPlayTagType.AllyPlayBonus:
                case AIPlayTagType.EnemyPlayBonus: return new AIOtherPlayBonus(text);
                case AIPlayTagType.MemberBattleBonusRate:
                case AIPlayTagType.EnemyBattleBonusRate: return new AIOtherBattleBonusRate(text);
                case AIPlayTagType.EmoteOnTurnEnd: return new AIEmoOnTurnEnd(text);
                // These seven types share AIFiltersOnlyArgument for their argument text.
                case AIPlayTagType.Target:
                case AIPlayTagType.PlayoutTarget:
                case AIPlayTagType.AttackByLife:
                case AIPlayTagType.FirstEvo:
                case AIPlayTagType.CantBeAttacked:
                case AIPlayTagType.AttackableClass:
                case AIPlayTagType.DestroyAttackerAtTurnEnd: return new AIFiltersOnlyArgument(text);
            }
            // Reached for None-free types with no case above, including numeric type names that
            // match no listed member.
            return new AIScriptArgumentExpressions(text);
        }
    }
}
