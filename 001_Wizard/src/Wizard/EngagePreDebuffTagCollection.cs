/*
 * Totals a card's pre-engage debuff, adding the truncated value of each tag whose condition holds
 * under the field's best play pattern.
 */
namespace Wizard
{
    public class EngagePreDebuffTagCollection : TagCollection
    {
        public EngagePreDebuffTagCollection() : base() { }
        public EngagePreDebuffTagCollection(EngagePreDebuffTagCollection param) : base(param) { }

        public int GetEngagePreDebuff(AIVirtualCard tagOwner)
        {
            int engagePreDebuff = 0;

            // Returns 0 for a null owner or an empty collection; the owner may be dead.
            if (tagOwner == null || HasTag == false )
            {
                return engagePreDebuff;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;


            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, field.BestPlayPtn, query, field, null, null))
                {
                    // Truncation happens per tag, so values of 0.5 and 0.5 add up to 0.
                    engagePreDebuff += (int)tag.EvalArg(tagOwner, field.BestPlayPtn, query, field, null, null);
                }
            }

            return engagePreDebuff;
        }
    }
}
