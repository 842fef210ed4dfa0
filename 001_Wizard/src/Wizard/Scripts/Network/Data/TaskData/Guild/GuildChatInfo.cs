/*
 * Parses a guild chat poll response into display-ready messages. GuildChatInfo first builds
 * ChatUserInfo entries from "users", then builds a ChatMessageInfo for each element of
 * "guild_chat_message", links it to its author by viewer ID and drops some, and finally reads the
 * polling wait. ChatMessageInfo decodes the type-specific payload (text, stamp, replay, deck or
 * room). It also works out whether the local player, another member or nobody is speaking, and
 * that decides which resource paths it reports. Users must be parsed before messages, because the
 * author lookup searches that list.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

namespace Wizard.Scripts.Network.Data.TaskData.Guild
{
    /// <summary>
    /// ギルドチャット情報
    /// </summary>
    public class GuildChatInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="json"></param>
        public GuildChatInfo( JsonData json )
        {
            // initialize must run first, because ParseJsonData adds to ChatMessageList, which is
            // null until initialize creates it.
            initialize();
            
            ParseJsonData( json );
        }

        /// <summary>
        /// チャットメッセージリスト
        /// </summary>
        public List<ChatMessageInfo> ChatMessageList { get; private set;}

        /// <summary>
        /// ポーリングを行うまでの待ち時間
        /// </summary>
        public int WaitInterval { get; private set;}


        /// <summary>
        /// 初期化
        /// </summary>
        private void initialize()
        {
            ChatMessageList  = new List<ChatMessageInfo>();
            WaitInterval    = 0;
        }

        /// <summary>
        /// JsonData をパースする
        /// </summary>
        /// <param name="json"></param>
        private void ParseJsonData( JsonData json )
        {
            List<ChatUserInfo> chatUserList = new List<ChatUserInfo>();
            // The "users", "guild_chat_message" and "wait_interval" keys are read without a Keys
            // check, unlike the optional payload keys in ChatMessageInfo.
            JsonData jsonUserList = json["users"];
            for( int index = 0; index < jsonUserList.Count; index++ )
            {
                chatUserList.Add( new ChatUserInfo( jsonUserList[index] ) );
            }

            // チャットメッセージ情報はユーザー情報をもとに生成するリストにパースするので最後に処理
            JsonData jsonMessageList = json["guild_chat_message"];
            for( int messageIndex = 0; messageIndex < jsonMessageList.Count; messageIndex++ )
            {
                // This instance is used for the checks below; its UserInfo is the first entry in
                // chatUserList with the same viewer ID, or null when none matches.
                ChatMessageInfo messageInfo = new ChatMessageInfo( jsonMessageList[messageIndex], chatUserList );

                if( messageInfo.UserInfo == null )
                {
                    // ユーザーが消えていたら除外する
                    continue;
                }

                // RoomData is non-null only when the message JSON had a non-null "room" value, so
                // the local player's room notices that carry no room details are still kept.
                if( messageInfo.MessageType == ChatMessageInfo.eMessageType.ROOM_MATCH &&
                    messageInfo.RoomData != null &&
                    messageInfo.UserInfo.ViewerId == PlayerStaticData.UserViewerID )
                {
                    // 内部のギルドユーザーの部屋通知でかつ部屋に入った場合は除外
                    continue;
                }


                // The added entry is parsed again from the same element and user list, so it
                // carries the same values as messageInfo.
                ChatMessageList.Add( new ChatMessageInfo( jsonMessageList[messageIndex], chatUserList ) );
            }

            // The polling wait is stored as sent, with no unit conversion or clamping here.
            WaitInterval = json["wait_interval"].ToInt();
        }
    }

    /// <summary>
    /// チャットメッセージの情報
    /// </summary>
    public class ChatMessageInfo
    {
        /// <summary>
        /// チャットメッセージ種別
        /// </summary>
        public enum eMessageType
        {
            /// <summary>
            /// Values are the message_type integers from JSON. ParseJsonData casts only values
            /// defined here, and INVALID_VALUE (-1) is itself defined, so -1 is kept and then no
            /// payload is parsed.
            /// </summary>
            INVALID_VALUE  = -1,
            NORMAL      = 0,
            STAMP       = 1,
            DECK        = 2,
            JOIN        = 3,
            LEAVE       = 4,
            REPLAY      = 5,
            CHANGE_LEADER   = 6,
            CHANGE_SUB_LEADER   = 7,
            CREATE_GUILD        = 8,
            REMOVE              = 9,
            ROOM_MATCH          = 10,
            DESCRIPTION         = 11,
        }

        /// <summary>
        /// 会話している人種
        /// </summary>
        public enum eTalkerType
        {
            /// <summary>
            /// INVALID is the result for message types that TalkerType does not map, such as
            /// INVALID_VALUE.
            /// </summary>
            INVALID,
            NO_MEMBER,   // 非メンバー
            OWN,         // 自分が喋っている
            OTHER,       // 他人がしゃべっている
        }

        /// <summary>
        /// 会話している人種
        /// </summary>
        public eTalkerType TalkerType
        {
            get
            {
                // This default stays for any type outside both case groups; INVALID_VALUE ends
                // here because the switch has no case for it.
                eTalkerType result = eTalkerType.INVALID;

                switch ( MessageType )
                {
                    // Guild events have no speaking member, so they are NO_MEMBER whatever
                    // ViewerId holds.
                    case eMessageType.JOIN:
                    case eMessageType.LEAVE:
                    case eMessageType.CHANGE_LEADER:
                    case eMessageType.CHANGE_SUB_LEADER:
                    case eMessageType.CREATE_GUILD:
                    case eMessageType.REMOVE:
                    case eMessageType.DESCRIPTION:
                        result = eTalkerType.NO_MEMBER;
                        break;
                    case eMessageType.NORMAL:
                    case eMessageType.STAMP:
                    case eMessageType.DECK:
                    case eMessageType.REPLAY:
                    case eMessageType.ROOM_MATCH:
                        // Posted content compares the author's viewer ID with the local player's.
                        // Example: ViewerId 123 with UserViewerID 123 gives OWN, and any other ID
                        // gives OTHER; messages from the type-only constructor keep ViewerId 0.
                        if( ViewerId == PlayerStaticData.UserViewerID )
                        {
                            result = eTalkerType.OWN;
                        }
                        else
                        {
                            result = eTalkerType.OTHER;
                        }
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="messageType"></param>
        public ChatMessageInfo( eMessageType messageType )
        {
            // Builds a message with only a type and defaults: no author, no payload and no
            // UserInfo.
            initialize();

            MessageType = messageType;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="messageData"></param>
        /// <param name="userList"></param>
        public ChatMessageInfo( JsonData messageData, List<ChatUserInfo> userList )
        {
            // Order matters: parsing sets ViewerId, which SetUserInfo then uses to find the author
            // in userList.
            initialize();

            ParseJsonData( messageData );

            SetUserInfo( userList );
        }

        /// <summary>
        /// 投稿者の視聴者ID
        /// </summary>
        public int ViewerId { get; private set; }
        
        /// <summary>
        /// 投稿者情報
        /// </summary>
        public ChatUserInfo UserInfo { get; private set; }
        
        /// <summary>
        /// メッセージID
        /// </summary>
        public int MessageId { get; private set; }

        /// <summary>
        /// メッセージ種別
        /// </summary>
        public eMessageType MessageType { get; private set; }

        /// <summary>
        /// メッセージ本文
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// メッセージ投稿時間
        /// </summary>
        public int CreateTime { get; private set; }

        /// <summary>
        /// スタンプ識別ID
        /// </summary>
        public int StampId { get; private set; }

        /// <summary>
        /// 対戦情報
        /// </summary>
        public ReplayInfoItem ReplayInfo { get; private set; }

        /// <summary>
        /// デッキ情報
        /// </summary>
        public DeckLogData DeckInfo { get; private set; }

        /// <summary>
        /// 部屋マッチ情報
        /// </summary>
        public RoomMatchData RoomData { get; private set; }

        /// <summary>
        /// 投稿日時を経過時間の文字列で取得する
        /// </summary>
        /// <returns></returns>
        public string GetCreateTimeText()
        {
            // UnixTime を 表示するために変換する
            // UnixTime -> DateTime - utc へと変換し、 -> utc から ローカルの DateTime に変換
            System.DateTime createDate = ConvertTime.ToLocalByDateTime( ConvertTime.UnixTimeToDateTime(CreateTime) );
            return ConvertTime.DateTimeToAgoText( createDate );
        }

        /// <summary>
        /// データに保持しているリソースパスのリストを返す.
        /// </summary>
        /// <returns>リソースパスリスト</returns>
        public List<string> GetResourcePathList()
        {
            // Collects the asset paths needed to show this message: the type switch adds payload
            // images, then the author's emblem is added for member-posted types, and duplicates
            // are removed at the end.
            List<string> resourcePathList = new List<string>();
            
            eMessageType messageType = MessageType;
            switch( messageType )
            {
                case eMessageType.NORMAL:
                    // 特になし
                    break;
                case eMessageType.STAMP:
                    // スタンプ画像のパス設定
                    resourcePathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( StampId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Stamp, false ) );
                    break;
                case eMessageType.DECK:
                    // DeckInfo is null when the JSON had no usable "deck" value or after
                    // DeleteDeck; then no deck images are requested.
                    if( DeckInfo == null )
                    {
                        break;
                    }
                    // デッキ作成で利用している画像類を格納
                    long sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId( DeckInfo.DeckData.GetDeckSleeveID() );
                    Sleeve sleeveData = Wizard.Data.Master.SleeveMgr.Get( sleeveId );
                    resourcePathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( sleeveId.ToString(), Cute.ResourcesManager.AssetLoadPathType.SleeveTexture, false ) );
                    // For premium sleeves the card manager appends more paths to this same list
                    // through the ref parameter.
                    if( sleeveData.IsPremiumSleeve == true )
                    {
                        UIManager.GetInstance().getUIBase_CardManager().AddPremireSleevePath( ref resourcePathList, sleeveData );
                    }
                    // Adds the deck list texture named by the deck's skin ID.
                    resourcePathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( DeckInfo.DeckData.GetSkinId(false).ToString(), Cute.ResourcesManager.AssetLoadPathType.DeckListTexture, false ) );
                    break;
                case eMessageType.REPLAY:
                    // ReplayInfo stays null when the JSON had no usable "replay" value; then no
                    // emblems are added.
                    if( ReplayInfo == null )
                    {
                        break;
                    }
                    // Both emblems use the small Emblem_S type. UserInfo is non-null for every
                    // message that GuildChatInfo keeps, since messages with no matching author are
                    // dropped there.
                    resourcePathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( UserInfo.EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_S, false ) );
                    resourcePathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( ReplayInfo.opponent_emblem_id, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, false ) );
                    break;
            }

            // Only member-posted types add the author's medium emblem; NO_MEMBER and INVALID
            // messages add nothing more.
            if( ( TalkerType == eTalkerType.OWN ) ||
               ( TalkerType == eTalkerType.OTHER ) )
            {
                // UserInfo can be null for messages built with the type-only constructor, or whose
                // viewer ID matched no user.
                if( UserInfo != null )
                { 
                    // プレイヤー画像の設定
                    resourcePathList.AddRange( UserInfo.GetResourcePathList() );
                }
            }

            // 重複する値を除いて格納
            resourcePathList = resourcePathList.Distinct().ToList();
            return resourcePathList;
        }

        /// <summary>
        /// デッキを削除する
        /// </summary>
        public void DeleteDeck()
        {
            // After this, GetResourcePathList requests no deck images for this message.
            DeckInfo = null;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void initialize()
        {
            // MessageType defaults to NORMAL, so an unknown message_type code leaves the message
            // handled as plain text. RoomData and UserInfo are not set here and start as null.
            ViewerId    = 0;
            MessageId   = 0;
            MessageType = eMessageType.NORMAL;
            Message     = null;
            CreateTime  = 0;
            StampId     = 0;
            ReplayInfo  = null;
            DeckInfo    = null;
        }

        /// <summary>
        /// JsonData をパースする
        /// </summary>
        /// <param name="json"></param>
        private void ParseJsonData( JsonData json )
        {
            ViewerId = json["viewer_id"].ToInt();
            MessageId = json["message_id"].ToInt();

            int messageType = json["message_type"].ToInt();
            // Undefined codes are ignored and MessageType keeps its NORMAL default. Example:
            // message_type 99 is not defined, so the "message" field is read as text.
            if( System.Enum.IsDefined( typeof( eMessageType ), messageType ) )
            {
                MessageType = (eMessageType)messageType;
            }

            CreateTime = json["create_time"].ToInt();

            // Types with no case here (JOIN, LEAVE, the other guild events and INVALID_VALUE) read
            // nothing beyond the common fields.
            switch( MessageType )
            {
                case eMessageType.NORMAL:
                    // ノーマルメッセージ
                    Message = json["message"].ToString();
                    break;
                case eMessageType.STAMP:
                    // メッセージのidと対応付けされている
                    StampId = json["message"].ToInt();
                    break;
                case eMessageType.REPLAY:
                    ParseReplayData( json );
                    break;
                case eMessageType.DECK:
                    ParseDeckData( json );
                    break;
                case eMessageType.ROOM_MATCH:
                    ParseRoomMatchData( json );
                    break;
            }
        }

        //パースリプレイ情報
        private void ParseReplayData( JsonData json )
        {
            // A missing "replay" key leaves ReplayInfo null from initialize, and a present key
            // holding null sets it to null, so both cases end the same.
            if( ! json.Keys.Contains( "replay" ) )
            {
                return;
            }
            JsonData replayParam = json["replay"];
            if( replayParam == null )
            {
                ReplayInfo = null;
                return;
            }

            ReplayInfoItem hitReplaydata = new ReplayInfoItem();
            // Every replay field below is required once "replay" is present; none is checked with
            // Keys.
            hitReplaydata.battle_type = replayParam["battle_type"].ToInt();
            hitReplaydata.battle_id = replayParam["battle_id"].ToLong();
            hitReplaydata.opponent_name = replayParam["opponent_name"].ToString();
            hitReplaydata.class_id = replayParam["class_id"].ToInt();
            hitReplaydata.opponent_class_id = replayParam["opponent_class_id"].ToInt();
            hitReplaydata.opponent_country_code = replayParam["opponent_country_code"].ToString();
            hitReplaydata.opponent_emblem_id = replayParam["opponent_emblem_id"].ToString();
            hitReplaydata.opponent_degree_id = replayParam["opponent_degree_id"].ToString();
            // Only the string "1" counts as a win; 0 or any other text gives false.
            hitReplaydata.is_win = ( replayParam["is_win"].ToString() == "1" ) ? true : false;
            // DateTime.Parse uses the current culture, so the sent text must be in a format that
            // culture can parse.
            hitReplaydata.battle_start_time = System.DateTime.Parse(replayParam["battle_start_time"].ToString());

            // The API deck format integer becomes the client Format through ParseApiFormat, as in
            // RoomMatchData and DeckLogData.
            hitReplaydata.BattleFormat = Wizard.Data.ParseApiFormat(replayParam["deck_format"].ToInt());

            // ReplayInfo is assigned only after every field has been read, so it is either
            // complete or left unchanged.
            ReplayInfo = hitReplaydata;
        }

        /// <summary>
        /// デッキ情報を作成する
        /// </summary>
        /// <param name="json"></param>
        private void ParseDeckData( JsonData json )
        {
            // A missing key or a null "deck" value leaves DeckInfo null, as with the replay
            // payload.
            if( ! json.Keys.Contains( "deck" ) )
            {
                return;
            }
            JsonData deckJson = json["deck"];
            if( deckJson == null )
            {
                DeckInfo = null;
                return;
            }
            DeckInfo = new DeckLogData( deckJson );
        }

        /// <summary>
        /// 部屋マッチ情報を作成する
        /// </summary>
        /// <param name="json"></param>
        private void ParseRoomMatchData( JsonData json )
        {
            // A missing key or a null "room" value leaves RoomData null, and the GuildChatInfo
            // room-notice check relies on that to keep the message.
            if( ! json.Keys.Contains( "room" ) )
            {
                return;
            }
            JsonData deckJson = json["room"];
            if( deckJson == null )
            {
                RoomData = null;
                return;
            }
            RoomData = new RoomMatchData( deckJson );
        }

        /// <summary>
        /// 投稿者の情報を登録
        /// </summary>
        /// <param name="userList"></param>
        private void SetUserInfo( List<ChatUserInfo> userList )
        {
            // List.Find returns the first user with the same viewer ID, or null when none matches;
            // GuildChatInfo drops messages left with null.
            UserInfo = userList.Find( x => x.ViewerId == ViewerId );
        }

        /// <summary>
        /// Room match payload of a ROOM_MATCH message, built from the "room" object; all four keys
        /// are required.
        /// </summary>
        public class RoomMatchData
        {
            public RoomMatchData( JsonData json )
            {
                RoomId = json["room_id"].ToString();
                Rule = Wizard.RoomMatch.RoomConnectController.ServerRuleToRoomRule( json["room_type"].ToInt() );
                DeckFormat = Wizard.Data.ParseApiFormat( json["deck_format"].ToInt() );
                // Only the integer 1 enables watching; 0 or any other value gives false.
                IsWatchEnabled = json["is_watch_enabled"].ToInt() == 1;
            }

            public string RoomId { get; private set; }

            public Wizard.RoomMatch.RoomConnectController.eRule Rule { get; private set; }

            public Format DeckFormat { get; private set; }

            public bool IsWatchEnabled { get; private set; }
        }

        /// <summary>
        /// デッキログデータ情報.
        /// </summary>
        public class DeckLogData
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="jsonData">デッキログデータ</param>
            public DeckLogData( JsonData jsonData )
            {
                // The format is parsed first because DeckData is built for that format before
                // Initialize reads the rest of the JSON.
                Format deckFormat = Wizard.Data.ParseApiFormat(jsonData["deck_format"].ToInt());
                DeckData = new DeckData(deckFormat, false);
                DeckData.Initialize( jsonData );

                // 対戦に使ったログの場合はデフォルトスリーブIDを設定しておく
                DeckData.SetDeckSleeveID( 3000011 );

                // カスタム情報を初期化
                DeckData.SetSkinId( DeckData.GetSkinId( true ) );

                // message_id and delete_permission_exists are read from the deck object itself,
                // not from the enclosing message.
                MessageId = jsonData["message_id"].ToInt();
                IsAbleDeleteDeck = jsonData["delete_permission_exists"].ToBoolean();
            }

            /// <summary>
            /// メッセージID
            /// </summary>
            public int MessageId { get; private set; }

            /// <summary>
            /// デッキ削除権限フラグ
            /// </summary>
            public bool IsAbleDeleteDeck { get; private set; }

            /// <summary>
            /// デッキデータ取得
            /// </summary>
            /// <returns>デッキデータ</returns>
            public DeckData DeckData { get; private set; }

            /// <summary>
            /// JSONデータからデッキログデータリストを作成して返す
            /// </summary>
            /// <param name="jsonDeckList">デッキリストJSONデータ</param>
            /// <returns>デッキログデータリスト</returns>
            public static List<DeckLogData> ParseDeckDataList( JsonData jsonDeckList )
            {
                List<DeckLogData> list = new List<DeckLogData>();
                // Builds one DeckLogData per element, in array order; an empty array gives an
                // empty list.
                for( int index = 0; index < jsonDeckList.Count; index++ )
                {
                    DeckLogData data = new DeckLogData( jsonDeckList[index] );
                    list.Add( data );
                }
                return list;
            }

            /// <summary>
            /// デッキログデータリストからデッキデータリストに変換して返す
            /// </summary>
            /// <param name="deckLogDataList">デッキログデータリスト</param>
            /// <returns>デッキデータリスト</returns>
            public static List<DeckData> ConvertDeckDataList( List<DeckLogData> deckLogDataList )
            {
                // The returned list holds the same DeckData objects, not copies, so a change made
                // through either list shows in both.
                return deckLogDataList.ConvertAll(
                    delegate( DeckLogData log )
                    {
                        return log.DeckData;
                    }
                );
            }

            /// <summary>
            /// デッキログデータリストからデッキIDに紐づくデッキログデータを返す.
            /// </summary>
            /// <param name="deckLogDataList">デッキログデータリスト</param>
            /// <param name="deckId">デッキID</param>
            /// <returns>デッキログデータ</returns>
            public static DeckLogData GetDeckLogDataByDeckId( List<DeckLogData> deckLogDataList, int deckId )
            {
                // Returns the first entry whose DeckData has the given deck ID, or null when none
                // does.
                return deckLogDataList.Find(
                    delegate( DeckLogData data )
                    {
                        return data.DeckData.GetDeckID() == deckId;
                    }
                );
            }
        }
    }

    /// <summary>
    /// チャットしているユーザー情報
    /// </summary>
    public class ChatUserInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="json"></param>
        public ChatUserInfo( JsonData json )
        {
            // After initialize, every field is overwritten from the required viewer_id, name and
            // emblem_id keys.
            initialize();
            ParseJsonData( json );
        }


        /// <summary>
        /// 視聴者ID
        /// </summary>
        public int ViewerId { get; private set; }
        
        /// <summary>
        /// ユーザー名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// エンブレムID
        /// </summary>
        public long EmblemId { get; private set; }

        /// <summary>
        /// データに保持しているリソースパスのリストを返す.
        /// </summary>
        /// <returns>リソースパスリスト</returns>
        public List<string> GetResourcePathList()
        {
            // Returns a one-entry list with the medium emblem path, which ChatMessageInfo merges
            // into its own list.
            List<string> resourcePathList = new List<string>();

            // エンブレム画像リソースをリストに格納.
            resourcePathList.Add( Cute.Toolbox.ResourcesManager.GetAssetTypePath( EmblemId.ToString(), Cute.ResourcesManager.AssetLoadPathType.Emblem_M, false ) );

            return resourcePathList;
        }


        /// <summary>
        /// 初期化
        /// </summary>
        private void initialize()
        {
            ViewerId                    = 0;
            Name                        = null;
            EmblemId                    = 0;
        }

        /// <summary>
        /// JsonData をパースする
        /// </summary>
        /// <param name="json"></param>
        private void ParseJsonData( JsonData json )
        {
            ViewerId    = json["viewer_id"].ToInt();
            Name        = json["name"].ToString();
            EmblemId    = json["emblem_id"].ToLong();
        }
    }
}
