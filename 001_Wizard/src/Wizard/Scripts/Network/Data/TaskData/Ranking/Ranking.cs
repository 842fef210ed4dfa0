/*
 * Parses ranking responses into RankingUser objects. Both constructors start from an empty list,
 * so an empty response leaves the list empty rather than null. Otherwise each element of the
 * "ranking" array becomes one entry, in array order.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
    public class Ranking : HeaderData
    {
        public List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingUser> rankingUserList;
    
        public Ranking()
        {
            Initialize();
        }

        /// <summary>
        /// The monthly ranking passes its JSON here first, so this loop runs before the monthly
        /// ranking reads its period.
        /// </summary>
        public Ranking(JsonData data)
        {
            Initialize();
            // レスポンスが0の場合は表示しない
            if (data.Count < 1)
            {
                return;
            }
            for (var i = 0; i < data["ranking"].Count; ++i)
            {
                var ranking = data["ranking"][i];
                var rankingUser = new Wizard.Scripts.Network.Data.TableData.Ranking.RankingUser(ranking);
                rankingUserList.Add(rankingUser);
            }
        }

        public void Initialize()
        {
            rankingUserList = new List<Wizard.Scripts.Network.Data.TableData.Ranking.RankingUser>();
        }
    }
}
