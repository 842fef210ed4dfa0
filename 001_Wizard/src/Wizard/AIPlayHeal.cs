/*
 * Heals cards matched by the inherited filters, reading the heal amount from the second-to-last
 * expression. Execute heals every match, or for TARGET_SELECT the match with the most missing
 * life. The two IsDelayHeal overloads, one over battle cards and one over the virtual field,
 * compare a targeted heal's value to the owner's side against a score from
 * EvalTargetingHealToCertainFollowerWithBattle, and report whether that score wins.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// プレイ時回復
    /// </summary>
    public class AIPlayHeal : AIFiltersAndSelectTypeArgument
    {
        public AIPlayHeal(string text)
            : base(text)
        {
        }

        // 回復値
        public AIPolishConvertedExpression Heal { get; private set; }

        /// <summary>効果オフセット</summary>
        private readonly int HEAL_ARG_OFFSET = 2;

        /// <summary>
        /// The non-filter offset is tied to HEAL_ARG_OFFSET, so changing the heal position moves
        /// both.
        /// </summary>
        protected override int NON_FILTER_FIRST_OFFSET { get { return HEAL_ARG_OFFSET; } }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            Heal = _exprList[_exprList.Count - HEAL_ARG_OFFSET];
        }

        /// <summary>
        /// 実行
        /// </summary>
        public override void Execute(AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn, AIParamQuery query, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, playPtn);
            if ((targetList != null) && (0 < targetList.Count)) {
                // Uses GetFloatValue with the owner as both card arguments, while the IsDelayHeal
                // overloads use EvalArg. The result is truncated to int.
                int healValue = (int)Heal.GetFloatValue(tagOwner, tagOwner, null, playPtn, query, field);
                AIScriptTokenArgType foundSelectType = SelectType;
                switch (foundSelectType) {
                    case AIScriptTokenArgType.ALL_SELECT:
                    field.ApplyAllHealToVirtualField(targetList, healValue);
                    break;
                    case AIScriptTokenArgType.TARGET_SELECT:
                    {
                        //ターゲット選択の場合は、最もダメージを持っていなカードを対象とする
                        float foundHeal = 0;
                        AIVirtualCard foundTarget = null;
                        for (int i = 0; i < targetList.Count; ++i) {
                            // Independent cards are skipped. A card scores the life it can
                            // actually regain, min(heal, MaxLife - Life). foundHeal starts at 0,
                            // so undamaged cards are never chosen, and the strict comparison keeps
                            // the earliest card on ties.
                            if (!targetList[i].IsIndependent) {
                                float tmpHeal = Mathf.Min(healValue, targetList[i].MaxLife - targetList[i].Life);
                                if (foundHeal < tmpHeal) {
                                    foundHeal = tmpHeal;
                                    foundTarget = targetList[i];
                                }
                                
                                //体力全快なら、他のカードの計算もしない
                                if (healValue <= tmpHeal) {
                                    break;
                                }
                            }
                        }
                        if (foundTarget != null) {
                            // The full healValue is passed, not the capped foundHeal.
                            field.ApplySingleHealToVirtualField(foundTarget, healValue);
                        }
                    }
                    break;
                    case AIScriptTokenArgType.RANDOM_SELECT:
                    break;
                }
            }
        }

        /// <summary>
        /// Candidates are both players' class and in-play cards, excluding field and chant-field
        /// cards, narrowed in place by the filters. The heal value is evaluated without a virtual
        /// field.
        /// </summary>
        public bool IsDelayHeal(BattleCardBase tagOwner, BattlePlayerPair pair, List<int> playPtn, AIParamQuery query)
        {
            List<BattleCardBase> cardList = new List<BattleCardBase>();
            for (int i = 0; i < pair.Self.ClassAndInPlayCardList.Count; ++i) {
                var currentCard = pair.Self.ClassAndInPlayCardList[i];
                if (currentCard.IsField || currentCard.IsChantField) {
                    continue;
                }
                cardList.Add(currentCard);
            }
            for (int i = 0; i < pair.Opponent.ClassAndInPlayCardList.Count; ++i) {
                var currentCard = pair.Opponent.ClassAndInPlayCardList[i];
                if (currentCard.IsField || currentCard.IsChantField) {
                    continue;
                }
                cardList.Add(currentCard);
            }
            query.MultipleFiltering(ref cardList, Filters, tagOwner, playPtn);
            int healValue = (int)Heal.EvalArg(tagOwner, playPtn, query, null);
            // Only TARGET_SELECT is compared; any other select type returns false.
            if (SelectType == AIScriptTokenArgType.TARGET_SELECT) {
                float foundHealForSelf = float.MinValue;
                BattleCardBase foundTargetForSelf = null;
                float foundHealForOp = float.MinValue;
                BattleCardBase foundTargetForOp = null;
                for (int i = 0; i < cardList.Count; ++i) {
                    var currentCard = cardList[i];
                    bool isAlly = query.enemyAI.IsAllyCard(currentCard);
                    // The self score is the life a card can regain, positive for allied cards and
                    // negative for enemy ones. With heal 2, an enemy missing 3 life scores -2.
                    float currentHealValue = Mathf.Min(healValue, currentCard.MaxLife - currentCard.Life) * (isAlly ? 1 : -1);
                    if (foundHealForSelf < currentHealValue) {
                        foundHealForSelf = currentHealValue;
                        foundTargetForSelf = currentCard;
                    }
                    // The opposing score is whatever the query's evaluation returns. Each best is
                    // tracked separately and may land on different cards.
                    float currentValue = query.EvalTargetingHealToCertainFollowerWithBattle(currentCard, healValue);
                    if (foundHealForOp < currentValue) {
                        foundHealForOp = currentValue;
                        foundTargetForOp = currentCard;
                    }
                }
                
                // Both bests start at float.MinValue so negative scores can win. With no
                // candidates, both reset to 0 and the method returns false.
                foundHealForSelf = foundTargetForSelf != null ? foundHealForSelf : 0;
                foundHealForOp = foundTargetForOp != null ? foundHealForOp : 0;
                // True only when the best evaluated score is strictly greater than the best self
                // score.
                return foundHealForOp > foundHealForSelf;
            }
            return false;
        }

        /// <summary>
        /// Virtual-field counterpart of the overload above. It filters with the field's BestPlayPtn
        /// and ParamQuery, skips dead cards, reads IsAlly from the card and uses the field's own
        /// evaluation. It returns false when nothing matches or the select type is not
        /// TARGET_SELECT.
        /// </summary>
        public bool IsDelayHeal(AIVirtualCard tagOwner, AIVirtualField field)
        {
            // フィルタに合致するカード一覧
            var targetList = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, Filters, tagOwner, field.BestPlayPtn);
            if ((targetList != null) && (0 < targetList.Count)) {
                int healValue = (int)Heal.EvalArg(tagOwner, field.BestPlayPtn, field.ParamQuery, field);
                AIScriptTokenArgType foundSelectType = SelectType;
                if (foundSelectType == AIScriptTokenArgType.TARGET_SELECT) {
                    //ターゲット選択の場合は、最もダメージを持っていなカードを対象とする
                    float foundHealForSelf = float.MinValue;
                    AIVirtualCard foundTargetForSelf = null;
                    float foundHealForOp = float.MinValue;
                    AIVirtualCard foundTargetForOp = null;
                    for (int i = 0; i < targetList.Count; ++i) {
                        if (targetList[i].IsDead) {
                            continue;
                        }
                        float healValueForSelf = Mathf.Min(healValue, targetList[i].MaxLife - targetList[i].Life) * (targetList[i].IsAlly ? 1 : -1);
                        if (foundHealForSelf < healValueForSelf) {
                            foundHealForSelf = healValueForSelf;
                            foundTargetForSelf = targetList[i];
                        }
                        float evalHealValue = field.EvalTargetingHealToCertainFollowerWithBattle(targetList[i], healValue);
                        if (foundHealForOp < evalHealValue) {
                            foundHealForOp = evalHealValue;
                            foundTargetForOp = targetList[i];
                        }
                    }
                    // As in the battle overload, the reset to 0 applies only when no live card was
                    // scored, which yields false.
                    foundHealForSelf = foundTargetForSelf != null ? foundHealForSelf : 0;
                    foundHealForOp = foundTargetForOp != null ? foundHealForOp : 0;
                    return foundHealForOp > foundHealForSelf;
                }
            }
            return false;
        }

        protected override void CreateLegalSelectTypes()
        {
            LegalSelecyTypes = new AIScriptTokenArgType[] { AIScriptTokenArgType.ALL_SELECT, AIScriptTokenArgType.RANDOM_SELECT, AIScriptTokenArgType.TARGET_SELECT };
        }
    }
}
