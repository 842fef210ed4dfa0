/*
 * When a card dies, deals damage through AIBreakDamage tags. For each tag whose condition holds,
 * the dead card must first pass the tag's break filters. Targets are then picked by the target
 * filters, and the evaluated damage goes to all of them or, for random selection, to the single
 * card returned by SelectWorstTargetForDamage.
 */
using System.Collections.Generic;

namespace Wizard {
    /// <summary>ブレイクダメージタグ</summary>
    public class BreakDamageTagCollection : TagCollection
    {
        /// <summary>コンストラクタ</summary>
        public BreakDamageTagCollection() : base() { }
        
        /// <summary>コピーコンストラクタ</summary>
        public BreakDamageTagCollection(BreakDamageTagCollection param) : base(param) { }

        /// <summary>実際にブレイクダメージを加算する</summary>
        public void ApplyBreakDamage(AIVirtualField field, AIVirtualCard tagOwner, AIVirtualCard dieCard, List<int> playPtn)
        {
            if(HasTag == false) {
                return;
            }
            for(int k = 0; k < TagList.Count; k++) {
                if(TagList[k].CheckCondition(tagOwner, field.BestPlayPtn, field.ParamQuery, field, tagOwner, null)) {
                    AIBreakDamage breakDamageArg = TagList[k].ArgumentExpressions as AIBreakDamage;
                    // The dead card is matched using the caller's play pattern, while the
                    // condition, the target selection and the damage all use the field's
                    // BestPlayPtn.
                    if(field.CheckMatchTargetFiltering(dieCard, field.CardListSet.BothClassAndInplayCards, breakDamageArg.BreakFilters, playPtn, tagOwner, null) == false) {
                        continue;
                    }
                    var targetLeaders = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, breakDamageArg.TargetFilters, tagOwner, field.BestPlayPtn, null, true);
                    if(targetLeaders != null && targetLeaders.Count > 0) {
                        // Damage is truncated to int and evaluated once per tag, so every target
                        // takes the same amount; with damage 3 and two targets, each takes 3.
                        int damage = (int)breakDamageArg.Damage.EvalArg(tagOwner, field.BestPlayPtn, field.ParamQuery, field, null, null);
                        if(breakDamageArg.SelectType == AIScriptTokenArgType.ALL_SELECT) {
                            for(int i = 0; i < targetLeaders.Count;++i) {
                                targetLeaders[i].AddDamage(damage);
                            }
                        }
                        else if(breakDamageArg.SelectType == AIScriptTokenArgType.RANDOM_SELECT) {
                            var removalTarget = AISimulationRemovalUtility.SelectWorstTargetForDamage(targetLeaders, damage);
                            if(removalTarget != null) {
                                removalTarget.AddDamage(damage);
                            }
                        }
                    }
                }
            }
        }
    }
} // namespace Wizard
