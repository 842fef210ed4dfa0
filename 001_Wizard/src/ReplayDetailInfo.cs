using System.Collections.Generic;
using LitJson;
using MiniJSON;

/// <summary>
/// A recorded battle as the server returns it for a replay (the "replay detail" API): both
/// players (viewer, name, class, leader, sleeve, rank, battle points, emblem, degree, country and
/// deck), the seed, field and first player, and the log of every operation (play_list) that the
/// replay plays back. Whether the own side won, whether it was a two pick battle and its battle
/// type are set by the replay list before the replay starts, with the scene to go back to after.
/// A value the server did not send is left at 0, false or null.
/// </summary>
public class ReplayDetailInfo
{
	public int seed;
	public int field_id;
	public int first_turn;
	public Dictionary<string, object> play_list;

	public bool is_win;
	public bool is_two_pick;
	public int _battleType;

	public int viewer_id;
	public string name;
	public int chara_id;
	public int class_id;
	public long sleeve_id;
	public int rank;
	public int battle_point;
	public int degree_id;
	public long emblem_id;
	public string country_code;
	public bool IsOfficialUser;
	public List<object> deck;

	public int opponent_viewer_id;
	public string opponent_name;
	public int opponent_chara_id;
	public int opponent_class_id;
	public long opponent_sleeve_id;
	public int opponent_rank;
	public int opponent_battle_point;
	public int opponent_degree_id;
	public long opponent_emblem_id;
	public string opponent_country_code;
	public bool IsOpponentOfficialUser;
	public List<object> opponent_deck;

	public UIManager.ViewScene ReplayEndBackScene { get; private set; }
	public UIManager.ChangeViewSceneParam ReplayEndBackSceneParam { get; private set; }

	public ReplayDetailInfo(JsonData data)
	{
		ReplayEndBackScene = UIManager.ViewScene.MyPage;
		if (data == null || !data.IsObject)
		{
			return;
		}
		seed = Get(data, "seed").ToInt();
		field_id = Get(data, "field_id").ToInt();
		first_turn = Get(data, "first_turn").ToInt();
		play_list = ToObject(Get(data, "play_list")) as Dictionary<string, object>;
		is_win = Get(data, "is_win").ToBoolean();
		_battleType = Get(data, "battle_type").ToInt();

		viewer_id = Get(data, "viewer_id").ToInt();
		name = GetString(data, "name");
		chara_id = Get(data, "chara_id").ToInt();
		class_id = Get(data, "class_id").ToInt();
		sleeve_id = Get(data, "sleeve_id").ToLong();
		rank = Get(data, "rank").ToInt();
		battle_point = Get(data, "battle_point").ToInt();
		degree_id = Get(data, "degree_id").ToInt();
		emblem_id = Get(data, "emblem_id").ToLong();
		country_code = GetString(data, "country_code");
		IsOfficialUser = Get(data, "is_official_user").ToBoolean();
		deck = ToObject(Get(data, "deck")) as List<object>;

		opponent_viewer_id = Get(data, "opponent_viewer_id").ToInt();
		opponent_name = GetString(data, "opponent_name");
		opponent_chara_id = Get(data, "opponent_chara_id").ToInt();
		opponent_class_id = Get(data, "opponent_class_id").ToInt();
		opponent_sleeve_id = Get(data, "opponent_sleeve_id").ToLong();
		opponent_rank = Get(data, "opponent_rank").ToInt();
		opponent_battle_point = Get(data, "opponent_battle_point").ToInt();
		opponent_degree_id = Get(data, "opponent_degree_id").ToInt();
		opponent_emblem_id = Get(data, "opponent_emblem_id").ToLong();
		opponent_country_code = GetString(data, "opponent_country_code");
		IsOpponentOfficialUser = Get(data, "is_opponent_official_user").ToBoolean();
		opponent_deck = ToObject(Get(data, "opponent_deck")) as List<object>;
	}

	/// <summary>
	/// The scene (and its parameters) shown when the replay ends or is left.
	/// </summary>
	public void SetReplayEndBackScene(UIManager.ViewScene backScene, UIManager.ChangeViewSceneParam backSceneParam)
	{
		ReplayEndBackScene = backScene;
		ReplayEndBackSceneParam = backSceneParam;
	}

	static JsonData Get(JsonData data, string key)
	{
		return data.Keys.Contains(key) ? data[key] : null;
	}

	static string GetString(JsonData data, string key)
	{
		var value = Get(data, key);
		return value == null ? string.Empty : value.ToString();
	}

	static object ToObject(JsonData value)
	{
		if (value == null)
		{
			return null;
		}
		return Json.Deserialize(value.IsString ? value.ToString() : value.ToJson());
	}
}
