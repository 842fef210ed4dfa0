/*
 * Spends a fixed amount of PP before a skill runs. The check passes when the player has at least
 * that much PP. Start deducts it, logs the change outside virtual battles, and returns an effect
 * that shows the new PP.
 */
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.UI;

/// <summary>
/// Pp消費前処理
/// </summary>
public class SkillPreprocessUsePp: SkillPreprocessBase
{
	private readonly int _consumeValue;

	public SkillPreprocessUsePp(int count)
	{
		_consumeValue = count;
	}

	public int ConsumeValue
	{
		get { return _consumeValue; }
	}

	public override bool IsRight (BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option
							, bool PreexecutionCheck=false)
	{
		return playerInfoPair.ReadOnlySelf.Pp >= _consumeValue;
	}

	public override VfxBase Start(BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
	{
		playerPair.Self.Pp -= _consumeValue;
		// Virtual battles skip the battle log, but the deduction above still applies.
		if (!skill.SkillPrm.ownerCard.SelfBattlePlayer.BattleMgr.IsVirtualBattle) {
			BattleLogManager.GetInstance().AddLogSkillUsePp(skill, skill.SkillPrm.ownerCard.SelfBattlePlayer.Class, -_consumeValue);
		}
		return new PpChangeVfx(skill.SkillPrm.ownerCard.SelfBattlePlayer);
	}
}
