/*
 * Totals the damage dealt before an engagement with clashTarget, summing the truncated argument of
 * each tag whose condition holds with that target passed in.
 */
namespace Wizard
{
    public class EngagePreDamageTagCollection : TagCollection
    {
        public EngagePreDamageTagCollection() : base() { }
        public EngagePreDamageTagCollection(EngagePreDamageTagCollection param) : base(param) { }

        public int GetEngagePreDamage(AIVirtualCard tagOwner, AIVirtualCard clashTarget)
        {
            int engagePreDamage = 0;

            // A clash target is required; a null target, a null owner or an empty collection gives
            // 0.
            if (tagOwner == null || clashTarget == null || HasTag == false )
            {
                return engagePreDamage;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;


            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.CheckCondition(tagOwner, field.BestPlayPtn, query, field, null, clashTarget))
                {
                    // The target goes to both the condition and the argument, so each of them can
                    // depend on it.
                    engagePreDamage += (int)tag.EvalArg(tagOwner, field.BestPlayPtn, query, field, null, clashTarget);
                }
            }

            return engagePreDamage;
        }
    }
}
