/*
 * Sums the play bonus the owner adds to a target card, counting each AIOtherPlayBonus tag whose
 * filters match the target and whose condition holds. For example, two matching tags worth 2 and 1
 * give 3.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class EnemyPlayBonusTagCollection : TagCollection
    {
        public EnemyPlayBonusTagCollection() : base() { }
        public EnemyPlayBonusTagCollection(EnemyPlayBonusTagCollection param) : base(param) { }

        public float GetEnemyPlayBonus(AIVirtualCard tagOwner, AIVirtualCard targetCard, List<int> playPtn)
        {
            // targetCard is dereferenced here without a null check, after the owner checks.
            if (tagOwner == null || tagOwner.IsDead || !tagOwner.TagCollections.EnemyPlayBonusTags.HasTag || targetCard.IsDead)
            {
                return 0f;
            }

            float playBonus = 0f;
            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.ArgumentExpressions is AIOtherPlayBonus)
                {
                    var playBonusArg = tag.ArgumentExpressions as AIOtherPlayBonus;

                    // Filters match the target against the ally hand cards. The filter test runs
                    // before the tag condition, so a target that fails the filters never has its
                    // condition evaluated.
                    if (field.CheckMatchTargetFiltering(targetCard, field.AllyHandCards, playBonusArg.Filters, playPtn, tagOwner))
                    {
                        if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                        {
                            playBonus += playBonusArg.GetEvulateValue(targetCard, playPtn);
                        }
                    }
                }
            }

            return playBonus;
        }
    }
}
