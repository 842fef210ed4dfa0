/*
 * Picks the emote a card shows at turn end from its AIEmoOnTurnEnd tags. It returns the first
 * non-negative id from a tag whose condition holds, with the side chosen by isOwnerTurn, or -1
 * when no tag gives one.
 */
namespace Wizard
{
    public class EmoOnTurnEndTagCollection : TagCollection
    {
        public EmoOnTurnEndTagCollection() : base() { }
        public EmoOnTurnEndTagCollection(EmoOnTurnEndTagCollection param) : base(param) { }

        public int GetEmoteId(AIVirtualCard tagOwner, bool isOwnerTurn)
        {
            if (HasTag == true)
            {
                var field = tagOwner.SelfField;
                var query = field.ParamQuery;
                // Conditions are checked against the empty play pattern, not against a candidate
                // pattern.
                var ptn = EnemyAI.EmptyPlayPtn;

                for (int i = 0; i < TagList.Count; ++i)
                {
                    var tag = TagList[i];
                    var arg = tag.ArgumentExpressions;

                    if (arg is AIEmoOnTurnEnd)
                    {
                        if (tag.CheckCondition(tagOwner, ptn, query, field, null, null))
                        {
                            var playEmoteOnTurnEnd = arg as AIEmoOnTurnEnd;
                            var emoteId = playEmoteOnTurnEnd.GetEmoteIdIfSideIsCorrect(isOwnerTurn);

                            // A negative id is skipped so that later tags can still supply an
                            // emote.
                            if (emoteId >= 0)
                            {
                                return emoteId;
                            }
                        }
                    }
                }
            }

            return -1;
        }
    }
}
