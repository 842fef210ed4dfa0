/*
 * Defines the preprocess contract and a factory that maps one parsed key to a concrete preprocess.
 * Callers test IsRight (or IsRightPrePlay, which by default runs the same test) before the skill
 * starts, then call Start, which returns the visual effect for the step.
 */
using Wizard;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;

/// <summary>
/// A step a skill takes before it acts (pay play points, discard, reveal the card ...). It is also
/// a condition: the skill may start only when IsRight holds.
/// </summary>
public abstract class SkillPreprocessBase : ISkillConditionChecker
{
    public abstract bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false);

    /// <summary>
    /// Subclasses may override this for a different check before the card is played. The base only
    /// delegates to IsRight.
    /// </summary>
    public virtual bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
    {
        return IsRight(playerInfoPair, option, PreexecutionCheck);
    }

    public abstract VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption);

    /// <summary>
    /// The preprocess of one "name=value" text of a skill, null for an unknown name.
    /// </summary>
    public static SkillPreprocessBase Create(SkillBase skill, string text)
    {
        // The key chooses the class below, and the value is its argument.
        var info = SkillFilterCreator.ParseContent(text);
        var owner = skill.SkillPrm.ownerCard;
        switch (info.Key)
        {
            case "use_pp":
                // Numbers are evaluated with a null option, so any {variable} in them reads as 0.
                // For example, "use_pp=2" gives 2 and "use_pp=x" gives 0.
                return new SkillPreprocessUsePp(SkillOptionValue.ParseInt(info.Value, null));
            case "drop_hand_card":
                return new SkillPreprocessDropHandCard(info.Value);
            case "open_card":
                return new SkillPreprocessOpenCard(owner);
            case "random_array_index":
                return new SkillPreprocessRandomArrayIndex(owner, SkillOptionValue.ParseInt(info.Value, null));
            case "condition_check":
                return new SkillPreprocessConditionCheck(skill, info.Value);
            case "necromance":
                return new SkillPreprocessNecromance(SkillOptionValue.ParseInt(info.Value, null));
            case "once_per_turn":
                return new SkillPreprocessOncePerTurn(skill);
            case "turn_start_stop":
                return new SkillPreprocessTurnStartStop(info.Value);
            case "turn_end_stop":
                return new SkillPreprocessTurnEndStop(info.Value);
            case "in_play_period_of_time":
                return new SkillPreprocessInPlayPeriodOfTime(skill, SkillOptionValue.ParseInt(info.Value, null));
            case "destroy_tribe":
                // Tribe text is parsed with TribeType.NONE passed to ParseEnum as the fallback.
                return new SkillPreprocessDestroyTribe(SkillFilterCreator.ParseEnum(info.Value, CardBasePrm.TribeType.NONE));
            default:
                // Any unknown key returns null, so callers must check the result before using it.
                return null;
        }
    }
}
