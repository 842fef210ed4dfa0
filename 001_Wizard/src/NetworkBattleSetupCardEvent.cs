using System.Linq;
using Wizard;
using Wizard.Battle;

/// <summary>
/// Sets up each card's skills for a network battle: a skill whose result this client cannot know
/// (random, or acting on hidden cards of the opponent) is marked so that its result is taken from
/// the server.
/// </summary>
public class NetworkBattleSetupCardEvent
{
	/// <summary>
	/// Which skills pick among cards (random or the user's choice).
	/// </summary>
	protected static class RegisterFilter
	{
		public static bool IsFilterCard(SkillBase skill)
		{
			return skill.ApplySelectFilter is SkillRandomSelectFilter || skill.ApplySelectFilter is SkillCostNoDuplicationRandomSelectFilter
				|| skill.ApplySelectFilter is SkillIdNoDuplicationRandomSelectFilter;
		}

		/// <summary>
		/// Whether the skill looks at the whole hand of the opponent.
		/// </summary>
		public static bool IsHandAllSelect(SkillBase skill)
		{
			return skill.ApplyingTargetFilter is SkillTargetHandFilter && skill.ApplyBattlePlayerFilter is OpponentBattlePlayerFilter;
		}

		public static bool IsFilterCardUnapproved(SkillBase skill, bool isWatch)
		{
			return IsFilterCard(skill) && (isWatch || !skill.SkillPrm.ownerCard.IsPlayer);
		}
	}

	/// <summary>
	/// Which skills act on cards whose identity is hidden (deck, the opponent's hand).
	/// </summary>
	protected static class RegisterValidate
	{
		public static bool IsValidateCard(SkillBase skill)
		{
			return skill.ApplyingTargetFilter is SkillTargetDeckFilter || skill.ApplyingTargetFilter is SkillTargetDeckSelfFilter
				|| RegisterFilter.IsHandAllSelect(skill);
		}
	}

	/// <summary>
	/// Which skill conditions this client can check by itself.
	/// </summary>
	protected static class RegisterSkillConditionCheck
	{
		public static bool IsSkillConditionCheck(SkillBase skill, bool isKnownOwner, bool isPrePlay)
		{
			return isKnownOwner || !skill.ConditionFilterCollection.VariableCompareFilter.Any(f => f.Lhs.Contains("hand") || f.Lhs.Contains("deck"));
		}

		/// <summary>
		/// Whether the skill counts cards this client cannot see.
		/// </summary>
		public static bool DoesSkillUsePrivateCount(SkillBase skill, bool isKnownOwner, bool isPrePlay)
		{
			return !isKnownOwner && SkillOptionValue.IsContainVariableValue(skill.OptionValue.Text)
				&& (skill.OptionValue.Text.Contains("hand") || skill.OptionValue.Text.Contains("deck"));
		}
	}

	/// <summary>
	/// Marks the opponent's skills whose checks the server makes.
	/// </summary>
	protected class NetworkBattleSetupValidateEvent
	{
		public void OpponentPlayerIncludedValidateSkillToNotPlay(SkillBase skill)
		{
			var info = skill._executionInfoCreator as NetworkExecutionInfoCreator;
			if (info != null && RegisterValidate.IsValidateCard(skill))
			{
				info.SetUnapproved();
			}
		}
	}

	protected readonly BattleMgrBase _battleMgr;
	protected readonly RegisterActionManager _registerActionManager;
	protected readonly NetworkBattleData networkBattleData;
	protected readonly NetworkBattleSetupValidateEvent _networkBattleSetupValidateEvent = new NetworkBattleSetupValidateEvent();

	public NetworkBattleSetupCardEvent(BattleMgrBase manager, RegisterActionManager registerCardList, NetworkBattleData data)
	{
		_battleMgr = manager;
		_registerActionManager = registerCardList;
		networkBattleData = data;
	}

	/// <summary>
	/// Gives every skill of the card (and of its evolution) its network execution info.
	/// </summary>
	public virtual void SetupCardSkillEvent(BattleCardBase card)
	{
		SetupPreAndPostEvolutionSkillEvents(card);
		foreach (var skill in card.Skills.Concat(card.EvolutionSkills).ToList())
		{
			SkillEventSetting(card, skill);
		}
	}

