/*
 * Computes the effective attack when an attack-by-life tag takes away a target's defence.
 * GetRealAttack returns the given attack unless a tag whose condition holds has filters matching
 * the skill target among the owner's side's in-play cards. In that case it counts the event on the
 * target and returns the target's Life instead. The first matching tag ends the search.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard {
    /// <summary>【アタック攻撃LP枯渇】コレクション（攻撃時、スキルターゲットの防御力が無視される）</summary>
    public class AttackByLifeTagCollection : TagCollection
    {
        // 引数無しコンストラクタ
        public AttackByLifeTagCollection() : base () { }

        // コピーコンストラクタ
        public AttackByLifeTagCollection(AttackByLifeTagCollection param) 
            : base(param)
        {}

        /// <summary>攻撃時に防御力を無視する</summary>
        /// <param name="tagOwner">attackTargetが行動するとき</param>
        /// <param name="skillTarget">スキルターゲット(防御力を無視される)</param>
        /// <param name="attack">攻撃力</param>
        public int GetRealAttack(AIVirtualCard tagOwner, AIVirtualCard skillTarget, int attack)
        {
            // A dead target keeps the given attack, and its counter is not touched.
            if(skillTarget.IsDead == true) {
                return attack;
            }
            if(HasTag)
            {
                for(int i = 0; i < TagList.Count;i++)
                {
                    AIPlayTag tag = TagList[i];
                    AIVirtualField tagOwnerField = tagOwner.SelfField;
                    AIParamQuery paramQuery = tagOwnerField.ParamQuery;
                    // The field's best play pattern is used, because the caller supplies none.
                    List<int> castPlayPtn = tagOwnerField.BestPlayPtn;
                    // 常時効果
                    if (tag.CheckCondition(tagOwner, castPlayPtn, paramQuery, tagOwnerField, null, null) == false) {
                        continue;
                    }
                    AIFiltersOnlyArgument attackByLifeArg = tag.ArgumentExpressions as AIFiltersOnlyArgument;
                    // The filter's reference list is the owner's own side's in-play cards, chosen
                    // by IsAlly.
                    List<AIVirtualCard> inplayCards = !tagOwner.IsAlly ? tagOwnerField.EnemyInplayCards : tagOwnerField.AllyInplayCards;
                    if (tagOwnerField.CheckMatchTargetFiltering(skillTarget, inplayCards, attackByLifeArg.Filters, castPlayPtn, tagOwner, null) == true) {
                        // スキルターゲットが防御力を失う
                        skillTarget.AttackByLifeCount++;
                        return skillTarget.Life;
                    }
                }
            }
            return attack;
        }

    }
} // namespace Wizard
