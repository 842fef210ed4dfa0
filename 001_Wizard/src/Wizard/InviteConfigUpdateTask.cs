/*
 * Sends the player's three invitation settings (in general, during a battle, while offline) to the
 * server as 0/1 integers; Parse reads nothing from the reply.
 */
using System;
using LitJson;
using Wizard.Scripts.UI.Maintenance;
namespace Wizard
{
    public class InviteConfigUpdateTask : BaseTask
    {
        public class InviteConfigUpdateTaskParam : BaseParam
        {
            public int receive_invitation;                  //!< 招待を受け取れるかのビットフラグ(0: 受け取らない、1: 受け取る)
            public int receive_invitation_in_battle;        //!< 対戦中に招待を受け取れるかのビットフラグ(0: 受け取らない、1: 受け取る)
            public int receive_invitation_in_offline;       //!< オフライン時に招待を受け取れるかのビットフラグ(0: 受け取らない、1: 受け取る)
        }

        public InviteConfigUpdateTask()
        {
            this.type = ApiType.Type.InviteConfigUpdate;
        }

        public void SetParameter(bool receiveInvite, bool receiveInviteInBattle, bool receiveInviteInOffline)
        {
            InviteConfigUpdateTaskParam param = new InviteConfigUpdateTaskParam();
            // Each bool becomes 1 for true and 0 for false, e.g. (true, false, true) gives
            // receive_invitation 1, receive_invitation_in_battle 0 and
            // receive_invitation_in_offline 1.
            param.receive_invitation = receiveInvite == false ? 0 : 1;
            param.receive_invitation_in_battle = receiveInviteInBattle == false ? 0 : 1;
            param.receive_invitation_in_offline = receiveInviteInOffline == false ? 0 : 1;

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
