using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The cost change of a network battle: the result comes from the server, the effect is the same.
/// </summary>
public class NetworkSkill_cost_change : Skill_cost_change
{
	public NetworkSkill_cost_change(SkillParameter skillPrm, string option) : base(skillPrm, option) { }
}
