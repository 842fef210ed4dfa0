/*
 * Totals a card's pre-engage buff, adding the truncated value of each tag whose condition holds
 * under the field's best play pattern.
 */
namespace Wizard
{
    public class EngagePreBuffTagCollection : TagCollection
    {
        public EngagePreBuffTagCollection() : base() { }
        public EngagePreBuffTagCollection(EngagePreBuffTagCollection param) : base(param) { }

        public int GetEngagePreBuff(AIVirtualCard tagOwner)
        {
            int engagePreBuff = 0;

            // A null owner or an empty collection returns 0; a dead owner is not excluded.
            if (tagOwner == null || HasTag == false )
            {
                return engagePreBuff;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;


            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                // The field's BestPlayPtn is used instead of a pattern from the caller, so the
                // result follows whatever pattern the field currently holds as best.
                if (tag.CheckCondition(tagOwner, field.BestPlayPtn, query, field, null, null))
                {
                    engagePreBuff += (int)tag.EvalArg(tagOwner, field.BestPlayPtn, query, field, null, null);
                }
            }

            return engagePreBuff;
        }
    }
}
