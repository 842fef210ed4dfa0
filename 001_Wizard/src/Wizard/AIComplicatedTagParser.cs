/*
 * Wraps AIPlayTag.EvalArg so that single arguments of a tag can be read by index.
 * ChoiceAndRandomParam evaluates the first four arguments of a choice-and-random tag once, when it
 * is constructed, and keeps them as token types. Later changes to the card or query do not update
 * an instance that already exists.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIComplicatedTagParser
    {
        public AIComplicatedTagParser()
        {
        }

        public float GetAIScriptTokenArgValueWithIndexDesignation(AIPlayTag tag, int argIndex, BattleCardBase tagOwner, AIParamQuery query)
        {
            // No play pattern is passed, and tagOwner is given again in the fourth position.
            return tag.EvalArg(tagOwner, null, query, tagOwner, argIndex);
        }

        public ChoiceAndRandomParam GetChoiceAndRandomParam(AIPlayTag choiceAndRandomTag, BattleCardBase card, List<int> playPtn, AIParamQuery query)
        {
            return new ChoiceAndRandomParam(choiceAndRandomTag, card, playPtn, query);
        }
    }

    public class ChoiceAndRandomParam
    {
        public ChoiceAndRandomParam(AIPlayTag choiceAndRandomTag, BattleCardBase card, List<int> playPtn, AIParamQuery query)
        {
            // Each float result is converted to the enum's integer value. Arguments 0 to 3 map in
            // order to select skill, select target range, random skill and random target range.
            SelectSkill      = (AIScriptTokenArgType)choiceAndRandomTag.EvalArg(card, playPtn, query, null, 0);
            SelectTargetRange = (AIScriptTokenArgType)choiceAndRandomTag.EvalArg(card, playPtn, query, null, 1);
            RandomSkill      = (AIScriptTokenArgType)choiceAndRandomTag.EvalArg(card, playPtn, query, null, 2);
            RandomTargetRange = (AIScriptTokenArgType)choiceAndRandomTag.EvalArg(card, playPtn, query, null, 3);
        }

        public AIScriptTokenArgType SelectSkill       { get; private set; }
        public AIScriptTokenArgType SelectTargetRange { get; private set; }
        public AIScriptTokenArgType RandomSkill       { get; private set; }
        public AIScriptTokenArgType RandomTargetRange { get; private set; }
    }
}
