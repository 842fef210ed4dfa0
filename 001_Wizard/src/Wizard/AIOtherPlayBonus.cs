using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Filters of the hand cards the bonus applies to, then the bonus (the last argument), read for the tag owner.
    /// </summary>
    public class AIOtherPlayBonus : AIScriptArgumentExpressions
    {
        public AIOtherPlayBonus(string text)
            : base(text)
        {
        }

        public List<AIScriptTokenBase> Filters { get; private set; }
        private AIPolishConvertedExpression valueArg;

        protected override void InitExpressions(string text)
        {
            base.InitExpressions(text);
            if (_exprList.Count == 0)
            {
                Filters = new List<AIScriptTokenBase>();
                return;
            }
            Filters = GetFilters(_exprList.GetRange(0, _exprList.Count - 1));
            valueArg = _exprList[_exprList.Count - 1];
        }

        public float GetEvulateValue(AIVirtualCard tagOwner, List<int> playPtn)
        {
            return valueArg == null ? 0f : valueArg.EvalArg(tagOwner, playPtn, tagOwner.SelfField.ParamQuery, tagOwner.SelfField);
        }
    }
}
