/*
 * Shows a common dialog and runs the callback of the pressed button before closing. Awake builds
 * any parts the prefab lacks, wires every button click and applies the layout and size. Start
 * plays the open sound and one frame later moves the state from OPEN to WAIT; all push handlers
 * act only in WAIT. A push runs that slot's delegate and return message, then the matching Action,
 * then closes unless told not to. Close sets CLOSE, calls OnCloseStart, destroys the object and
 * calls OnClose. SetSize and SetButtonLayout both re-place the buttons, because their positions
 * depend on the window height and the layout's button count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard;

/// <summary>
/// 共通ダイアログ。タイトル、本文、ボタン配置とサイズを設定して表示し、
/// 押されたボタンのコールバックを実行して閉じる。
/// </summary>
public class DialogBase : MonoBehaviour
{
	public enum Size
	{
		S,
		M,
		L,
		XL,
		BATTLE_MENU,
	}

	public enum ButtonLayout
	{
		NONE,
		OkBtn,
		CloseBtn,
		DecisionBtn,
		RedBtn,
		GrayBtn,
		YellowBtn,
		BackToTitleBtn,
		BlueBtn_CancelBtn,
		BlueBtn_GrayBtn,
		BlueBtn_RedBtn,
		RedBtn_CancelBtn,
		GrayBtn_GrayBtn,
		GrayBtn_CancelBtn_BlueBtn,
		GrayBtn_GrayBtn_BlueBtn,
		BATTLE_MENU,
	}

	public enum ButtonType
	{
		OK,
		Close,
		Gray,
		Blue,
		Red,
		Cancel,
		BackToTitle,
	}

	public enum DialogScene
	{
		OPEN,
		WAIT,
		CLOSE,
	}

	public enum KeyboardDialogSelect
	{
		Button1,
		Button2,
		Button3,
		CloseButton,
	}

	public static readonly Vector3 BATTLEMENU_WINDOWSPRITE_POS = new Vector3(0f, 30f, 0f);
	public static readonly Vector3 BATTLEMENU_TITLELABEL_POS = new Vector3(0f, 250f, 0f);
	public const int BATTLEMENU_TITLELABEL_FONT_SIZE = 36;
	public static readonly Vector3 BATTLEMENU_CLOSE_BUTTON_POS = new Vector3(400f, 250f, 0f);

	/// <summary>
	/// SetSize reads this table with the indexer, and every Size member has an entry. For example,
	/// M gives an 860 by 480 window.
	/// </summary>
	private static readonly Dictionary<Size, Vector2> WINDOW_SIZE = new Dictionary<Size, Vector2>
	{
		{ Size.S, new Vector2(640f, 360f) },
		{ Size.M, new Vector2(860f, 480f) },
		{ Size.L, new Vector2(1040f, 600f) },
		{ Size.XL, new Vector2(1240f, 680f) },
		{ Size.BATTLE_MENU, new Vector2(900f, 620f) },
	};

	/// <summary>
	/// Horizontal distance between the centres of neighbouring buttons; LayoutButtons centres the
	/// row on x = 0.
	/// </summary>
	private const float BUTTON_INTERVAL = 300f;

	[SerializeField] private UIPanel _panel;
	[SerializeField] private UIButton _backView;
	[SerializeField] private UISprite _windowSprite;
	[SerializeField] private UILabel _titleLabel;
	[SerializeField] private UISprite _titleLine;
	[SerializeField] private UILabel _textLabel;
	[SerializeField] private UIButton _button1;
	[SerializeField] private UIButton _button2;
	[SerializeField] private UIButton _button3;
	[SerializeField] private UIButton _closeButton;
	[SerializeField] private UIButton _contactButton;
	[SerializeField] private UISprite _buttonLine;
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private GameObject _objRoot;
	[SerializeField] private GameObject _escapeDialogPrefab;

	/// <summary>ボタン1〜3が押された時</summary>
	public Action onPushButton1;
	public Action onPushButton2;
	public Action onPushButton3;
	/// <summary>ボタンを選ばずに閉じられた時(閉じるボタン、背景)</summary>
	public Action onCloseWithoutSelect;
	/// <summary>閉じ始めた時</summary>
	public Action OnCloseStart;
	/// <summary>閉じ終わった時</summary>
	public Action OnClose;

	/// <summary>
	/// When true, pushing that button does not close the dialog. AddButton sets these two flags;
	/// button 3 has no such flag and always closes.
	/// </summary>
	public bool isNotCloseWindowButton1;
	public bool isNotCloseWindowButton2;

	/// <summary>
	/// Sounds played by PlaySe; Se.TYPE.NONE plays nothing.
	/// </summary>
	public Se.TYPE ClickSe_Btn1 = Se.TYPE.SYS_BTN_DECIDE;
	public Se.TYPE ClickSe_Btn2 = Se.TYPE.SYS_BTN_CANCEL;
	public Se.TYPE ClickSe_Btn3 = Se.TYPE.SYS_BTN_DECIDE;
	public Se.TYPE OpenSe = Se.TYPE.SYS_COMMON_DECIDE;
	public Se.TYPE CloseSe = Se.TYPE.SYS_BTN_CANCEL;

	public CardDetailUI cardDetailDialog;
	public NguiObjs InputAreaObjs;
	public InputDialog InputDialog;
	public bool IsEnableFormatIcon;

	/// <summary>
	/// OPEN lasts until one frame after Start. WAIT is the only state in which pushes are accepted.
	/// Close sets CLOSE once, and that state makes later Close and CloseWithoutSelect calls return
	/// early.
	/// </summary>
	private DialogScene _scene = DialogScene.OPEN;
	private ButtonLayout _layout = ButtonLayout.NONE;
	private Size _size = Size.M;
	/// <summary>
	/// Slots 0 to 2 belong to buttons 1 to 3 and slot 3 to closing without a choice. _returnMsgs
	/// and GetButton use the same indexing.
	/// </summary>
	private EventDelegate[] _buttonDelegates = new EventDelegate[4];
	private GameObject _returnTarget;
	/// <summary>
	/// Holds four nulls until SetReturnMsg is called; RunButtonAction skips a null or empty
	/// message.
	/// </summary>
	private string[] _returnMsgs = new string[4];
	/// <summary>
	/// OnPushBackView also requires the close button to be active, so this flag alone does not make
	/// the background close the dialog.
	/// </summary>
	private bool _isBackViewClose = true;
	private string _contactErrorCode;
	/// <summary>
	/// Counts the buttons added so far, so that the next AddButton takes the following slot.
	/// </summary>
	private readonly List<UIButton> _addedButtons = new List<UIButton>();
	private GameObject _insideObject;

	public UIButton button1 { get { return _button1; } }
	public GameObject Btn1GameObject { get { return _button1.gameObject; } }
	public UISprite WindowSprite { get { return _windowSprite; } }
	public UISprite titleLine { get { return _titleLine; } }
	public UIScrollView ScrollView { get { return _scrollView; } }
	public GameObject EscapeDialogPrefab { get { return _escapeDialogPrefab; } }
	/// <summary>SetObjで最後に入れた中身</summary>
	public GameObject InsideObject { get { return _insideObject; } }

	private void Awake()
	{
		// BuildParts must run first so that every button field is set before its click handler is
		// added.
		BuildParts();
		EventDelegate.Add(_button1.onClick, OnPushButton1);
		EventDelegate.Add(_button2.onClick, OnPushButton2);
		EventDelegate.Add(_button3.onClick, OnPushButton3);
		EventDelegate.Add(_closeButton.onClick, OnPushClose);
		EventDelegate.Add(_backView.onClick, OnPushBackView);
		EventDelegate.Add(_contactButton.onClick, OnPushContact);
		// The contact button stays hidden until SetVisibleContactButton shows it.
		_contactButton.gameObject.SetActive(false);
		// With the default NONE layout all three buttons are hidden, and SetSize then applies the
		// default M window.
		SetButtonLayout(_layout);
		SetSize(_size);
	}

	private IEnumerator Start()
	{
		PlaySe(OpenSe);
		// Waiting one frame ignores any push in the frame the dialog opens. The OPEN check keeps a
		// Close made during that frame from being turned back into WAIT.
		yield return null;
		if (_scene == DialogScene.OPEN)
		{
			_scene = DialogScene.WAIT;
		}
	}

	/// <summary>プレハブに部品が無い場合はここで作る</summary>
	private void BuildParts()
	{
		// The order matters. The back view is created before the window sprite, so when the sprite
		// is missing it goes under the dialog root. The labels, lines and buttons come after the
		// sprite and go under it.
		if (_panel == null)
		{
			_panel = NGUITools.AddMissingComponent<UIPanel>(gameObject);
		}
		if (_backView == null)
		{
			_backView = CreateButton("BackView", Vector3.zero);
		}
		if (_windowSprite == null)
		{
			_windowSprite = NGUITools.AddChild(gameObject).AddComponent<UISprite>();
			_windowSprite.name = "Window";
		}
		if (_titleLabel == null)
		{
			_titleLabel = CreateLabel(_windowSprite.gameObject, "Title");
		}
		if (_titleLine == null)
		{
			_titleLine = NGUITools.AddChild(_windowSprite.gameObject).AddComponent<UISprite>();
		}
		if (_textLabel == null)
		{
			_textLabel = CreateLabel(_windowSprite.gameObject, "Text");
		}
		if (_scrollView == null)
		{
			_scrollView = NGUITools.AddChild(_windowSprite.gameObject).AddComponent<UIScrollView>();
		}
		if (_objRoot == null)
		{
			_objRoot = NGUITools.AddChild(_windowSprite.gameObject);
			_objRoot.name = "Obj";
		}
		if (_button1 == null)
		{
			_button1 = CreateButton("Button1", Vector3.zero);
		}
		if (_button2 == null)
		{
			_button2 = CreateButton("Button2", Vector3.zero);
		}
		if (_button3 == null)
		{
			_button3 = CreateButton("Button3", Vector3.zero);
		}
		if (_closeButton == null)
		{
			_closeButton = CreateButton("CloseButton", Vector3.zero);
		}
		if (_contactButton == null)
		{
			_contactButton = CreateButton("ContactButton", Vector3.zero);
		}
		if (_buttonLine == null)
		{
			_buttonLine = NGUITools.AddChild(_windowSprite.gameObject).AddComponent<UISprite>();
		}
	}

	private UILabel CreateLabel(GameObject parent, string name)
	{
		UILabel label = NGUITools.AddChild(parent).AddComponent<UILabel>();
		label.name = name;
		return label;
	}

	private UIButton CreateButton(string name, Vector3 pos)
	{
		// Buttons go under the window sprite when it exists and otherwise under the dialog root.
		GameObject obj = NGUITools.AddChild(_windowSprite != null ? _windowSprite.gameObject : gameObject);
		obj.name = name;
		obj.transform.localPosition = pos;
		// The child label is what SetButtonText and AddButton find with GetComponentInChildren.
		CreateLabel(obj, "Label");
		return obj.AddComponent<UIButton>();
	}

	private static void PlaySe(Se.TYPE se)
	{
		// Sound is skipped for NONE and also when the game manager or its sound manager is absent.
		if (se == Se.TYPE.NONE || GameMgr.GetIns() == null || GameMgr.GetIns().GetSoundMgr() == null)
		{
			return;
		}
		GameMgr.GetIns().GetSoundMgr().PlaySe(se);
	}

	//--------------------------------------------------------------------
	// 表示内容
	//--------------------------------------------------------------------

	public void SetTitleLabel(string title)
	{
		_titleLabel.text = title;
	}

	public void SetTitleLabelPosition(Vector3 pos)
	{
		_titleLabel.transform.localPosition = pos;
	}

	public void SetTitleLabelFontSize(int size)
	{
		_titleLabel.fontSize = size;
	}

	public void SetTitleLineVisible(bool visible)
	{
		_titleLine.gameObject.SetActive(visible);
	}

	public void TitleOnOff(bool isOn)
	{
		_titleLabel.gameObject.SetActive(isOn);
		_titleLine.gameObject.SetActive(isOn);
	}

	/// <summary>タイトルラベルの子にオブジェクトを付ける。付けた後にラベルを渡して呼ぶ</summary>
	public void AttachObjToTitleLabel(GameObject obj, Action<UILabel> onAttached = null)
	{
		obj.transform.parent = _titleLabel.transform;
		if (onAttached != null)
		{
			onAttached(_titleLabel);
		}
	}

	/// <summary>本文を設定する。isschrinkなら枠に収まるよう縮め、そうでなければスクロールビューの中に出す</summary>
	public void SetText(string text, bool isschrink = true)
	{
		_textLabel.text = text;
		// Shrinking fits the text inside the window. ResizeHeight lets the label grow, and the
		// label is then moved under the scroll view so the text can scroll.
		_textLabel.overflowMethod = isschrink ? UILabel.Overflow.ShrinkContent : UILabel.Overflow.ResizeHeight;
		_textLabel.transform.parent = isschrink ? _windowSprite.transform : _scrollView.transform;
		_scrollView.gameObject.SetActive(!isschrink);
	}

	/// <summary>三段の本文(上、中、下)を改行でつないで設定する</summary>
	public void SetText(string top, string middle, string bottom)
	{
		// Null and empty parts are dropped, so ("A", "", "C") becomes "A\nC". The result always
		// uses scroll mode.
		var lines = new List<string>();
		foreach (string line in new[] { top, middle, bottom })
		{
			if (!string.IsNullOrEmpty(line))
			{
				lines.Add(line);
			}
		}
		SetText(string.Join("\n", lines.ToArray()), false);
	}

	public void SetScrollViewActive(bool active)
	{
		_scrollView.gameObject.SetActive(active);
	}

	public void AttachToScrollView(Transform child)
	{
		child.parent = _scrollView.transform;
		child.localPosition = Vector3.zero;
		child.localScale = Vector3.one;
	}

	public void AddVScrollBar(UIScrollView scrollView)
	{
		// A bar is created only when the view has none; the new bar is placed under the window
		// sprite.
		if (scrollView.verticalScrollBar == null)
		{
			UIScrollBar bar = NGUITools.AddChild(_windowSprite.gameObject).AddComponent<UIScrollBar>();
			scrollView.verticalScrollBar = bar;
		}
	}

	/// <summary>ダイアログの中身にオブジェクトを入れる</summary>
	public void SetObj(GameObject obj)
	{
		// Keeps the object's current local position.
		SetObj(obj, obj.transform.localPosition);
	}

	public void SetObj(GameObject obj, Vector3 localPosition)
	{
		// The object goes under the dialog root, not under _objRoot. Each call replaces the object
		// held in _insideObject.
		obj.transform.parent = transform;
		obj.transform.localPosition = localPosition;
		obj.transform.localScale = Vector3.one;
		obj.SetActive(true);
		_insideObject = obj;
	}

	public void SetSize(Size size)
	{
		_size = size;
		Vector2 windowSize = WINDOW_SIZE[size];
		_windowSprite.width = (int)windowSize.x;
		_windowSprite.height = (int)windowSize.y;
		// The title sits 40 units below the top edge and the close button 30 units in from the
		// top-right corner. For L (1040 by 600) the title is at y 260 and the close button at
		// (490, 270).
		_titleLabel.transform.localPosition = new Vector3(0f, windowSize.y * 0.5f - 40f, 0f);
		_closeButton.transform.localPosition = new Vector3(windowSize.x * 0.5f - 30f, windowSize.y * 0.5f - 30f, 0f);
		// Button y depends on the new height, so the buttons are placed again.
		LayoutButtons();
	}

	public void SetWindowFrameVisible(bool visible)
	{
		_windowSprite.enabled = visible;
	}

	public void SetWindowSpritePosition(Vector3 pos)
	{
		_windowSprite.transform.localPosition = pos;
	}

	public void SetCloseButtonAnchors(Vector3 pos)
	{
		_closeButton.transform.localPosition = pos;
	}

	public void SetButtonLineVisible(bool visible)
	{
		_buttonLine.gameObject.SetActive(visible);
	}

	/// <summary>ダイアログ全体を画面いっぱいに合わせる(Webビュー用)</summary>
	public void SetAnchors()
	{
		_windowSprite.ResetAndUpdateAnchors();
	}

	/// <summary>Webビューを表示する範囲(x,y:中心、z,w:幅と高さ)</summary>
	public Vector4 GetWebViewDisplayRect()
	{
		Vector3 center = _objRoot.transform.localPosition;
		// For an M window this gives a size of 820 by 340, centred on _objRoot.
		return new Vector4(center.x, center.y, _windowSprite.width - 40f, _windowSprite.height - 140f);
	}

	//--------------------------------------------------------------------
	// パネル
	//--------------------------------------------------------------------

	public void SetPanelDepth(int depth)
	{
		// Every panel, inactive ones and this root panel included, is shifted by the same amount,
		// so their relative order is kept. With the root at 10 and a child at 12,
		// SetPanelDepth(50) gives 50 and 52.
		int diff = depth - _panel.depth;
		foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
		{
			panel.depth += diff;
		}
	}

	public int GetPanelDepth()
	{
		return _panel.depth;
	}

	public void SetPanelSortingOrder(int order)
	{
		foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
		{
			panel.sortingOrder = order;
		}
	}

	public void SetDepthAndSortingOrder(int depth, int order)
	{
		SetPanelDepth(depth);
		SetPanelSortingOrder(order);
	}

	//--------------------------------------------------------------------
	// 背景
	//--------------------------------------------------------------------

	public void InactiveBackView()
	{
		_backView.gameObject.SetActive(false);
	}

	/// <summary>ダイアログと中身を名前のレイヤーに置く</summary>
	public void SetLayer(string layerName)
	{
		gameObject.SetLayer(LayerMask.NameToLayer(layerName));
	}

	public void SetBackViewLayer(int layer)
	{
		_backView.gameObject.layer = layer;
	}

	public void SetBackViewPosition(Vector3 pos)
	{
		_backView.transform.localPosition = pos;
	}

	public void ResetBackViewAlpha()
	{
		UISprite sprite = _backView.GetComponent<UISprite>();
		if (sprite != null)
		{
			sprite.alpha = 1f;
		}
	}

	/// <summary>背景を押しても閉じないようにする</summary>
	public void SetBackViewToNotCloseDialog()
	{
		_isBackViewClose = false;
	}

	/// <summary>背景を押して閉じられるかを設定する</summary>
	public void SetFadeButtonEnabled(bool isEnabled = true)
	{
		_isBackViewClose = isEnabled;
	}

	/// <summary>閉じる操作(背景、閉じるボタン)を受け付けなくする</summary>
	public void SetDialogNoClose()
	{
		// Hiding the close button also blocks the background, because OnPushBackView checks it.
		// CloseWithoutSelect and AutoClose still close the dialog.
		_isBackViewClose = false;
		CloseOnOff(false);
	}

	//--------------------------------------------------------------------
	// ボタン
	//--------------------------------------------------------------------

	public void SetButtonLayout(ButtonLayout layout)
	{
		_layout = layout;
		// For example, BlueBtn_RedBtn shows buttons 1 and 2 and hides button 3.
		int count = GetButtonCount(layout);
		_button1.gameObject.SetActive(count >= 1);
		_button2.gameObject.SetActive(count >= 2);
		_button3.gameObject.SetActive(count >= 3);
		LayoutButtons();
	}

	/// <summary>
	/// Layouts not listed here, such as OkBtn or CloseBtn, show a single button.
	/// </summary>
	private static int GetButtonCount(ButtonLayout layout)
	{
		switch (layout)
		{
			case ButtonLayout.NONE:
			case ButtonLayout.BATTLE_MENU:
				return 0;
			case ButtonLayout.BlueBtn_CancelBtn:
			case ButtonLayout.BlueBtn_GrayBtn:
			case ButtonLayout.BlueBtn_RedBtn:
			case ButtonLayout.RedBtn_CancelBtn:
			case ButtonLayout.GrayBtn_GrayBtn:
				return 2;
			case ButtonLayout.GrayBtn_CancelBtn_BlueBtn:
			case ButtonLayout.GrayBtn_GrayBtn_BlueBtn:
				return 3;
			default:
				return 1;
		}
	}

	/// <summary>
	/// Index 3, or any index above it, returns the close button.
	/// </summary>
	private UIButton GetButton(int index)
	{
		switch (index)
		{
			case 0: return _button1;
			case 1: return _button2;
			case 2: return _button3;
			default: return _closeButton;
		}
	}

	private void LayoutButtons()
	{
		int count = GetButtonCount(_layout);
		// The buttons sit 60 units above the bottom edge. For a height of 480, y is -180.
		float y = -_windowSprite.height * 0.5f + 60f;
		for (int i = 0; i < count; i++)
		{
			// For three buttons x is -300, 0 and 300; for two it is -150 and 150.
			float x = (i - (count - 1) * 0.5f) * BUTTON_INTERVAL;
			GetButton(i).transform.localPosition = new Vector3(x, y, 0f);
		}
	}

	/// <summary>ボタンの文言を左から設定する。nullのボタンはそのまま</summary>
	public void SetButtonText(string text1, string text2 = null, string text3 = null)
	{
		string[] texts = { text1, text2, text3 };
		for (int i = 0; i < texts.Length; i++)
		{
			// A null text leaves that label as it is, while an empty string clears it.
			if (texts[i] != null)
			{
				GetButton(i).GetComponentInChildren<UILabel>().text = texts[i];
			}
		}
	}

	/// <summary>ボタンを押せなくする(trueで押せない)</summary>
	public void SetButtonDisable(bool disable1, bool disable2 = false, bool disable3 = false, bool disableClose = false)
	{
		_button1.isEnabled = !disable1;
		_button2.isEnabled = !disable2;
		_button3.isEnabled = !disable3;
		_closeButton.isEnabled = !disableClose;
	}

	public void SetButtonDelegate(EventDelegate button1, EventDelegate button2 = null, EventDelegate button3 = null, EventDelegate close = null)
	{
		_buttonDelegates[0] = button1;
		_buttonDelegates[1] = button2;
		_buttonDelegates[2] = button3;
		_buttonDelegates[3] = close;
	}

	public void SetButtonDelegate(EventDelegate.Callback button1, EventDelegate.Callback button2 = null, EventDelegate.Callback button3 = null, EventDelegate.Callback close = null)
	{
		// A null callback stays null, so its slot does nothing when pushed.
		SetButtonDelegate(
			button1 == null ? null : new EventDelegate(button1),
			button2 == null ? null : new EventDelegate(button2),
			button3 == null ? null : new EventDelegate(button3),
			close == null ? null : new EventDelegate(close));
	}

	/// <summary>ボタンが押された時にtargetへ送るメッセージ(ボタン1〜3、閉じる)</summary>
	public void SetReturnMsg(GameObject target = null, string msg1 = "", string msg2 = "", string msg3 = "", string msgClose = "")
	{
		_returnTarget = target;
		// This replaces all four messages. The empty defaults send nothing.
		_returnMsgs = new[] { msg1, msg2, msg3, msgClose };
	}

	/// <summary>ボタンを追加する。ボタン1から順に空いている所を使う</summary>
	public UIButton AddButton(ButtonType type, bool isClose = true, string text = null)
	{
		// The slot comes after the layout's buttons and earlier added buttons, capped at button 3.
		// With NONE the first call uses button 1; with OkBtn it uses button 2; any further calls
		// keep reusing button 3.
		int index = GetButtonCount(_layout) + _addedButtons.Count;
		UIButton button = GetButton(Mathf.Min(index, 2));
		button.gameObject.SetActive(true);
		if (text == null && Data.SystemText != null)
		{
			// Without text, one system text id is used for the Close type and another for every
			// other type. If the text table is absent, the label gets null.
			text = Data.SystemText.Get(type == ButtonType.Close ? "Common_0006" : "Common_0004");
		}
		button.GetComponentInChildren<UILabel>().text = text;
		// Only the first two slots have a close flag; button 3 always closes.
		if (index == 0)
		{
			isNotCloseWindowButton1 = !isClose;
		}
		else if (index == 1)
		{
			isNotCloseWindowButton2 = !isClose;
		}
		if (type == ButtonType.BackToTitle)
		{
			// This listener is added next to the one from Awake, so the push also runs
			// OnPushButton.
			EventDelegate.Add(button.onClick, () => SoftwareReset.exec());
		}
		_addedButtons.Add(button);
		return button;
	}

	/// <summary>閉じるボタンの表示切り替え</summary>
	public void CloseOnOff(bool isOn)
	{
		_closeButton.gameObject.SetActive(isOn);
	}

	public void SetVisibleContactButton(bool visible, string errorCode)
	{
		_contactErrorCode = errorCode;
		_contactButton.gameObject.SetActive(visible);
	}

	/// <summary>本文中のURLを押すとブラウザで開く</summary>
	public void SetOnClickUrl()
	{
		// Assigning replaces any earlier click listener on the label. The link under the last hit
		// point is opened only when one is found.
		UIEventListener.Get(_textLabel.gameObject).onClick = delegate (GameObject go)
		{
			string url = _textLabel.GetUrlAtPosition(UICamera.lastHit.point);
			if (!string.IsNullOrEmpty(url))
			{
				Application.OpenURL(url);
			}
		};
	}

	public void KeyboardSelectButton(KeyboardDialogSelect select, bool isSelect)
	{
		// The enum value is used as the index, so CloseButton (3) selects the close button.
		UIButton button = GetButton((int)select);
		button.SetState(isSelect ? UIButtonColor.State.Hover : UIButtonColor.State.Normal, true);
	}

	private void OnPushButton1()
	{
		OnPushButton(0, ClickSe_Btn1, onPushButton1, isNotCloseWindowButton1);
	}

	private void OnPushButton2()
	{
		OnPushButton(1, ClickSe_Btn2, onPushButton2, isNotCloseWindowButton2);
	}

	private void OnPushButton3()
	{
		OnPushButton(2, ClickSe_Btn3, onPushButton3, false);
	}

	private void OnPushButton(int index, Se.TYPE se, Action onPush, bool isNotClose)
	{
		// Pushes before WAIT or after Close are ignored, so a second push cannot run the actions
		// twice.
		if (_scene != DialogScene.WAIT)
		{
			return;
		}
		PlaySe(se);
		RunButtonAction(index);
		if (onPush != null)
		{
			onPush();
		}
		if (!isNotClose)
		{
			Close();
		}
	}

	private void RunButtonAction(int index)
	{
		if (_buttonDelegates[index] != null)
		{
			_buttonDelegates[index].Execute();
		}
		if (_returnTarget != null && !string.IsNullOrEmpty(_returnMsgs[index]))
		{
			// DontRequireReceiver avoids an error when the target has no method of that name.
			_returnTarget.SendMessage(_returnMsgs[index], SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnPushClose()
	{
		if (_scene != DialogScene.WAIT)
		{
			return;
		}
		PlaySe(CloseSe);
		CloseWithoutSelect();
	}

	private void OnPushBackView()
	{
		// The background closes the dialog only when it is allowed and the close button is
		// showing.
		if (_scene != DialogScene.WAIT || !_isBackViewClose || !_closeButton.gameObject.activeSelf)
		{
			return;
		}
		PlaySe(CloseSe);
		CloseWithoutSelect();
	}

	private void OnPushContact()
	{
		UIManager.GetInstance().CreateSupportDialog(_contactErrorCode);
	}

	//--------------------------------------------------------------------
	// 開閉
	//--------------------------------------------------------------------

	public DialogScene GetNowScene()
	{
		return _scene;
	}

	public bool IsOpen()
	{
		// Hiding the dialog with SetActive or SetDisp also makes this false, even though the state
		// is not CLOSE.
		return _scene != DialogScene.CLOSE && gameObject.activeInHierarchy;
	}

	/// <summary>出すか隠すか(閉じはしない)</summary>
	public void SetActive(bool isActive)
	{
		// Leaves the state unchanged, so a hidden dialog that is shown again still accepts pushes.
		gameObject.SetActive(isActive);
	}

	/// <summary>一時的に表示を切り替える(閉じはしない)</summary>
	public void SetDisp(bool isDisp)
	{
		gameObject.SetActive(isDisp);
	}

	/// <summary>閉じずに隠していたダイアログを再び開く</summary>
	public void ReOpen(bool isPlaySe)
	{
		gameObject.SetActive(true);
		// Forces WAIT, so a dialog reopened during its first frame accepts pushes at once.
		_scene = DialogScene.WAIT;
		if (isPlaySe)
		{
			PlaySe(OpenSe);
		}
	}

	/// <summary>ボタンを選ばずに閉じる</summary>
	public void CloseWithoutSelect()
	{
		if (_scene == DialogScene.CLOSE)
		{
			return;
		}
		// Slot 3 is the close slot of the delegates and return messages.
		RunButtonAction(3);
		if (onCloseWithoutSelect != null)
		{
			onCloseWithoutSelect();
		}
		Close();
	}

	/// <summary>閉じる。OnCloseStartを呼び、破棄してOnCloseを呼ぶ</summary>
	public void Close()
	{
		if (_scene == DialogScene.CLOSE)
		{
			return;
		}
		// The state is set before the callbacks, so a Close called from inside them returns early.
		// Unity destroys the object only at the end of the frame, so OnClose still runs while it
		// exists.
		_scene = DialogScene.CLOSE;
		if (OnCloseStart != null)
		{
			OnCloseStart();
		}
		Destroy(gameObject);
		if (OnClose != null)
		{
			OnClose();
		}
	}

	/// <summary>指定秒後に自動で閉じる</summary>
	public void AutoClose(float time)
	{
		StartCoroutine(AutoCloseCoroutine(time));
	}

	private IEnumerator AutoCloseCoroutine(float time)
	{
		yield return new WaitForSeconds(time);
		// If the dialog was already closed, the CLOSE check makes this do nothing.
		CloseWithoutSelect();
	}

	//--------------------------------------------------------------------
	// 画像選択ダイアログ
	//--------------------------------------------------------------------

	public static DialogBase CreateImageSelectionDialog(Wizard.UI.Dialog.ImageSelection.ImageSelection selection, string titleId, Size size)
	{
		return CreateSelectionDialog(selection.gameObject, titleId, size);
	}

	public static DialogBase CreateFilteringImageSelectionDialog(FilteringImageSelection selection, string titleId, Size size)
	{
		return CreateSelectionDialog(selection.gameObject, titleId, size);
	}

	private static DialogBase CreateSelectionDialog(GameObject selection, string titleId, Size size)
	{
		// The size is set first, so the button row placed by SetButtonLayout uses the final window
		// height. SetObj then moves the selection under the dialog root.
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
		dialog.SetSize(size);
		dialog.SetTitleLabel(Data.SystemText.Get(titleId));
		dialog.SetButtonLayout(ButtonLayout.BlueBtn_CancelBtn);
		dialog.SetObj(selection);
		return dialog;
	}
}
