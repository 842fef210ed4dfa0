/*
 * Works out which tokens a card's AIEvoToken tags summon on evolution. ApplyEvoToken collects
 * token ids from tags whose condition holds and whose filters match the evolving card, then
 * summons them on the owner's side in one call. GetEvoTokenIds returns the same kind of list
 * without matching an evolving card and without summoning anything. Each tag adds its token id as
 * many times as its count.
 */
using System.Collections.Generic;
using Cute;

namespace Wizard
{
    public class EvoTokenTagCollection : TagCollection
    {
        public EvoTokenTagCollection() : base() { }
        public EvoTokenTagCollection(EvoTokenTagCollection param) : base(param) { }

        public void ApplyEvoToken(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard evoCard, AIVirtualCard clashTarget = null)
        {
            // The gate reads tagOwner.EvoTokenTags, not this instance's own flag.
            if (tagOwner == null || tagOwner.EvoTokenTags == null || tagOwner.EvoTokenTags.HasTag == false || evoCard == null)
            {
                return;
            }

            // Only evolutions on the owner's own side trigger tokens.
            if (tagOwner.IsAlly != evoCard.IsAlly)
            {
                return;
            }

            var field = tagOwner.SelfField;
            var query = field.ParamQuery;
            var tokenIds = new List<int>();

            for(int i=0; i < TagList.Count; ++i)
            {
                var tag = this.TagList[i];

                if (tag.ArgumentExpressions is AIEvoToken && tag.CheckCondition(tagOwner, playPtn, query, field, null, clashTarget))
                {
                    var evoTokenArg = tag.ArgumentExpressions as AIEvoToken;

                    // clashTarget is forwarded to both the filter check and the count, so either
                    // can depend on the clash.
                    if (!field.CheckMatchTargetFiltering(evoCard, null, evoTokenArg.Filters, playPtn, tagOwner, clashTarget))
                    {
                        continue;
                    }

                    var tokenId = evoTokenArg.GetTokenId();
                    var tokenCount = evoTokenArg.GetTokenCount(tagOwner, playPtn, clashTarget);

                    // A count of 0 or less adds nothing; a count of 3 adds the id three times, for
                    // example [7, 7, 7].
                    for(int j=0; j < tokenCount; ++j)
                    {
                        tokenIds.Add(tokenId);
                    }
                }
            }

            // Summoning happens once with the full list and is skipped when no tag added a token.
            if (0 < tokenIds.Count)
            {
                field.summonTokenOnVirtualField(tokenIds, tagOwner, tagOwner.IsAlly);
            }
        }

        public List<int> GetEvoTokenIds(AIVirtualCard card, List<int> playPtn, AIVirtualCard clashTarget = null)
        {
            // Always returns a list, which is empty when no tag applies; card is dereferenced, so
            // it must not be null.
            var tokenIds = new List<int>();

            var field = card.SelfField;
            var query = field.ParamQuery;

            // Unlike ApplyEvoToken, this method has no HasTag or side check, only a null check on
            // TagList.
            if (TagList != null)
            {
                for (int i = 0; i < TagList.Count; ++i)
                {
                    var tag = this.TagList[i];

                    if (tag.ArgumentExpressions is AIEvoToken && tag.CheckCondition(card, playPtn, query, field, null, clashTarget))
                    {
                        var evoTokenArg = tag.ArgumentExpressions as AIEvoToken;
                        var tokenId = evoTokenArg.GetTokenId();
                        var tokenCount = evoTokenArg.GetTokenCount(card, playPtn, clashTarget);

                        for (int j = 0; j < tokenCount; ++j)
                        {
                            tokenIds.Add(tokenId);
                        }
                    }
                }
            }

            return tokenIds;
        }
    }
}
