/*
 * Yields the cards whose HasSpellCharge matches the constructor's operator: "=" keeps spell-charge
 * cards and "!=" keeps the others. The operator text is also exposed unchanged through
 * GetOptionParameter.
 */
namespace Wizard
{
    using Wizard.Battle;
    using System.Collections.Generic;

    public class SkillAbilitySpellChargeFilter : ISkillCardFilter
    {
        private readonly string _parameterOptionText;

        public SkillAbilitySpellChargeFilter(string optionText)
        {
            _parameterOptionText = optionText;
        }

        public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
        {
            bool hasSpellCharge;

            if (_parameterOptionText == "=")
            {
                hasSpellCharge = true;
            }
            else if (_parameterOptionText == "!=")
            {
                hasSpellCharge = false;
            }
            else
            {
                // Any other operator, null included, yields nothing. The check runs when
                // enumeration starts, not at construction.
                yield break;
            }

            foreach (var card in cards)
            {
                if (card.HasSpellCharge == hasSpellCharge)
                {
                    yield return (card);
                }
            }
        }

        /// <summary>
        /// Returns the stored operator text exactly as passed in, without validation; it may be a
        /// value that Filtering rejects.
        /// </summary>
        public string GetOptionParameter()
        {
            return _parameterOptionText;
        }
    }
}
