/// <summary>
/// 観戦用にレジスト時の操作を管理します。
/// </summary>
public class NetworkWatchBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
    public NetworkWatchBattleSetupCardEvent(BattleMgrBase manager, RegisterActionManager registerCardList, NetworkBattleData data) : base(manager, registerCardList, data) { }

    /// <summary>
    /// Sets flags on the skill's execution info for a spectator view. The flags depend on whether
    /// the card is the player's, whether the viewer is an admin, and how the skill filters its
    /// targets.
    /// </summary>
    protected override void SkillEventSetting(BattleCardBase card, SkillBase skill)
    {
        if (skill is Skill_none)
        {
            return;
        }

        NetworkExecutionInfoCreator executionInfo = skill._executionInfoCreator as NetworkExecutionInfoCreator;
        bool isValidateCardSkill = RegisterValidate.IsValidateCard(skill);
        // Read once here. A null result at the opponent check further down skips only that
        // opponent validation step.
        NetworkBattleReceiver.ReceiveData receiveData = networkBattleData.GetReceiveData();

        if (!GameMgr.GetIns().IsAdmin)
        {
            SettingConditionValidateCard(skill, card, executionInfo);
        }

        // This class always answers true (see the override at the end), so this block runs for
        // every non-empty skill.
        if (IsSettingUnapprovedCard(skill))
        {
            if (IsNotSettingUnapproved(skill))
            {
                return;
            }

            // Filter cards get their flags here and return. None of the validate, lot, replace or
            // burial-rite settings below apply to them.
            if (RegisterFilter.IsFilterCard(skill))
            {
                // 相手の手札全公開の場合は常にUnapproved
                if (!card.IsPlayer && RegisterFilter.IsHandAllSelect(skill) && !GameMgr.GetIns().IsAdmin)
                {
                    executionInfo.SetHandAllSelect();
                }

                // フィルターなし(null)もしくはhomeのフィルターの場合
                if (RegisterFilter.IsFilterCardUnapproved(skill, true))
                {
                    executionInfo.SetUnapproved();
                }

                return;
            }

            if (isValidateCardSkill)
            {
                // 入念な下準備の場合は基本 UnApprovedにしない
                // 管理者かつ、フィルターがdeckSelfの場合はUnApprovedにする
                if (!GameMgr.GetIns().IsAdmin || (GameMgr.GetIns().IsAdminWatch && skill.ApplyingTargetFilter is SkillTargetDeckSelfFilter))
                {
                    // Burial-rite skills are never marked unapproved. Only the opponent's ones
                    // skip the burial-rite condition check, and the player's get no flag here.
                    if (NetworkBattleGenericTool.IsBurialRite(skill))
                    {
                        if (!card.IsPlayer)
                        {
                            executionInfo.SetNotCheckBuriaRiteCondition();
                        }
                    }
                    else
                    {
                        executionInfo.SetUnapproved();
                    }
                }
            }

            if (!GameMgr.GetIns().IsAdmin && !card.IsPlayer && receiveData != null)
            {
                this._networkBattleSetupValidateEvent.OpponentPlayerIncludedValidateSkillToNotPlay(skill);
            }

            SettingUnapprovedRegisterLotEvent(skill, executionInfo);
            // The last argument is true only when the skill does not use a private count.
            SettingReplaceSkillOption(skill, card, executionInfo, !RegisterSkillConditionCheck.DoesSkillUsePrivateCount(skill, true, false));

            if (!card.IsPlayer && !GameMgr.GetIns().IsAdmin)
            {
                SettingBurialRiteSkillPlayOrNotPlay(skill, executionInfo);
            }

            // The override below is empty, so this call has no effect in the watch view.
            CheckApplySelectFilter(skill, executionInfo);
        }
    }

    protected override void CheckApplySelectFilter(SkillBase skill, NetworkExecutionInfoCreator executionInfo)
    { 
    }

    protected override bool IsSendUnapprovedList(SkillBase skill)
    {
        return false;
    }

    protected override bool IsCheckValidateCard()
    {
        return false;
    }

    protected override bool IsCheckSkillConditionCard(BattleCardBase card)
    {
        return true;
    }

    /// <summary>
    /// Player-owned cards always pass true as the second argument. Opponent cards pass whether the
    /// viewer is an admin.
    /// </summary>
    protected override bool CheckSkillCondition(SkillBase skill)
    {
        if (skill.SkillPrm.ownerCard.IsPlayer)
        {
            return RegisterSkillConditionCheck.IsSkillConditionCheck(skill, true, false);
        }

        return RegisterSkillConditionCheck.IsSkillConditionCheck(skill, GameMgr.GetIns().IsAdmin, false);
    }

    public override bool IsSettingUnapprovedCard(SkillBase skill)
    {
        return true;
    }

    /// <summary>
    /// Returns true here, while the replay class returns false.
    /// </summary>
    protected override bool IsSetNotCheckSelectSkillCard()
    {
        return true;
    }
}
