/*
 * Builds one play-style policy from its raw asset in the constructor. ID and priority are copied,
 * the category and type names are parsed with fallbacks, the argument text goes to a parser class
 * chosen by type, and a nonblank condition is compiled. CheckCondition and EvalArg then evaluate
 * the condition and the first argument against a virtual field.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// One play-style policy: the class it applies to, its type, its parsed argument and its
    /// condition. An unknown type or category leaves Type as None and Category as ALL.
    /// </summary>
    public class AIPolicyData
    {
        public AIPolicyData(AIPolicyDataAsset asset)
        {
            // The asset's members are read with no null check, so a null asset throws here.
            ID = asset.ID;
            Priority = asset.Priority;

            AICategory category;
            // A null, blank or unmatched category falls back to ALL. TryParse is case-sensitive
            // and also accepts numeric text.
            Category = Enum.TryParse((asset.Category ?? string.Empty).Trim(), out category) ? category : AICategory.ALL;
            AIPolicyType type;
            Type = Enum.TryParse((asset.Type ?? string.Empty).Trim(), out type) ? type : AIPolicyType.None;

            string arg = asset.Arg ?? string.Empty;
            // The two emote policies share one parser. None and any unlisted type get the plain
            // splitter, so Argument is set on every path.
            switch (Type)
            {
                case AIPolicyType.LeaderLifeEvaluation:
                    Argument = new AILeaderLifeEvaluation(arg);
                    break;
                case AIPolicyType.EmoOnTurnEnd:
                case AIPolicyType.EmoOnTurnStart:
                    Argument = new AIEmoOnTurnEnd(arg);
                    break;
                case AIPolicyType.PlayBreak:
                    Argument = new AIPlayBreak(arg);
                    break;
                default:
                    Argument = new AIScriptArgumentExpressions(arg);
                    break;
            }
            string cond = asset.Cond != null ? asset.Cond.Trim() : string.Empty;
            // A blank condition becomes null, and CheckCondition then passes without evaluating
            // anything.
            Condition = cond.Length > 0 ? new AIPolishConvertedExpression(cond) : null;
        }

        public int ID { get; private set; }
        public int Priority { get; private set; }
        public AICategory Category { get; private set; }
        public AIPolicyType Type { get; private set; }
        public AIScriptArgumentExpressions Argument { get; private set; }
        public AIPolishConvertedExpression Condition { get; private set; }

        public bool CheckCondition(AIVirtualCard tagOwner, List<int> playPtn, AIParamQuery query, AIVirtualField field)
        {
            return Condition == null || Condition.EvalArg(tagOwner, playPtn, query, field) != 0f;
        }

        /// <summary>
        /// The value of the first argument.
        /// </summary>
        internal float EvalArg(AIVirtualCard tagOwner, List<int> playPtn, AIParamQuery query, AIVirtualField field)
        {
            // The constructor assigns Argument on every path, so only a missing expression needs
            // checking. No expressions gives 0.
            var expr = Argument.GetExpression(0);
            return expr != null ? expr.EvalArg(tagOwner, playPtn, query, field) : 0f;
        }
    }
}
