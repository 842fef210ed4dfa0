/*
 * Sums or applies extra clash damage from a card's tags whose argument is an AIAllyClashDamage.
 * GetAllyClashDamageExpectation only predicts: it adds each passing tag's damage when the given
 * target matches that tag's filters, and it changes no state. ExecuteAllyClashDamage applies it:
 * for each passing tag it adds the tag's damage plus the field's side-wide bonus to every card the
 * filters pick from the combined class-and-in-play list. Both read the owner's field and its
 * ParamQuery, and both do nothing when the owner is null or dead or the collection has no tags.
 */
using System.Collections.Generic;
using Wizard;

namespace Wizard {
    /// <summary>味方側同士の戦闘前ダメージ</summary>
    public class AllyClashDamageTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AllyClashDamageTagCollection() : base() { }

        // コピーコンストラクタ
        public AllyClashDamageTagCollection(AllyClashDamageTagCollection param) 
            : base(param)
        {}

        /// <summary> 味方衝突ダメージの増加量を取得。戦闘前の味方側同士の戦闘、または味方側スキルとの戦闘を考慮
        ///    <paramref name="playPtn">カードを置く場所</paramref>
        ///    <paramref name="target">相手のカード</paramref>
        /// </summary>
        public int GetAllyClashDamageExpectation(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard target)
        {
            // A null or dead owner, or an empty tag list, contributes nothing, so the expectation
            // is 0.
            if(tagOwner == null || tagOwner.IsDead || HasTag == false){
                return 0;
            }
            int clashDamage = 0;
            AIVirtualField tagOwnerField = tagOwner.SelfField;
            AIParamQuery paramQuery = tagOwnerField.ParamQuery;
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                // Tags whose condition fails or whose argument is of another type are skipped,
                // which also keeps the cast below from yielding null.
                if (tag.CheckCondition(tagOwner, playPtn, paramQuery, tagOwnerField, null, target) == false || (tag.ArgumentExpressions is AIAllyClashDamage) == false) {
                    continue;
                }
                AIAllyClashDamage allyClashDamagge = tag.ArgumentExpressions as AIAllyClashDamage;
                // Damage is computed before the filter check but counted only if the target
                // matches; for example, two passing tags worth 1 and 2 where only the second's
                // filters match give 2.
                int value = allyClashDamagge.GetDamage(tagOwner, playPtn, target);
                if (tagOwnerField.CheckMatchTargetFiltering(target, null, allyClashDamagge.Filters, playPtn, tagOwner, target) == true) {
                    clashDamage += value;
                }
            }
            return clashDamage;
        }

        /// <summary>味方側同士の戦闘ダメージを増加させるタグを実行する</summary>
        public void ExecuteAllyClashDamage(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard attacker, AIVirtualCard defender)
        {
            if(tagOwner == null || tagOwner.IsDead || HasTag == false) {
                return;
            }
            AIVirtualField field = tagOwner.SelfField;
            AIParamQuery paramQuery = field.ParamQuery;
            // The target is the combatant on the other side from the owner: the attacker if the
            // owner's side differs from the attacker's, otherwise the defender.
            AIVirtualCard target = tagOwner.IsAlly != attacker.IsAlly ? attacker : defender;
            // The side-wide bonus is chosen by the owner's side and added to every passing tag's
            // damage, so with a bonus of 1 and tags worth 2 and 3 the hits are 3 and 4.
            int clashDamageAdd = (!tagOwner.IsAlly ? field.EnemyAddDamageFromAll : field.AllyAddDamageFromAll);
            for (int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                if (tag.CheckCondition(tagOwner, playPtn, paramQuery, field, null, target) == false || (tag.ArgumentExpressions is AIAllyClashDamage) == false) {
                    continue;
                }
                AIAllyClashDamage allyClashDamagge = tag.ArgumentExpressions as AIAllyClashDamage;
                int addDamage = allyClashDamagge.GetDamage(tagOwner, playPtn, target) + clashDamageAdd;
                // Unlike the expectation, damage goes to every card the filters select from both
                // sides' class and in-play cards, not only to target.
                List<AIVirtualCard> filterGotCards = field.MultipleFiltering(field.CardListSet.BothClassAndInplayCards, allyClashDamagge.Filters, tagOwner, playPtn, target, true);
                if(filterGotCards != null && filterGotCards.Count>0) {
                    for(int j = 0; j < filterGotCards.Count; j++) {
                        filterGotCards[j].AddDamage(addDamage);
                    }
                }
            }
        }
    }
} // namespace Wizard
