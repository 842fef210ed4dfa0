using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard;
using Wizard.DeckCardEdit;
using Wizard.RoomMatch;

/// <summary>
/// The deck list screen (the scene DeckList): it lists the decks of the format it was opened
/// for (a convention's decks when one is given) and tells UIManager it is ready once they are
/// listed. A deck picked there goes to the deck editor, an empty one through the deck creation
/// prompt. The delete button lets the decks be checked, and pressed again deletes the checked
/// ones; a deck held long is moved to the place of the deck picked next. Both go to the server
/// (as the convention's decks when one is given), and the list is loaded again on its answer.
/// </summary>
public class DeckListUI : UIBase
{
	private static Format _selectFormat = Format.Unlimited;
	private static ConventionInfo _convention;
	private ConventionDeckList _conventionDeckList;

	/// <summary>The delete button, which the screen's prefab holds.</summary>
	[SerializeField] private UIButton _deleteButton;

	private DeckListMenuUI _menu;
	private bool _isDeleteMode;
	private DeckListDeck _movingDeck;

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
		_menu = menu;
		_isDeleteMode = false;
		_movingDeck = null;
		if (_deleteButton != null)
		{
			EventDelegate.Set(_deleteButton.onClick, OnClickDelete);
		}
		menu.ConventionInfo = _convention;
		menu.OnGetConventionDeckList = deckList => _conventionDeckList = deckList;
		menu.OnLongPressDeck = OnLongPressDeck;
		menu.OnSelectDeck -= OnSelectDeck;
		menu.OnSelectDeck += OnSelectDeck;
		LoadDeckList(() => UIManager.GetInstance().OnReadyViewScene());
	}

	private void LoadDeckList(System.Action onLoaded)
	{
		_menu.Load(_selectFormat, () =>
		{
			_menu.SetupDeckList(true, false, _selectFormat);
			onLoaded.Call();
		});
	}

	private void OnSelectDeck(DeckData deck)
	{
		if (_isDeleteMode)
		{
			DeckListDeck plate = _menu.GetComponentsInChildren<DeckListDeck>().First(deckPlate => deckPlate.Deck == deck);
			plate.CheckMarkVisible = plate.RedFrameVisible = !plate.CheckMarkVisible;
			return;
		}
		if (_movingDeck != null)
		{
			MoveDeck(deck);
			return;
		}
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

	/// <summary>A deck held long (outside the delete mode) is the one to move.</summary>
	private void OnLongPressDeck(DeckListDeck plate)
	{
		if (!_isDeleteMode)
		{
			_movingDeck = plate;
			plate.RedFrameVisible = true;
		}
	}

	/// <summary>Moves the deck held long to the place of the target, and sends the new order.</summary>
	private void MoveDeck(DeckData target)
	{
		DeckData moving = _movingDeck.Deck;
		_movingDeck.RedFrameVisible = false;
		_movingDeck = null;
		List<DeckData> decks = new List<DeckData>(_conventionDeckList != null ? _conventionDeckList.DeckList : GameMgr.GetIns().GetDataMgr().GetDeckList(_selectFormat));
		int index = decks.IndexOf(target);
		if (moving == target || index < 0)
		{
			return;
		}
		decks.Remove(moving);
		decks.Insert(index, moving);
		int[] order = decks.Select(deck => deck.GetDeckID()).ToArray();
		BaseTask task;
		if (_convention != null)
		{
			var conventionTask = new ConventionDeckOrderTask();
			conventionTask.SetParameter(_convention.Id, order, _selectFormat);
			task = conventionTask;
		}
		else
		{
			var orderTask = new DeckOrderTask();
			orderTask.SetParameter(order, _selectFormat);
			task = orderTask;
		}
		StartCoroutine(Toolbox.NetworkManager.Connect(task, result => LoadDeckList(null)));
	}

	/// <summary>Enters the delete mode, or leaves it deleting the decks checked in it.</summary>
	private void OnClickDelete()
	{
		_isDeleteMode = !_isDeleteMode;
		int[] deckNos = _menu.GetComponentsInChildren<DeckListDeck>().Where(plate => plate.CheckMarkVisible).Select(plate => plate.Deck.GetDeckID()).ToArray();
		if (_isDeleteMode || deckNos.Length == 0)
		{
			return;
		}
		BaseTask task;
		if (_convention != null)
		{
			var conventionTask = new ConventionDeckDeleteTask();
			conventionTask.SetParameter(_convention.Id, deckNos, _selectFormat);
			task = conventionTask;
		}
		else
		{
			var deleteTask = new DeckDeleteTask();
			deleteTask.SetParameter(deckNos, _selectFormat);
			task = deleteTask;
		}
		StartCoroutine(Toolbox.NetworkManager.Connect(task, result => LoadDeckList(null)));
	}
}
