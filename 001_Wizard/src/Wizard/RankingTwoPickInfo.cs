/*
 * Describes the 2Pick ranking, which has old and new detail types. The detail type passed in
 * chooses the header and unit texts. The fetch task, the results in Data.RankingTwoPickInfo and
 * the period list don't depend on it.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard
{
	/// <summary>2ピック用ランキング情報.</summary>
	public class RankingTwoPickInfo : RankingInfo
	{
		/// <summary>ランキング詳細モード.</summary>
		private enum DetailType
		{
			/// <summary>
			/// These numbers are the rankingDetailType values that the casts below compare against.
			/// </summary>
			Old = 1, //旧
			New = 2, //新
		}
		
		/// <summary>コンストラクタ.</summary>
		public RankingTwoPickInfo()
		{
			
		}

		/// <summary>フォーマット取得.</summary>
		public override Format Format
		{
			get
			{
				return Format.Max;
			}
		}

		/// <summary>表示形式取得.</summary>
		public override eDisplayFormat DisplayFormat
		{
			get
			{
				return eDisplayFormat.Normal;
			}
		}

		/// <summary>メニューのテキスト取得.</summary>
		public override string MenuTextId
		{
			get
			{
				return "Ranking_0004_Menu";
			}
		}

		/// <summary>タブ選択時の見出し取得.</summary>
		/// <param name="rankingDetailType">ランキング詳細モード.</param>
		/// <returns>テキストID.</returns>
		public override string GetHeaderTextId(int rankingDetailType)
		{
			// Only 2 selects the new header; 1 and any other number fall back to the old one, e.g.
			// 3 shows Ranking_0004_Header_Old.
			return (DetailType)rankingDetailType == DetailType.New ? "Ranking_0004_Header_New" : "Ranking_0004_Header_Old";
        }

		/// <summary>通常ランキングデータ取得時のUnitテキスト取得.</summary>
		/// <param name="rankingDetailType">ランキング詳細モード.</param>
		/// <returns>テキストID.</returns>
		public override string GetUnitTextId(int rankingDetailType)
		{
			// Same rule: 2 gives Ranking_0103, and anything else gives Ranking_0101.
			return (DetailType)rankingDetailType == DetailType.New ? "Ranking_0103" : "Ranking_0101";
		}
		
		/// <summary>ランキングデータ取得タスク取得.</summary>
		/// <param name="periodId">期間ID.</param>
		/// <param name="classId">クラスID(全体クラスタイプ).</param>
		/// <returns>ランキングデータ取得タスク.</returns>
		public override BaseTask GetRankingDataTask(int periodId, int classId)
		{
			// classId is dropped; only the period reaches the task.
			return new RankingTwoPickInfoTask(periodId);
		}
		
		/// <summary>ランキングデータ取得.</summary>
		public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
		{
			get
			{
				return Data.RankingTwoPickInfo;
			}
		}

		/// <summary>期間リスト取得.</summary>
		public override List<RankingPeriod> PeriodList
		{
			get
			{
				return Data.RankingPeriodList.TwoPick;
			}
		}
	}
}
