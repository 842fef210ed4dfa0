/*
 * Rejects the guild join request of the given viewer id, sent as request_viewer_id; Parse returns
 * the base response code without reading data.
 */
using System;
using LitJson;
using Wizard;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    //ギルド参加リクエスト拒否
    public class GuildJoinRequestRejectTask : BaseTask
    {
        public GuildJoinRequestRejectTask() : base()
        {
            type = ApiType.Type.GuildJoinRequestReject;
        }

        /// <summary>
        /// Same parameter shape as GuildJoinRequestAcceptTask, so only the ApiType set in the
        /// constructor tells the two requests apart.
        /// </summary>
        public void SetParameter(int viewer_id)
        {
            var param = new GuildJoinRequestRejectTaskParam();
            param.request_viewer_id = viewer_id;
            Params = param;
        }

        protected override int Parse()
        {
            var response = base.Parse();

            if (response != (int)eResponse.DATA_OK)
            {
                return response;
            }

            return response;
        }

        public class GuildJoinRequestRejectTaskParam : BaseParam
        {
            public int request_viewer_id;
        }
    }
}
