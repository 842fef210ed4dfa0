/*
 * Adds a ranking period to the parsed ranking list. Both constructors first give period a default
 * instance, so it is non-null right after construction. The JSON constructor lets the base parse
 * the user entries, then replaces period from the "period" key unless the object is empty.
 */
using LitJson;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.Scripts.Network.Data.TaskData.Ranking
{
    //Rankingクラスを継承
    public class MonthlyRanking : global::Wizard.Scripts.Network.Data.TaskData.Ranking.Ranking
    {
        public Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod period;
        
        public MonthlyRanking()
        {
            Initialize();
        }

        public MonthlyRanking(JsonData data) : base(data)
        {
            Initialize();

            //返り値が0ならデフォ表示（ランキング無し）扱い
            if (data.Count < 1)
            {
                return;
            }

            //周期情報を引っ張ります
            period = new Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod(data["period"]);
        }

        /// <summary>
        /// This hides the base Initialize rather than overriding it, so the base constructor still
        /// creates the user list on its own.
        /// </summary>
        public void Initialize()
        {
            period = new Wizard.Scripts.Network.Data.TableData.Ranking.RankingPeriod();
        }

    }
}
