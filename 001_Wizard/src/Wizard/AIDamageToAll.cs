/*
 * Parses an area damage effect made of filters followed by one damage expression, then applies or
 * estimates it on a simulated field. Execute damages every matching class and in-play card on both
 * sides. GetDamageToCertainTarget returns the amount one given target would take.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIDamageToAll : AIScriptArgumentExpressions
    {
        readonly int DAMAGE_ARG_OFFSET = 1;

        public AIDamageToAll(string text)
            : base(text)
        { }

        public List<AIScriptTokenBase> Filters { get; private set; }
        public AIPolishConvertedExpression Damage { get; private set; }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // With one expression or none, Filters and Damage stay null; with three, indexes 0 and
            // 1 are filters and index 2 is the damage.
            if (_exprList.Count <= 1)
                return;

            Filters = GetFilters(_exprList.GetRange(0, _exprList.Count - DAMAGE_ARG_OFFSET));

            Damage = _exprList[_exprList.Count - DAMAGE_ARG_OFFSET];

        }

        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            List<AIVirtualCard> destroyCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn);

            if (destroyCards != null && destroyCards.Count > 0)
            {
                // The damage is evaluated only after at least one card matches, then applied to
                // all matches.
                int damage = (int)Damage.EvalArg(tagOwner, playPtn, query, field);

                field.ApplyAllDamageToVirtualField(destroyCards, damage);
            }
        }

        public int GetDamageToCertainTarget(AIVirtualCard tagOwner, AIVirtualCard target, AIVirtualField field, List<int> playPtn)
        {
            // Dead targets and targets that fail the filters take 0; otherwise the result is what
            // SimulateDamageAmount reports for the evaluated damage, given whether the owner is a
            // spell.
            if (!target.IsDead && field.CheckMatchTargetFiltering(target, field.CardListSet.BothClassAndInplayCards, Filters, playPtn, tagOwner))
            {
                AIParamQuery query = field.ParamQuery;
                int damage = (int)Damage.EvalArg(tagOwner, playPtn, query, field);

                return target.SimulateDamageAmount(damage, true, tagOwner.IsSpell);
            }

            return 0;
        }
    }

} 
