using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Helpers of "choose" skills: the user picks among cards shown in the middle of the field.
/// </summary>
public static class ChoiceUtility
{
	/// <summary>
	/// How many of the shown cards the user picks.
	/// </summary>
	public static int GetNumberOfCardsToSelect(SkillBase skill)
	{
		var select = skill.ApplySelectFilter;
		return select == null ? 0 : System.Math.Max(1, select.CalcCount(skill.OptionValue));
	}

	/// <summary>
	/// The shown cards stop their effects and disappear.
	/// </summary>
	public static void StopChoiceEffects(IEnumerable<BattleCardBase> choiceCards)
	{
		if (choiceCards == null)
		{
			return;
		}
		foreach (var card in choiceCards.Where(c => c != null && c.BattleCardView != null && c.BattleCardView.GameObject != null))
		{
			card.BattleCardView.GameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The choice of an evolve was cancelled: the shown cards go away.
	/// </summary>
	public static void PlayCancelEvolveChoiceAnimation(IEnumerable<BattleCardBase> choiceCards, BattleMgrBase battleMgr)
	{
		var cards = choiceCards == null ? new List<BattleCardBase>() : choiceCards.ToList();
		battleMgr.VfxMgr.RegisterImmediateVfx(InstantVfx.Create(() => StopChoiceEffects(cards)));
	}

	/// <summary>
	/// The picked card is played in place of the card that offered the choice: it takes that card's
	/// place on the way to the field.
	/// </summary>
	public static void SetupActingChoiceCardToBePlayedFromQueue(BattleCardBase actCard, BattleCardBase transformCard, BattlePlayer battlePlayer)
	{
		if (actCard.BattleCardView == null || transformCard.BattleCardView == null || actCard.BattleCardView.GameObject == null || transformCard.BattleCardView.GameObject == null)
		{
			return;
		}
		transformCard.BattleCardView.GameObject.transform.position = actCard.BattleCardView.GameObject.transform.position;
		transformCard.BattleCardView.GameObject.SetActive(true);
	}
}
