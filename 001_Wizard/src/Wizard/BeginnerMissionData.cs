/*
 * Parses a mission JSON payload into a description, a list of MissionData and the number of
 * cleared missions. Each mission_list entry goes through GetParsedMissionData. That method copies
 * the counts and name into a UserMission and keeps only the first reward. It builds FriendData
 * only when a user_info key is present. Entries whose reward_list is empty are dropped.
 * MissionData fixes its clear status once, when it is constructed, and FriendData derives the
 * relationship state from apply_id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// 初心者ミッションのクリア状況を管理するクラス
    /// </summary>
    public class BeginnerMissionData
    {
        public BeginnerMissionData(LitJson.JsonData missionInfo)
        {
            Description = missionInfo["description"].ToString();
            var missionList = missionInfo["mission_list"];
            // Capacity is the raw entry count, and dropped entries can leave the final Count
            // smaller.
            MissionList = new List<MissionData>(missionList.Count);
            foreach (LitJson.JsonData mission in missionList)
            {
                MissionData missionData = GetParsedMissionData(mission);
                // A null result means the entry had no rewards, so it is neither listed nor
                // counted.
                if (missionData != null)
                {
                    MissionList.Add(missionData);
                }
            }
            // Counted once, after filtering, so later changes to MissionList do not update this
            // number.
            ClearedMissionNum = MissionList.Count(n => n.IsClear);
        }

        /// <summary>
        /// ミッションリスト
        /// </summary>
        public List<MissionData> MissionList { get; private set; }

        /// <summary>
        /// ミッション説明
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// クリア済みのミッション数
        /// </summary>
        public int ClearedMissionNum { get; private set; }


        /// <summary>
        /// ミッション情報からサーバーから受け取った情報をゲームで使用するデータに変換して返す
        /// </summary>
        /// <param name="mission"></param>
        /// <returns></returns>
        private MissionData GetParsedMissionData(LitJson.JsonData mission)
        {
            UserMission userMission = new UserMission();
            userMission.require_number = mission["require_number"].ToInt();
            userMission.total_count = mission["total_count"].ToInt();
            userMission.mission_name = mission["mission_name"].ToString();

            var rewardList = mission["reward_list"];
            // The counts and name above are already read, but the whole entry is discarded when
            // there is no reward.
            if (rewardList.Count <= 0)
            {
                return null;
            }
            // Only the first element of reward_list is used, and any further rewards are ignored.
            userMission.reward_type = rewardList[0]["reward_type"].ToInt();
            userMission.RewardUserGoodsId = rewardList[0]["reward_detail_id"].ToLong();
            userMission.reward_number = rewardList[0]["reward_number"].ToInt();

            FriendData friendData = null;
            // Without user_info the MissionData gets a null FriendData, not an instance in the
            // NotFriend state, so consumers must handle null.
            if (mission.Keys.Contains("user_info"))
            {
                friendData = new FriendData(mission["user_info"]);
            }

            return new MissionData(userMission, friendData);
        }

        /// <summary>
        /// 個別のミッション情報
        /// </summary>
        public class MissionData
        {
            public MissionData(UserMission userMission, FriendData friendData)
            {
                UserMission = userMission;
                FriendData = friendData;
                // For example, total_count 3 with require_number 3 is clear, while 2 is not. The
                // value is not recomputed later.
                IsClear = userMission.total_count >= userMission.require_number;
            }

            /// <summary>
            /// 達成済みかどうか
            /// </summary>
            public bool IsClear { get; private set; }

            /// <summary>
            /// ミッションの情報
            /// </summary>
            public UserMission UserMission { get; private set; }

            /// <summary>
            /// ミッションで指定されたユーザーとのフレンド情報
            /// </summary>
            public FriendData FriendData { get; private set; }
        }

        /// <summary>
        /// フレンドデータ
        /// </summary>
        public class FriendData
        {
            public FriendData(LitJson.JsonData jsonUserInfo)
            {
                // With null input, UserFriendData stays null and ApplyId stays 0.
                if (jsonUserInfo == null)
                {
                    FriendState = State.NotFriend;
                    return;
                }

                UserFriendData = new UserFriend(jsonUserInfo);
                //applyIdはどちらかしかありえないのでstateで排他的に変更されるようにしている
                if (jsonUserInfo.Keys.Contains("apply_id"))
                {
                    ApplyId = jsonUserInfo["apply_id"].ToInt();
                }

                // ApplyId defaults to 0 when the key is absent, so an absent or non-positive
                // apply_id yields Friend. For example, apply_id 12 yields ApplyeFriend.
                if (ApplyId > 0)
                {
                    FriendState = State.ApplyeFriend;
                }
                else
                {
                    FriendState = State.Friend;
                }
            }

            /// <summary>
            /// ミッションで指定されたユーザーのユーザー情報
            /// </summary>
            public UserFriend UserFriendData { get; private set; }

            /// <summary>
            /// ミッションで指定されたユーザーとの関係
            /// </summary>
            public State FriendState { get; private set; }

            /// <summary>
            /// 友達申請のid 申請中の時のみ有効
            /// </summary>
            public int ApplyId { get; private set; }

            /// <summary>
            /// ミッションで使われているユーザーと現在のユーザーの関係
            /// </summary>
            public enum State
            {
                /// <summary>
                /// 未申請
                /// </summary>
                NotFriend,
                /// <summary>
                /// 申請中
                /// </summary>
                ApplyeFriend,
                /// <summary>
                /// フレンド
                /// </summary>
                Friend,
            }
        }
    }
}
