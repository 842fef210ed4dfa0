/*
 * Condition checkers behind ISkillConditionChecker, each answering one yes/no question about the
 * battle. The question is read from the player info pair, from the option's attacker, attack
 * target or hand list, or from the owner card stored at construction. Flag-style checkers turn
 * their string argument into a bool once, in the constructor. IsRightPrePlay mostly just repeats
 * IsRight. The play-count and necromance-count checkers instead compare against a threshold one
 * lower, because they run before the triggering action is counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;

/// <summary>
/// HALFHPか判別
/// </summary>
public class SkillConditionHalfLife : ISkillConditionChecker
{
	/// <summary>
	/// Only the exact lowercase string "true" sets the flag. "True", null or any other text leaves
	/// it false, so the checker then requires life above the half threshold.
	/// </summary>
	public SkillConditionHalfLife(string flg)
	{
		IsConditionLesserHalfLife = flg == "true";
	}

	public bool IsConditionLesserHalfLife { get; private set; }

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		IReadOnlyBattleCardInfo selfcard = playerInfoPair.ReadOnlySelf.SkillInfoClass;
		if (IsConditionLesserHalfLife)
		{
			// A forced berserk state satisfies the condition whatever the life is; for example,
			// life 18 with IsForceBerserk set passes.
			return selfcard.SkillApplyInformation.IsForceBerserk || IsHalfLife(selfcard.Life);
		}
		else
		{
			// This branch is the exact complement of the one above, so forced berserk fails it
			// even at life 20.
			return !selfcard.SkillApplyInformation.IsForceBerserk && !IsHalfLife(selfcard.Life);
		}
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// PreexecutionCheck is ignored both here and in IsRight, so pre-play evaluation gives the
		// same answer as normal evaluation.
		return IsRight(playerInfoPair, option, false);
	}

	/// <summary>
	/// The threshold is fixed and inclusive: life 10 counts, life 11 does not. Zero and negative
	/// values also count.
	/// </summary>
	public static bool IsHalfLife(int life) { return life <= 10; }
}

/// <summary>
/// 術覚醒か判別
/// 術覚醒は「PPが7以上」の状態を指すワードです。
/// </summary>
public class SkillConditionAwake : ISkillConditionChecker
{
	public SkillConditionAwake(string flg)
	{
		judgeFlg = flg == "true";
	}

	public bool judgeFlg { get; private set; }

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// The PP value comes from the self side of the pair; it is never taken from the owner
		// card.
		int totalPp = playerInfoPair.ReadOnlySelf.PpTotal;
		if (judgeFlg)
		{
			//----術覚醒
			return IsAwake(totalPp);
		}
		else
		{
			//----術覚醒ではない
			return !IsAwake(totalPp);
		}
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option, false);
	}

	/// <summary>
	/// Inclusive lower bound: a total of 7 is awake, 6 is not.
	/// </summary>
	public static bool IsAwake(int pp) { return pp >= 7; }
}

/// <summary>
/// 共鳴状態か判別
/// </summary>
public class SkillConditionResonance : ISkillConditionChecker
{
	public SkillConditionResonance(string flg)
	{
		judgeFlg = flg == "true";
	}

	public bool judgeFlg { get; private set; }

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// Count() walks the whole deck sequence on every check.
		int totalCardCount = playerInfoPair.ReadOnlySelf.SkillInfoDeckCards.Count();
		//----true:共鳴、false:共鳴無し
		return IsResonance(totalCardCount) == judgeFlg;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option, false);
	}

	public static bool IsResonance(int count) { return count % 2 == 0; }
}

/// <summary>
/// トリガー状態か判別
/// </summary>
public class SkillConditionTrigger : ISkillConditionChecker
{
	private BattleCardBase ownerCard;

	public SkillConditionTrigger(BattleCardBase ownerCard, string flg)
	{
		judgeFlg = flg == "true";
		this.ownerCard = ownerCard;
	}

	public bool judgeFlg { get; private set; }

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		IEnumerable<SkillBase> skillSel = ownerCard.Skills.Where(s => s is Skill_trigger);
		// A card with no Skill_trigger skill returns false for both flag values, so "not in
		// trigger state" cannot be satisfied by such a card.
		if (skillSel.Count() <= 0)
		{
			return false;
		}
		// The trigger state is read from the owner card captured at construction; the pair and
		// option arguments are not used.
		return ownerCard.SkillApplyInformation.IsTrigger == judgeFlg;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option, false);
	}
}

/// <summary>
/// 自分が行っているネクロマンス消費スキルを発動できるか判定
/// </summary>
public class SkillConditionDontConsumeNecromance : ISkillConditionChecker
{
	private BattleCardBase ownerCard;

	public SkillConditionDontConsumeNecromance(BattleCardBase ownerCard, string flg)
	{
		judgeFlg = flg == "true";
		this.ownerCard = ownerCard;
	}

	public bool judgeFlg { get; private set; }

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// ネクロマンスを消費しないスキルが有効か
		return ownerCard.SelfBattlePlayer.Class.SkillApplyInformation.IsDontConsumeNecromance == judgeFlg;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option, false);
	}
}

/// <summary>
/// [誘い込む/渾身]0枚目のカードを使わないと発動しないスキル
/// </summary>
public class SkillConditionPlayCount : ISkillConditionChecker
{
	private readonly int _count;
	private readonly Func<int, int, bool> m_compareFunc;

	public SkillConditionPlayCount(int count, string op)
	{
		_count = count;
		// The operator string becomes a two-argument comparison. It is always called with the
		// actual count first and the configured count second.
		m_compareFunc = SkillCompareFuncCreator.Create(op);
	}

	/// <summary>
	/// スキルが実行可能か判別
	/// </summary>
	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// Compares this turn's play count from the self side with the configured count, unchanged.
		return m_compareFunc(playerInfoPair.ReadOnlySelf.TurnPlayCardCount, _count);
	}


	/// <summary>
	/// 実際にサーバ通信やアニメーションを伴う実行処理の前に事前に判定するパターン
	/// ex)ダメージを受けた時によみがえるこういった発動前チェック
	/// </summary>
	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// With a configured count of 3 and 2 cards already played, this compares 2 with 2, while
		// IsRight would compare 2 with 3.
		return m_compareFunc(playerInfoPair.ReadOnlySelf.TurnPlayCardCount, _count - 1); // スキル発動前チェック。0枚目で判定してると弾かれるので1枚目で判定する
	}

	/// <summary>
	/// カウント取得　Skillがdamegeprmを使い回してるのでここから取得して使用することになってる。
	/// </summary>
	public int GetCount()
	{
		// Returns the unshifted configured count, not the value used by IsRightPrePlay.
		return _count;
	}
}

/// <summary>
/// このターンのネクロマンス回数で発動判定するスキル
/// </summary>
public class SkillConditionNecromanceCount : ISkillConditionChecker
{
	private readonly int _count;
	private readonly Func<int, int, bool> m_compareFunc;

	public SkillConditionNecromanceCount(int count, string op)
	{
		_count = count;
		m_compareFunc = SkillCompareFuncCreator.Create(op);
	}

	/// <summary>
	/// スキルが実行可能か判別
	/// </summary>
	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// Same scheme as the play-count checker, but it reads this turn's necromance count.
		return m_compareFunc(playerInfoPair.ReadOnlySelf.TurnNecromanceCount, _count);
	}


	/// <summary>
	/// 実際にサーバ通信やアニメーションを伴う実行処理の前に事前に判定するパターン
	/// ex)ダメージを受けた時によみがえるこういった発動前チェック
	/// </summary>
	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// For example, with a configured count of 1 and no necromance yet this turn, this compares
		// 0 with 0, so an equality-style operator passes here even though IsRight would not.
		return m_compareFunc(playerInfoPair.ReadOnlySelf.TurnNecromanceCount, _count - 1); // スキル発動前チェック。0枚目で判定してると弾かれるので1枚目で判定する
	}

	/// <summary>
	/// カウント取得　Skillがdamegeprmを使い回してるのでここから取得して使用することになってる。
	/// </summary>
	public int GetCount()
	{
		return _count;
	}
}

/// <summary>
/// 攻撃者が自分
/// </summary>
public class SkillConditionAttakerIsSelf : ISkillConditionChecker
{
	private BattleCardBase m_ownerCard;

	public SkillConditionAttakerIsSelf(BattleCardBase ownerCard)
	{
		m_ownerCard = ownerCard;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// Uses == against the option's attacker. A null attacker makes this false and makes
		// SkillConditionAttakerIsOther true.
		return m_ownerCard == option.AttackerCard;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}

/// <summary>
/// 攻撃者が自分以外
/// </summary>
public class SkillConditionAttakerIsOther : ISkillConditionChecker
{
	private BattleCardBase m_ownerCard;

	public SkillConditionAttakerIsOther(BattleCardBase ownerCard)
	{
		m_ownerCard = ownerCard;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// True whenever the option carries no attacker, because the owner card is then compared
		// with null.
		return m_ownerCard != option.AttackerCard;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}

/// <summary>
/// 攻撃対象が自分
/// </summary>
public class SkillConditionBeAttackedIsSelf : ISkillConditionChecker
{
	private BattleCardBase m_ownerCard;

	public SkillConditionBeAttackedIsSelf(BattleCardBase ownerCard)
	{
		m_ownerCard = ownerCard;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// Uses == against the option's attack target. A null target yields false.
		return m_ownerCard == option.AttackTargetCard;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}

/// <summary>
/// 攻撃対象が自分以外
/// </summary>
public class SkillConditionBeAttackedIsOther : ISkillConditionChecker
{
	private BattleCardBase m_ownerCard;

	public SkillConditionBeAttackedIsOther(BattleCardBase ownerCard)
	{
		m_ownerCard = ownerCard;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// True when there is no attack target at all, as well as when the target is another card.
		return m_ownerCard != option.AttackTargetCard;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}

/// <summary>
/// 攻撃対象が死亡していた場合
/// </summary>
public class SkillConditionBeAttackedIsDestroy : ISkillConditionChecker
{
	public SkillConditionBeAttackedIsDestroy()
	{
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// The null check comes first so IsDead is never read on a missing target.
		return option.AttackTargetCard != null && option.AttackTargetCard.IsDead;
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}

/// <summary>
/// Checks whether the healing-cards list of one side contains that side's class card, as seen from
/// the owner card.
/// </summary>
public class SkillConditionHealingCardIsClass : ISkillConditionChecker
{
	private BattleCardBase _ownerCard;
	private bool _isSelf;
	public SkillConditionHealingCardIsClass(BattleCardBase ownerCard, bool isSelf)
	{
		_ownerCard = ownerCard;
		_isSelf = isSelf;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// With _isSelf, the self side's list is searched for the owner player's class. Otherwise
		// the opponent side's list is searched for the owner's opponent class. An empty list gives
		// false either way.
		return _isSelf ?
			playerInfoPair.ReadOnlySelf.SkillInfoHealingCards.Any(c => c == _ownerCard.SelfBattlePlayer.Class):
			playerInfoPair.ReadOnlyOpponent.SkillInfoHealingCards.Any(c => c == _ownerCard.OpponentBattlePlayer.Class);
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}

/// <summary>
/// 自分が手札にあるか判定する
/// </summary>
public class SkillConditionInHandIsSelf : ISkillConditionChecker
{
	private BattleCardBase m_ownerCard;

	public SkillConditionInHandIsSelf(BattleCardBase ownerCard)
	{
		m_ownerCard = ownerCard;
	}

	public bool IsRight(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		// A missing hand list means the card is not in hand. An empty list also gives false
		// through Any.
		if (option.InHandCard == null) return false;
		// Matches the exact owner card stored at construction, not any card with the same identity
		// data.
		return option.InHandCard.Any(s => s == m_ownerCard);
	}

	public bool IsRightPrePlay(BattlePlayerReadOnlyInfoPair playerInfoPair, SkillConditionCheckerOption option, bool PreexecutionCheck = false)
	{
		return IsRight(playerInfoPair, option);
	}
}
