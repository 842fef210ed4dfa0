/*
 * Checks a skill's condition string before the skill runs. The constructor only reports an error
 * if the condition contains IsMission. It turns a condition that begins with '{' into a
 * variable-compare filter. IsRight evaluates those filters only in a pre-execution check, after
 * filling the skill's option value through SetupOptionValue with no processor. Start plays
 * nothing.
 */
using System.Linq;
using Wizard;
using Wizard.Battle.View.Vfx;

/// <summary>効果条件判定用Preprocess</summary>
public class SkillPreprocessConditionCheck : SkillPreprocessBase
{
    private readonly ConditionSkillFilterCollection _filter;
    private readonly SkillBase _skill;

    public SkillPreprocessConditionCheck(SkillBase skill, string condition)
    {
        _skill = skill;
        _filter = new ConditionSkillFilterCollection();

        // IsMissionは旧フェーズ管理なので、条件に設定されている場合は例外
        // とはいえ、ここで例外を出しても保存されているnamイベントには影響ないはずなので、ログの表示だけ
        if (condition.Contains("IsMission"))
        {
            nn.debug.FatalErrorLog.Write(ResultCode.SYSTEM_FAILED_LOADING,
                "unauthorized condition element is set for " + skill.SkillPrm.baseEffectId,
                new LocalizeDataBase("ERROR_BACK_TO_TITLE_TIME_TO_SLEEP_BY_NARRATIVE_STOP_ANIMATION")
            );
            nn.diag.AssertMessage.Always("The element used in the condition cannot be used because it is mapped to the turn procedure.");
        }
        

        // Only a condition starting with '{' adds a filter. First throws on an empty string, so
        // the condition must be non-empty.
        if (condition.First() == '{')
        {
            _filter.VariableCompareFilter.Add(new SkillVariableComareFilter(condition));
        }
    }

    public override bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option,
        bool PreexecutionCheck = false)
    {
        // Outside the pre-execution check the condition is not evaluated and always passes.
        if (PreexecutionCheck)
        {
            SkillProcessor addPrePostApply = null;
            SkillCollectionBase.SetupOptionValue(_skill.OptionValue, playerInfoPair, addPrePostApply,
                _skill.SkillPrm.ownerCard, option, false);
            // All returns true on an empty filter list, so a condition without a leading '{'
            // passes here too.
            return _filter.VariableCompareFilter.All(s => s.Filtering(_skill.OptionValue));
        }

        return true;
    }

    public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor,
        SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
    {
        return NullVfx.GetInstance();
    }
}
