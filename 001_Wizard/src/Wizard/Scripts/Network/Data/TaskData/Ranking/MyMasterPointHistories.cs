/*
 * Builds the player's master-point history for one format from JSON holding "periods" and
 * "histories". A period gets a MyMasterRanking only if histories has an entry under the converted
 * format key and, inside that entry, one under the period's id. Results keep the order of the
 * periods array.
 */
using System.Collections.Generic;
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;
using Wizard.Scripts.Network.Data.TaskData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
    public class MyMasterPointHistories : HeaderData
    {
        public List<MyMasterRanking> rankingHistories;
        public MyMasterPointHistories()
        {
            Initialize();
        }

        public MyMasterPointHistories(JsonData data, Wizard.Format inFormat)
        {
            Initialize();
            //返り値が0ならデフォ表示（ランキング無し）扱い
            if (data.Count < 1)
            {
                return;
            }
            var periodsData = data["periods"];
            var historiesData = data["histories"];
            for (var i = 0; i < periodsData.Count; ++i)
            {
                // The format key does not change between iterations, so if it is absent every
                // period is skipped and the list stays empty.
                if (historiesData.Keys.Contains(Wizard.Data.FormatConvertApi(inFormat).ToString()) == false)
                {
                    continue;
                }

                var period = periodsData[i];
                if (historiesData[Wizard.Data.FormatConvertApi(inFormat).ToString()].Keys.Contains(period["id"].ToString()) == false)
                {
                    continue;
                }
                
                // The whole history for the format is passed along with the period, not just this
                // period's entry. For example, periods [a, b] with history only for b yields one
                // item.
                var rankingHistory = new MyMasterRanking(periodsData[i], historiesData[Wizard.Data.FormatConvertApi(inFormat).ToString()]);
                rankingHistories.Add(rankingHistory);
            }
        }

        public void Initialize()
        {
            rankingHistories = new List<MyMasterRanking>();
        }
    }
}
