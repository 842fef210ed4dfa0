/*
 * Requests the item acquisition history with an empty parameter object. On success it replaces the
 * shared Wizard.Data.ItemAcquireHistoryInfo with one built from the histories node of the reply.
 */
using System;
using LitJson;
using Wizard.Scripts.Network.Data.TaskData;

namespace Wizard.Scripts.Network.Task.ItemAcquireHistory
{
    public class ItemAcquireHistoryInfoTask : BaseTask
    {
        public class ItemAcquireHistoryInfoTaskParam : BaseParam
        {
        }

        public ItemAcquireHistoryInfoTask()
        {
            this.type = ApiType.Type.ItemAcquireHistoryInfo;
        }

        public void SetParameter()
        {
            ItemAcquireHistoryInfoTaskParam param = new ItemAcquireHistoryInfoTaskParam();

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }
            var dataResponse = ResponseData["data"];

            // A failed base result returns before this line, so the previous history object is
            // kept.
            Wizard.Data.ItemAcquireHistoryInfo = new ItemAcquireHistoryInfo(dataResponse["histories"]);
            
            return ret;
        }
    }
}
