/*
 * Destroys cards through AIBreakDestroy tags when the owner breaks. For each qualifying tag,
 * ExecuteBreakDestroy picks the in-play cards matching the tag's filters. It then destroys them at
 * once or, when the owner's IsBreakLast holds for the play pattern, hands the work to the field's
 * OnAfterLeaderAttackSimulation event. The private Execute either destroys every living target or
 * destroys only the one chosen by SelectWorstTargetForDestroy.
 */
using System.Collections.Generic;
using Cute;
using Wizard;

namespace Wizard {
    /// <summary>ブレイクデストロイコレクション</summary>
    public class BreakDestroyTagCollection : TagCollection
    {
        /// <summary>コンストラクタ</summary>
        public BreakDestroyTagCollection() : base() { }
        
        /// <summary>コピーコンストラクタ</summary>
        public BreakDestroyTagCollection(BreakDestroyTagCollection param) : base(param) { }

        /// <summary>TAG効果でブレイクデストロイを実行する</summary>
        public void ExecuteBreakDestroy(AIVirtualCard tagOwner, List<int> playPtn)
        {
            if(tagOwner == null || HasTag == false) {
                return;
            }
            AIVirtualField field = tagOwner.SelfField;
            AIParamQuery paramQuery = field.ParamQuery;
            for(int i = 0; i < TagList.Count; ++i) {
                var tag = TagList[i];
                if ((tag.ArgumentExpressions is AIBreakDestroy) == false) {
                    continue;
                }
                if (tag.CheckCondition(tagOwner, playPtn, paramQuery, field, null, null)) {
                    AIBreakDestroy breakDestroy = tag.ArgumentExpressions as AIBreakDestroy;
                    // Targets are selected now from BothInplayCards, which has no leaders, even
                    // when the destruction is deferred; the deferred call uses this same list.
                    var targetCards = field.MultipleFiltering(field.CardListSet.BothInplayCards, breakDestroy.Filters, tagOwner, playPtn, null, true);
                    if(tagOwner.IsBreakLast(playPtn)) {
                        // The lambda captures this iteration's targetCards, breakDestroy, field
                        // and playPtn, so each deferred call acts on its own tag's selection.
                        field.OnAfterLeaderAttackSimulation += () => { Execute(targetCards, breakDestroy, field, playPtn); };
                    }
                    else {
                        Execute(targetCards, breakDestroy, field, playPtn);
                    }
                }
            }
        }

        private void Execute(List<AIVirtualCard> targetCards, AIBreakDestroy breakDestroy, AIVirtualField field, List<int> playPtn)
        {
            // A null or empty list ends the call here.
            if(targetCards.IsNotNullOrEmpty() == false) {
                return;
            }
            // Select types other than these two destroy nothing.
            switch(breakDestroy.SelectType) {
                case AIScriptTokenArgType.RANDOM_SELECT:
                    AIVirtualCard target = AISimulationRemovalUtility.SelectWorstTargetForDestroy(targetCards, field, playPtn);
                    // A card that is already dead is not destroyed again.
                    if(target != null && target.IsDead == false) {
                        target.Destroy();
                    }
                    break;
                case AIScriptTokenArgType.ALL_SELECT:
                    for(int i = 0; i < targetCards.Count; ++i) {
                        if(targetCards[i].IsDead == false){
                            targetCards[i].Destroy();
                        }
                    }
                    break;
            }
        }
    }
} // namespace Wizard
