/*
 * Evaluates and applies quick-giving tags. GetPlayBonus sums the quick-play bonus for playCard
 * over every tag whose condition holds. ExecuteGiveQuick tries the same tags in order on the
 * receiver and stops at the first that reports success. Both cast each tag's argument to
 * AIGiveQuick without a type check.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class GiveQuickTagCollection : TagCollection
    {
        public GiveQuickTagCollection() : base() { }
        public GiveQuickTagCollection(GiveQuickTagCollection param) : base(param) { }

        public float GetPlayBonus(AIVirtualCard playCard, AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn)
        {
            float bestPlayBonus = 0f;

            // The field and the play pattern come from the caller, not from tagOwner.SelfField.
            if (HasTag == true)
            {
                for(int i=0; i < TagList.Count; ++i)
                {
                    if (TagList[i].CheckCondition(tagOwner, playPtn, field.ParamQuery, field, null, null))
                    {
                        var giveQuickArg = TagList[i].ArgumentExpressions as AIGiveQuick;

                        bestPlayBonus += giveQuickArg.GetQuickPlayBonus(playCard, field, playPtn, tagOwner);
                    }
                }
            }

            return bestPlayBonus;
        }

        public bool ExecuteGiveQuick(AIVirtualCard receiver, AIVirtualCard tagOwner, AIVirtualField field, List<int> playPtn)
        {
            if (HasTag == true)
            {
                for(int i=0; i < TagList.Count; ++i)
                {
                    if (TagList[i].CheckCondition(tagOwner, playPtn, field.ParamQuery, field, null, null))
                    {
                        var giveQuickArg = TagList[i].ArgumentExpressions as AIGiveQuick;

                        // Later tags are tried only if the earlier ones fail to give quick.
                        if(giveQuickArg.GiveQuick(receiver, field, playPtn, tagOwner))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
