/*
 * Splits a ranking period answer into four lists, one per ranking kind, each parsed from its own
 * key.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// ランキングの種類毎に見られる期間の一覧 (master, rank_match_class, two_pick, sealed)
	/// </summary>
	public class RankingPeriodList
	{
		public List<RankingPeriod> Master { get; private set; }
		public List<RankingPeriod> RankMatchClass { get; private set; }
		public List<RankingPeriod> TwoPick { get; private set; }
		public List<RankingPeriod> Sealed { get; private set; }

		public RankingPeriodList(JsonData data)
		{
			// Example: data with only master and sealed leaves RankMatchClass and TwoPick empty.
			Master = Parse(data, "master");
			RankMatchClass = Parse(data, "rank_match_class");
			TwoPick = Parse(data, "two_pick");
			Sealed = Parse(data, "sealed");
		}

		private static List<RankingPeriod> Parse(JsonData data, string key)
		{
			var list = new List<RankingPeriod>();
			// A missing key gives an empty list rather than null, so each of the four lists can be
			// iterated.
			if (data.Keys.Contains(key))
			{
				for (int i = 0; i < data[key].Count; i++)
				{
					list.Add(new RankingPeriod(data[key][i]));
				}
			}
			return list;
		}
	}
}
