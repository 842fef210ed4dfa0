/*
 * Requests the invite list and fills the shared Data.FriendInfo with one UserFriend per element of
 * the reply's data array, then stores the server time.
 */
using System;
using LitJson;
namespace Wizard
{
    public class InviteGetListTask : BaseTask
    {
        public class InviteGetListTaskParam : BaseParam
        {
        }

        public InviteGetListTask()
        {
            this.type = ApiType.Type.InviteGetList;
        }

        public void SetParameter()
        {
            InviteGetListTaskParam param = new InviteGetListTaskParam();

            this.Params = param;
        }

        protected override int Parse()
        {
            var ret = base.Parse();

            if (ret != RESULT_OK)
            {
                return ret;
            }

            Data.FriendInfo.Initialize();
            // The data node itself is iterated as the array, unlike InviteGetFriendListTask, which
            // reads data.friends; with zero elements no UserFriend is added.
            var friendTotal = ResponseData["data"];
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
