/*
 * Fills the grand master data of both user_rank entries from the response and sets the shared
 * availability flag. The flag is true when the data object has any entries and false when it is
 * empty. For j of 0 and 1, the monthly and period targets are copied. The per-period list for that
 * format is then written into the parallel id, periodNum and masterPoint arrays.
 */
using LitJson;

namespace Wizard
{
    public class GetGrandMasterTask : BaseTask
    {
        public GetGrandMasterTask()
        {
            type = ApiType.Type.GrandMaster;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != (int) ApiType.ResultType.Success) return result;
            
            if (ResponseData["data"].Count != 0)
            {
                // j is cast to a Format, and Data.FormatConvertApi turns it into the key looked up
                // inside user_period_master_point.
                for (int j = 0; j < 2; j++)
                {
                    Data.Load.data.user_rank[j].grandMasterData.targetMasterPointOfMonth =
                        ResponseData["data"]["monthly_promotion_point"].ToInt();
                    Data.Load.data.user_rank[j].grandMasterData.targetMasterPointOfPeriod =
                        ResponseData["data"]["period_promotion_point"].ToInt();

                    JsonData data = ResponseData["data"]["user_period_master_point"][Data.FormatConvertApi((Format) j).ToString()];
            
                    // Element i goes to slot i of all three arrays, so each array must hold at
                    // least data.Count slots. Slots past data.Count keep their earlier values.
                    for (int i = 0; i < data.Count; i++)
                    {
                        Data.Load.data.user_rank[j].grandMasterData.id[i] = data[i]["ranking_period_id"].ToInt();
                        Data.Load.data.user_rank[j].grandMasterData.periodNum[i] = data[i]["ranking_period_num"].ToInt();
                        Data.Load.data.user_rank[j].grandMasterData.masterPoint[i] = data[i]["master_point"].ToInt();
                    }
                }

                UserRank.IsGrandMasterAvailability = true;
            }
            else
            {
                UserRank.IsGrandMasterAvailability = false;
            }

            return result;
        }
    }
}
