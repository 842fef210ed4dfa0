using Wizard;
using Wizard.DeckCardEdit;
using Wizard.RoomMatch;

/// <summary>
/// The deck list screen (the scene DeckList): it lists the decks of the format it was opened
/// for (a convention's decks when one is given) and tells UIManager it is ready once they are
/// listed. A deck picked there goes to the deck editor, an empty one through the deck creation
/// prompt.
/// </summary>
public class DeckListUI : UIBase
{
	private static Format _selectFormat = Format.Unlimited;
	private static ConventionInfo _convention;
	private ConventionDeckList _conventionDeckList;

	/// <summary>
	/// Goes to the deck list of the format, or of the convention's format when one is given.
	/// </summary>
	public static void ChangeSceneToDeckList(Format format, UIManager.ChangeViewSceneParam param = null, ConventionInfo convention = null)
	{
		_selectFormat = convention != null ? convention.Format : format;
		_convention = convention;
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
		menu.ConventionInfo = _convention;
		menu.OnGetConventionDeckList = deckList => _conventionDeckList = deckList;
		menu.OnSelectDeck -= OnSelectDeck;
		menu.OnSelectDeck += OnSelectDeck;
		menu.Load(_selectFormat, () =>
		{
			menu.SetupDeckList(true, false, _selectFormat);
			UIManager.GetInstance().OnReadyViewScene();
		});
	}

	private void OnSelectDeck(DeckData deck)
	{
		DeckCardEditUI.SetDeckEditParameter(deck, _conventionDeckList);
		if (deck.IsNoCard())
		{
			DeckCreateMenuUI.ShowDeckCreateMenu(deck.Format, _conventionDeckList, null);
		}
		else
		{
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.DeckCardEdit);
		}
	}
}
