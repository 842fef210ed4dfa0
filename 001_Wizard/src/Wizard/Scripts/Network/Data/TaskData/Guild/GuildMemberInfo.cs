/*
 * Parses one guild member from JSON into user data, an official mark flag, a role and friend
 * state, and turns roles into display text. GetRoleText resolves a role through the static table
 * of system text keys; the instance overload uses this member's own role. GetRoleTextList returns
 * the text for every role in that table. IsSelf compares the member's viewer ID with the current
 * player's viewer ID.
 */
using System.Collections.Generic;
using Wizard.Scripts.Network;
using LitJson;
using static Wizard.Data;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    /// <summary>
    /// ギルド参加者情報
    /// </summary>
    public class GuildMemberInfo
    {
        /// <summary>
        /// ロールの種類
        /// </summary>
        public enum RoleType
        {
            /// <summary>
            /// The server role integer is cast directly to this enum: 0 is REGULAR, 1 is LEADER and
            /// 2 is SUB_LEADER. Other integers pass the cast unchanged.
            /// </summary>
            REGULAR   = 0, 	//一般メンバー
            LEADER  	    , //リーダー
            SUB_LEADER  	, //副リーダー
        };

        /// <summary>
        /// Maps each role to its system text key. A role with no entry here, such as an unexpected
        /// server integer, makes the dictionary indexer in GetRoleText throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<RoleType,string> RoleTextId = new Dictionary<RoleType, string>{
            {GuildMemberInfo.RoleType.REGULAR,"Guild_Role_0003"},
            {GuildMemberInfo.RoleType.SUB_LEADER,"Guild_Role_0002"},
            {GuildMemberInfo.RoleType.LEADER,"Guild_Role_0001"},
        };

        /// <summary>
        /// ユーザ情報
        /// </summary>
        public GuildUserInfo UserData { get; private set; }

        /// <summary>
        /// 公式アカウントかどうか
        /// </summary>
        public bool OfficialUser { get; private set; }

        /// <summary>
        /// ロール
        /// </summary>
        public RoleType Role { get; private set; }

        /// <summary>
        /// フレンドかどうか
        /// </summary>
        public bool IsFriend { get; private set; }

        /// <summary>
        /// フレンド申請中かどうか
        /// </summary>
        public bool IsFriendApply { get; private set; }

        /// <summary>
        /// 自分自身かどうか
        /// </summary>
        public bool IsSelf { get { return UserData.ViewerId == PlayerStaticData.UserViewerID; } }

        public static string GetRoleText(RoleType type)
        {
            return Wizard.Data.SystemText.Get(RoleTextId[type]);
        }

        public string GetRoleText()
        {
            return GetRoleText(Role);
        }

        /// <summary>
        /// Returns one text per entry in RoleTextId, in the order the dictionary enumerates its
        /// values.
        /// </summary>
        public static List<string> GetRoleTextList()
        {
            var list = new List<string>();
            var roleTextIdList = new List<string>(RoleTextId.Values);
            for (var i = 0; i < roleTextIdList.Count; ++i)
            {
                var roleTextId = roleTextIdList[i];
                list.Add(Wizard.Data.SystemText.Get(roleTextId));
            }

            return list;
        }

        /// <summary>
        /// Builds GuildUserInfo from six user keys. The official mark is an integer flag where only
        /// 1 counts as true, while the two friend flags are read as JSON booleans.
        /// </summary>
        public GuildMemberInfo(JsonData json)
        {
            //ユーザ情報
            UserData = new GuildUserInfo(json["viewer_id"].ToInt(),
                                         json["name"].ToString(),
                                         json["emblem_id"].ToLong(),
                                         json["country_code"].ToString(),
                                         json["rank"].ToInt(),
                                         json["degree_id"].ToInt()
            );

            //公式アカウント
            OfficialUser = (json["is_official_mark_displayed"].ToInt() == 1);

            //ロール
            Role = (RoleType)json["role"].ToInt();

            IsFriend = json["is_friend"].ToBoolean();
            IsFriendApply = json["is_friend_apply"].ToBoolean();
        }
    }
}
