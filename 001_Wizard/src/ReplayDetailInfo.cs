using System.Collections.Generic;
using LitJson;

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
		seed = data.GetOrNull("seed").ToInt();
		field_id = data.GetOrNull("field_id").ToInt();
		first_turn = data.GetOrNull("first_turn").ToInt();
		play_list = data.GetOrNull("play_list").ToPlainObject() as Dictionary<string, object>;
		is_win = data.GetOrNull("is_win").ToBoolean();
		_battleType = data.GetOrNull("battle_type").ToInt();

		viewer_id = data.GetOrNull("viewer_id").ToInt();
		name = data.GetStringOrEmpty("name");
		chara_id = data.GetOrNull("chara_id").ToInt();
		class_id = data.GetOrNull("class_id").ToInt();
		sleeve_id = data.GetOrNull("sleeve_id").ToLong();
		rank = data.GetOrNull("rank").ToInt();
		battle_point = data.GetOrNull("battle_point").ToInt();
		degree_id = data.GetOrNull("degree_id").ToInt();
		emblem_id = data.GetOrNull("emblem_id").ToLong();
		country_code = data.GetStringOrEmpty("country_code");
		IsOfficialUser = data.GetOrNull("is_official_user").ToBoolean();
		deck = data.GetOrNull("deck").ToPlainObject() as List<object>;

		opponent_viewer_id = data.GetOrNull("opponent_viewer_id").ToInt();
		opponent_name = data.GetStringOrEmpty("opponent_name");
		opponent_chara_id = data.GetOrNull("opponent_chara_id").ToInt();
		opponent_class_id = data.GetOrNull("opponent_class_id").ToInt();
		opponent_sleeve_id = data.GetOrNull("opponent_sleeve_id").ToLong();
		opponent_rank = data.GetOrNull("opponent_rank").ToInt();
		opponent_battle_point = data.GetOrNull("opponent_battle_point").ToInt();
		opponent_degree_id = data.GetOrNull("opponent_degree_id").ToInt();
		opponent_emblem_id = data.GetOrNull("opponent_emblem_id").ToLong();
		opponent_country_code = data.GetStringOrEmpty("opponent_country_code");
		IsOpponentOfficialUser = data.GetOrNull("is_opponent_official_user").ToBoolean();
		opponent_deck = data.GetOrNull("opponent_deck").ToPlainObject() as List<object>;
	}

	/// <summary>
	/// The scene (and its parameters) shown when the replay ends or is left.
	/// </summary>
	public void SetReplayEndBackScene(UIManager.ViewScene backScene, UIManager.ChangeViewSceneParam backSceneParam)
	{
		ReplayEndBackScene = backScene;
		ReplayEndBackSceneParam = backSceneParam;
	}
}
