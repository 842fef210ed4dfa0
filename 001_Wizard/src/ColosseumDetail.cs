/*
 * Fills a colosseum detail dialog from the shared Wizard.Data arena colosseum data and the system
 * text table. Init sets up the dialog's size, title and two buttons, writes the format and time
 * lines, and calls OwnStatusLabelUpdate for the player's own status. It then fills three stage
 * title rows and five group rows from DetailData. Labels for the stage matching FocusStageNo are
 * wrapped by AddColorCode, as is the status line when it is non-empty. Each title array needs at
 * least three labels and each group array at least four, because fixed enum indexes are used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 詳細説明のダイアログ.
/// </summary>
public class ColosseumDetail : MonoBehaviour
{
	/// <summary>
	/// グループラベルの種類.
	/// </summary>
	private enum eGroupLabel : int
	{
		/// <summary>
		/// グループ.
		/// </summary>
		Group = 0,

		/// <summary>
		/// 対戦回数.
		/// </summary>
		BattleNum = 1,

		/// <summary>
		/// 突破人数.
		/// </summary>
		BreakThrough = 2,

		/// <summary>
		/// 挑戦回数.
		/// </summary>
		Retry = 3
	}

	/// <summary>
	/// タイトルラベルの種類.
	/// </summary>
	private enum eTitleLabel : int
	{
		/// <summary>
		/// ステージ名.
		/// </summary>
		StageName = 0,

		/// <summary>
		/// 開始時間.
		/// </summary>
		TimeStart = 1,

		/// <summary>
		/// 終了時間.
		/// </summary>
		TimeEnd,

		/// <summary>
		/// 最大.
		/// </summary>
		Max
	};

	/// <summary>
	/// フォーマットラベル.
	/// </summary>
	[SerializeField]
	private UILabel _formatLabel = null;

	/// <summary>
	/// 時間ラベル.
	/// </summary>
	[SerializeField]
	private UILabel _timeLabel = null;

	/// <summary>
	/// 自身のステータス表示.
	/// </summary>
	[SerializeField]
	private UILabel _ownStatusLabel = null;


	/// <summary>
	/// ラウンドタイトル1ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round1TitleLabels = null;

	/// <summary>
	/// ラウンドタイトル2ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round2TitleLabels = null;

	/// <summary>
	/// ラウンドタイトル3ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round3TitleLabels = null;


	/// <summary>
	/// Round1グループ情報ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round1GroupLabels = null;

	/// <summary>
	/// Round2グループA情報ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round2GroupALabels = null;

	/// <summary>
	/// Round2グループB情報ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round2GroupBLabels = null;

	/// <summary>
	/// Round3グループA情報ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round3GroupALabels = null;

	/// <summary>
	/// Round3グループB情報ラベル.
	/// </summary>
	[SerializeField]
	private UILabel[] _round3GroupBLabels = null;

	/// <summary>
	/// Init.
	/// </summary>
	/// <param name="inDialog">Dialog.</param>
	public void Init(DialogBase inDialog)
	{
		// Both objects are read once here, but the button 1 handler re-reads ColosseumData when
		// pressed, so it uses whatever data is current at that moment rather than this snapshot.
		Wizard.SystemText systemText        = Wizard.Data.SystemText;
		ArenaColosseum    colosseumInfoData = Wizard.Data.ArenaData.ColosseumData;

		inDialog.SetSize(DialogBase.Size.M);
		inDialog.SetTitleLabel(systemText.Get("Common_0022"));
		inDialog.SetButtonLayout(DialogBase.ButtonLayout.GrayBtn_GrayBtn);
		inDialog.SetButtonText(systemText.Get("Colosseum_0023"), systemText.Get("Colosseum_0025"), null);
		inDialog.onPushButton1 = () => { UIManager.GetInstance().OpenAnnounceWebView(Wizard.Data.ArenaData.ColosseumData.AnnounceNo); };
		inDialog.onPushButton2 = () => { UIManager.GetInstance().CheckFirstTips(Wizard.FirstTips.TipsType.ColosseumInfo); };
		inDialog.isNotCloseWindowButton1 = true;
		inDialog.isNotCloseWindowButton2 = true;

		// フォーマット.
		string formatText;
		// The rule checks come first, so TwoPick, HOF and WindFall pick their own text whatever
		// DeckFormat is; only other rules reach the Unlimited/rotation choice. TwoPick joins its
		// two texts with a space, while the deck-format branches concatenate them directly.
		if (colosseumInfoData.Rule == ArenaColosseum.eRule.TwoPick)
		{
			// 2PICK.
			formatText = systemText.Get("Colosseum_0105") + " " + systemText.Get("Colosseum_0093");
		}
		else if (colosseumInfoData.Rule == ArenaColosseum.eRule.HOF)
		{
			// 殿堂入りとき.

			formatText = systemText.Get("Colosseum_0108");
		}
		else if (colosseumInfoData.Rule == ArenaColosseum.eRule.WindFall)
		{
			// 降って湧いてきたご注文とき.
			formatText = systemText.Get("Colosseum_0115");
		}
		else if (colosseumInfoData.DeckFormat == Wizard.Format.Unlimited)
		{
			// アンリミテッドとき.
			formatText = systemText.Get("Common_0155") + systemText.Get("Colosseum_0093");
		}
		else
		{
			// ローテーションとき.
			formatText = systemText.Get("Common_0154") + systemText.Get("Colosseum_0093");
		}

		// The chosen format text is the only argument passed into the Colosseum_0054 template.
		_formatLabel.text = systemText.Get("Colosseum_0054", new string[] { formatText });

		// 時間.
		_timeLabel.text = systemText.Get("Colosseum_0084", new string[] { colosseumInfoData.ColosseumTimeText });

		// ステータス.
		OwnStatusLabelUpdate();

		// 詳細情報.
		List<UILabel[]> titleList = new List<UILabel[]>();
		// The add order maps loop index 1, 2, 3 to the round 1, 2, 3 title arrays through
		// titleList[index - 1].
		titleList.Add(_round1TitleLabels);
		titleList.Add(_round2TitleLabels);
		titleList.Add(_round3TitleLabels);

		UILabel[]                    titleLabels;
		int                          index;
		ArenaColosseum.eRound        round;
		ArenaColosseum.eStageNo      stageNo;
		UILabel                      managerLabel;
		UILabel                      timeStartLabel;
		UILabel                      timeEndLabel;
		UILabel                      groupLabel;
		UILabel                      breakThroughNumLabel;
		UILabel                      suddenNumLabel;

		// index is cast straight to eStageNo; any value other than Stage1 or Stage2 falls to the
		// default case, so the third row takes its times from the FinalA detail and the second row
		// from Round2A.
		for (index = 1; index < 4; ++index)
		{
			titleLabels = titleList[index - 1];
			stageNo     = (ArenaColosseum.eStageNo)index;

			// ステージNo.
			switch (stageNo)
			{
			case ArenaColosseum.eStageNo.Stage1:
			{
				// トーナメント1Rのとき.
				round = ArenaColosseum.eRound.Round1;
				break;
			}

			case ArenaColosseum.eStageNo.Stage2:
			{
				// トーナメント2Rのとき.
				round = ArenaColosseum.eRound.Round2A;
				break;
			}

			default:
			{
				// 決勝ラウンドのとき.
				round = ArenaColosseum.eRound.FinalA;
				break;
			}
			}

			managerLabel   = titleLabels[(int)eTitleLabel.StageName];
			// Row 3 gets the fixed final-round name, while rows 1 and 2 pass their number into the
			// Colosseum_0007 template.
			if (index == 3)
			{
				managerLabel.text = systemText.Get("Colosseum_0008");
			}
			else
			{
				managerLabel.text = systemText.Get("Colosseum_0007", new string[] { (index).ToString() });
			}

			timeStartLabel = titleLabels[(int)eTitleLabel.TimeStart];
			// DetailData is indexed by the chosen round's enum value minus one, so its order must
			// follow eRound.
			timeStartLabel.text = colosseumInfoData.DetailData[(int)round - 1].RoundTimeStartText;

			timeEndLabel   = titleLabels[(int)eTitleLabel.TimeEnd];
			timeEndLabel.text   = colosseumInfoData.DetailData[(int)round - 1].RoundTimeEndText;

			// 現在のステージの場合は色を変更.
			if (index == (int)colosseumInfoData.FocusStageNo)
			{
				// Title rows are highlighted by comparing the loop index directly with
				// FocusStageNo, whereas group rows below map their index through
				// GetStageNoFromRoundId.
				managerLabel.text = AddColorCode(managerLabel.text);
				timeStartLabel.text = AddColorCode(timeStartLabel.text);
				timeEndLabel.text = AddColorCode(timeEndLabel.text);
			}
		}

		// Group B is added before group A for rounds 2 and 3. Index 2 therefore fills the round 2
		// B labels from DetailData[1], index 3 the A labels from DetailData[2], index 4 round 3 B
		// from DetailData[3], and index 5 round 3 A from DetailData[4].
		List<UILabel[]> groupList = new List<UILabel[]>();
		groupList.Add(_round1GroupLabels);
		groupList.Add(_round2GroupBLabels);
		groupList.Add(_round2GroupALabels);
		groupList.Add(_round3GroupBLabels);
		groupList.Add(_round3GroupALabels);

		// Each pass reads DetailData[index - 1], so DetailData must hold at least five entries for
		// the five rows.
		for (index = 1; index < 6; ++index)
		{
			titleLabels = groupList[index - 1];

			// グループ名.
			groupLabel      = titleLabels[(int)eGroupLabel.Group];
			groupLabel.text = colosseumInfoData.DetailData[index - 1].GroupName;

			managerLabel      = titleLabels[(int)eGroupLabel.BattleNum];
			managerLabel.text = systemText.Get("Colosseum_0075", new string[] { colosseumInfoData.DetailData[index - 1].MaxBattleNum.ToString() });

			// サドンデス参加人数.
			if (index >= 4)
			{
				// Rows 4 and 5, the round 3 groups, use the Colosseum_0088 template for the Retry
				// slot, and rows 1 to 3 use Colosseum_0078. Both templates receive MaxEntryNum.
				suddenNumLabel = titleLabels[(int)eGroupLabel.Retry];
				suddenNumLabel.text = systemText.Get("Colosseum_0088", new string[] { colosseumInfoData.DetailData[(int)index - 1].MaxEntryNum.ToString() });
			}
			else
			{
				suddenNumLabel = titleLabels[(int)eGroupLabel.Retry];
				suddenNumLabel.text = systemText.Get("Colosseum_0078", new string[] { colosseumInfoData.DetailData[(int)index - 1].MaxEntryNum.ToString() });
			}

			// 勝ち抜き後の情報.
			breakThroughNumLabel = titleLabels[(int)eGroupLabel.BreakThrough];
			// Because index >= 4 is tested before 3 and 2, both round 3 rows show
			// FinalRoundEliminateCount. Row 1 and row 3 get two lines, and row 2 gets one.
			if (index == 1)
			{
				// ラウンド1のとき.
				string forward = systemText.Get("Colosseum_0076", new string[] { colosseumInfoData.DetailData[(int)index - 1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0020") });
				// The second line reuses the same entry's BreakThroughNum minus one. For example,
				// a BreakThroughNum of 8 shows 8 with the Colosseum_0020 text and 7 with the
				// Colosseum_0021 text.
				string back    = systemText.Get("Colosseum_0080", new string[] { (colosseumInfoData.DetailData[(int)index - 1].BreakThroughNum - 1).ToString(), systemText.Get("Colosseum_0021") });
				breakThroughNumLabel.text = forward + "\n" + back;
			}
			else if (index >= 4)
			{
				// サドンデスランキング以降のとき.
				breakThroughNumLabel.text = systemText.Get("Colosseum_0104", new string[] { colosseumInfoData.FinalRoundEliminateCount.ToString() });
			}
			else if (index == 3)
			{
				// ラウンド2グループAのとき.
				string forward = systemText.Get("Colosseum_0076_Group", new string[] { colosseumInfoData.DetailData[(int)index - 1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0020") });
				// This reads DetailData[1], the entry of the row filled at index 2, not this row's
				// own entry.
				string back    = systemText.Get("Colosseum_0076_Group", new string[] { colosseumInfoData.DetailData[1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0021") });
				breakThroughNumLabel.text = forward + "\n" + back;
			}
			else if (index == 2)
			{
				// ラウンド2グループBのとき.
				breakThroughNumLabel.text = systemText.Get("Colosseum_0076_Group", new string[] { colosseumInfoData.DetailData[(int)index - 1].BreakThroughNum.ToString(), systemText.Get("Colosseum_0021") });
			}

			// 現在のステージの場合は色を変更.
			if (colosseumInfoData.GetStageNoFromRoundId((ArenaColosseum.eRound)index) == colosseumInfoData.FocusStageNo)
			{
				// Every label in the row array is wrapped, including any beyond the four written
				// above.
				for (int i = 0; i < titleLabels.Length; ++i)
				{
					titleLabels[i].text = AddColorCode(titleLabels[i].text);
				}
			}
		}
	}

	/// <summary>
	/// 自身ステータスラベル更新.
	/// </summary>
	private void OwnStatusLabelUpdate()
	{
		// The label is cleared first, so any combination that no branch below matches leaves the
		// status empty.
		Wizard.SystemText systemText  = Wizard.Data.SystemText;
		ArenaColosseum    colosseumInfoData = Wizard.Data.ArenaData.ColosseumData;
		_ownStatusLabel.text = string.Empty;
		
		// Branch order sets priority: a cleared colosseum wins over everything, then the final
		// round and an out-of-period Stage1 both show nothing. Out-of-period Stage2 and FinalStage
		// report the decided next round, and in-period Round1 or Round2 report the upcoming one.
		if (colosseumInfoData.IsClear)
		{
			// クリア済みのとき.
			_ownStatusLabel.text = systemText.Get("Colosseum_0038", new string[] { colosseumInfoData.Name });
		}
		else if (colosseumInfoData.IsFinalRound())
		{
			// 決勝ラウンドのとき.
			_ownStatusLabel.text = string.Empty;
		}
		else if (!colosseumInfoData.IsRoundPeriod && colosseumInfoData.StageNo == ArenaColosseum.eStageNo.Stage1)
		{
			// ラウンド1の期間外のとき.
			_ownStatusLabel.text = string.Empty;
		}
		else if (!colosseumInfoData.IsRoundPeriod)
		{
			// ラウンド期間外のとき.
			if (colosseumInfoData.StageNo == ArenaColosseum.eStageNo.Stage2)
			{
				// Outside the period in Stage2, only a NextRound of Round2A or Round2B produces
				// text; any other value leaves the label empty.
				if (colosseumInfoData.NextRound == ArenaColosseum.eRound.Round2A ||
					colosseumInfoData.NextRound == ArenaColosseum.eRound.Round2B)
				{
					// ラウンド2に進出.
					_ownStatusLabel.text = systemText.Get("Colosseum_0048", new string[] { colosseumInfoData.GetGroupText(colosseumInfoData.NextRound) });
				}
			}
			else if (colosseumInfoData.StageNo == ArenaColosseum.eStageNo.FinalStage)
			{
				// Outside the period in FinalStage, Undecided and Lose share the Colosseum_0052
				// text. During the round 2 period, only Undecided produces it.
				if (colosseumInfoData.NextRound == ArenaColosseum.eRound.Undecided || 
					colosseumInfoData.NextRound == ArenaColosseum.eRound.Lose)
				{
					// サドン出場グループ未定または、ラウンド3に進出できなかったとき.
					_ownStatusLabel.text = systemText.Get("Colosseum_0052");
				}
				else if (colosseumInfoData.NextRound == ArenaColosseum.eRound.FinalA ||
					colosseumInfoData.NextRound == ArenaColosseum.eRound.FinalB)
				{
					// ラウンド3に進出.
					_ownStatusLabel.text = systemText.Get("Colosseum_0037_Group", new string[] { colosseumInfoData.GetGroupText(colosseumInfoData.NextRound) });
				}
			}
		}
		else if (colosseumInfoData.Round == ArenaColosseum.eRound.Round1)
		{
			if (colosseumInfoData.NextRound == ArenaColosseum.eRound.Round2A ||
				colosseumInfoData.NextRound == ArenaColosseum.eRound.Round2B)
			{
				// ラウンド2に進出できるとき.
				_ownStatusLabel.text = systemText.Get("Colosseum_0048", new string[] { colosseumInfoData.GetGroupText(colosseumInfoData.NextRound) });
			}
		}
		else if (colosseumInfoData.Round == ArenaColosseum.eRound.Round2A || 
			colosseumInfoData.Round == ArenaColosseum.eRound.Round2B)
		{
			// Round 2 in-period players whose NextRound is neither Undecided nor a final group get
			// no status text.
			if (colosseumInfoData.NextRound == ArenaColosseum.eRound.Undecided)
			{
				// サドン出場グループ未定とき.
				_ownStatusLabel.text = systemText.Get("Colosseum_0052");
			}
			else if (colosseumInfoData.NextRound == ArenaColosseum.eRound.FinalA ||
					 colosseumInfoData.NextRound == ArenaColosseum.eRound.FinalB)
			{
				// ラウンド3に進出できるとき.
				_ownStatusLabel.text = systemText.Get("Colosseum_0037_Group", new string[] { colosseumInfoData.GetGroupText(colosseumInfoData.NextRound) });
			}
		}

		// 色変更.
		if (_ownStatusLabel.text != string.Empty)
		{
			// Only non-empty text is wrapped, so an empty status does not end up holding bare
			// color tags.
			_ownStatusLabel.text = AddColorCode(_ownStatusLabel.text);
		}
	}

	/// <summary>
	/// 色付けのコードを追加.
	/// </summary>
	/// <param name="inOriginalText">元テキスト</param>
	/// <returns>変更後のテキスト.</returns>
	private string AddColorCode(string inOriginalText)
	{
		// In NGUI label markup, a hex code in brackets sets the color of the text that follows,
		// and [-] restores the previous color. The tag therefore affects only the wrapped text.
		return "[fcd24a]" + inOriginalText + "[-]";
	}
}
