/*
 * Cancels a friend-battle invitation identified by the receiving viewer and the inviting viewer;
 * Parse returns the base result without reading any response data.
 */
using System;
using LitJson;
using Wizard.Scripts.UI.Maintenance;
namespace Wizard
{
    public class InviteCancelTask : BaseTask
    {
        public class InviteCancelTaskParam : BaseParam
        {
            public int receive_viewer_id;
            public int invite_viewer_id;
        }

        public InviteCancelTask()
        {
            this.type = ApiType.Type.InviteCancel;
        }

        /// <summary>
        /// The first argument becomes receive_viewer_id and the second invite_viewer_id; both are
        /// ints, so swapped arguments still compile.
        /// </summary>
        public void SetParameter(int receiveViewerId, int inviteViewerId)
        {
            InviteCancelTaskParam param = new InviteCancelTaskParam();
            param.receive_viewer_id = receiveViewerId;
            param.invite_viewer_id = inviteViewerId;

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }

            return ret;
        }
    }
}
