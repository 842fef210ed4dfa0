using System.Collections.Generic;
using System.Linq;
using Wizard.Battle;

/// <summary>
/// Keeps the cards whose base card ID is one of the listed IDs ("=") or none of them ("!="). The IDs
/// are separated by ':'.
/// </summary>
public class SkillParameterIdFilter : ISkillCardFilter
{
    readonly string _optionText;
    readonly List<string> _ids;

    public SkillParameterIdFilter(string optionText, string idText)
    {
        _optionText = optionText;
        _ids = idText.Split(':').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
    }

    public IEnumerable<string> GetFilterId()
    {
        return _ids;
    }

    public string GetOptionText()
    {
        return _optionText;
    }

    public IEnumerable<IReadOnlyBattleCardInfo> Filtering(IEnumerable<IReadOnlyBattleCardInfo> cards, SkillOptionValue option)
    {
        bool isEqual = _optionText != SkillFilterCreator.NOTEQUAL;
        return cards.Where(c => _ids.Contains(c.BaseParameter.BaseCardId.ToString()) == isEqual);
    }
}
