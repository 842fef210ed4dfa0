/*
 * Sends a friend-battle invitation to one friend with the room rule and a room ID; Parse keeps
 * only the base result.
 */
using System;
using LitJson;
using Wizard.Scripts.UI.Maintenance;
namespace Wizard
{
    public class InviteFriendTask : BaseTask
    {
        public class InviteFriendTaskParam : BaseParam
        {
            public int friend_viewer_id;    //!< フレンドのビュアーID
            public int room_type;     //!< ルール。roomTypeの値
            public string room_id;          //!< ルームIDを指定する場合に使用する。（API内部処理の事情）
        }

        public InviteFriendTask()
        {
            this.type = ApiType.Type.InviteFriend;
        }

        /// <summary>
        /// roomRule is sent unchanged as room_type with no mapping here, so the caller supplies the
        /// numeric value the server expects; roomId is sent as given.
        /// </summary>
        public void SetParameter(int friendViewerId, int roomRule, string roomId)
        {
            InviteFriendTaskParam param = new InviteFriendTaskParam();
            param.friend_viewer_id = friendViewerId;
            param.room_type = roomRule;
            param.room_id = roomId;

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
