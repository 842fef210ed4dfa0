/*
 * Describes one source of ranking data. RankingInfo lists what a ranking screen asks for: its
 * format, text ids for the menu, header and unit, a task that fetches the data, the current data
 * and its period list. RankingMasterInfo answers these for master rankings, with a format fixed at
 * construction.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard
{
    /// <summary>
    /// ランキング情報基底クラス
    /// </summary>
    public abstract class RankingInfo
    {
        /// <summary>
        /// ランキング情報表示フォーマット
        /// </summary>
        public enum eDisplayFormat
        {
            Normal,
            Class,
        }

        /// <summary>
        /// 現在のランキングフォーマット
        /// </summary>
        public abstract Format Format { get; }

        /// <summary>
        /// メニュータイトルテキストID
        /// </summary>
        public abstract string MenuTextId { get; }

        /// <summary>
        /// 表示フォーマット種別
        /// </summary>
        public abstract eDisplayFormat DisplayFormat { get; }

        /// <summary>
        /// ヘッダーテキストID
        /// </summary>
        /// <param name="rankingDetailType"></param>
        /// <returns></returns>
        public abstract string GetHeaderTextId( int rankingDetailType );

        /// <summary>
        /// 単位テキストID
        /// </summary>
        /// <param name="rankingDetailType"></param>
        /// <returns></returns>
        public abstract string GetUnitTextId( int rankingDetailType );
        
        /// <summary>
        /// ランキングデータ取得タスク
        /// </summary>
        /// <param name="periodId"></param>
        /// <param name="classId"></param>
        /// <returns></returns>
        public abstract BaseTask GetRankingDataTask( int periodId, int classId );
        
        /// <summary>
        /// 現在のランキングデータ
        /// </summary>
        public abstract Ranking RankingData { get; }

        /// <summary>
        /// 現在のフォーマットの集計期間選択用のデータ
        /// </summary>
        public abstract List<RankingPeriod> PeriodList { get; }
    }

	/// <summary>
	/// マスターランキング情報
	/// </summary>
    public class RankingMasterInfo : RankingInfo
    {
		/// <summary>
		/// 現在のフォーマット
		/// </summary>
		private Format _currentFormat;

		/// <summary>
		/// The format given here decides the menu text, the fetch task and which entry of
		/// Data.RankingMasterInfo is read.
		/// </summary>
		public RankingMasterInfo( Format inFormat )
		{
			_currentFormat = inFormat;
		}

		public override Format Format
        {
            get { return _currentFormat; }
        }

        public override eDisplayFormat DisplayFormat
        {
            get { return eDisplayFormat.Normal; }
        }

        public override string MenuTextId
        { // フォーマットごとにメニュー取得
            get
            {
                // Example: Format.Rotation yields "Ranking_0002_Menu"; every other format falls
                // through to "Ranking_0305".
                switch(_currentFormat)
                {
                    case Format.Rotation: // ローテ
                        return "Ranking_0002_Menu";
                    default:
                        return "Ranking_0305";
                }
            }
        }

        /// <summary>
        /// The detail type is ignored; master rankings use one header text and one unit text.
        /// </summary>
        public override string GetHeaderTextId( int rankingDetailType )
        {
            return "Ranking_0002_Header";
        }

        public override string GetUnitTextId( int rankingDetailType )
        {
            return "Ranking_0102";
        }

        public override BaseTask GetRankingDataTask( int periodId, int classId )
        {
            // classId is not passed on; the task is built from the stored format and the period id
            // only.
            return new RankingMasterInfoTask( _currentFormat, periodId);

        }

        public override Ranking RankingData
        {
            // Indexed by the format's integer value, so Data.RankingMasterInfo needs an entry at
            // that position.
            get { return Data.RankingMasterInfo[ (int)_currentFormat ]; }
        }

        public override List<RankingPeriod> PeriodList
        {
            // The same master period list is returned for every format.
            get { return Data.RankingPeriodList.Master; }
        }
    }
}
