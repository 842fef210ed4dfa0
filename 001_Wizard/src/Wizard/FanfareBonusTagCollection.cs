/*
 * Sums a card's fanfare bonus from each tag whose condition holds for the play pattern, with no
 * truncation.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class FanfareBonusTagCollection : TagCollection
    {
        public FanfareBonusTagCollection() : base() { }
        public FanfareBonusTagCollection(FanfareBonusTagCollection param) : base(param) { }

        public float GetFanfareBonus(AIVirtualCard tagOwner, List<int> playPtn)
        {
            float fanfareBonus = 0f;

            // Returns 0 for a null or dead owner, an empty collection, or a card that
            // IsAccelerated reports for this pattern.
            if (tagOwner == null || tagOwner.IsDead || HasTag == false || tagOwner.IsAccelerated(playPtn) == true)
            {
                return fanfareBonus;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            // The field can also switch the bonus off for the whole pattern; that check runs
            // before any tag is evaluated.
            if (field.IsEnableIgnoreFanfareBonus(playPtn) == true)
            {
                return fanfareBonus;
            }

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    fanfareBonus += tag.EvalArg(tagOwner, playPtn, query, field, null, null);
                }
            }

            return fanfareBonus;
        }
    }
}
