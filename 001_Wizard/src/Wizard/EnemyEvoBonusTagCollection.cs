/*
 * Sums the evolution bonus from the owner's AIOtherEvoBonus tags whose conditions hold for the
 * play pattern; tags with other argument types are ignored.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class EnemyEvoBonusTagCollection : TagCollection
    {
        public EnemyEvoBonusTagCollection() : base() { }
        public EnemyEvoBonusTagCollection(EnemyEvoBonusTagCollection param) : base(param) { }

        public float GetEnemyEvoBonus(AIVirtualCard tagOwner, List<int> playPtn)
        {
            // Null or dead owners, and owners whose EnemyEvoBonusTags collection is empty, give 0.
            if (tagOwner == null || tagOwner.IsDead || !tagOwner.TagCollections.EnemyEvoBonusTags.HasTag)
            {
                return 0f;
            }

            float evoBonus = 0f;
            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.ArgumentExpressions is AIOtherEvoBonus)
                {
                    var evoBonusArg = tag.ArgumentExpressions as AIOtherEvoBonus;

                    if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                    {
                        // The value is evaluated for the owner itself; no target card is involved.
                        evoBonus += evoBonusArg.GetEvaluateValue(tagOwner, playPtn);
                    }
                }
            }

            return evoBonus;
        }
    }
}
