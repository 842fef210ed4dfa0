/*
 * Requests the replay detail attached to one guild message, identified by message_id. On success
 * it replaces the shared Wizard.Data.ReplayBattleInfo with a ReplayDetailInfo built from the data
 * node.
 */
using System;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    public class GuildReplayDetailTask : BaseTask
    {
        public class GuildReplayDetailTaskParam : BaseParam
        {
            public int message_id
            {
                get;
                set;
            }
        }

        public GuildReplayDetailTask()
        {
            this.type = ApiType.Type.GuildReplayDetail;
        }

        public void SetParameter(int messageId)
        {
            GuildReplayDetailTaskParam param = new GuildReplayDetailTaskParam();
            param.message_id = messageId;

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }
            // A failed base result returns before this line, leaving the previous ReplayBattleInfo
            // unchanged.
            Wizard.Data.ReplayBattleInfo = new ReplayDetailInfo(ResponseData["data"]);

            return ret;
        }
    }
}
