using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// Filters of the cards the rate applies to, then the rate (the last argument), read for the target card.
    /// </summary>
    public class AIOtherBattleBonusRate : AIScriptArgumentExpressions
    {
        public AIOtherBattleBonusRate(string text)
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

        public float GetEvulateValue(AIVirtualCard targetCard, List<int> playPtn)
        {
            return valueArg == null ? 0f : valueArg.EvalArg(targetCard, playPtn, targetCard.SelfField.ParamQuery, targetCard.SelfField);
        }
    }
}
