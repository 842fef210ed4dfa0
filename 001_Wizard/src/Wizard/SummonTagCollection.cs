/*
 * Runs summon-damage effects. For each tag whose condition holds under the field's best play
 * pattern and whose argument is an AISummonDamage, it hands the summoned cards to that argument's
 * Execute.
 */
using System.Collections.Generic;
namespace Wizard
{
    public class SummonTagCollection : TagCollection
    {
        public SummonTagCollection() : base()
        {

        }

        public SummonTagCollection(SummonTagCollection param) : base(param)
        {

        }

        public void Execute(AIVirtualCard tagOwner, List<AIVirtualCard> summonCardList)
        {
            // This checks HasTag on this instance, unlike the sibling collections, which check the
            // owner's tags.
            if (HasTag)
            {
                var field = tagOwner.SelfField;
                var query = field.ParamQuery;
                // Conditions and effects both use the field's BestPlayPtn rather than a pattern
                // given by the caller.
                var playPtn = field.BestPlayPtn;
                for (int i = 0; i < TagList.Count; ++i)
                {
                    var tag = TagList[i];
                    if (tag.CheckCondition(tagOwner, playPtn, query, field) && tag.ArgumentExpressions is AISummonDamage)
                    {
                        var summonTag = tag.ArgumentExpressions as AISummonDamage;
                        summonTag.Execute(tagOwner, field, playPtn, query, summonCardList);
                    }
                }
            }
        }
    }
}
