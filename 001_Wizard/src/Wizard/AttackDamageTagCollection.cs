/*
 * Runs and estimates the damage that AIAttackDamage tags deal when the tag owner attacks. Execute
 * runs the effect of each tag whose condition holds against the target. GetAttackDamageToSelf
 * sums, without executing anything, the damage of passing tags for which IsTargetContainsSelf is
 * true. GetAllyLeaderDamage sums the damage of tags that target the ally class. Each method reads
 * the owner's field, and the first two also read its ParamQuery.
 */
using System.Collections.Generic;

namespace Wizard {
    /// <summary>【アタックダメージ】コレクション（カード保持者が攻撃する時に相手プレイヤーにダメージ）</summary>
    public class AttackDamageTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AttackDamageTagCollection() : base() { }

        // コピーコンストラクタ
        public AttackDamageTagCollection(AttackDamageTagCollection param) 
            : base(param)
        {}

        /// <summary>攻撃時にダメージを与える</summary>
        /// <param name="tagOwner">attackTargetが行動するとき</param>
        public void Execute(AIVirtualCard tagOwner, AIVirtualCard target)
        {
            if (base.HasTag == true) {
                AIVirtualField tagOwnerField = tagOwner.SelfField;
                AIParamQuery paramQuery = tagOwnerField.ParamQuery;
                for(int i = 0; i < TagList.Count; i++) {
                    AIPlayTag tag = TagList[i];
                    // The condition is checked with a null play pattern, while the effect itself
                    // runs with the field's BestPlayPtn.
                    if (tag.CheckCondition(tagOwner, null, paramQuery, tagOwnerField, null, target) == false) {
                        continue;
                    }
                    AIAttackDamage attackDamage = tag.ArgumentExpressions as AIAttackDamage;
                    attackDamage.Execute(tagOwner, tagOwnerField, tagOwnerField.BestPlayPtn, paramQuery, null, target);
                }
            }
        }

        /// <summary> 指定カードに対して加算されるダメージの総和。※全体ダメージには対応してない </summary>
        public int GetAttackDamageToSelf(AIVirtualCard tagOwner, AIVirtualCard target) {
            int ret = 0;
            if(base.HasTag == true) {
                AIVirtualField tagOwnerField = tagOwner.SelfField;
                AIParamQuery paramQuery = tagOwnerField.ParamQuery;
                for(int i = 0; i < TagList.Count; i++) {
                    AIPlayTag tag = TagList[i];
                    if (tag.CheckCondition(tagOwner, null, paramQuery, tagOwnerField, null, target) == false) {
                        continue;
                    }
                    AIAttackDamage attackDamage = tag.ArgumentExpressions as AIAttackDamage;
                    if(attackDamage.IsTargetContainsSelf()) {
                        ret += attackDamage.GetDamage(tagOwner, target, paramQuery, tagOwnerField.BestPlayPtn);
                    }
                }
            }
            return ret;
        }

        /// <summary> 指定プレイヤーに与えるクラスへの攻撃ダメージ</summary>
        public int GetAllyLeaderDamage(AIVirtualCard tagOwner, List<int> playPtn, AIParamQuery query, AIVirtualCard attackTarget)
        {
            int ret = 0;
            // There is no HasTag guard, so an empty list returns 0; unlike the other two methods,
            // the play pattern and query come from the caller.
            for(int i = 0; i < TagList.Count; i++) {
                AIPlayTag tag = TagList[i];
                AIAttackDamage attackDamege = tag.ArgumentExpressions as AIAttackDamage;
                // The target check runs before the condition, so tags not aimed at the ally class
                // never evaluate their condition; tags worth 1 and 3 where only the second targets
                // the ally class give 3.
                if (attackDamege.IsTargetContainsAllyClass() && tag.CheckCondition(tagOwner, playPtn, query, tagOwner.SelfField, tagOwner, attackTarget)) {
                    ret += attackDamege.GetDamage(tagOwner, attackTarget, query, playPtn);
                }
            }
            return ret;
        }
    }
} // namespace Wizard
