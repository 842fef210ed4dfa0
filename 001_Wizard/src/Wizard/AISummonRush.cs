/*
 * Parses a summon-time argument. Every expression except the last is a filter, and the leading
 * token of the last expression gives RushTargetType.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    //  召喚時(#空白入力可フィルタ#)ンーリクラを得る
    public class AISummonRush : AIScriptArgumentExpressions
    {
        public List<AIScriptTokenBase> Filters
        {
            get;
            private set;
        }
        public AIScriptTokenArgType RushTargetType
        {
            get;
            private set;
        }

        private const int RushTargetArgIndexOffset = 1;
        private const int MinimumArgumentCount = 2;

        public AISummonRush(string text) : base(text)
        {
        }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            // With fewer than two expressions both properties keep their defaults, so Filters
            // stays null.
            if(_exprList.Count < 2)
            {
                return;
            }

            Filters = GetFilters(_exprList.GetRange(0, _exprList.Count - 1));

            // If the last expression does not start with an argument token, the type is NONE. For
            // example, three expressions give filters from indices 0–1 and the type from index 2.
            if(_exprList[_exprList.Count - 1].tokenList[0] is AIScriptArgumentToken)
            {
                AIScriptArgumentToken arg = (_exprList[_exprList.Count - 1].tokenList[0] as AIScriptArgumentToken);
                RushTargetType = arg.ArgumentType;
            }
            else
            {
                RushTargetType = AIScriptTokenArgType.NONE;
            }
        }
    }
}
