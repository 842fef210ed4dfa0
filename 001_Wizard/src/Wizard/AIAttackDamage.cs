/*
 * Parses an attack-time damage effect whose expressions are filters, then a damage expression,
 * then a select type, and applies it to a simulated field. InitExpressions lets the base class
 * split off the filters and select type using an offset of two, then picks out the damage
 * expression. Execute filters class and in-play cards on both sides and damages all matches or one
 * chosen card. The other methods evaluate the damage for estimates and scan the filters for
 * particular argument tokens.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIAttackDamage : AIFiltersAndSelectTypeArgument
    {
        readonly int DAMAGE_ARG_OFFSET = 2;

        public AIAttackDamage(string text)
            : base(text)
        { }

        public AIPolishConvertedExpression Damage { get; private set; }

        /// <summary>
        /// Reserves the last two expressions (damage, then select type), so the base class takes
        /// only the rest as filters while still reading the select type from the last slot.
        /// </summary>
        protected override int NON_FILTER_FIRST_OFFSET => DAMAGE_ARG_OFFSET;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // With five expressions, indexes 0 to 2 are filters, index 3 is the damage and index 4
            // the select type.
            Damage = _exprList[_exprList.Count - DAMAGE_ARG_OFFSET];
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            List<AIVirtualCard> destroyCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn, clashTarget);

            if (destroyCards != null && destroyCards.Count > 0)
            {
                // The damage is evaluated once and shared by every selected card.
                int damage = (int)Damage.EvalArg(tagOwner, playPtn, query, field, null, clashTarget);

                if (SelectType == AIScriptTokenArgType.ALL_SELECT)
                {
                    field.ApplyAllDamageToVirtualField(destroyCards, damage);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT)
                {
                    // Only the card SelectWorstTargetForDamage picks is hit, and it is skipped if
                    // already dead; select types other than these two apply nothing.
                    AIVirtualCard selectCard = AISimulationRemovalUtility.SelectWorstTargetForDamage(destroyCards, damage);
                    if (!selectCard.IsDead)
                    {
                        selectCard.AddDamage(damage);
                    }
                }
            }
        }

        public int GetDamage(BattleCardBase tagOwner, AIParamQuery query)
        {
            // Evaluates against a battle card with no play pattern or virtual field.
            return (int)Damage.EvalArg(tagOwner, null, query, null);
        }

        public int GetDamage(AIVirtualCard tagOwner, AIVirtualCard attackTarget, AIParamQuery query, List<int> playPtn)
        {
            // Passes the owner twice and the attack target, with the owner's own field as context.
            return (int)Damage.GetFloatValue(tagOwner, tagOwner, attackTarget, playPtn, query, tagOwner.SelfField);
        }

        /// <summary> 對像中有自己無? </summary>
        public bool IsTargetContainsSelf()
        {
            // Returns true as soon as any filter is an argument token of type SELF; other token
            // kinds are ignored.
            for (int i = 0; i < Filters.Count; ++i)
            {
                if (Filters[i] is AIScriptArgumentToken)
                {
                    AIScriptArgumentToken filterToken = Filters[i] as AIScriptArgumentToken;
                    if (filterToken.ArgumentType == AIScriptTokenArgType.SELF)
                        return true;
                }
            }

            return false;
        }

        public bool IsTargetContainsAllyClass()
        {
            // Same scan as the self check, looking for an ALLY_CLASS argument token.
            for (int i = 0; i < Filters.Count; ++i)
            {
                if (Filters[i] is AIScriptArgumentToken)
                {
                    AIScriptArgumentToken filterToken = Filters[i] as AIScriptArgumentToken;
                    if (filterToken.ArgumentType == AIScriptTokenArgType.ALLY_CLASS)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

} 
