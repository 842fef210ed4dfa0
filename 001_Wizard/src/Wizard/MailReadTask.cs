using System.Collections.Generic;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// Receives presents of the gift box. What is received is added to what the player holds, and
    /// the answer (each present's result, the totals received, whether any present is left) is
    /// kept in Data.ReadMail.
    /// </summary>
    public class MailReadTask : BaseTask
    {
        public MailReadTask()
        {
            type = ApiType.Type.MailRead;
        }

        public void SetParameter(List<long> presentIdList, bool isTutorial)
        {
            // The tutorial and normal gift boxes use different API types but send the same ids.
            type = isTutorial ? ApiType.Type.MailReadTutorial : ApiType.Type.MailRead;
            var param = new MailReadTaskParam();
            param.present_id_list = presentIdList.ToArray();
            Params = param;
        }

        protected override int Parse()
        {
            var result = base.Parse();
            if (result != ResultNo.Normal) return result;

            JsonData data = ResponseData["data"];
            var detail = new ReadMailDetail();
            detail.mail_result_list = JsonMapper.ToObject<List<MailResult>>(data["mail_result_list"].ToJson());
            detail.total_recieve_count_list = new List<ReceivedReward>();
            JsonData totals = data["total_recieve_count_list"];
            for (int i = 0; i < totals.Count; i++)
            {
                detail.total_recieve_count_list.Add(new ReceivedReward(totals[i]));
            }
            detail.is_unreceived_present = data["is_unreceived_present"].ToBoolean();
            Data.ReadMail.data = detail;

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(data["reward_list"]);

            return result;
        }

        public class MailReadTaskParam : BaseParam
        {
            public long[] present_id_list;
        }
    }
}
