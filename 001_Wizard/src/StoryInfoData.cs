using System.Collections.Generic;
using Wizard;

/// <summary>
/// ストーリーの章1つ分 (story_master_list の1件)
/// The override maps are keyed by the class of the deck the player chose.
/// </summary>
public class StoryInfoData
{
	/// <summary>
	/// 章クリア報酬
	/// </summary>
	public class StoryReward
	{
		public int reward_type;
		public long RewardUserGoodsId;
		public int reward_number;
	}

	public int story_id;
	public int chara_id;
	public int chapter_id;
	public int next_chapter_id;
	public string x_coordinate;
	public string y_coordinate;
	public bool ShowCoordinate;
	public bool ShowSubitles;
	public bool IsEnableDragMapBG;
	public bool _isExistBattle;
	public int _enemyCharaId;
	public int _enemyClassId;
	public int enemy_ai_id;
	public string bg_file_name;
	public int battle3dfield_id;
	public int bgm_id;
	public bool IsMaintenanceChapter;
	public bool is_released;
	public AreaSelectUI.ChapterClearStatus ClearStatus;
	public string chapter_effect_path;
	public string chapter_clear_text_id;
	public StoryReward[] reward;

	public List<int> AvailableDeckClassList = new List<int>();
	public Dictionary<int, int> player_emotion_override = new Dictionary<int, int>();
	public Dictionary<int, int> enemy_emotion_override = new Dictionary<int, int>();
	public Dictionary<int, int> chara_id_override = new Dictionary<int, int>();
	public Dictionary<int, int> battle3dfield_id_override = new Dictionary<int, int>();
	public Dictionary<int, int> bgm_id_override = new Dictionary<int, int>();

	/// <summary>
	/// 章の主人公 (chara_id) のクラス. 0 when the class master does not hold the chara.
	/// </summary>
	public int GetClassId()
	{
		var chara = Data.Master.ClassCharacterList.Find(x => x.chara_id == chara_id);
		return chara != null ? chara.class_id : 0;
	}
}
