/*
 * Parses one guild's profile from JSON and turns its join-condition and activity codes into
 * localized text. The constructor casts the integer codes straight into the two enums. The static
 * tables map each enum value to a system text ID, which SystemText resolves. The instance getters
 * pass the stored values to the static ones, and the list getters return one text for every table
 * entry. SubLeaderNum is not in the JSON; GuildInfo fills it after counting sub-leaders among the
 * members.
 */
using System.Collections.Generic;
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    /// <summary>
    /// ギルド詳細情報
    /// </summary>
    public class GuildDetailInfo
    {
        /// <summary>
        /// 参加条件種別
        /// </summary>
        public enum JoinConditionType
        {
            /// <summary>
            /// Values are the join_condition integers the constructor casts from JSON; each one has
            /// an entry in JoinConditionTextId.
            /// </summary>
            FREE            = 1,    // 自由
            APPROVAL        = 2,    // 要承認
            ONLY_INVITE     = 3,    // 招待のみ
        }

        /// <summary>
        /// ギルド活動種別
        /// </summary>
        public enum ActivityType
        {
            /// <summary>
            /// Values are the activity integers the constructor casts from JSON; each of the 16
            /// values has an entry in ActivityTextId.
            /// </summary>
            ALL         = 1,    // みんなで活動
            BEGINER     = 2,    // 初心者歓迎
            ENJOY       = 3,    // 楽しんで♪
            STOIC       = 4,    // 対戦メイン
            FRIEND_ONLY = 5,    // 仲間うちのみ

            ELF         = 6,    // エルフ好きのみ
            ROYAL       = 7,    // ロイヤル好きのみ
            WITCH       = 8,    // ウィッチ好きのみ
            DRAGON      = 9,    // ドラゴン好きのみ
            NECRO       = 10,   // ネクロ好きのみ
            VAMPIRE     = 11,   // ヴァンパイア好きのみ
            BISHOP      = 12,   // ビショップ好きのみ
            NEMESIS     = 13,   // ネメシス好きのみ
            ROTATION    = 14,   // ローテーションメイン
            UNLIMITED   = 15,   // アンリミテッドメイン

            TWOPICK     = 16,   // 2pickメイン
        }

        // 1:自由、2:要承認、3:招待のみ
        private static readonly Dictionary<JoinConditionType, string> JoinConditionTextId = new Dictionary<JoinConditionType, string>()
        {
            { JoinConditionType.FREE,         "Guild_JoinCondition_0001" },
            { JoinConditionType.APPROVAL,     "Guild_JoinCondition_0002" },
            { JoinConditionType.ONLY_INVITE,  "Guild_JoinCondition_0003" },
        };

        /// <summary>
        /// 活動IDをテキストIDのテーブル
        /// </summary>
        private static readonly Dictionary<ActivityType, string> ActivityTextId = new Dictionary<ActivityType, string>()
        {
            { ActivityType.ALL,         "Guild_Activity_0001" },
            { ActivityType.BEGINER,     "Guild_Activity_0002" },
            { ActivityType.ENJOY,       "Guild_Activity_0003" },
            { ActivityType.STOIC,       "Guild_Activity_0004" },
            { ActivityType.FRIEND_ONLY, "Guild_Activity_0005" },
            { ActivityType.ELF,       "Guild_Activity_0006" },
            { ActivityType.ROYAL,       "Guild_Activity_0007" },
            { ActivityType.WITCH,       "Guild_Activity_0008" },
            { ActivityType.DRAGON,      "Guild_Activity_0009" },
            { ActivityType.NECRO,       "Guild_Activity_0010" },
            { ActivityType.VAMPIRE,     "Guild_Activity_0011" },
            { ActivityType.BISHOP,      "Guild_Activity_0012" },
            { ActivityType.NEMESIS,     "Guild_Activity_0013" },
            { ActivityType.ROTATION,    "Guild_Activity_0014" },
            { ActivityType.UNLIMITED,   "Guild_Activity_0015" },
            { ActivityType.TWOPICK,     "Guild_Activity_0016" },
        };


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="json"></param>
        public GuildDetailInfo( JsonData json )
        {
            // パース
            GuildId                 = json["guild_id"].ToInt();
            // Required keys are read without Keys checks.
            GuildName               = json["guild_name"].ToString();
            // This is not read from JSON and has only a private setter, so it is false for every
            // instance built here; OfficialLeader is the same.
            OfficialGuild           = false;
            GuildEmblemId           = json["guild_emblem_id"].ToLong();
            Description             = json["description"].ToString();
            // The cast does not check the value. Example: join_condition 4 becomes an unnamed
            // JoinConditionType, and GetJoinConditionText then throws KeyNotFoundException because
            // the table has no entry for it.
            JoinCondition           = (JoinConditionType)json["join_condition"].ToInt();
            // Activity uses the same unchecked cast, so a code outside 1 to 16 has no
            // ActivityTextId entry.
            Activity                = (ActivityType)json["activity"].ToInt();
            MemberNum               = json["member_num"].ToInt();
            LeaderName              = json["leader_name"].ToString();
            LeaderViewerId          = json["leader_viewer_id"].ToInt();
            OfficialLeader          = false;
        }


        /// <summary>
        /// ギルドID
        /// </summary>
        public int GuildId { get; private set; }
        
        /// <summary>
        /// ギルド名
        /// </summary>
        public string GuildName { get; private set; }

        /// <summary>
        /// 公式ギルドフラグ
        /// </summary>
        public bool OfficialGuild { get; private set; }

        /// <summary>
        /// ギルドエンブレムID
        /// </summary>
        public long GuildEmblemId { get; private set; }

        /// <summary>
        /// ギルド紹介文
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 参加条件種別
        /// </summary>
        public JoinConditionType JoinCondition { get; private set; }

        /// <summary>
        /// 活動内容種別
        /// </summary>
        public ActivityType Activity { get; private set; }

        /// <summary>
        /// ギルドメンバー数
        /// </summary>
        public int MemberNum { get; private set; }
        
        /// <summary>
        /// ギルドサブリーダー数
        /// </summary>
        public int SubLeaderNum { get; set; }

        /// <summary>
        /// ギルドリーダー名
        /// </summary>
        public string LeaderName { get; private set; }

        /// <summary>
        /// ギルドリーダー視聴者ID
        /// </summary>
        public int LeaderViewerId { get; private set; }
        
        /// <summary>
        /// 公式リーダーフラグ
        /// </summary>
        public bool OfficialLeader { get; private set; }

        /// <summary>
        /// 参加条件の文字列を取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetJoinConditionText( JoinConditionType type )
        {
            // The dictionary indexer throws KeyNotFoundException for a type with no table entry;
            // otherwise the mapped ID is resolved through SystemText.
            return Wizard.Data.SystemText.Get( JoinConditionTextId[ type ] );
        }

        /// <summary>
        /// 参加条件の文字列を取得する
        /// </summary>
        /// <returns></returns>
        public string GetJoinConditionText()
        {
            // Uses the JoinCondition parsed in the constructor.
            return GetJoinConditionText( JoinCondition );
        }

        /// <summary>
        /// 参加条件の文字列一覧を取得する
        /// </summary>
        /// <returns></returns>
        public static List<string> GetJoinConditionTextList()
        {
            List<string> typeList = new List<string>();

            // Gives one text per table entry, three in all, in the dictionary's enumeration order
            // of its values.
            List<string> textIdList = new List<string>( JoinConditionTextId.Values );
            for( int index = 0; index < textIdList.Count; ++index )
            {
                typeList.Add( Wizard.Data.SystemText.Get( textIdList[ index ] ) );
            }

            return typeList;
        }

        /// <summary>
        /// 活動内容の文字列を取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string GetActivityText( ActivityType type )
        {
            // Same lookup as GetJoinConditionText, against the activity table.
            return Wizard.Data.SystemText.Get( ActivityTextId[ type ] );
        }

        /// <summary>
        /// 活動内容の文字列を取得する
        /// </summary>
        /// <returns></returns>
        public string GetActivityText()
        {
            // Uses the Activity parsed in the constructor.
            return GetActivityText( Activity );
        }

        /// <summary>
        /// 活動内容の文字列一覧を取得する
        /// </summary>
        /// <returns></returns>
        public static List<string> GetActivityTextList()
        {
            List<string> typeList = new List<string>();

            // Gives one text per activity table entry, sixteen in all, in the dictionary's
            // enumeration order.
            List<string> textIdList = new List<string>( ActivityTextId.Values );
            for( int index = 0; index < textIdList.Count; ++index )
            {
                typeList.Add( Wizard.Data.SystemText.Get( textIdList[ index ] ) );
            }

            return typeList;
        }
    }
}
