/// <summary>
/// リプレイ用にレジスト時の操作を管理します。
/// </summary>
public class NetworkReplayBattleSetupCardEvent : NetworkBattleSetupCardEvent
{
    public NetworkReplayBattleSetupCardEvent(BattleMgrBase manager, RegisterActionManager registerCardList, NetworkBattleData data) : base(manager, registerCardList, data) { }

    /// <summary>
    /// Runs only the pre- and post-evolution skill event setup for the card and skips the rest of
    /// the base setup.
    /// </summary>
    public override void SetupCardSkillEvent(BattleCardBase card)
    {
        this.SetupPreAndPostEvolutionSkillEvents(card);
    }

    /// <summary>
    /// This hook and every other override below returns false whatever its argument, so the replay
    /// never answers yes to any of these base-class questions.
    /// </summary>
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
        return false;
    }

    public override bool IsSettingUnapprovedCard(SkillBase skill)
    {
        return false;
    }

    protected override bool IsSetNotCheckSelectSkillCard()
    {
        return false;
    }
}
