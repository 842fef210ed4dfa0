/*
 * Parses and runs a destroy effect tied to an attack, with separate filters for the attacker and
 * for the cards it may destroy. The expressions hold attacker filters starting at a first marker,
 * target filters starting at a second marker, and a trailing select type, where a marker is an
 * expression IsFirstFiltersEnd accepts. Execute checks the attacker against its filters on the
 * field's best play pattern, then destroys all matching in-play targets or one chosen target.
 * CheckDestroyByAttackDestroy predicts that outcome for a given attacker and target without
 * calling Destroy.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIAttackDestroy : AIScriptArgumentExpressions
    {
        public List<AIScriptTokenBase> attackerFilters { get; private set; }
        public List<AIScriptTokenBase> targetFilters { get; private set; }
        public AIScriptTokenArgType SelectType { get; private set; }

        const int SELECT_TYPE_ARG_INDEX = 1;
        public AIAttackDestroy(string text)
            : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            AIScriptTokenArgType checkArgType = AIScriptTokenArgType.NONE;

            // Stays -1 unless a second marker is found after index 0.
            int first_arg_target_index = -1;

            // The first expression must itself be a marker; otherwise both filter lists are left
            // empty and SelectType keeps its default.
            if (IsFirstFiltersEnd(_exprList[0], AIScriptArgumentExpressions.INIT_FILTERS, out checkArgType))
            {
                for (int i = 1; i < _exprList.Count; i++)
                {
                    if (IsFirstFiltersEnd(_exprList[i], AIScriptArgumentExpressions.INIT_FILTERS, out checkArgType))
                    {
                        first_arg_target_index = i;
                        break;
                    }
                }

                // 沒找到end mark 或者只有一個end mark 當成沒過濾條件
                if (first_arg_target_index <= 0)
                {
                    attackerFilters = new List<AIScriptTokenBase>();
                    targetFilters = new List<AIScriptTokenBase>();
                    return;
                }
            }
            else
            {
                attackerFilters = new List<AIScriptTokenBase>();
                targetFilters = new List<AIScriptTokenBase>();
                return;
            }

            // Example with [marker, a, marker, t, select]: the second marker is index 2, attacker
            // filters take indexes 0 and 1, target filters take indexes 2 and 3, and index 4 is
            // the select type.
            attackerFilters = GetFilters(_exprList.GetRange(0, first_arg_target_index));

            targetFilters = GetFilters(_exprList.GetRange(first_arg_target_index, _exprList.Count - first_arg_target_index - 1));

            // An unrecognised select type leaves SelectType at its default, which Execute later
            // sends to its default branch without destroying anything.
            if (IsLegalSelectType(_exprList[_exprList.Count - 1], out checkArgType))
            {
                SelectType = checkArgType;
            }
            else
            {
                LogSelectTypeError(checkArgType);
            }
        }

        public void Execute(AIVirtualCard tagOwner, AIVirtualCard attacker, AIVirtualField field, AIParamQuery query, AIVirtualCard clashTarget)
        {
            // 由於所有篩選是在戰鬥時才會過濾 不符合條件為 這次攻擊不發動
            if (!field.CheckMatchTargetFiltering(attacker, null, attackerFilters, field.BestPlayPtn, tagOwner, null))
            {
                return;
            }


            // 對戰場上的 攻擊對象 進行篩選。
            List<AIVirtualCard> destroyCards = field.CardListSet.BothInplayCards;

            // Unlike the damage effects, candidates exclude class cards: only in-play cards from
            // both sides are filtered.
            destroyCards = field.MultipleFiltering(destroyCards, targetFilters, tagOwner, field.BestPlayPtn, clashTarget);

            if (destroyCards != null && destroyCards.Count > 0)
            {
                switch (SelectType)
                {
                    case AIScriptTokenArgType.ALL_SELECT:
                        field.ApplyAllDestroyToVirtualField(destroyCards);
                        break;
                    case AIScriptTokenArgType.RANDOM_SELECT:
                        AIVirtualCard selectCard = AISimulationRemovalUtility.SelectWorstTargetForDestroy(destroyCards, field, field.BestPlayPtn);
                        // The chosen card is skipped if null, already dead, indestructible or
                        // independent.
                        if (selectCard != null && !selectCard.IsDead && !selectCard.IsIndestructible && !selectCard.IsIndependent)
                        {
                            selectCard.Destroy();
                        }
                        break;
                    default:
                        LogSelectTypeError(SelectType);
                        break;
                }
            }
        }

        public bool CheckDestroyByAttackDestroy(AIVirtualCard tagOwner, AIVirtualCard attacker, AIVirtualCard attackTarget)
        {
            // Independent or indestructible targets can't be destroyed, so the filter checks are
            // skipped.
            if (attackTarget.IsIndependent || attackTarget.IsIndestructible)
            {
                return false;
            }

            AIVirtualField field = tagOwner.SelfField;
            // Both the attacker and the target must pass their own filter lists, and the target is
            // passed as the last argument to both checks.
            return field.CheckMatchTargetFiltering(attacker, null, attackerFilters, field.BestPlayPtn, tagOwner, attackTarget)
                && field.CheckMatchTargetFiltering(attackTarget, null, targetFilters, field.BestPlayPtn, tagOwner, attackTarget);
        }

        void LogSelectTypeError(AIScriptTokenArgType selectType)
        {
        }
    }
} 
