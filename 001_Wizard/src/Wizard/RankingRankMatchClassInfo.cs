/*
 * Describes a per-format rank-match class ranking. The format given at construction picks the menu
 * text, the fetch task and which slot of Data.RankingRankMatchClassInfo holds the results. The
 * header text, unit text and period list are the same for every format, and results use the class
 * layout.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard
{
	/// <summary>フォーマット別ランキング情報.</summary>
	public class RankingRankMatchClassInfo : RankingInfo
	{
		/// <summary>現在のフォーマット.</summary>
		private Format _currentFormat;

        /// <summary>コンストラクタ.</summary>
        /// <param name="inFormat">フォーマット.</param>
        public RankingRankMatchClassInfo(Format inFormat)
		{
			this._currentFormat = inFormat;
		}

		/// <summary>フォーマット取得.</summary>
		public override Format Format
		{
			get
			{
				return this._currentFormat;
			}
		}

		/// <summary>表示形式取得.</summary>
		public override eDisplayFormat DisplayFormat
		{
			get
			{
				return eDisplayFormat.Class;
			}
		}

		/// <summary>メニューのテキスト取得.</summary>
		public override string MenuTextId
		{
			get
			{
				// Only Rotation gets its own menu text; every other format uses Ranking_0306.
				return this._currentFormat == Format.Rotation
					? "Ranking_0003_Menu"
					: "Ranking_0306";
			}
		}

		/// <summary>タブ選択時の見出し取得.</summary>
        /// <param name="rankingDetailType">ランキング詳細モード.</param>
        /// <returns>テキストID.</returns>
        public override string GetHeaderTextId(int rankingDetailType)
        {
	        // The detail type is ignored, so every tab shows the same header.
	        return "Ranking_0003_Header";
        }

		/// <summary>通常ランキングデータ取得時のUnitテキスト取得.</summary>
        /// <param name="rankingDetailType">ランキング詳細モード.</param>
        /// <returns>テキストID.</returns>
        public override string GetUnitTextId(int rankingDetailType)
		{
			return "Ranking_0101";
		}
		
		/// <summary>ランキングデータ取得タスク取得.</summary>
		/// <param name="periodId">期間ID.</param>
		/// <param name="classId">クラスID(全体クラスタイプ).</param>
		/// <returns>ランキングデータ取得タスク.</returns>
		public override BaseTask GetRankingDataTask(int periodId, int classId)
		{
			// Both the format and the class go to the task, unlike the sealed and 2Pick variants,
			// which pass only the period.
			return new RankingRankMatchClassInfoTask(this._currentFormat, periodId, classId);
		}
		
		/// <summary>ランキングデータ取得.</summary>
		public override Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking RankingData
		{
			get
			{
				// Indexed by the format's enum value, so the collection needs a slot for each
				// format this is built with.
				return Data.RankingRankMatchClassInfo[(int)this._currentFormat];
			}
		}

		/// <summary>期間リスト取得.</summary>
		public override List<RankingPeriod> PeriodList
		{
			get
			{
				return Data.RankingPeriodList.RankMatchClass;
			}
		}
	}
}
