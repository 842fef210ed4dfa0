/*
 * One user listed in a ranking, copied field by field from a JSON object: id, name, rank, ranking
 * position, score, emblem, degree and country code.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TableData.Ranking
{
	/// <summary>
	/// ランキングに載ったユーザー1人
	/// </summary>
	public class RankingUser
	{
		public int viewerId;
		public string name;
		public int rank;
		public int rankingRank;
		public int score;
		public long emblemId;
		public int degreeId;
		public string countryCode;

		public RankingUser(JsonData data)
		{
			viewerId = data["viewer_id"].ToInt();
			name = data["name"].ToString();
			rank = data["rank"].ToInt();
			rankingRank = data["ranking_rank"].ToInt();
			score = data["score"].ToInt();
			emblemId = data["emblem_id"].ToLong();
			degreeId = data["degree_id"].ToInt();
			// A null country_code yields an empty string.
			countryCode = data["country_code"] != null ? data["country_code"].ToString() : string.Empty;
		}
	}
}
