/*
 * Ties an owner card to a list of skill preprocesses. The list reference is stored as given, so
 * later changes to it show here.
 */
using System.Collections.Generic;

public class ShieldInfo
{
	public List<SkillPreprocessBase> preProcesses;

	public BattleCardBase OwnerCard { get; private set; }

	public ShieldInfo(BattleCardBase card, List<SkillPreprocessBase> preProcesses)
	{
		this.OwnerCard = card;
		this.preProcesses = preProcesses;
	}
}
