/*
 * Applies the permanent attack and life changes from survived-buff tags to their owner.
 * SurvivedParamCollection calls it once per pending round.
 */
namespace Wizard
{
    public class SurvivedBuffTagCollection : TagCollection
    {
        public SurvivedBuffTagCollection() : base()
        {
        }

        public SurvivedBuffTagCollection(SurvivedBuffTagCollection param) : base(param)
        {
        }

        public void ApplySurvivedBuff(AIVirtualCard tagOwner, System.Collections.Generic.List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // The check reads the owner's SurvivedParams.SurvivedBuffs, not this instance.
            if(tagOwner == null || tagOwner.SurvivedParams.SurvivedBuffs == null || !tagOwner.SurvivedParams.SurvivedBuffs.HasTag)
            {
                return;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            for (int i = 0; i < TagList.Count; ++i)
            {
                var tag = TagList[i];
                if(tag.ArgumentExpressions is AISurvivedBuff && tag.CheckCondition(tagOwner, playPtn, query, field, tagTarget, clashTarget))
                {
                    var survivedBuff = tag.ArgumentExpressions as AISurvivedBuff;
                    // The false flag makes the change permanent. Both amounts come from the tag's
                    // argument, evaluated with the same play pattern, target and clash target as
                    // the condition.
                    tagOwner.ModifyAttack(survivedBuff.GetAttackBuff(tagOwner, playPtn, tagTarget, clashTarget), false);
                    tagOwner.ModifyLife(survivedBuff.GetLifeBuff(tagOwner, playPtn, tagTarget, clashTarget), false);
                }
            }
        }
    }
}
