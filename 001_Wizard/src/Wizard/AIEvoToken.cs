/*
 * Parses an evolve-triggered token effect made of leading filters, then a literal token id, then a
 * count. The first expression whose first token is an ID token marks where the filters end, so the
 * id and count are found by content rather than by fixed index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    public class AIEvoToken : AIScriptArgumentExpressions
    {
        private const int EvotTargetTypeIndex = 0;
        private const int TokenIdIndex = 1;
        private const int TokenCountIndex = 2;

        const int MinimumArgumentCount = 3;

        public AIEvoToken(string text) : base(text)
        {
        }

        public List<AIScriptTokenBase> Filters { get; private set; }
        public AIPolishConvertedExpression TokenId { get; private set; }
        public AIPolishConvertedExpression TokenCount { get; private set; }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // 少於3個就不指定卡片。
            if (_exprList.Count < MinimumArgumentCount)
            {
                return;
            }

            int argIndex = 0;
            AIPolishConvertedExpression token;

            // argIndex counts the expressions before the first ID token; with [f0, f1, id, count]
            // it stops at 2, so Filters are indexes 0 and 1, TokenId is index 2 and TokenCount is
            // index 3.
            for (int i = 0; i < _exprList.Count; i++)
            {
                token = _exprList[i];
                if (IsTokenIdArgument(token))
                {
                    break;
                }
                argIndex++;
            }

            Filters = GetFilters(_exprList.GetRange(0, argIndex));

            int indexOffset = argIndex;
            TokenId = _exprList[indexOffset++];
            TokenCount = _exprList[indexOffset++];
        }

        private bool IsTokenIdArgument(AIPolishConvertedExpression token)
        {
            return token.tokenList[0] is AIScriptIDToken;
        }

        public int GetTokenId()
        {
            // Reads the id with EvalID, without owner or field context.
            return TokenId.EvalID();
        }

        public int GetTokenCount(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard clashTarget = null)
        {
            // The count is evaluated on the owner's own field and parameter query, with the
            // optional clash target.
            return (int)TokenCount.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField, null, clashTarget);
        }
    }

} 
