/*
 * Requests the invite friend list and rebuilds the shared Data.FriendInfo from the reply.
 * Initialize runs first, each element under data.friends becomes a UserFriend in friendList, and
 * the server time from data_headers is stored alongside.
 */
using System;
using LitJson;
namespace Wizard
{
    public class InviteGetFriendListTask : BaseTask
    {
        public class InviteGetFriendListTaskParam : BaseParam
        {
        }

        public InviteGetFriendListTask()
        {
            this.type = ApiType.Type.InviteGetFriendList;
        }

        public void SetParameter()
        {
            InviteGetFriendListTaskParam param = new InviteGetFriendListTaskParam();

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }

            // Data.FriendInfo is also rebuilt by InviteGetListTask, which iterates the data node
            // itself rather than data.friends.
            Data.FriendInfo.Initialize();
            var friendTotal = ResponseData["data"]["friends"];
            for (int i = 0; i < friendTotal.Count; i++)
            {
                var friendObj = friendTotal[i];
                UserFriend data = new UserFriend(friendObj);
                Data.FriendInfo.data.friendList.Add(data);
            }

            Data.FriendInfo.servertime = ResponseData["data_headers"]["servertime"].ToInt();
            return ret;
        }
    }
}
