/*
 * Parses and simulates damage dealt during a clash, with expressions laid out as filters, a select
 * type and a damage expression. Execute damages matching class and in-play cards on both sides.
 * WillOtherAttackerbeKilled predicts whether that damage would kill any remaining attacker.
 * GetClashDamageExpectation reports the damage only when the first expression names the opponent.
 * Execute and WillOtherAttackerbeKilled pass the clash target to both filtering and damage
 * evaluation.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIClashDamage : AIFiltersAndSelectTypeArgument
    {
        public AIPolishConvertedExpression Damage { get; private set; }

        /// <summary>
        /// The first expression is both the first filter and the side that
        /// GetClashDamageExpectation inspects.
        /// </summary>
        readonly int SIDE_ARG_INDEX = 0;
        readonly int DAMAGE_ARG_OFFSET = 1;

        public AIClashDamage(string text)
            : base(text)
        { }

        /// <summary>
        /// The select type sits second-last and the damage last; the base class treats all earlier
        /// expressions as filters.
        /// </summary>
        protected override int SELECT_TYPE_OFFSET => 2;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            Damage = _exprList[_exprList.Count - DAMAGE_ARG_OFFSET];
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            List<AIVirtualCard> destroyCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn, clashTarget);

            if (destroyCards != null && destroyCards.Count > 0)
            {
                int damage = (int)Damage.EvalArg(tagOwner, playPtn, query, field, null, clashTarget);

                if (SelectType == AIScriptTokenArgType.ALL_SELECT)
                {
                    field.ApplyAllDamageToVirtualField(destroyCards, damage);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT)
                {
                    // SelectWorstTargetForDamage picks the single card that is hit; other select
                    // types apply no damage.
                    AIVirtualCard selectCard = AISimulationRemovalUtility.SelectWorstTargetForDamage(destroyCards, damage);
                    if (selectCard != null)
                    {
                        selectCard.AddDamage(damage);
                    }
                }
            }
        }

        public bool WillOtherAttackerbeKilled(AIVirtualCard tagOwner, AIVirtualCard clashTarget, List<AIVirtualCard> restAttackers, AIVirtualField field, List<int> playPtn)
        {
            // Only the remaining attackers passed in are filtered, not the whole field.
            List<AIVirtualCard> damagedCards = field.MultipleFiltering(restAttackers, Filters, tagOwner, playPtn, clashTarget);

            if (damagedCards != null && damagedCards.Count > 0)
            {
                AIParamQuery query = field.ParamQuery;
                int damage = (int)Damage.EvalArg(tagOwner, playPtn, query, field, null, clashTarget);
                for (int i = 0; i < damagedCards.Count; ++i)
                {
                    AIVirtualCard damageCard = damagedCards[i];
                    // A card counts as killed when its life is at most the simulated damage; for
                    // example, life 3 against a simulated 3 returns true, and the first such card
                    // ends the scan.
                    if (damageCard.Life <= damageCard.SimulateDamageAmount(damage, true, false))
                        return true;
                }
            }

            return false;
        }

        public int GetClashDamageExpectation(AIVirtualCard tagOwner, AIVirtualField field, AIParamQuery query, List<int> playPtn)
        {
            AIScriptTokenBase tokenBase = _exprList[SIDE_ARG_INDEX].tokenList[0];
            // Only an argument token of type OPPONENT yields the evaluated damage; any other
            // argument type or token kind returns 0.
            if (tokenBase is AIScriptArgumentToken)
            {
                AIScriptTokenArgType type = (tokenBase as AIScriptArgumentToken).ArgumentType;

                if (type == AIScriptTokenArgType.OPPONENT)
                {
                    int damage = (int)Damage.EvalArg(tagOwner, playPtn, query, field);
                    return damage;
                }
            }
            else
            {
                return 0;
            }

            return 0;
        }

    }

} 
