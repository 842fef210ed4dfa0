namespace Wizard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Wizard.Battle;

    /// <summary>
    /// Keeps the cards whose current cost compares with the parameter text (a number or a formula of
    /// the skill's variables) as the operator says.
    /// </summary>
    public class SkillParameterCostFilter : ISkillCardFilter
    {
        readonly string _optionText;
        readonly string _parameterText;
        readonly Func<int, int, bool> _compareFunc;

        public SkillParameterCostFilter(string optionText, string parameterText)
        {
            _optionText = optionText;
            _parameterText = parameterText;
            _compareFunc = SkillCompareFuncCreator.Create(optionText);
        }

        public string GetParameterOptionText()
        {
            return _optionText;
        }

        public string GetParameterText()
        {
            return _parameterText;
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            int value = SkillOptionValue.ParseInt(_parameterText, option);
            return cards.Where(c => _compareFunc(c.Cost, value));
        }
    }
}
