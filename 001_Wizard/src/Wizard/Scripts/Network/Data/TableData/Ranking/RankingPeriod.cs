/*
 * One ranking period, with its id, start and end times, whether history exists, and a detail type.
 */
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// ランキングの集計期間 (id, begin_time, end_time, has_history, detail_type)
	/// </summary>
	public class RankingPeriod
	{
		public int id;
		public DateTime beginTime;
		public DateTime endTime;
		public bool hasHistory;
		public int _detailType;

		public RankingPeriod()
		{
		}

		public RankingPeriod(JsonData data)
		{
			var keys = data.Keys;
			id = data["id"].ToInt();
			beginTime = DateTime.Parse(data["begin_time"].ToString());
			endTime = DateTime.Parse(data["end_time"].ToString());
			// has_history and detail_type are optional and default to false and 0.
			hasHistory = keys.Contains("has_history") && data["has_history"].ToBoolean();
			_detailType = keys.Contains("detail_type") ? data["detail_type"].ToInt() : 0;
		}
	}
}
