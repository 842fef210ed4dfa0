/*
 * Computes a multiplying battle-bonus rate that the owner applies to a target card. The rate
 * starts at 1.0 and is multiplied by the value of each AIOtherBattleBonusRate tag whose condition
 * holds and whose filters match the target. For example, matching tags worth 1.5 and 2.0 give 3.0.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class EnemyBattleBonusRateTagCollection : TagCollection
    {
        public EnemyBattleBonusRateTagCollection() : base() { }
        public EnemyBattleBonusRateTagCollection(EnemyBattleBonusRateTagCollection param) : base(param) { }

        public float GetEnemyBattleBonusRate(AIVirtualCard tagOwner, AIVirtualCard targetCard, List<int> playPtn)
        {
            float enemyBattleBonusRate = 1.0f;

            // Returns the neutral rate 1.0 for a null or dead owner, for an owner whose own
            // EnemyBattleBonusRateTags collection is empty, or for a dead target. targetCard
            // itself is not null-checked.
            if (tagOwner == null || tagOwner.IsDead || !tagOwner.TagCollections.EnemyBattleBonusRateTags.HasTag || targetCard.IsDead)
            {
                return enemyBattleBonusRate;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            // The list the filters match against depends on the owner's side: an ally owner uses
            // the enemy class and in-play cards, any other owner uses the member list for the play
            // pattern.
            var tagOwnerCardList = tagOwner.IsAlly ? field.CardListSet.EnemyClassAndInplayCards : field.GetMemberCardList(playPtn);

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.ArgumentExpressions is AIOtherBattleBonusRate && tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    var enemyBattleBonusRateArg = tag.ArgumentExpressions as AIOtherBattleBonusRate;

                    if (field.CheckMatchTargetFiltering(targetCard, tagOwnerCardList, enemyBattleBonusRateArg.Filters, playPtn, tagOwner))
                    {
                        enemyBattleBonusRate *= enemyBattleBonusRateArg.GetEvulateValue(targetCard, playPtn);
                    }
                }
            }

            return enemyBattleBonusRate;
        }
    }
}
