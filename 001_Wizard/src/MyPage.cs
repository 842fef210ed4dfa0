/*
 * Data models for the my page screen. MyPage wraps a MyPageDetail payload and a card update flag.
 * MyPageDetail gathers unread and unreceived counts, maintenance codes, banner lists, lottery
 * data, convention state, an end time per room rule and the server time reference.
 * GuildNotification is filled from JSON through SetGuildNotification, and RoomRuleInfo is an
 * immutable pair of a room rule and its end time string. The MyPageDetail constructor creates the
 * nested notification and rule objects, so code that fills them can work on them in place.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Wizard;
using Wizard.Lottery;
using static Wizard.NetworkDefine;
using Wizard.RoomMatch;

public class MyPage : HeaderData
{
	public MyPageDetail data;

	public MyPage()
	{
	}

	public bool CardUpdateFlag {
		get;
		set;
	}
}

/// <summary>
/// マイページギルド通知
/// </summary>
public class GuildNotification
{
    /// <summary>
    /// GuildでHave済みのギルドIDを格納、例えばHaveしているギルドがなければnull
    /// </summary>
    public int? GuildId { get; private set; }

    /// <summary>
    /// GuildRoomに表示されているメッセージを見た事のあるId
    /// </summary>
    public int? GuildRoomMessageId { get; private set; }
    /// <summary>
    /// 自分が加入申請をしているギルドがあるかどうか
    /// true.ある false.ない
    /// </summary>
    public bool IsJoinRequest { get; private set; }
    /// <summary>
    /// 自分が招待されているギルドがあるかどうか
    /// true.ある false.ない
    /// </summary>
    public bool IsInvited { get; private set; }


    /// <summary>
    /// The four setters are private, so this is the only way to change them, and each call
    /// overwrites all four. If the indexer returns null for either ID key, the ?. operator makes
    /// that ID null.
    /// </summary>
    public void SetGuildNotification(JsonData json)
    {
        GuildId = json["guild_id"]?.ToInt();

        GuildRoomMessageId = json["guild_room_message_id"]?.ToInt();

        IsJoinRequest = json["is_join_request"].ToBoolean();

        IsInvited = json["is_invited"].ToBoolean();
    }
}

//全ルールのEndTime情報 
public class RoomRuleInfo
{
	/// <summary>
	/// The end time is stored as the given string and is not parsed here.
	/// </summary>
	public RoomRuleInfo(RoomConnectController.eRule rule, string endTime)
	{
		Rule = rule;
		EndTime = endTime;
	}

	public RoomConnectController.eRule Rule { get; private set; }
	public string EndTime { get; private set; }
}



public class MyPageDetail
{
	public int unread_mail_count;
	public int last_announce_id;
	public DateTime last_announce_time;
	public List<MAINTENANCE_TYPE> maintenance_code_list;
	public int unreceived_mission_reward_count;
	public int ReceiveFriendApplyCount;

    public List<RoomRuleInfo> RoomRule;

    // バナーデータ
    public List<MyPageBannerBase.BannerInfo> _bannerList;
    public List<MyPageBannerBase.BannerInfo> _subBannerInfoList;

    /// <summary>
    /// Created at declaration, so it is non-null before any assignment.
    /// </summary>
    public LotteryLoadTaskData _lotteryData = new LotteryLoadTaskData();
	public bool _isJoinConvention;
	public bool _isAdminWatcher;
	public string _conventionBattleStartTime; // コンベンションの対戦開始時刻
    
	/// <summary>
	/// After construction the guild, campaign win, room rule list and shop notification members are
	/// non-null. maintenance_code_list and both banner lists start null.
	/// </summary>
	public MyPageDetail()
	{
        GuildNotification = new GuildNotification();
		CampaignBattleWin = new CampaignBattleWin();
        RoomRule = new List<RoomRuleInfo>();
	    ShopNotification = new ShopNotification();
	}

	public bool IsExistUnfinishedBattle{ get; set; }

	public bool IsExistUnfinishedRoom{ get; set; }

	public int BattleFinishWaitTime{ get; set; }

	public GuildNotification GuildNotification { get; set; }

	public CampaignBattleWin CampaignBattleWin { get; set; }

	public float SinceTime { get; set; } // 通信が成功してからの経過時間
	public double ServerUnixTime { get; set; } // サーバーUnixTime

	
	/// <summary>
	/// ショップ通知情報管理クラス
	/// </summary>
	public ShopNotification ShopNotification { get; set; }
}
