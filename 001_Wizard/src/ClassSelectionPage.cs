using Wizard;

/// <summary>
/// The screen choosing a class (the scene ClassSelectionPage); the screen that opens it says
/// first what the class is chosen for: the practice opponent (the deck is chosen before) or the
/// leader of a story section.
/// </summary>
public class ClassSelectionPage : UIBase
{
	public enum eMode
	{
		PracticeSelect,
		StorySelect,
	}

	public static eMode Mode { get; set; }

	protected override void onOpen()
	{
		UIManager.GetInstance().OnReadyViewScene(true);
	}

	/// <summary>
	/// A class is chosen (its button). In practice the opponent of that class at the difficulty
	/// chosen: its AI deck is read, the practice starts on the server and the battle opens. In a
	/// story the class's leader, whose chapters the area select shows.
	/// </summary>
	public void OnSelectClass(int classId, int difficulty)
	{
		if (Mode == eMode.StorySelect)
		{
			AreaSelectUI._selectCharaId = DataMgr.GetDefaultCharaPrm(classId).chara_id;
			AreaSelectUI.AREASELECT_MODE = AreaSelectUI.AreaSelectMode.Story;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.AreaSelect);
			return;
		}

		var dataMgr = GameMgr.GetIns().GetDataMgr();
		var setting = Data.Master.PracticeAISettingList.GetSettingData(classId, difficulty);
		Data.Master.LoadAICsv(new AICsvLoadingInfo(setting.DeckId, setting.StyleId, setting.EmoteId), () =>
		{
			dataMgr.SetCurrentEnemyDeckDataFromAIDeck(classId, difficulty, setting.LogicLevel, setting.MaxLife, setting.DeckId, setting.StyleId, setting.EmoteId, false);
			dataMgr.LoadEnemyClassData();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(new PracticeStartTask(), result =>
			{
				var param = new UIManager.ChangeViewSceneParam();
				param.IsShow_CardIntroduction = true;
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Battle, param);
			}));
		});
	}
}
