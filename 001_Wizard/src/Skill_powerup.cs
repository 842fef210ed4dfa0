/*
 * Changes the targets' attack and life and can reverse the change. Start plays the skill effect,
 * applies add_offense and add_life to each target and records both values per target, attack as a
 * number and life as text. Stop applies the negated records only when OnResidentStart or
 * OnHandResidentStart is non-zero, then clears them.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Raises the targets' attack by "add_offense" and life by "add_life" (a negative number lowers
/// them); a lasting skill takes the raise back when it stops.
/// </summary>
public class Skill_powerup : SkillBase
{
    public Skill_powerup(SkillParameter skillPrm, string option) : base(skillPrm, option) { }

    public int AddOffense { get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_offense); } }
    public int AddLife { get { return OptionValue.GetInt(SkillFilterCreator.ContentKeyword.add_life); } }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        int offense = AddOffense;
        int life = AddLife;
        var result = VfxWithLoadingSequential.Create();
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, parameter.targetCards));
        foreach (var target in parameter.targetCards.ToList())
        {
            result.RegisterToMainVfx(target.AddParameter(offense, life));
            // Life is kept in the string slot as text and parsed back by Stop.
            buffInfoContainer.Add(new BuffInfoContainer(target, null, offense, life.ToString()));
        }
        return result;
    }

    public override VfxWithLoading Stop()
    {
        var result = ParallelVfxPlayer.Create();
        if (OnResidentStart != 0 || OnHandResidentStart != 0)
        {
            foreach (var container in buffInfoContainer)
            {
                // A +2/+1 record becomes AddParameter(-2, -1).
                result.Register(container._targetCard.AddParameter(-container._intValue, -int.Parse(container._stringValue)));
            }
        }
        buffInfoContainer.Clear();
        base.Stop();
        return VfxWithLoading.Create(result);
    }
}
