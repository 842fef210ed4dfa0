/*
 * Parses a bounce command in which every argument expression is passed to GetFilters, and the
 * result is kept as Filters.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class AIAttackBounce : AIScriptArgumentExpressions
    {
        public AIAttackBounce(string text) : base(text)
        {
        }
        
        public List<AIScriptTokenBase> Filters { get; private set; }

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);

            // トークンの種類でフィルタ分け
            Filters = this.GetFilters(_exprList);
        }
    }
}
