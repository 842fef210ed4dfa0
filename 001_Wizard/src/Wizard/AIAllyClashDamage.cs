/*
 * Parses a clash-damage command. The last argument expression is the damage, and every expression
 * before it becomes a filter. GetDamage evaluates that damage against the owner's own field and
 * query, with the clash target supplied.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class AIAllyClashDamage : AIScriptArgumentExpressions
    {
        private AIPolishConvertedExpression _damageArg;

        private const int DAMAGE_ARG_INDEX = 1;

        public AIAllyClashDamage(string text) : base(text)
        {
        }

        public List<AIScriptTokenBase> Filters { get; private set; }
        
        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // 末尾はダメージなので、存在する前提で決め打ち（そもそも足りなかったら終了）
            this.Filters = this.GetFilters( (_exprList.GetRange(0, _exprList.Count - 1)) );
            // The damage is always taken from the end of the list, whatever the list's length.
            this._damageArg = _exprList[_exprList.Count - 1];
        }

        public Int32 GetDamage(AIVirtualCard tagOwner, List<int> playPtn, AIVirtualCard clashTarget)
        {
            // This gives 0 when no damage expression was stored.
            if (null == this._damageArg) return 0;
            return (Int32)this._damageArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField, null, clashTarget);
        }
    }
}
