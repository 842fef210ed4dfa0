/*
 * Parses and applies a summon-triggered damage effect in the simulated field. The expression list
 * is split into summon filters, target filters, a select-type expression and a damage expression,
 * with the last two fixed at the end of the list. Execute first requires that some just-summoned
 * card passes the summon filters. It then gathers targets from both classes and the cards in play.
 * Finally it either damages every target or damages only the card the removal utility picks for
 * that damage.
 */
using System.Linq;
using System.Collections.Generic;

namespace Wizard
{
    // これがターンエンドに存在する場合は ⇒AITurnEndDamage

    // 召喚時 ([戦場で「味方兵士」を][ランダムに]1体まで召喚している相手兵士)にダメージX
    // 召喚時 ([戦場の[味方乙武者以外の兵士を選ぶ]弓兵・矢という名前を含む兵士]を全て召喚している[戦場で「相手」を][ランダムに]1体まで選んでいる相手兵士)にダメージX
    //   = #空白入力可フィルタ#" に #選択基本ターゲットArg# を #選択タイプArg# " " #ダメージ指定# ダメージを与える
    //   = #空白入力可フィルタ#"召喚時 " #選択タイプArg# " " #ダメージ指定#  (A.DAMAGE x)
    public class AISummonDamage : AIFiltersOnlyArgument
    {

        public List<AIScriptTokenBase> SummonFilters
        {
            get;
            private set;
        }

        public List<AIScriptTokenBase> TargetFilters
        {
            get;
            private set;
        }
        public AIScriptTokenArgType SelectType
        {
            get;
            private set;
        }

        public AIPolishConvertedExpression Damage
        {
            get;
            private set;
        }

        private const int DAMAGE_OFFSET = 1;
        private const int SELECT_TYPE_OFFSET = 2;

        public AISummonDamage(string text) : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // At least four expressions are needed: one for each filter group, plus the select
            // type and the damage at the end.
            if (_exprList.Count <= 3)
            {
                return;
            }

            AIScriptTokenArgType selfArg = AIScriptTokenArgType.NONE;
            // The first expression must itself end a filter group. selfArg only fills the out slot
            // and its value is never read.
            if (!IsFirstFiltersEnd(_exprList[0], AIScriptArgumentExpressions.INIT_FILTERS, out selfArg))
            {
                return;
            }

            int selectTargetIndex = -1;
            // The search starts at 1, so the next expression that ends a filter group marks where
            // the target filters begin. If none does, the index stays -1 and parsing stops with
            // every property unset.
            for (int i = 1; i < _exprList.Count; i++)
            {
                if (IsFirstFiltersEnd(_exprList[i], AIScriptArgumentExpressions.INIT_FILTERS, out selfArg))
                {
                    selectTargetIndex = i;
                    break;
                }
            }

            if (selectTargetIndex <= 0)
            {
                return;
            }

            SummonFilters = GetFilters(_exprList.GetRange(0, selectTargetIndex));
            // For example, with six expressions and the target filters starting at 2: the summon
            // filters take indices 0–1, and the target filters take 2–3 (count 6 - 2 - 2 = 2).
            // Index 4 is then the select type and index 5 the damage.
            TargetFilters = GetFilters(_exprList.GetRange(selectTargetIndex, _exprList.Count - 2 - selectTargetIndex)); // -2:skip Select type expression

            AIPolishConvertedExpression selectTypeArg = _exprList[_exprList.Count - 2];
            AIScriptTokenArgType tempSelectTargetArg = AIScriptTokenArgType.NONE;
            // An unrecognised select expression falls back to ALL_SELECT, so every filtered target
            // takes damage.
            if (!IsLegalSelectType(selectTypeArg, out tempSelectTargetArg))
            {
                SelectType = AIScriptTokenArgType.ALL_SELECT;
            }
            else
            {
                SelectType = tempSelectTargetArg;
            }

            Damage = _exprList[_exprList.Count - 1];
        }

        public void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, List<AIVirtualCard> summonCardList)
        {
            // Nothing happens unless at least one of the passed summoned cards survives the summon
            // filters.
            List<AIVirtualCard> targetSummonCards = field.MultipleFiltering(summonCardList,SummonFilters ,tagOwner);
            if (targetSummonCards == null || targetSummonCards.Count == 0)
            {
                return;
            }

            // ターゲットフィルタも検査
            List<AIVirtualCard> targetCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards,TargetFilters,tagOwner);
            
            if (targetCards != null && 0 < targetCards.Count)
            {
                // The damage is evaluated once and the same amount is used for every target.
                int damage = (int)Damage.EvalArg(tagOwner, playPtn,query,field);

                // Select types other than all or random apply no damage at all.
                if (SelectType == AIScriptTokenArgType.ALL_SELECT)
                {
                    field.ApplyAllDamageToVirtualField(targetCards, damage);
                }
                else if (SelectType == AIScriptTokenArgType.RANDOM_SELECT)
                {
                    // With random selection the simulation damages the single card
                    // SelectWorstTargetForDamage returns; a null result applies nothing.
                    AIVirtualCard selectedTarget = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetCards, damage);
                    if (selectedTarget != null)
                    {
                        selectedTarget.AddDamage(damage, true);
                    }
                }
            }
        }
    }
}
