using System.Collections.Generic;
using LitJson;
using MiniJSON;
using Wizard;

/// <summary>
/// What the server returns for a battle that can be resumed (the "recovery" API): the battle and
/// its room, both players as they entered it (viewer, name, class, leader, sleeve, rank, emblem,
/// degree, country), the seed, field and first player, the own deck, the sequence numbers of the
/// operations already played and sent, and the log of the operations so far (play_list), which
/// is replayed to bring the battle back to where it stopped.
/// A value the server did not send is left at 0, false or null.
/// </summary>
public class BattleRecoveryInfo
{
	public long battle_id;
	public string roomId;
	public bool is_owner;
	public int play_seq;
	public int pub_seq;
	public int seed;
	public int field_id;
	public int first_turn;
	public int IdxChangeSeed;
	public string node_server_url;
	public Format _format;
	public Format deck_format;
	public bool _isConventionRoom;
	public ConventionInfo ConventionInfo;
	public bool IsEnableGuildInviteButton;
	public bool IsMulliganEnd;
	public bool IsReceivedDeal;
	public List<object> deck;
	public Dictionary<string, object> play_list;

	public int viewer_id;
	public string name;
	public int chara_id;
	public int class_id;
	public long sleeve_id;
	public int rank;
	public int degree_id;
	public long emblem_id;
	public string country_code;
	public bool IsOfficialUser;

	public int opponent_viewer_id;
	public string opponent_name;
	public int opponent_chara_id;
	public int opponent_class_id;
	public long opponent_sleeve_id;
	public int opponent_rank;
	public int opponent_degree_id;
	public long opponent_emblem_id;
	public string opponent_country_code;
	public int opponent_battle_point;
	public bool is_opponent_master_rank;
	public int opponent_master_point;
	public bool IsOpponentOfficialUser;
	public int OpponentHighFormatRank;

	public BattleRecoveryInfo(JsonData data)
	{
		if (data == null || !data.IsObject)
		{
			return;
		}
		battle_id = Get(data, "battle_id").ToLong();
		roomId = GetString(data, "room_id");
		is_owner = Get(data, "is_owner").ToBoolean();
		play_seq = Get(data, "play_seq").ToInt();
		pub_seq = Get(data, "pub_seq").ToInt();
		seed = Get(data, "seed").ToInt();
		field_id = Get(data, "field_id").ToInt();
		first_turn = Get(data, "first_turn").ToInt();
		IdxChangeSeed = Get(data, "idx_change_seed").ToInt();
		node_server_url = GetString(data, "node_server_url");
		deck_format = Data.ParseApiFormat(Get(data, "deck_format").ToInt());
		_format = Has(data, "format") ? Data.ParseApiFormat(Get(data, "format").ToInt()) : deck_format;
		if (Has(data, "tournament"))
		{
			_isConventionRoom = true;
			ConventionInfo = new ConventionInfo(data["tournament"]);
		}
		IsEnableGuildInviteButton = Get(data, "is_invitation_user").ToBoolean();
		IsMulliganEnd = Get(data, "is_mulligan_end").ToBoolean();
		IsReceivedDeal = Get(data, "is_received_deal").ToBoolean();
		deck = ToObject(Get(data, "deck")) as List<object>;
		play_list = ToObject(Get(data, "play_list")) as Dictionary<string, object>;

		viewer_id = Get(data, "viewer_id").ToInt();
		name = GetString(data, "name");
		chara_id = Get(data, "chara_id").ToInt();
		class_id = Get(data, "class_id").ToInt();
		sleeve_id = Get(data, "sleeve_id").ToLong();
		rank = Get(data, "rank").ToInt();
		degree_id = Get(data, "degree_id").ToInt();
		emblem_id = Get(data, "emblem_id").ToLong();
		country_code = GetString(data, "country_code");
		IsOfficialUser = Get(data, "is_official_user").ToBoolean();

		opponent_viewer_id = Get(data, "opponent_viewer_id").ToInt();
		opponent_name = GetString(data, "opponent_name");
		opponent_chara_id = Get(data, "opponent_chara_id").ToInt();
		opponent_class_id = Get(data, "opponent_class_id").ToInt();
		opponent_sleeve_id = Get(data, "opponent_sleeve_id").ToLong();
		opponent_rank = Get(data, "opponent_rank").ToInt();
		opponent_degree_id = Get(data, "opponent_degree_id").ToInt();
		opponent_emblem_id = Get(data, "opponent_emblem_id").ToLong();
		opponent_country_code = GetString(data, "opponent_country_code");
		opponent_battle_point = Get(data, "opponent_battle_point").ToInt();
		is_opponent_master_rank = Get(data, "is_opponent_master_rank").ToBoolean();
		opponent_master_point = Get(data, "opponent_master_point").ToInt();
		IsOpponentOfficialUser = Get(data, "is_opponent_official_user").ToBoolean();
		OpponentHighFormatRank = Get(data, "opponent_high_format_rank").ToInt();
	}

	static bool Has(JsonData data, string key)
	{
		return data.Keys.Contains(key) && data[key] != null;
	}

	static JsonData Get(JsonData data, string key)
	{
		return Has(data, key) ? data[key] : null;
	}

	static string GetString(JsonData data, string key)
	{
		var value = Get(data, key);
		return value == null ? string.Empty : value.ToString();
	}

	/// <summary>
	/// A JSON value as the plain objects the battle log readers take (dictionaries, lists, numbers
	/// and strings). A value sent as a JSON text is read as that text's content.
	/// </summary>
	static object ToObject(JsonData value)
	{
		if (value == null)
		{
			return null;
		}
		return Json.Deserialize(value.IsString ? value.ToString() : value.ToJson());
	}
}
