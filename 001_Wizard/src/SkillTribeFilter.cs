/*
 * Card filter that sorts cards by tribe: with the NOTEQUAL option text it drops cards of the
 * stored tribe, and otherwise it keeps only those cards.
 */
using Wizard;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;
using Wizard;

/// <summary>
/// Keeps the cards of one tribe ("=") or of every other tribe ("!=").
/// </summary>
public class SkillTribeFilter : ISkillCardFilter
{
    public readonly CardBasePrm.TribeType _type;
    readonly string _optionText;

    public SkillTribeFilter(string optionText, CardBasePrm.TribeType type)
    {
        _optionText = optionText;
        _type = type;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        // Any text other than NOTEQUAL, including null, means equality.
        bool isEqual = _optionText != SkillFilterCreator.NOTEQUAL;
        return cards.Where(c => (c.Tribe == _type) == isEqual);
    }
}
