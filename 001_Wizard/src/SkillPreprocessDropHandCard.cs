/*
 * Discards the owner's whole hand as a skill preprocess. The check passes when the hand holds any
 * card. Start records every hand card as a skill discard, plays their destroy effects together,
 * and stores how many were dropped.
 */
using System.Linq;
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 手札破棄前処理
/// </summary>
public class SkillPreprocessDropHandCard: SkillPreprocessBase
{
	private readonly string _dropCountText;

	public SkillPreprocessDropHandCard(string dropCountText)
	{
		_dropCountText = dropCountText;
	}

	public override bool IsRight (BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option
							, bool PreexecutionCheck=false)
	{
		return playerInfoPair.ReadOnlySelf.SkillInfoHandCards.Any();
	}

	public override VfxBase Start (BattlePlayerPair playerPair, SkillBase skill, SkillProcessor skillProcessor, SkillOptionValue optionValue, SkillConditionCheckerOption checkerOption)
	{
		var handCardList = playerPair.Self.HandCardList;
		var sequential = SequentialVfxPlayer.Create ();
		// 枚数指定は未対応
		if (_dropCountText != "all") {
			throw new System.NotImplementedException ();
		}

		playerPair.Self.SkillDiscards.AddRange (handCardList);

		var parallel = ParallelVfxPlayer.Create ();
		// Copy the hand first so the loop still works if DestroyInHand changes the live list. The
		// copy's length is also the count stored below.
		var texted = handCardList.ToArray ();
		foreach (var c in texted) {
			var vfx = c.DestroyInHand (skillProcessor);
			parallel.Register (vfx);
		}
		sequential.Register(parallel);
		// Later skill steps can read DROP_COUNT. For example, a four-card hand stores "4".
		optionValue.SetVariable ("DROP_COUNT", texted.Length.ToString());
		return sequential;
	}
}
