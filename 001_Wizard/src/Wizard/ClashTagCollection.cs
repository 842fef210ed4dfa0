/*
 * Holds a card's clash tags and either runs them or queries them when the card clashes with a
 * target. AddTag and Clear keep the flags HasClashDestroy and HasClashDamage in step with the tag
 * list, so the damage queries can skip the scan when no ClashDamage tag was ever added. Execute
 * runs every tag whose condition holds against the owner's own field, its best play pattern and
 * the clash target. The two damage queries look only at ClashDamage tags and cast their arguments
 * to AIClashDamage.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class ClashTagCollection : TagCollection
    {
        /// <summary>
        /// Raised by AddTag when a ClashDestroy tag is added, reset by Clear, and carried over by
        /// the copy constructor.
        /// </summary>
        public bool HasClashDestroy { get; private set; }
        public bool HasClashDamage { get; private set; }

        public ClashTagCollection() : base()
        {
            this.HasClashDestroy = false;
            this.HasClashDamage = false;
        }

        public ClashTagCollection(ClashTagCollection param) : base(param)
        {
            this.HasClashDestroy = param.HasClashDestroy;
            this.HasClashDamage = param.HasClashDamage;
        }

        public void Execute(AIVirtualCard tagOwner, AIVirtualCard clashTarget)
        {
            if (HasTag == true)
            {
                // tagOwner is dereferenced without a null check, so callers must pass a card whose
                // SelfField is set.
                var tagOwnerField = tagOwner.SelfField;

                for (int i = 0; i < TagList.Count; ++i)
                {
                    if (TagList[i].CheckCondition(tagOwner, tagOwnerField.BestPlayPtn, tagOwnerField.ParamQuery, tagOwnerField, null, clashTarget))
                    {
                        TagList[i].ArgumentExpressions.Execute(tagOwner, tagOwnerField, tagOwnerField.BestPlayPtn, tagOwnerField.ParamQuery, null, clashTarget);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first ClashDamage tag whose condition holds and whose argument
        /// reports that another attacker will be killed. The condition is checked with a null play
        /// pattern, while the kill check uses field.BestPlayPtn.
        /// </summary>
        public bool IsDamageKillOtherAllyAttacker(AIVirtualCard tagOwner, AIVirtualCard clashTarget, List<AIVirtualCard> restAttackers, AIVirtualField field)
        {
            if (HasClashDamage == true)
            {
                for (int i = 0; i < TagList.Count; ++i)
                {
                    var tag = TagList[i];

                    if (tag.Type != AIPlayTagType.ClashDamage)
                    {
                        continue;
                    }

                    if (tag.CheckCondition(tagOwner, null, field.ParamQuery, field, null, clashTarget))
                    {
                        var clashDamage = tag.ArgumentExpressions as AIClashDamage;

                        if (clashDamage.WillOtherAttackerbeKilled(tagOwner, clashTarget, restAttackers, field, field.BestPlayPtn))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Sums the expected damage of every ClashDamage tag without checking tag conditions. For
        /// example, two tags expecting 2 and 3 give 5; the result is 0 when HasClashDamage is
        /// false.
        /// </summary>
        public int GetClashDamageExpectation(AIVirtualCard tagOwner)
        {
            int dmgExpectation = 0;

            if (HasClashDamage == true)
            {
                for (int i = 0; i < TagList.Count; ++i)
                {
                    var tag = TagList[i];

                    if (tag.Type != AIPlayTagType.ClashDamage)
                    {
                        continue;
                    }

                    var clashDamage = tag.ArgumentExpressions as AIClashDamage;
                    var field = tagOwner.SelfField;
                    var query = field.ParamQuery;
                    var ptn = field.BestPlayPtn;

                    dmgExpectation += clashDamage.GetClashDamageExpectation(tagOwner, field, query, ptn);
                }
            }

            return dmgExpectation;
        }

        /// <summary>
        /// The base list is updated first, then the flag for the tag's type is raised. Flags are
        /// never lowered here, only by Clear.
        /// </summary>
        public override void AddTag(AIPlayTag tag)
        {
            base.AddTag(tag);

            if (tag.Type == AIPlayTagType.ClashDestroy)
                this.HasClashDestroy = true;
            if (tag.Type == AIPlayTagType.ClashDamage)
                this.HasClashDamage = true;
        }

        public override void Clear()
        {
            base.Clear();

            this.HasClashDestroy = false;
            this.HasClashDamage = false;
        }
    }
}
