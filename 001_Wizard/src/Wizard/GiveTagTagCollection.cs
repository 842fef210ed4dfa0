/*
 * Runs the owner's AIGiveTag arguments whose condition holds and whose timing equals the requested
 * one, so each caller passes the timing point it has reached.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class GiveTagTagCollection : TagCollection
    {
        public GiveTagTagCollection() : base() { }
        public GiveTagTagCollection(GiveTagTagCollection param) : base(param) { }

        public void ExecuteGiveTag(AIVirtualCard tagOwner, List<int> playPtn, AIScriptTokenArgType timing)
        {
            // A null owner or an empty collection does nothing.
            if (tagOwner == null || HasTag == false )
            {
                return;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, playPtn, query, field, null, null))
                {
                    if (tag.ArgumentExpressions is AIGiveTag)
                    {
                        var giveTag = tag.ArgumentExpressions as AIGiveTag;

                        // Tags with another timing are skipped, so each call runs only the tags
                        // for its own timing.
                        if (giveTag.TimingType == timing)
                        {
                            giveTag.Execute(tagOwner, field, playPtn, query, null, null);
                        }
                    }
                }
            }
        }
    }
}
