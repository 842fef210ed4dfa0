/*
 * Summons tokens when the owner survives. It gathers token ids from each AISurvivedToken tag whose
 * condition holds and summons them all onto the owner's field, on the owner's side.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class SurvivedTokenTagCollection : TagCollection
    {
        public SurvivedTokenTagCollection() : base()
        {
        }

        public SurvivedTokenTagCollection(SurvivedTokenTagCollection param) : base(param)
        {
        }

        public void ApplySurvivedToken(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            // The check reads the owner's SurvivedParams.SurvivedTokens, not this instance.
            if (tagOwner == null || tagOwner.SurvivedParams.SurvivedTokens == null || !tagOwner.SurvivedParams.SurvivedTokens.HasTag)
            {
                return;
            }

            tagOwner.SelfField.summonTokenOnVirtualField(GetSurvivedTokenIds(tagOwner, playPtn, tagTarget, clashTarget), tagOwner, tagOwner.IsAlly);
        }

        /// <summary>
        /// Ids are joined in tag order and duplicates are kept. For example, two tags that each
        /// give [5] produce [5, 5]. The method returns an empty list when TagList is null or no tag
        /// qualifies. It is public, so the ids can be read without summoning anything.
        /// </summary>
        public List<int> GetSurvivedTokenIds(AIVirtualCard tagOwner, List<int> playPtn = null, AIVirtualCard tagTarget = null, AIVirtualCard clashTarget = null)
        {
            var returnList = new List<int>();

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;

            if (TagList != null)
            {
                for (int i = 0; i < TagList.Count; ++i)
                {
                    var tag = TagList[i];
                    if (tag.ArgumentExpressions is AISurvivedToken && tag.CheckCondition(tagOwner, playPtn, query, field, tagTarget, clashTarget))
                    {
                        var survivedToken = tag.ArgumentExpressions as AISurvivedToken;
                        returnList.AddRange(survivedToken.GetTokenIds(tagOwner, playPtn));
                    }
                }
            }

            return returnList;
        }
    }
}
