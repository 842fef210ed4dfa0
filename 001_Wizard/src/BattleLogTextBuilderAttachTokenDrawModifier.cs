/*
 * Describes an attached token draw modifier. It has the skill create the modifier and looks up
 * that card's name in the battle card master. It formats the multiply count through one template
 * and nests the result in another.
 */
using Wizard;
using Wizard.Battle.UI;
using static Wizard.Data;

public class BattleLogTextBuilderAttachTokenDrawModifier : BattleLogTextBuilderAttachSkill
{
	public override string BuildTextAttachSkill(SkillBase attachedSkill, bool isBuffText, bool isNow)
	{
		// The cast result is dereferenced directly, so this builder expects only
		// Skill_token_draw_modifier skills.
		Skill_token_draw_modifier tokenDrawSkill = attachedSkill as Skill_token_draw_modifier;
		TokenDrawModifier tokenDrawModifier = tokenDrawSkill.CreateTokenDrawModifier();
		string cardName = CardMaster.GetInstanceForBattle().GetCardParameterFromId(tokenDrawModifier.CardId).CardName;
		string count = Data.SystemText.Get("BattleLog_0041", new string[]
		{
			tokenDrawModifier.MultiplyCount.ToString()
		});
		return Data.SystemText.Get("BattleLog_0253", new string[]
		{
			cardName,
			count
		});
	}
}
