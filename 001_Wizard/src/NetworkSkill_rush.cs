using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Rush in a network battle: the result comes from the server, the effect is the same.
/// </summary>
public class NetworkSkill_rush : Skill_rush
{
	public NetworkSkill_rush(SkillParameter skillPrm, string option) : base(skillPrm, option) { }
}
