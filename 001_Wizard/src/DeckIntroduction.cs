/*
 * Builds the deck introduction screen inside a closable dialog. Create instantiates the prefab,
 * stores the requested series and format, and builds a dialog that stays hidden until Start has
 * fetched the introduction data over the network and loaded the shared class art. Decks are
 * filtered by the selected class tab and format button. Each class switch loads the top-card
 * assets of the filtered decks, then InitDeckList fills a pooled list of DeckIntroductionItem
 * rows. Clicking a row loads that deck's card assets and swaps the dialog for a deck view created
 * on first use, and closing the view reverses this. A series drumroll dialog runs the fetch again
 * and refreshes the buttons and tabs in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Cute;
using static Cute.Toolbox;
using UnityEngine;

using Wizard;
using static Wizard.Data;
using Wizard.Dialog;
using Wizard.UI.Common;

/// <summary>
/// デッキ紹介（アプリ内紹介・神視点）にて利用する、
/// デッキ単位の情報を表示するコンポーネント。
/// </summary>
public class DeckIntroduction : MonoBehaviour
{
	[SerializeField]
	private TabList _tabList = null;
	[SerializeField]
	private UISprite _classIcon = null;
	[SerializeField]
	private UITexture _classCharaTexture = null;
	[SerializeField]
	private UILabel _className = null;
	[SerializeField]
	private UITexture _classBG = null;
	/// <summary>
	/// Format.Max means no format was requested: Start replaces it with the fetched DisplayFormat.
	/// CheckExistFormatDeck may then override it when one format has no decks.
	/// </summary>
	private Format _formatState;
	[SerializeField]
	private UIButton _btnRotation = null;
	[SerializeField]
	private UIButton _btnUnlimited = null;

	/// <summary>
	/// Passed as the series id to mean the latest series. The fetch then runs without a series
	/// parameter, and Start takes the series id from the result.
	/// </summary>
	public const int LATEST_SERIES_ID = -1;
	private int _seriesId;
	/// <summary>
	/// Replaced on every fetch, series changes included; all deck filtering reads its _result list.
	/// </summary>
	private DeckIntroductionTask _introductionTask;
	private CardBasePrm.ClanType _classType = CardBasePrm.ClanType.NONE;

	private UIAtlas _classIconAtlas = null;
	/// <summary>
	/// Atlas and class art paths, loaded once per screen and released together in OnDestroy.
	/// </summary>
	private List<string> _resourceList = new List<string>();
	/// <summary>
	/// Card assets for the open deck view. It is null until a deck is first opened, and its assets
	/// are released when the view closes.
	/// </summary>
	private List<string> _loadCardAssetList;
	/// <summary>
	/// Top-card material paths for the class and format currently listed; the set is replaced on
	/// each class switch.
	/// </summary>
	private List<string> _loadTopCardAssetList = new List<string>();
	/// <summary>
	/// When true, ChangePage rebuilds the list even for the class already shown. It starts true,
	/// and UpdateClassTab sets it again after a format or series change.
	/// </summary>
	private bool _isUpdateDeckList = true;

	private DialogBase _dialog;
	[SerializeField]
	private GameObject _dialogAttachRoot;

	[SerializeField]
	private GameObject _deckViewPrefab = null;

	/// <summary>
	/// The deck view and card detail objects are created on first use and reused for every later
	/// deck.
	/// </summary>
	private GameObject _deckViewObj = null;
	private UICardList _cardList = null;

	[SerializeField]
	private GameObject _cardDetailPrefab = null;

	private GameObject _cardDetailObj = null;
	private CardDetailUI _cardDetail = null;

	[SerializeField]
	private GameObject _introductionItemPrefab = null;

	[SerializeField]
	private UIGrid _deckListGrid = null;
	/// <summary>
	/// Pool of list rows. Rows are hidden and reused rather than destroyed, and a new row is added
	/// only when a class has more decks than the pool holds.
	/// </summary>
	private List<DeckIntroductionItem> _deckIntroductionItem = new List<DeckIntroductionItem>();
	[SerializeField]
	private UIScrollView _scrollView = null;

	public static void Create(GameObject prefab, GameObject parent, int seriesId = LATEST_SERIES_ID, Format format = Format.Max)
	{
		var obj = NGUITools.AddChild(parent, prefab);
		var deckIntroduction = obj.GetComponent<DeckIntroduction>();
		deckIntroduction.SetSeriesId(seriesId);
		deckIntroduction.SetFormatState(format);

		var dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.AddButton(DialogBase.ButtonType.Gray, false, Data.SystemText.Get("OtherTop_0065"));
		dialog.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;
		// Keeps the dialog open while the series picker is shown above it.
		dialog.isNotCloseWindowButton1 = true;
		dialog.onPushButton1 = deckIntroduction.CreateSelectSeriesIdDialog;
		dialog.AddButton(DialogBase.ButtonType.Close, true);
		dialog.TitleOnOff(false);
		dialog.CloseOnOff(false);
		dialog.SetSize(DialogBase.Size.XL);
		// Closing the dialog destroys the screen object, so OnDestroy releases the asset groups
		// recorded in _resourceList and the top-card assets.
		dialog.OnClose += () => { Destroy(obj); };
		dialog.SetObj(deckIntroduction._dialogAttachRoot);
		deckIntroduction._dialog = dialog;

		// Hidden until Start finishes loading; Start shows it again.
		dialog.gameObject.SetActive(false);
	}

	private void SetSeriesId(int seriesId)
	{
		_seriesId = seriesId;
	}

	private void SetFormatState(Format format)
	{
		_formatState = format;
	}

	/// <summary>
	/// The order matters. The series id and format must come from the fetch result before the
	/// buttons and tabs are built. InitFormatBtn runs before InitClassTab because it can change
	/// _formatState, which decides which tabs are grayed.
	/// </summary>
	private IEnumerator Start()
	{
		yield return LoadAtlas();

		yield return StartCoroutine(StartDeckIntroductionTask());

		// 指定されたシリーズ情報が無い場合、取得結果の最新シリーズIdを設定しておく
		SetSeriesId(_introductionTask.DisplaySeriesId);

		// The series id has just been replaced by the fetched DisplaySeriesId. Later comparisons
		// in the series picker therefore use a real id rather than LATEST_SERIES_ID.
		yield return LoadResource();

		_dialog.gameObject.SetActive(true);

		if (_formatState == Format.Max)
		{
			_formatState = _introductionTask.DisplayFormat;
		}

		InitFormatBtn(_formatState);
		InitClassTab(_introductionTask);
	}

	private void OnDestroy()
	{
		ReleaseResource();
	}

	/// <summary>
	/// デッキ紹介情報取得データを得て、デッキ一覧表示の準備を行う。
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartDeckIntroductionTask()
	{
		// A fresh task on each call, so a series change discards the previous result.
		_introductionTask = new DeckIntroductionTask();

		if (_seriesId != LATEST_SERIES_ID)
		{
			_introductionTask.SetParameter(_seriesId);
		}

		bool isSuccess = false;

		yield return StartCoroutine(Toolbox.NetworkManager.Connect(_introductionTask, (result) =>
		{
			isSuccess = true;
		}));

		// The flag is set only inside the success callback, so this loop keeps yielding frames
		// until that callback runs.
		while(!isSuccess)
			yield return null;
	}

	/// <summary>
	/// Top-card assets are released through their own list because that list changes with each
	/// class switch.
	/// </summary>
	private void ReleaseResource()
	{
		// デッキ紹介一覧用リソースの削除
		Toolbox.ResourcesManager.RemoveAssetGroup(_resourceList);
		_resourceList.Clear();

		// 紹介トップカードリソースの削除
		RemoveTopCardResource();
	}

	private IEnumerator LoadAtlas()
	{
		var profileAtlasName =
			UIManager.GetInstance().GetSceneAssetPath(UIManager.AssetBundleNames.Profile);

		// Recorded before loading so that OnDestroy releases the atlas bundle.
		_resourceList.Add(profileAtlasName);

		yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetAsync(profileAtlasName));

		// A second path for the same bundle name, built with different arguments, is used to fetch
		// the loaded atlas object. InitClassTab later assigns that atlas to the class icon.
		profileAtlasName =
			UIManager.GetInstance().GetSceneAssetPath(UIManager.AssetBundleNames.Profile, null, true);

		var go = Toolbox.ResourcesManager.LoadObject<GameObject>(profileAtlasName);
		_classIconAtlas = go.GetComponent<UIAtlas>();
	}

	private static string GetClassBGPath(CardBasePrm.ClanType classType, bool isFetch)
	{
		// The class number is zero-padded to two digits; for example, class 3 gives
		// bg_deck_info_03.
		var classBGname = string.Format("bg_deck_info_{0:00}",(int)classType);
		return Toolbox.ResourcesManager.GetAssetTypePath(classBGname,
				Cute.ResourcesManager.AssetLoadPathType.Background, isFetch);
	}	
	
	/// <summary>
	/// The texture name comes from the skin id of that class's chara parameter. isFetch is false
	/// when building the load list and true when fetching the already loaded texture.
	/// </summary>
	private string GetClassCharaPath(CardBasePrm.ClanType classType, bool isFetch)
	{
		var classNo = (int)classType;
		var classCharaPrm = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(classNo);
		var classChara = Wizard.UI.Profile.ClassPage.GetCharaTexName(classCharaPrm.skin_id);
		return Toolbox.ResourcesManager.GetAssetTypePath(classChara,
				Cute.ResourcesManager.AssetLoadPathType.ClassCharaProfile, isFetch);
	}

	/// <summary>
	/// デッキ紹介で利用するリソースの読み込みを行う。
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadResource()
	{
		var loadList = new List<string>();
		// Class ids 1 through 8 are loaded with two paths each, 16 paths in all.
		const int ClassNum = 9;

		// プロフィール画面に表示する背景画像とキャラ立ち絵の取得
		for (var i = 1; i < ClassNum; i++)
		{
			loadList.Add(GetClassCharaPath((CardBasePrm.ClanType)i,false));
			loadList.Add(GetClassBGPath((CardBasePrm.ClanType)i,false));
		}

		yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));

		// Added only after loading finishes, so that OnDestroy releases them.
		_resourceList.AddRange(loadList);
	}

	/// <summary>
	/// デッキの先頭カード画像の読み込みを行う。
	/// </summary>
	/// <returns></returns>
	private IEnumerator LoadTopCardResource(CardBasePrm.ClanType classType, Action<CardBasePrm.ClanType> onFinish)
	{
		// The loading overlay stays up until onFinish has built the deck list.
		UIManager.GetInstance().createInSceneCenterLoading(false, false);

		// Snapshot of the previous class's paths. These are released only after the new set has
		// loaded.
		var tempLoadList = new List<string>(_loadTopCardAssetList);
		_loadTopCardAssetList.Clear();

		for (var i = 0; i < _introductionTask._result.Count; ++i)
		{
			var data = _introductionTask._result[i];
			var path = DeckIntroductionItem.GetCardMaterialPath(data.TopCardId);

			// Only decks listed for this class and format contribute, and a top card shared by
			// several decks adds its path once.
			if (data.Deck.Format != _formatState ||
				data.Deck.GetDeckClassID() != (int)classType)
			{
				continue;
			}

			if (!_loadTopCardAssetList.Contains(path))
			{
				_loadTopCardAssetList.Add(path);
			}
		}

		yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadTopCardAssetList));

		// 以前のリストの削除
		Toolbox.ResourcesManager.RemoveAssetGroup(tempLoadList);

		// In ChangePage, onFinish is InitDeckList, so the list is built after the new top-card
		// assets have loaded.
		onFinish.Call(classType);
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	private void RemoveTopCardResource()
	{
		Toolbox.ResourcesManager.RemoveAssetGroup(_loadTopCardAssetList);
		_loadTopCardAssetList.Clear();
	}

	/// <summary>
	/// クラスタブを初期化する。
	/// </summary>
	/// <param name="task"></param>
	private void InitClassTab(DeckIntroductionTask task)
	{
		_classIcon.atlas = _classIconAtlas;

		// クラスタブ
		const int ClassNum = 9;
		CardBasePrm.ClanType initClassType = CardBasePrm.ClanType.NONE;

		// The tab index is the class id minus one because classes start at 1; for example, class 4
		// is tab 3.
		for (var i = 1; i < ClassNum; ++i)
		{
			var classType = (CardBasePrm.ClanType)i;
			// classType is declared inside the loop body, so each tab's handler keeps its own
			// class.
			Tab tab = _tabList.AddTab(delegate(GameObject g)
			{
				ChangePage(classType);
			}, "class_tab_" + i.ToString("00"));

			// 指定されたフォーマットのデッキが1つもない場合は、クラスタブを選択できないようにする
			if (task.IsExistClass(classType, _formatState))
			{
				// The first class in id order that has decks in the current format becomes the
				// initial selection.
				if (initClassType == CardBasePrm.ClanType.NONE)
				{
					initClassType = classType;
				}
			}
			else
			{
				_tabList.SetTabToGrayByIndex(i - 1, true);
			}
			tab.name = "Class_" + i.ToString() + "(Clone)";
		}

		_tabList.Reset();
		_tabList.SelectTabByIndex((int)initClassType - 1, true);
	}

	/// <summary>
	/// クラス切り替え後の初期処理を行う。
	/// </summary>
	/// <param name="classType"></param>
	private void ChangePage(CardBasePrm.ClanType classType)
	{
		// Selecting the class already shown does nothing, unless a format or series change has
		// flagged the list for a rebuild.
		if (_classType == classType && !_isUpdateDeckList)
		{
			return;
		}

		_classType = classType;
		_isUpdateDeckList = false;

		//キャラクター	
		var param = GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId((int)classType);
		_className.text = param._className;
		ClassCharaPrm.SetClassLabelSetting(_className, classType);

		// With isFetch true, the texture loaded in LoadResource is only looked up here, not loaded
		// again.
		var charaPath = GetClassCharaPath(classType, true);

		var tex = Toolbox.ResourcesManager.LoadObject(charaPath) as Texture;
		_classCharaTexture.mainTexture = tex;

		// 背景
		var bgPath = GetClassBGPath(classType, true);
		
		var bgTex = Toolbox.ResourcesManager.LoadObject(bgPath) as Texture;
		_classBG.mainTexture = bgTex;

		// The list is rebuilt in the callback, once this class's top-card material assets have
		// loaded.
		StartCoroutine(LoadTopCardResource(classType, InitDeckList));
	}

	/// <summary>
	/// デッキ紹介の一覧を初期化する。
	/// </summary>
	/// <param name="classType"></param>
	private void InitDeckList(CardBasePrm.ClanType classType)
	{
		// Every pooled row is hidden first, so rows beyond the new deck count stay hidden.
		for (var i = 0; i < _deckIntroductionItem.Count; i++)
		{
			_deckIntroductionItem[i].gameObject.SetActive(false);
		}

		// Keeps the decks of this class and the current format, in result order.
		var dataList = new List<DeckIntroductionTask.IntroductionData>();
		for (var i = 0; i < _introductionTask._result.Count; ++i)
		{
			var data = _introductionTask._result[i];

			// 表示条件にあうデッキだけを、表示用リストに入れる
			if (data.Deck.GetDeckClassID() != (int)classType ||
				data.Deck.Format != _formatState)
			{
				continue;
			}

			dataList.Add(data);
		}

		for (var i = 0; i < dataList.Count; ++i)
		{
			DeckIntroductionItem introductionObj = null;

			// Reuses the pooled row at this index when one exists; otherwise a new row is added to
			// both the grid and the pool.
			if (i < _deckIntroductionItem.Count)
			{
				introductionObj = _deckIntroductionItem[i];
				introductionObj.gameObject.SetActive(true);
			}
			else
			{
				var obj = NGUITools.AddChild(_deckListGrid.gameObject, _introductionItemPrefab);
				introductionObj = obj.GetComponent<DeckIntroductionItem>();
				_deckIntroductionItem.Add(introductionObj);
			}

			introductionObj.Initialize(dataList[i]);
			// Reassigned on every rebuild; the row passes its own data back when clicked.
			introductionObj.OnClick = (data) => { OnClickDeck(data); };
		}

		// Grid layout and scroll position are reset after rows have been shown, hidden or added.
		_deckListGrid.Reposition();
		_scrollView.ResetPosition();
	}

	/// <summary>
	/// フォーマットボタンを初期化する。
	/// </summary>
	/// <param name="format"></param>
	private void InitFormatBtn(Format format)
	{
		// CheckExistFormatDeck may change _formatState, so the sprite is updated from the field
		// rather than the argument.
		_formatState = format;
		CheckExistFormatDeck();
		UpdateFormatBtnSprite(_formatState);

		// Handlers are assigned with =, which replaces any earlier handler on these buttons.
		UIEventListener.Get(_btnRotation.gameObject).onClick = delegate (GameObject g)
		{
			OnClickFormatBtn(Format.Rotation);
		};

		UIEventListener.Get(_btnUnlimited.gameObject).onClick = delegate (GameObject g)
		{
			OnClickFormatBtn(Format.Unlimited);
		};
	}

	private void OnClickDeck(DeckIntroductionTask.IntroductionData data)
	{
		ShowDeckView(data.Deck);
	}

	/// <summary>
	/// デッキビューを表示する。
	/// </summary>
	/// <param name="deck"></param>
	private void ShowDeckView(DeckData deck)
	{
		// Layer given to both the card detail and the deck view's card list.
		var detailLayerName = "Detail";

		if (_cardDetailObj == null)
		{
			_cardDetailObj = NGUITools.AddChild(gameObject, _cardDetailPrefab);
			_cardDetail = _cardDetailObj.GetComponent<CardDetailUI>();
			_cardDetail.Initialize(LayerMask.NameToLayer(detailLayerName));
			_cardDetailObj.SetActive(false);
		}

		if (_deckViewObj == null)
		{
			_deckViewObj = Instantiate(_deckViewPrefab);
			_cardList = _deckViewObj.GetComponent<UICardList>();

			int depth = 40;

			_cardList.Init(gameObject, _cardDetail, null, () => OnCloseDeckView(), detailLayerName, true, null, depth);
			_deckViewObj.SetActive(false);
		}

		// The scroll view's spring is turned off and the loading overlay shown. CardLoadCoroutine
		// closes the overlay once the deck view is visible, and OnCloseDeckView updates the scroll
		// position on return.
		_scrollView.DisableSpring();

		UIManager.GetInstance().createInSceneCenterLoading(false, false);
		StartCoroutine(CardLoadCoroutine(deck));
	}

	private IEnumerator CardLoadCoroutine(DeckData deck)
	{
		// カードデータの作成
		var deckList = deck.GetCardIdList();

		// The previous deck's data is cleared before the asset list for this deck's card ids is
		// built.
		_cardList.RemoveData();
		_loadCardAssetList = _cardList.GetLoadFileList(deckList as List<int>);
		// SetDeck and the shortage updates run only after the whole asset group has loaded.
		yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadCardAssetList));
		_cardList.SetDeck(deck);
		_cardList.UpdateShortageRedEther();
		_cardList.SetShortageCardVisible(_cardList.IsEnableShortageCardVisible);
		_cardList.SetEnableDeckIntroductionObj();

		// One frame passes before the dialog is hidden and the deck view is shown.
		yield return null;

		_dialog.SetDisp(false);
		_deckViewObj.SetActive(true);
		UIManager.GetInstance().closeInSceneCenterLoading(true, false);
	}

	private void OnCloseDeckView()
	{
		_dialog.SetDisp(true);
		_deckViewObj.SetActive(false);
		_scrollView.UpdatePosition();

		// Null until CardLoadCoroutine has run once.
		if (_loadCardAssetList == null)
		{
			return;
		}

		Toolbox.ResourcesManager.RemoveAssetGroup(_loadCardAssetList);
		_loadCardAssetList.Clear();
	}

	/// <summary>
	/// シリーズIdを選択するダイアログを作成する。
	/// </summary>
	private void CreateSelectSeriesIdDialog()
	{
		// Kept to restore the selection if the picker closes without a choice, and to tell whether
		// the choice changed.
		var prevSeriesId = _seriesId;
		var seriesIdList = _introductionTask.ResultDeckSeriesIdList;

		// Each drum roll change writes the id straight into _seriesId; the new series is fetched
		// only on confirm.
		Action<int> onIndexChanged = (i) =>
		{
			_seriesId = seriesIdList[i];
		};

		var seriesNameList = _introductionTask.ResultDeckSeriesNameList;

		// Position of the current series in the result list; IndexOf gives -1 if it is absent.
		var selectedIndex = seriesIdList.IndexOf(_seriesId);

		var drumrollDia = UIManager.GetInstance().CreateDrumrollDialogClose(seriesNameList, selectedIndex, onIndexChanged, null);

		// 自身の親に指定されているパネルの深度をもとに、ドラムロールダイアログの深度を決める
		var depth = _dialogAttachRoot.GetComponentInChildren<UIPanel>().depth + 5;

		// The picker sits 5 above the panel under the attach root. For example, a root panel depth
		// of 10 gives the picker 15 and its inside panel 16.
		drumrollDia.SetPanelDepth(depth);

		// シリーズ選択ダイアログの内側パネルの深度を自身より上にする
		var diaPanel = drumrollDia.InsideObject.GetComponent<UIPanel>();
		diaPanel.depth = depth + 1;

		// パネルのdepthからパネル内大元に設定されているパネルの順番を知る方法がないので、かっこいいこと頑張るのは諦めた
		foreach (var panel in drumrollDia.InsideObject.GetComponentsInChildren<UIPanel>())
		{
			// The same offset is added to every panel under the inside object, which keeps their
			// relative order while lifting them above the dialog.
			panel.depth += depth + 2;
		}

		drumrollDia.SetTitleLabel(Data.SystemText.Get("OtherTop_0066"));
		drumrollDia.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
		drumrollDia.ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;
		// Confirming an unchanged series does nothing; otherwise the data is fetched again for the
		// new id.
		drumrollDia.onPushButton1 = () =>
		{
				// 選択したシリーズが現在表示しているものと異なる場合は、表示を切り替える
				if (_seriesId != prevSeriesId)
				{
					StartCoroutine(ChangeDeckIntroductionSeries());
				}
		};
		// Undoes the live changes made by onIndexChanged.
		drumrollDia.onCloseWithoutSelect = () =>
		{
			_seriesId = prevSeriesId;
		};
	}

	/// <summary>
	/// デッキ紹介表示を、指定されたシリーズのものに切り替える
	/// </summary>
	/// <returns></returns>
	private IEnumerator ChangeDeckIntroductionSeries()
	{
		// After the new fetch, format availability is checked again before the sprites and tabs
		// are rebuilt. The new series may have no decks in the current format.
		yield return StartCoroutine(StartDeckIntroductionTask());
		CheckExistFormatDeck();
		UpdateFormatBtnSprite(_formatState);
		UpdateClassTab();
	}

	/// <summary>
	/// クラスタブの情報を更新する。
	/// </summary>
	private void UpdateClassTab()
	{
		// Forces ChangePage to rebuild the list even if the selected class stays the same.
		_isUpdateDeckList = true;
		CardBasePrm.ClanType initClassType = CardBasePrm.ClanType.NONE;

		for (var i = 1; i < 9; ++i)
		{
			var classType = (CardBasePrm.ClanType)i;
			// 指定されたフォーマットのデッキが1つもない場合は、クラスタブを選択できないようにする
			if (_introductionTask.IsExistClass(classType, _formatState))
			{
				if (initClassType == CardBasePrm.ClanType.NONE)
				{
					initClassType = classType;
				}

				// Unlike InitClassTab, this also ungrays tabs, since an earlier format or series
				// may have grayed them.
				_tabList.SetTabToGrayByIndex(i - 1, false);
			}
			else
			{
				_tabList.SetTabToGrayByIndex(i - 1, true);
			}
		}

		_tabList.Reset();
		_tabList.SelectTabByIndex((int)initClassType - 1, true);
	}

	/// <summary>
	/// フォーマットボタンを押すと、キーが反転する
	/// </summary>
	private void OnClickFormatBtn(Format inFormat)
	{
		// The toggle sound plays even when the format is already selected.
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

		if (_formatState == inFormat)
		{
			return;
		}

		// The sprites are swapped first, then the state changes and the tabs and list are
		// refreshed.
		UpdateFormatBtnSprite(inFormat);

		_formatState = inFormat;
		UpdateClassTab();
	}

	/// <summary>
	/// ボタンに設定したスプライト名の ON と OFF を入れ替える。
	/// </summary>
	/// <param name="str"></param>
	/// <param name="isEnable"></param>
	/// <returns></returns>
	string RenameSpriteString(string str, bool isEnable)
	{
		// With isEnable true, every _off in the name becomes _on, so btn_rotation_off becomes
		// btn_rotation_on; false does the reverse. A name already in the target state comes back
		// unchanged.
		string onSpriteName = isEnable ? "_off" : "_on";
		string offSpriteName = isEnable ? "_on" : "_off";
		return str.Replace(onSpriteName, offSpriteName);
	}

	/// <summary>
	/// フォーマットボタンのスプライトを切り替える。
	/// </summary>
	/// <param name="inFormat"></param>
	private void UpdateFormatBtnSprite(Format inFormat)
	{
		// Formats other than Rotation and Unlimited leave both sprites as they are.
		if (inFormat == Format.Rotation)
		{
			_btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, true);
			_btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, false);
		}
		else if (inFormat == Format.Unlimited)
		{
			_btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, false);
			_btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, true);
		}
	}

	/// <summary>
	/// フォーマットボタンにデッキ情報のあるフォーマットを確認し、
	/// フォーマットボタンをON、OFFを更新する。
	/// </summary>
	private void CheckExistFormatDeck()
	{
		bool isExistRotation = _introductionTask.IsExistFormat(Format.Rotation);
		bool isExistUnlimited = _introductionTask.IsExistFormat(Format.Unlimited);

		// A format with no decks has its button grayed.
		UIManager.SetObjectToGrey(_btnRotation.gameObject, !isExistRotation);
		UIManager.SetObjectToGrey(_btnUnlimited.gameObject, !isExistUnlimited);

		// Moves the format to the one that has decks. If neither has any, the Rotation check comes
		// first, so the state ends as Unlimited.
		if (!isExistRotation)
		{
			_formatState = Format.Unlimited;
		}
		else if (!isExistUnlimited)
		{
			_formatState = Format.Rotation;
		}
	}
}
