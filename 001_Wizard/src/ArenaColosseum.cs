/*
 * Holds one colosseum's state for the arena screens. Rule and deck format come from the server's
 * format number through ApiRuleParseAndSet. Round IDs map to stage numbers and group letters
 * through the lookup methods. The rule decides whether the player's own deck is used and how many
 * cards a deck holds. CreateDetailDialog builds the detail window from prefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;
using Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick;

/// <summary>
/// コロシアム (大会) の情報
/// Filled by the colosseum tasks from the server's answers. A colosseum runs in three stages:
/// round 1, round 2 in groups A and B, and the final in groups A and B.
/// </summary>
public class ArenaColosseum : ArenaEntryDataBase
{
	/// <summary>
	/// ラウンド (サーバーのラウンドID)
	/// </summary>
	public enum eRound
	{
		Undecided = 0,
		Round1 = 1,
		Round2A = 2,
		Round2B = 3,
		FinalA = 4,
		FinalB = 5,
		/// <summary>
		/// FinalNotAdvance, Lose and Undecided have no stage: GetStageNoFromRoundId gives Max for
		/// them and GetGroupText gives an empty string.
		/// </summary>
		FinalNotAdvance = 6,
		Lose = 7,
	}

	/// <summary>
	/// ステージ (1: ラウンド1, 2: ラウンド2, 3: 決勝)
	/// </summary>
	public enum eStageNo
	{
		Stage1 = 1,
		Stage2 = 2,
		FinalStage = 3,
		/// <summary>
		/// Max is not a stage. It is the fallback for rounds without one and the starting value of
		/// FocusStageNo.
		/// </summary>
		Max = 4,
	}

	/// <summary>
	/// コロシアムのルール
	/// </summary>
	public enum eRule
	{
		RotationBo1 = 0,
		UnlimitedBo1,
		TwoPick,
		HOF,
		WindFall,
	}

	/// <summary>
	/// 2Pickルールのエントリーの段階 (サーバーの two_pick_status)
	/// </summary>
	public enum eEntryStatus
	{
		TwoPickClassSelect = 0,
		TwoPickCardSelect = 1,
		SetUpComplete = 2,
	}

	/// <summary>
	/// 結果画面の演出
	/// </summary>
	public enum eResultEffect
	{
		None = 0,
		GroupA,
		Final,
	}

	/// <summary>
	/// ラウンド1グループ分の詳細
	/// </summary>
	public class RoundDetail
	{
		public string RoundTimeText = string.Empty;
		public string RoundTimeStartText = string.Empty;
		public string RoundTimeEndText = string.Empty;
		public string GroupName = string.Empty;
		public int MaxBattleNum;
		public int BreakThroughNum;
		public int MaxEntryNum;
	}

	/// <summary>
	/// 2Pickルールのクラス・カード選択
	/// </summary>
	public class ColosseumTwoPickData
	{
		public CandidateClass CandidateClass = new CandidateClass();
		public CandidateCardInfo CandidateCard = new CandidateCardInfo();
		public Deck DeckData = new Deck();
	}

	// 2Pick, 殿堂, ウィンドフォールの、サーバーのデッキフォーマット番号
	private const int API_FORMAT_TWO_PICK = 4;
	private const int API_FORMAT_HOF = 5;
	private const int API_FORMAT_WIND_FALL = 6;

	// ルール毎のデッキ枚数 (2Pickは30枚)
	private const int TWO_PICK_DECK_CARD_NUM = 30;

	public string Name = string.Empty;
	public string AnnounceNo = string.Empty;
	public eRule Rule;
	public Format DeckFormat = Format.Rotation;
	/// <summary>
	/// The entry status starts as set up, the state of a rule that needs no class or card picking.
	/// </summary>
	public eEntryStatus EntryStatus = eEntryStatus.SetUpComplete;
	public eRound Round;
	public eRound NextRound;
	public int ServerRoundId;
	public eStageNo StageNo = eStageNo.Stage1;
	public eStageNo FocusStageNo = eStageNo.Max;
	public eResultEffect ResultEffect;

	public bool IsColosseumPeriod;
	public bool IsRoundPeriod;
	public bool IsSpecialMode;
	public bool IsFreeEntry;
	public bool IsRankMatching;
	public bool IsDeckEntry;
	public bool IsDeckDeleted;
	public bool IsFinish;
	public bool IsRetire;
	public bool IsRetry;
	public int RetryRemainingNum;
	public bool IsLastDay;
	public bool IsClear;
	public bool IsFinalRoundTry;
	public int FinalRoundEliminateCount;

	public string ColosseumTimeText = string.Empty;
	public string NowRoundTimeText = string.Empty;
	public long RemainingUnixTime;
	public double RemainingServerUnixTime;
	public float RemainingSinceTime;

	public int DeckEntryId;
	public List<DeckData> DeckList = new List<DeckData>();
	public int BattleMax;
	public int WinBattleNum;
	public int ClearWinNum;
	public List<bool> BattleResultList = new List<bool>();
	public List<int> BoxGradeList = new List<int>();
	public List<ReceivedReward> RewardList = new List<ReceivedReward>();
	public RoundDetail[] DetailData;
	public ColosseumTwoPickData TwoPickData = new ColosseumTwoPickData();

	public int TotalBp;
	public int TotalBpMax;

	public ArenaColosseum()
	{
		// The array gets (int)eRound.FinalB = 5 entries, each a new empty RoundDetail, so no slot
		// is null.
		DetailData = new RoundDetail[(int)eRound.FinalB];
		for (int i = 0; i < DetailData.Length; i++)
		{
			DetailData[i] = new RoundDetail();
		}
	}

	/// <summary>
	/// Overrides the base type's TWOPICK, so colosseum entries use the colosseum loot box type.
	/// </summary>
	public override PlayerStaticData.LootBoxType LootBoxType
	{
		get { return PlayerStaticData.LootBoxType.COLOSSEUM; }
	}

	/// <summary>
	/// 自分のデッキを使わないルール (2Pick・ウィンドフォール)
	/// </summary>
	public bool IsSpecialDeckSelectRule
	{
		get { return Rule == eRule.TwoPick || Rule == eRule.WindFall; }
	}

	/// <summary>
	/// デッキの枚数が通常と違うルールか
	/// </summary>
	public bool IsDeckMaxNumberChange
	{
		get { return Rule == eRule.TwoPick; }
	}

	public int DeckMaxNumber
	{
		// A TwoPick colosseum uses 30 cards; every other rule uses DeckData.DECK_CARD_NUM.
		get { return IsDeckMaxNumberChange ? TWO_PICK_DECK_CARD_NUM : DeckData.DECK_CARD_NUM; }
	}

	/// <summary>
	/// サーバーのデッキフォーマット番号からルールとフォーマットを決める
	/// </summary>
	public void ApiRuleParseAndSet(int apiFormat)
	{
		// For example, 5 gives HOF with Unlimited, and 4 and 6 give TwoPick and WindFall with
		// Rotation. Any other number is parsed by Data.ParseApiFormat: Unlimited becomes
		// UnlimitedBo1 and every other format becomes RotationBo1.
		switch (apiFormat)
		{
			case API_FORMAT_TWO_PICK:
				Rule = eRule.TwoPick;
				DeckFormat = Format.Rotation;
				break;
			case API_FORMAT_HOF:
				Rule = eRule.HOF;
				DeckFormat = Format.Unlimited;
				break;
			case API_FORMAT_WIND_FALL:
				Rule = eRule.WindFall;
				DeckFormat = Format.Rotation;
				break;
			default:
				DeckFormat = Data.ParseApiFormat(apiFormat);
				Rule = DeckFormat == Format.Unlimited ? eRule.UnlimitedBo1 : eRule.RotationBo1;
				break;
		}
	}

	public bool IsFinalRound()
	{
		// Only the two final groups count; FinalNotAdvance does not.
		return Round == eRound.FinalA || Round == eRound.FinalB;
	}

	public eStageNo GetStageNoFromRoundId(eRound round)
	{
		switch (round)
		{
			case eRound.Round1:
				return eStageNo.Stage1;
			case eRound.Round2A:
			case eRound.Round2B:
				return eStageNo.Stage2;
			case eRound.FinalA:
			case eRound.FinalB:
				return eStageNo.FinalStage;
			default:
				return eStageNo.Max;
		}
	}

	/// <summary>
	/// ラウンドの番号 (1～3)
	/// </summary>
	public int GetRoundNumber(eRound round)
	{
		// The stage value is used as the number, so rounds without a stage give 4, the value of
		// Max.
		return (int)GetStageNoFromRoundId(round);
	}

	/// <summary>
	/// グループ名 (A・B、グループのないラウンドは空)
	/// </summary>
	public string GetGroupText(eRound round)
	{
		switch (round)
		{
			case eRound.Round2A:
			case eRound.FinalA:
				return "A";
			case eRound.Round2B:
			case eRound.FinalB:
				return "B";
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// 大会詳細ダイアログを出す (合計BPのある大会はその表示も付ける)
	/// </summary>
	public void CreateDetailDialog(GameObject detailPrefab, GameObject totalBpPrefab)
	{
		var dialog = UIManager.GetInstance().CreateDialogClose(false);
		var detail = Object.Instantiate<GameObject>(detailPrefab);
		dialog.SetObj(detail);
		detail.GetComponent<ColosseumDetail>().Init(dialog);
		// The total BP part is added only when a maximum above 0 exists and a prefab is given. It
		// becomes a child of the detail object so it shows inside the same dialog.
		if (TotalBpMax > 0 && totalBpPrefab != null)
		{
			var totalBp = NGUITools.AddChild(detail, totalBpPrefab);
			totalBp.GetComponent<ColosseumDetailTotalBp>().Init();
		}
	}
}
