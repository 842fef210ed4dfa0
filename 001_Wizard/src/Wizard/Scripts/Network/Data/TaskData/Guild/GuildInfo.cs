/*
 * Parses the player's guild state and keeps the stored guild IDs on the device in line with it.
 * ParseJsonData runs in a fixed order: common limits, status, guild detail and members when
 * present, optional counts, then the stamp list. The status must be set before the detail, so that
 * a JOINING guild's ID gets stored. The detail must exist before the members, so that the
 * sub-leader count can be written into it. Any status other than JOINING resets both stored IDs to
 * INVALID_GUILD_ID.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    /// <summary>
    /// ギルド情報
    /// </summary>
    public class GuildInfo
    {
        /// <summary>
        /// ギルド情報状態
        /// </summary>
        public enum eGUILD_STATUS
        {
            /// <summary>
            /// Values are the guild_status integers cast by SetGuildStatus; only JOINING keeps the
            /// stored guild ID.
            /// </summary>
            NOT_JOINING     = 0, // 未参加
            APPLYING        = 1, // 申請中
            JOINING         = 2, // 所属中
            LEAVING         = 3, // 脱退
            REJECTED        = 4, // 拒否
            BREAKUP         = 5, // 解散
            CANCEL_APPLYING = 6, // 申請取り消し
            REMOVED         = 7, // 除籍
        };

        /// <summary>
        /// Written to both PlayerPrefs keys to mark that no guild ID and no latest chat message ID
        /// are stored.
        /// </summary>
        public const int INVALID_GUILD_ID = -1;


        /// <summary>
        /// 共通情報
        /// </summary>
        public class GuildCommon
        {
            /// <summary>
            /// Limits from max_member_num and max_sub_leader_num; they cannot change after
            /// construction.
            /// </summary>
            public GuildCommon( int maxMemberNum, int maxSubLeaderNum  )
            {
                MaxMemberNum    = maxMemberNum;
                MaxSubLeaderNum = maxSubLeaderNum;
            }

            /// <summary>
            /// 最大メンバー数
            /// </summary>
            public int MaxMemberNum { get; private set; }

            /// <summary>
            /// 最大サブリーダー数
            /// </summary>
            public int MaxSubLeaderNum { get; private set; }
        }



        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="json"></param>
        public GuildInfo( JsonData json )
        {
            // Init runs first, so absent optional data keeps its default: DetailInfo and
            // MemberList null, counts 0, OwnRole REGULAR.
            Init();
            ParseJsonData( json );
        }

        /// <summary>
        /// ギルドの共通情報
        /// </summary>
        public GuildCommon Common { get; private set; }

        /// <summary>
        /// 自身のギルドの状態
        /// </summary>
        public eGUILD_STATUS GuildStatus { get; private set; }

        /// <summary>
        /// 自身のギルドの詳細情報
        /// </summary>
        public GuildDetailInfo DetailInfo { get; private set; }

        /// <summary>
        /// ギルドメンバー情報一覧
        /// </summary>
        public List<GuildMemberInfo> MemberList { get; private set; }

        /// <summary>
        /// 自身の役職
        /// </summary>
        public GuildMemberInfo.RoleType OwnRole { get; private set; }
        
        /// <summary>
        /// 未受諾の申請数
        /// </summary>
        public int JoinRequestCount { get; private set; }

        /// <summary>
        /// 招待済みのギルド数
        /// </summary>
        public int InvitedCount { get; private set; }
        
        /// <summary>
        /// 使用可能なスタンプリスト
        /// </summary>
        public List<int> StampList { get; private set; }


        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            GuildStatus         = eGUILD_STATUS.NOT_JOINING;
            DetailInfo          = null;
            MemberList          = null;
            OwnRole             = GuildMemberInfo.RoleType.REGULAR;
            JoinRequestCount    = 0;
            InvitedCount        = 0;
            StampList           = null;
        }

        /// <summary>
        /// JsonData をパースする
        /// </summary>
        /// <param name="jsonData"></param>
        private void ParseJsonData( JsonData jsonData )
        {
            SetCommonData( jsonData );
            
            // Set before the detail, because SetGuildDetailInfo stores the guild ID only when the
            // status is already JOINING.
            SetGuildStatus( jsonData["guild_status"].ToInt() );

            // 他ギルド検索APIだと以下のキーが存在しない
            if( jsonData.Keys.Contains( "guild" ) )
            {
                // Detail comes before members: SetGuildMemberInfo writes SubLeaderNum into
                // DetailInfo, which is null until this call.
                SetGuildDetailInfo( jsonData["guild"]["detail"] );
                SetGuildMemberInfo( jsonData["guild"]["members"] );
            }

            // When a count key is missing, the count stays 0 from Init.
            if( jsonData.Keys.Contains( "join_request_count" ) )
            {
                JoinRequestCount = jsonData["join_request_count"].ToInt();
            }

            if( jsonData.Keys.Contains( "invite_count" ) )
            {
                InvitedCount = jsonData["invite_count"].ToInt();
            }

            // 常に最新情報でないと送信に失敗するため判断しきれない場合は保存して毎回取得
            SetStampList( jsonData["usable_stamp_list"] );
        }

        /// <summary>
        /// 共通情報をセットする
        /// </summary>
        /// <param name="jsonData"></param>
        private void SetCommonData( JsonData jsonData )
        {
            // Both limits are required keys; a new GuildCommon replaces any earlier one.
            int maxMemberNum    = jsonData["max_member_num"].ToInt();
            int maxSubLeaderNum = jsonData["max_sub_leader_num"].ToInt();

            Common = new GuildCommon( maxMemberNum, maxSubLeaderNum );
        }
        /// <summary>
        /// ギルドの状態をセットする
        /// 外部からのセットは未参加になったときのPlayerPrefs削除専用、
        /// 申請受託時などは一度エントリーしてしまい審査員が通した結果の判断しか行わないため
        /// </summary>
        public void SetGuildStatus( int status )
        {
            // The integer is cast without a range check; an undefined code such as 9 is not
            // JOINING, so it also clears the stored IDs.
            GuildStatus = (eGUILD_STATUS)status;

            // Example: status 3 (LEAVING) writes -1 to both keys, while status 2 (JOINING) leaves
            // them as they are.
            if( GuildStatus != eGUILD_STATUS.JOINING )
            {
                // 所属中以外は参加しているギルドIDを保存しておくPlayerPrefsの消去
                PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.JOINING_GUILD_ID, INVALID_GUILD_ID );

                // ギルドチャットの通知を保存しておくPlayerPrefsの消去
                PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.READ_LATEST_GUILD_CHAT_MESSAGE_ID, INVALID_GUILD_ID );
            }
        }

        /// <summary>
        /// ギルドの詳細情報をセットする
        /// </summary>
        public void SetGuildDetailInfo( JsonData jsonDetailInfo )
        {
            // Builds the detail from JSON and passes it to the overload below, so the stored guild
            // ID is updated the same way.
            SetGuildDetailInfo( new GuildDetailInfo( jsonDetailInfo ) );
        }
        /// <summary>
        /// ギルドの詳細情報をセットする
        /// </summary>
        public void SetGuildDetailInfo( GuildDetailInfo detailInfo )
        {
            // The stored guild ID is written only when JOINING and different from the stored
            // value, so repeated calls for the same guild do not rewrite it.
            DetailInfo = detailInfo;

            // ギルドの状態が所属中の場合は、PlayerPrefsにギルドIDを保存しておく
            if( GuildStatus == eGUILD_STATUS.JOINING && DetailInfo.GuildId != PlayerPrefsWrapper.GetValue( PlayerPrefsWrapper.JOINING_GUILD_ID ) )
            {
                PlayerPrefsWrapper.SetValue( PlayerPrefsWrapper.JOINING_GUILD_ID, DetailInfo.GuildId );
            }
        }

        /// <summary>
        /// ギルドメンバーリストをセットする
        /// </summary>
        public void SetGuildMemberInfo( JsonData jsonMemberInfo )
        {
            // Rebuilds the list from scratch; members keep their JSON order.
            MemberList = new List<GuildMemberInfo>();

            int subLeaderNum = 0; // ここで役職からサブリーダーの数をカウントしておく

            for( int index = 0; index < jsonMemberInfo.Count; index++ )
            {
                GuildMemberInfo memberInfo = new GuildMemberInfo( jsonMemberInfo[index] );

                // OwnRole changes only for an entry marked as self. With none it keeps its
                // previous value, REGULAR after Init; with several, the last one wins.
                if( memberInfo.IsSelf == true )
                {
                    OwnRole = memberInfo.Role;
                }
                // Example: two SUB_LEADER entries among five members give SubLeaderNum 2.
                if( memberInfo.Role == GuildMemberInfo.RoleType.SUB_LEADER )
                {
                    subLeaderNum++;
                }

                MemberList.Add( memberInfo );
            }

            // DetailInfo must already be set, so a caller has to set the detail before the
            // members, as ParseJsonData does.
            DetailInfo.SubLeaderNum = subLeaderNum;
        }

        /// <summary>
        /// 自ギルドのスタンプリストをセットする
        /// </summary>
        public void SetStampList( JsonData jsonStampList )
        {
            // Replaces the list with one integer per array element; ParseJsonData reads
            // usable_stamp_list in every response, unlike the optional keys.
            StampList = new List<int>();

            for( int index = 0; index < jsonStampList.Count; index++ )
            {
                StampList.Add( jsonStampList[index].ToInt() );
            }
        }
    }
}
