/*
 * Applies a turn-end damage effect in the simulated field, reading a damage expression and a count
 * expression from the end of the expression list. The base class is told the select type sits
 * third from the end, just ahead of those two. Execute filters both classes and the cards in play
 * once. It evaluates damage and count once, then repeats the chosen select behaviour count times.
 */
using System.Linq;
using System.Collections.Generic;

namespace Wizard
{
    // ターンエンド時：ターンエンド時 ([戦場でターンプレイヤーが操る{相手兵士}全てを選んでいる兵士])にダメージ2
    // ターンエンド時：ターンエンド時 ([戦場で「相手」を][ランダムに]1体まで選んでいる相手兵士)にダメージ2
    //
    // これがターンエンドに存在する場合は ⇒AITurnEndDamage

    public class AITurnEndDamage : AIFiltersAndSelectTypeArgument
    {
        private AIPolishConvertedExpression damageArg;
        private AIPolishConvertedExpression countArg;
        
        private const int damageArgIndexOffset = 2;

        private const int countArgIndexOffset = 1;

        /// <summary>
        /// Overriding the offset makes the base read the select type at Count - 3, leaving Count -
        /// 2 for damage and Count - 1 for count. For example, five expressions put them at indices
        /// 2, 3 and 4.
        /// </summary>
        protected override int SELECT_TYPE_OFFSET
        {
            get
            {
                return 3;
            }
        }


        public AITurnEndDamage(string text) : base(text)
        {
        }


        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // Both end slots are read without a length check, so base parsing must leave at least
            // two expressions.
            int exprIndex = _exprList.Count;

            damageArg = _exprList[exprIndex - damageArgIndexOffset];
            countArg = _exprList[exprIndex - countArgIndexOffset];
        }


        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            base.Execute(tagOwner, field, playPtn, query, tagTarget, clashTarget);

            // Targets are filtered once, before the loop, and the same list is reused on every
            // pass.
            List<AIVirtualCard> targetClassAndInplayCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn);

            if (targetClassAndInplayCards != null && 0 < targetClassAndInplayCards.Count)
            {
                int damage = GetDamage(tagOwner, playPtn);

                int count = GetCount(tagOwner, playPtn);

                // A count of zero or less applies no damage. For example, damage 2 with count 3
                // and random select makes three separate picks, each dealing 2.
                for (int i = 0; i < count; i++)
                {
                    switch (SelectType)
                    {
                        case AIScriptTokenArgType.ALL_SELECT:
                            field.ApplyAllDamageToVirtualField(targetClassAndInplayCards, damage);
                            break;
                        case AIScriptTokenArgType.RANDOM_SELECT:
                            // Each random pass asks SelectWorstTargetForDamage again, so different
                            // passes may hit different cards.
                            AIVirtualCard worstTarget = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetClassAndInplayCards, damage);

                            if (worstTarget != null)
                            {
                                worstTarget.AddDamage(damage, true);
                            }
                            break;
                    }
                }
            }
        }


        public int GetDamage(AIVirtualCard tagOwner, List<int> playPtn)
        {
            // A missing damage expression yields 0.
            if (damageArg == null)
            {
                return 0;
            }

            return (int) damageArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField);
        }


        public int GetCount(AIVirtualCard tagOwner, List<int> playPtn)
        {
            // Without a count expression the count is 0, so the loop in Execute never runs.
            if (countArg == null)
                return 0;

            return (int)countArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField);
        }
    }
}
