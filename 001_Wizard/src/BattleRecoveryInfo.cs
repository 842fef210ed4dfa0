/*
 * Turns the server's JSON object for a resumable battle into flat public fields. The constructor
 * reads each key once, in three groups: the battle and room first, then the local player, then the
 * opponent. Nothing here changes a field after construction. Input that is null or not an object
 * makes the constructor return at once, before any field is set. The order of the two format reads
 * matters, because _format falls back to the already parsed deck_format.
 */
using System.Collections.Generic;
using LitJson;
using Wizard;

/// <summary>
/// What the server returns for a battle that can be resumed (the "recovery" API): the battle and
/// its room, both players as they entered it (viewer, name, class, leader, sleeve, rank, emblem,
/// degree, country), the seed, field and first player, both decks, the sequence numbers of the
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
	public List<object> opponent_deck;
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
		// Leaving early keeps the key lookups below from running on JSON arrays or scalars, and
		// every field stays at its default.
		if (data == null || !data.IsObject)
		{
			return;
		}
		battle_id = data.GetOrNull("battle_id").ToLong();
		roomId = data.GetStringOrEmpty("room_id");
		is_owner = data.GetOrNull("is_owner").ToBoolean();
		play_seq = data.GetOrNull("play_seq").ToInt();
		pub_seq = data.GetOrNull("pub_seq").ToInt();
		seed = data.GetOrNull("seed").ToInt();
		field_id = data.GetOrNull("field_id").ToInt();
		first_turn = data.GetOrNull("first_turn").ToInt();
		IdxChangeSeed = data.GetOrNull("idx_change_seed").ToInt();
		node_server_url = data.GetStringOrEmpty("node_server_url");
		// This must be parsed before _format, which copies it when no usable "format" value was
		// sent.
		deck_format = Data.ParseApiFormat(data.GetOrNull("deck_format").ToInt());
		// For example, with "deck_format" 3 and no "format" key (or "format" sent as null), both
		// fields get Data.ParseApiFormat(3). A present "format" is parsed on its own and can
		// differ from deck_format.
		_format = Has(data, "format") ? Data.ParseApiFormat(data.GetOrNull("format").ToInt()) : deck_format;
		// Only a present, non-null "tournament" value turns on the convention-room flag and builds
		// ConventionInfo. Otherwise the flag stays false and ConventionInfo stays null.
		if (Has(data, "tournament"))
		{
			_isConventionRoom = true;
			ConventionInfo = new ConventionInfo(data["tournament"]);
		}
		// The JSON key "is_invitation_user" feeds the guild-invite button flag, so the key name
		// and the field name differ.
		IsEnableGuildInviteButton = data.GetOrNull("is_invitation_user").ToBoolean();
		IsMulliganEnd = data.GetOrNull("is_mulligan_end").ToBoolean();
		IsReceivedDeal = data.GetOrNull("is_received_deal").ToBoolean();
		// The 'as' casts yield null rather than throwing when the plain object is not a list (or,
		// for play_list, not a string-keyed dictionary).
		deck = data.GetOrNull("deck").ToPlainObject() as List<object>;
		opponent_deck = data.GetOrNull("opponent_deck").ToPlainObject() as List<object>;
		play_list = data.GetOrNull("play_list").ToPlainObject() as Dictionary<string, object>;

		viewer_id = data.GetOrNull("viewer_id").ToInt();
		name = data.GetStringOrEmpty("name");
		chara_id = data.GetOrNull("chara_id").ToInt();
		class_id = data.GetOrNull("class_id").ToInt();
		sleeve_id = data.GetOrNull("sleeve_id").ToLong();
		rank = data.GetOrNull("rank").ToInt();
		degree_id = data.GetOrNull("degree_id").ToInt();
		emblem_id = data.GetOrNull("emblem_id").ToLong();
		country_code = data.GetStringOrEmpty("country_code");
		IsOfficialUser = data.GetOrNull("is_official_user").ToBoolean();

		opponent_viewer_id = data.GetOrNull("opponent_viewer_id").ToInt();
		opponent_name = data.GetStringOrEmpty("opponent_name");
		opponent_chara_id = data.GetOrNull("opponent_chara_id").ToInt();
		opponent_class_id = data.GetOrNull("opponent_class_id").ToInt();
		opponent_sleeve_id = data.GetOrNull("opponent_sleeve_id").ToLong();
		opponent_rank = data.GetOrNull("opponent_rank").ToInt();
		opponent_degree_id = data.GetOrNull("opponent_degree_id").ToInt();
		opponent_emblem_id = data.GetOrNull("opponent_emblem_id").ToLong();
		opponent_country_code = data.GetStringOrEmpty("opponent_country_code");
		opponent_battle_point = data.GetOrNull("opponent_battle_point").ToInt();
		is_opponent_master_rank = data.GetOrNull("is_opponent_master_rank").ToBoolean();
		opponent_master_point = data.GetOrNull("opponent_master_point").ToInt();
		IsOpponentOfficialUser = data.GetOrNull("is_opponent_official_user").ToBoolean();
		OpponentHighFormatRank = data.GetOrNull("opponent_high_format_rank").ToInt();
	}

	/// <summary>
	/// A key that is sent with a JSON null value counts as absent. This is what lets "format" and
	/// "tournament" fall back to their defaults.
	/// </summary>
	static bool Has(JsonData data, string key)
	{
		return data.Keys.Contains(key) && data[key] != null;
	}
}
