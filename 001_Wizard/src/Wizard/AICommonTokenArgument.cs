/*
 * Turns a two-expression argument, a token id and then a count, into a list of token ids for the
 * simulation. GetTokenIds resolves the id either as a literal id or through the SELF argument,
 * then repeats it as many times as the count expression evaluates to.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class AICommonTokenArgument : AIScriptArgumentExpressions
    {
        protected AIPolishConvertedExpression tokenId;
        protected AIPolishConvertedExpression tokenCount;

        const int TOKEN_ID_INDEX = 0;
        const int TOKEN_COUNT_INDEX = 1;


        const int ArgumentCountLimitMin = 2;

        public AICommonTokenArgument(string text)
            : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // With fewer than two expressions, both fields stay null.
            if (_exprList.Count < 2)
            {
                return;
            }

            tokenId = _exprList[0];
            tokenCount = _exprList[1];
        }

        public List<int> GetTokenIds(AIVirtualCard tagOwner, List<int> playPtn)
        {
            List<int> tokens = new List<int>();
            int tokenId = -1;

            AIVirtualField field = tagOwner.SelfField;
            AIParamQuery query = field.ParamQuery;

            // A literal id token is read directly; anything else is evaluated and cast to an
            // argument type, and only SELF resolves, to the owner's base card id.
            if (this.tokenId.tokenList[0] is AIScriptIDToken)
            {
                tokenId = this.tokenId.EvalID();
            }
            else
            {
                AIScriptTokenArgType tokenType = (AIScriptTokenArgType)(int)this.tokenId.EvalArg(tagOwner, playPtn, query, field);
                switch (tokenType)
                {
                    case AIScriptTokenArgType.SELF:
                        tokenId = tagOwner.BaseCard.BaseParameter.BaseCardId;
                        break;
                    default:
                        break;
                }

            }

            // An unresolved id yields an empty list without evaluating the count.
            if (tokenId == -1)
            {
                return tokens;
            }

            int countValue = (int)this.tokenCount.EvalArg(tagOwner, playPtn, query, field);

            // A count of 3 gives three copies of the same id; a count of zero or less gives an
            // empty list.
            for (int i = 0; i < countValue; i++)
            {
                tokens.Add(tokenId);
            }

            return tokens;
        }
    }

} 
