/*
 * Describes the sealed ranking. Every property is fixed: format Sealed, the normal layout, one
 * header text and one unit text whatever the detail type, and results read from the single
 * Data.RankingSealedInfo.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard
{
	/// <summary>シールド用ランキング情報.</summary>
	public class RankingSealedInfo : RankingInfo
	{
		/// <summary>コンストラクタ.</summary>
		public RankingSealedInfo()
		{
			
		}

		/// <summary>フォーマット取得.</summary>
		public override Format Format
		{
			get
			{
				return Format.Sealed;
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
				return "Ranking_Sealed_Menu";
			}
		}

		/// <summary>タブ選択時の見出し取得.</summary>
        /// <param name="rankingDetailType">ランキング詳細モード.</param>
        /// <returns>テキストID.</returns>
        public override string GetHeaderTextId(int rankingDetailType)
		{
			// rankingDetailType is ignored, so every tab gets the sealed header.
			return "Ranking_Sealed_Header";
		}

		/// <summary>通常ランキングデータ取得時のUnitテキスト取得.</summary>
        /// <param name="rankingDetailType">ランキング詳細モード.</param>
        /// <returns>テキストID.</returns>
        public override string GetUnitTextId(int rankingDetailType)
		{
			// Uses the same unit text as the 2Pick ranking's new detail type.
			return "Ranking_0103";
		}

		/// <summary>ランキングデータ取得タスク取得.</summary>
		/// <param name="periodId">期間ID.</param>
		/// <param name="classId">クラスID(全体クラスタイプ).</param>
		/// <returns>ランキングデータ取得タスク.</returns>
		public override BaseTask GetRankingDataTask(int periodId, int classId)
		{
			// classId is dropped, so every class selection fetches the same ranking for the
			// period.
			return new RankingSealedInfoTask(periodId);
		}

		/// <summary>ランキングデータ取得.</summary>
		public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
		{
			get
			{
				// Unlike the rank-match info there is no per-format index, just one shared object.
				return Data.RankingSealedInfo;
			}
		}

		/// <summary>期間リスト取得.</summary>
		public override List<RankingPeriod> PeriodList
		{
			get
			{
				return Data.RankingPeriodList.Sealed;
			}
		}
	}
}
