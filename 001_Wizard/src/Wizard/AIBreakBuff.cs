/*
 * Parses a buff granted when a card breaks, made of filters followed by attack and life change
 * expressions, and applies it in the simulation. CheckBreakCardLegalAndExecute tests the broken
 * card against the filters and, on a match, runs Execute, which changes the owner's attack and
 * life rather than the broken card's.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIBreakBuff : AIScriptArgumentExpressions
    {
        readonly int LIFE_ARG_OFFSET = 1;
        readonly int ATTACK_ARG_OFFSET = 2;

        public AIBreakBuff(string text)
            : base(text)
        { }

        public List<AIScriptTokenBase> Filters { get; private set; }
        public AIPolishConvertedExpression Attack { get; private set; }
        public AIPolishConvertedExpression Life { get; private set; }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // With three or fewer expressions nothing is parsed, and Filters, Attack and Life stay
            // null.
            if (_exprList.Count <= 3)
                return;

            // Example with five expressions: indexes 0 to 2 are filters, index 3 is the attack
            // change and index 4 the life change.
            Filters = GetFilters(_exprList.GetRange(0, _exprList.Count - ATTACK_ARG_OFFSET));

            Attack = _exprList[_exprList.Count - ATTACK_ARG_OFFSET];

            Life = _exprList[_exprList.Count - LIFE_ARG_OFFSET];
        }

        public void CheckBreakCardLegalAndExecute(AIVirtualCard tagOwner, AIVirtualCard breakCard, AIVirtualField field, AIParamQuery query)
        {
            if (field.CheckMatchTargetFiltering(breakCard, field.CardListSet.BothClassAndInplayCards, Filters, field.BestPlayPtn, tagOwner, null))
            {
                // Runs on the field's best play pattern rather than one passed in by a caller.
                Execute(tagOwner, field, field.BestPlayPtn, query);
            }
        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);

            int attackDiff = (int)this.Attack.EvalArg(tagOwner, playPtn, query, field);
            int lifeDiff = (int)this.Life.EvalArg(tagOwner, playPtn, query, field);

            tagOwner.ModifyAttack(attackDiff, false);
            tagOwner.ModifyLife(lifeDiff, false);
        }
    }
} 
