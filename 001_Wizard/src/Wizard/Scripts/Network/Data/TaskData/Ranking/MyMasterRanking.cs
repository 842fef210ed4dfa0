/*
 * Pairs one ranking period with the player's master points and position in it. These are looked up
 * in histories under the period id as a string.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
	/// <summary>
	/// 1期間分の自分のマスターポイント (histories の期間IDの項: master_point, ranking_rank)
	/// </summary>
	public class MyMasterRanking
	{
		public RankingPeriod period;
		public int masterPoint;
		public int rankingRank;

		public MyMasterRanking(JsonData periodData, JsonData histories)
		{
			period = new RankingPeriod(periodData);
			var history = histories[period.id.ToString()];
			masterPoint = history["master_point"].ToInt();
			// A missing ranking_rank becomes 0.
			rankingRank = history.Keys.Contains("ranking_rank") ? history["ranking_rank"].ToInt() : 0;
		}
	}
}
