/// <summary>
/// The screen choosing a class (the scene ClassSelectionPage); the screen that opens it says
/// first what the class is chosen for.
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
}
