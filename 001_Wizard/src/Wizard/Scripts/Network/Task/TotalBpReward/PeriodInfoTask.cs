/*
 * Requests the current total BP aggregation period and stores it in the shared
 * Wizard.Data.TotalBpPeriodInfo. SetParameter sends an empty parameter object. On a Normal result,
 * Parse calls Initialize and then fills the period and the notified flag from the response.
 */
using System;
using Type = ApiType.Type;
using Wizard.Scripts.Network.Data.TableData.TotalBpReward;

namespace Wizard.Scripts.Network.Task.TotalBpReward
{
    /// <summary>
    /// 集計期間情報を取得するTask
    /// </summary>
    public class PeriodInfoTask : BaseTask
    {
        public PeriodInfoTask()
        {
            type = Type.TotalBpInfo;
        }

        /// <summary>
        /// パラメータをセットします。
        /// </summary>
        public void SetParameter()
        {
            var param = new PeriodInfoParam();
            Params = param;
        }

        /// <summary>
        /// 集計期間情報を解析します。
        /// </summary>
        protected override int Parse()
        {
            var retVal = base.Parse();

            if (retVal != ResultNo.Normal)
            {
                return retVal;
            }
            
            // Initialize(null) runs ahead of the two assignments below, which write into
            // TotalBpPeriodInfo.data, so it must stay first.
            Wizard.Data.TotalBpPeriodInfo.Initialize(null);

            var jsonData = ResponseData["data"]["period"];
            Wizard.Data.TotalBpPeriodInfo.data.period = new Period(jsonData);

            // is_notified is read without a key check, so the response must always carry it.
            Wizard.Data.TotalBpPeriodInfo.data.isNotified = ResponseData["data"]["is_notified"].ToBoolean();

            return retVal;
        }

        internal class PeriodInfoParam : BaseParam
        {
        }
    }
}