	protected void SetupPreAndPostEvolutionSkillEvents(BattleCardBase card)
	{
		foreach (var skill in card.Skills.Concat(card.EvolutionSkills))
		{
			if (skill._executionInfoCreator == null)
			{
				skill._executionInfoCreator = new NetworkExecutionInfoCreator();
			}
		}
	}

	protected virtual void SkillEventSetting(BattleCardBase card, SkillBase skill)
	{
		if (skill is Skill_none)
		{
			return;
		}
		var executionInfo = skill._executionInfoCreator as NetworkExecutionInfoCreator;
		if (executionInfo == null)
		{
			return;
		}
		if (IsCheckValidateCard())
		{
			SettingConditionValidateCard(skill, card, executionInfo);
		}
		if (IsSettingUnapprovedCard(skill) && !IsNotSettingUnapproved(skill) && RegisterFilter.IsFilterCardUnapproved(skill, false))
		{
			executionInfo.SetUnapproved();
		}
		SettingUnapprovedRegisterLotEvent(skill, executionInfo);
		SettingReplaceSkillOption(skill, card, executionInfo, !RegisterSkillConditionCheck.DoesSkillUsePrivateCount(skill, card.IsPlayer, false));
		if (!card.IsPlayer)
		{
			SettingBurialRiteSkillPlayOrNotPlay(skill, executionInfo);
		}
		CheckApplySelectFilter(skill, executionInfo);
	}

	protected void SettingConditionValidateCard(SkillBase skill, BattleCardBase card, NetworkExecutionInfoCreator executionInfo)
	{
		if (!card.IsPlayer && RegisterValidate.IsValidateCard(skill))
		{
			executionInfo.SetUnapproved();
		}
	}

	/// <summary>
	/// A random skill of the opponent waits for the server's pick.
	/// </summary>
	protected void SettingUnapprovedRegisterLotEvent(SkillBase skill, NetworkExecutionInfoCreator executionInfo)
	{
		if (skill.UsedRandom && !skill.SkillPrm.ownerCard.IsPlayer)
		{
			executionInfo.SetUnapproved();
		}
	}

	/// <summary>
	/// A skill whose numbers count hidden cards takes them from the server.
	/// </summary>
	protected void SettingReplaceSkillOption(SkillBase skill, BattleCardBase card, NetworkExecutionInfoCreator executionInfo, bool isKnown)
	{
		if (!isKnown)
		{
			executionInfo.SetUnapproved();
		}
	}

	protected void SettingBurialRiteSkillPlayOrNotPlay(SkillBase skill, NetworkExecutionInfoCreator executionInfo)
	{
		if (NetworkBattleGenericTool.IsBurialRite(skill))
		{
			executionInfo.SetNotCheckBuriaRiteCondition();
		}
	}

	protected virtual void CheckApplySelectFilter(SkillBase skill, NetworkExecutionInfoCreator executionInfo)
	{
		if (RegisterFilter.IsHandAllSelect(skill))
		{
			executionInfo.SetHandAllSelect();
		}
	}

	protected virtual bool CheckSkillCondition(SkillBase skill)
	{
		return RegisterSkillConditionCheck.IsSkillConditionCheck(skill, skill.SkillPrm.ownerCard.IsPlayer, false);
	}

	protected virtual bool IsCheckSkillConditionCard(BattleCardBase card)
	{
		return card.IsPlayer;
	}

	protected virtual bool IsCheckValidateCard()
	{
		return true;
	}

	protected bool IsNotSettingUnapproved(SkillBase skill)
	{
		return skill.SkillPrm.ownerCard.IsPlayer;
	}

	protected virtual bool IsSendUnapprovedList(SkillBase skill)
	{
		return !skill.SkillPrm.ownerCard.IsPlayer;
	}

	public virtual bool IsSettingUnapprovedCard(SkillBase skill)
	{
		return true;
	}

	protected virtual bool IsSetNotCheckSelectSkillCard()
	{
		return false;
	}
}
