/*
 * Prepares a beginner-mission friend request call. The constructor selects the API type, and
 * SetParameter wraps the target friend ID in a parameter object stored in Params.
 */
using System;
using Wizard;
using LitJson;

namespace Wizard
{
    /// <summary>
    /// 友達申請送信API
    /// </summary>
    public class BeginnerMissionSendFriendApplyTask : BaseTask
    {
        public BeginnerMissionSendFriendApplyTask()
        {
            this.type = ApiType.Type.BeginnerMissionSendApply;
        }

        public void SetParameter(int friend_id)
        {
            BeginnerMissionSendFriendApplyTaskParam param = new BeginnerMissionSendFriendApplyTaskParam();
            param.friend_id = friend_id;
            this.Params = param;
        }

        public class BeginnerMissionSendFriendApplyTaskParam : BaseParam
        {
            public int friend_id;
        }
    }
}
