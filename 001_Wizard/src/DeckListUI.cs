using Wizard;

/// <summary>
/// The deck list screen (the scene DeckList): it lists the decks of the format it was opened
/// for (a convention's format when one is given) and tells UIManager it is ready once they are
/// listed.
/// </summary>
public class DeckListUI : UIBase
{
	private static Format _selectFormat = Format.Unlimited;

	/// <summary>
	/// Goes to the deck list of the format, or of the convention's format when one is given.
	/// </summary>
	public static void ChangeSceneToDeckList(Format format, UIManager.ChangeViewSceneParam param = null, ConventionInfo convention = null)
	{
		_selectFormat = convention != null ? convention.Format : format;
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckList, param);
	}

	protected override void onOpen()
	{
		var menu = GetComponentInChildren<DeckListMenuUI>(true);
		if (menu == null)
		{
			UIManager.GetInstance().OnReadyViewScene();
			return;
		}
		menu.Load(_selectFormat, () =>
		{
			menu.SetupDeckList(true, false, _selectFormat);
			UIManager.GetInstance().OnReadyViewScene();
		});
	}
}
