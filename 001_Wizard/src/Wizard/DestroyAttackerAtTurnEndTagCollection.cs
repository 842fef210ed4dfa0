/*
 * Reports whether a card destroys its attacker at turn end: the answer is true as soon as any of
 * its tags passes its condition for the given play pattern.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class DestroyAttackerAtTurnEndTagCollection : TagCollection
    {
        public DestroyAttackerAtTurnEndTagCollection() : base() { }
        public DestroyAttackerAtTurnEndTagCollection(DestroyAttackerAtTurnEndTagCollection param) : base(param) { }

        public bool EnabledDestroyAttackerAtTurnEnd(AIVirtualCard tagOwner, List<int> playPtn)
        {
            // A null owner or an empty collection means the effect is off.
            if (tagOwner == null || HasTag == false)
            {
                return false;
            }

            var field = tagOwner.SelfField;

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, field.ParamQuery, field, null, null))
                {
                    // Only the condition matters here; the tag's argument is never evaluated.
                    return true;
                }
            }

            return false;
        }
    }
}
