/*
 * Picks an emote id for the end of a turn. It walks the policies in order, with the ally class as
 * owner and an empty play pattern. The first policy whose condition holds and whose argument gives
 * a non-negative id for the given side wins. If none does, the result is -1.
 */
namespace Wizard
{
    public class EmoOnTurnEndPolicyCollection : AIPolicyCollection
    {
        public EmoOnTurnEndPolicyCollection()
        {
        }

        public int GetEmoOnTurnEnd(AIVirtualField field, bool isAllyTurn)
        {
            if (HasPolicy)
            {
                AIVirtualCard tagOwner = field.AllyClass;
                System.Collections.Generic.List<int> playPtn = EnemyAI.EmptyPlayPtn;
                AIParamQuery query = field.ParamQuery;

                for (int i = 0; i < PolicyList.Count; i++)
                {
                    AIPolicyData policy = PolicyList[i];

                    if (policy.CheckCondition(tagOwner, playPtn, query, field))
                    {
                        // The argument is cast with as. A matching policy whose id is negative
                        // does not end the search; the loop moves on to the next policy.
                        AIEmoOnTurnEnd arg = (policy.Argument as AIEmoOnTurnEnd);
                        int eid = arg.GetEmoteIdIfSideIsCorrect(isAllyTurn);
                        if (eid >= 0)
                            return eid;
                    }
                }
            }

            return -1;
        }
    }
}
