/*
 * Accepts a friend-battle invitation from one friend. SetParameter stores the friend's viewer ID
 * in Params, and Parse copies the returned room ID and room rule into the shared
 * Data.InviteFriendBattle state.
 */
using System;
using LitJson;
using Wizard.Scripts.UI.Maintenance;
using Wizard.RoomMatch;

namespace Wizard
{
    public class InviteAcceptTask : BaseTask
    {
        public class InviteAcceptTaskParam : BaseParam
        {
            public int friend_viewer_id;    //!< フレンドのビュアーID
        }

        public InviteAcceptTask()
        {
            this.type = ApiType.Type.InviteAccept;
        }

        public void SetParameter(int friendViewerId)
        {
            InviteAcceptTaskParam param = new InviteAcceptTaskParam();
            param.friend_viewer_id = friendViewerId;

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }
            // The room data is read only after the base result is OK, so a failed call leaves the
            // previous room ID and rule in place.
            var dataResponse = ResponseData["data"];
            Data.InviteFriendBattle.RoomId = dataResponse["room_id"].ToString();
            // Only room_type 1 maps to the Normal rule; any other value, such as 0 or 2, is stored
            // as TwoPick.
            if (dataResponse["room_type"].ToInt() == 1)
            {
                Data.InviteFriendBattle.Rule = RoomConnectController.eRule.Normal;
            }
            else
            {
                Data.InviteFriendBattle.Rule = RoomConnectController.eRule.TwoPick;
            }
            return ret;
        }
    }
}
