/*
 * Drives the card tab of the my page: a deck panel and a card list panel, where pushing the deck
 * panel slides in a deck edit menu with format buttons. Show resets this state each time. It hides
 * the menu, picks the menu type from prerelease status and banners, and rebinds the two panel
 * buttons. It also moves the rotation buttons to make room for the pre-rotation button. When the
 * after-rotation tips apply, the deck push greys the other controls and locks the crystal button.
 * FirstTipsCoroutine then shows a dialog and places a tap effect, and a rotation push or OnDisable
 * undoes all of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;
using static Wizard.Data;
using ResourcesManager = Cute.ResourcesManager;

/// <summary>
/// マイページカードアイテム
/// </summary>
public class MyPageItemCard : MyPageItem
{
	[SerializeField]
	private UIButton _deckButton;

	[SerializeField]
	private UIButton _cardListButton;

	[SerializeField]
	private GameObject _deckEditMenuRoot;

	[SerializeField]
	private GameObject[] _deckEditMenuTypeRoots;

	[SerializeField]
	private UIButton[] _deckUnlimitedButtons;

	[SerializeField]
	private UIButton[] _deckRotationButtons;

	[SerializeField]
	private UIButton _deckPreRotationButton;

	[SerializeField]
	private UIButton _deckIntroductionButton;

	[SerializeField]
	private GameObject _deckIntroductionPrefab;

	[SerializeField]
	private Transform[] _firstTipsPositions;

	[SerializeField]
	private UILabel _preReleaseTimeLimitLabel;

	/// <summary>
	/// Y position for the rotation buttons when the pre-rotation button is shown above them.
	/// </summary>
	private readonly int DECK_MENU_TOP_BUTTON_POSITION_Y_PREROTATION = 145;

	/// <summary>
	/// Y position for the rotation buttons when there is no pre-rotation button.
	/// </summary>
	private readonly int DECK_MENU_TOP_BUTTON_POSITION_Y = 49;

	/// <summary>
	///  カードのインデックス
	/// </summary>
	private const int CARD_INDEX_DECK = 0;

	/// <summary>
	/// Matches the literal 1 that OnPushCardListButton passes to CardAnimation.OnClicked; the deck
	/// push passes 0.
	/// </summary>
	private const int CARD_INDEX_CARD_LIST = 1;

	/// <summary>
	/// Tap effect created when the tips dialog closes; OnDisable stops it and a rotation push
	/// destroys it.
	/// </summary>
	private Effect _firstTipsEffect;

	/// <summary>
	/// True while the deck tips keep the crystal buy button disabled, so OnDisable knows to
	/// re-enable it.
	/// </summary>
	private bool _tipsCrystalChanged;

	/// <summary>
	/// Set by GetDeckMenuType on every Show; its value indexes both _deckEditMenuTypeRoots and
	/// _firstTipsPositions, so each array needs one entry per enum value in declared order.
	/// </summary>
	private DeckMenuType _deckMenuType;

	/// <summary>
	/// Asset names returned by the tutorial effect load, released together in OnDestroy.
	/// </summary>
	private List<string> _loadAssetList = new List<string>();

	/// <summary>
	/// 削除予定
	/// </summary>
	public override void Initialize(MyPageMenu parent)
	{
		base.Initialize(parent);
		// Format buttons are bound once here, unlike the deck and card list buttons, which Show
		// rebinds.
		foreach (UIButton obj in this._deckUnlimitedButtons)
		{
			obj.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnPushDeckEditUnlimited)));
		}
		foreach (UIButton obj2 in this._deckRotationButtons)
		{
			obj2.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnPushDeckEditRotation)));
		}
		this._deckPreRotationButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnClickDeckEditPreRotation)));
		this._deckIntroductionButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(this.OnPushDeckIntroduction)));
		// Records the menu root's position so Show can put it back after AppearAnimationFromRight
		// has moved it.
		base.SaveDefaultPosition(this._deckEditMenuRoot);
	}

	public override void Show(bool skipCardAnimation = false)
	{
		base.Show(skipCardAnimation);
		// The menu stays hidden until the deck panel is pushed.
		this._deckEditMenuRoot.SetActive(false);
		this._deckMenuType = this.GetDeckMenuType();
		this.SetupDeckMenuType();
		this.RestoreCardPanelPosition();
		this.StartCardPanelAppearAnimation();
		// Cleared first so each Show leaves exactly one handler; ShowDeckMenu clears it again, so
		// only the next Show rearms the deck panel.
		this._deckButton.onClick.Clear();
		this._deckButton.onClick.Add(new EventDelegate(delegate()
		{
			this.OnPushDeckButton();
		}));
		this._cardListButton.onClick.Clear();
		this._cardListButton.onClick.Add(new EventDelegate(delegate()
		{
			this.OnPushCardListButton();
		}));
		base.RestoreDefaultPosition(this._deckEditMenuRoot);
		// Only these two statuses set the label; any other status leaves its text as it was.
		switch (Prerelease.Status)
		{
		case Prerelease.eStatus.PRE_ROTATION:
			this._preReleaseTimeLimitLabel.text = Data.SystemText.Get("MyPage_0048", new string[]
			{
				Wizard.ConvertTime.ToLocal(Prerelease.Instance.EndTime, Wizard.ConvertTime.FORMAT.TIME_DATE_LONG)
			});
			break;
		case Prerelease.eStatus.DISPLAY_DECK_ONLY:
			this._preReleaseTimeLimitLabel.text = Data.SystemText.Get("MyPage_0070");
			break;
		}
		bool flag = Prerelease.Status != Prerelease.eStatus.NONE;
		this._deckPreRotationButton.gameObject.SetActive(flag);
		// For example, PRE_ROTATION gives flag true: the pre-rotation button is shown and the
		// rotation buttons move to y 145. NONE hides that button and uses y 49, and x and z are
		// kept.
		int num = (!flag) ? this.DECK_MENU_TOP_BUTTON_POSITION_Y : this.DECK_MENU_TOP_BUTTON_POSITION_Y_PREROTATION;
		foreach (UIButton uibutton in this._deckRotationButtons)
		{
			Vector3 localPosition = uibutton.transform.localPosition;
			uibutton.transform.localPosition = new Vector3(localPosition.x, (float)num, localPosition.z);
		}
		UIManager instance = UIManager.GetInstance();
		instance.CheckFirstTips(FirstTips.TipsType.Card);
	}

	/// <summary>
	/// Undoes the tips side effects when the tab is disabled: it stops the tap effect and
	/// re-enables the crystal button if the tips turned it off.
	/// </summary>
	private void OnDisable()
	{
		if (this._firstTipsEffect != null)
		{
			this._firstTipsEffect.Stop();
		}
		if (this._tipsCrystalChanged)
		{
			this.TopBar.BuyCrystalButton.isEnabled = true;
			this._tipsCrystalChanged = false;
		}
	}

	/// <summary>
	/// デッキボタンを押した時
	/// </summary>
	private void OnPushDeckButton()
	{
		// Ignored while a card panel animation is still running.
		if (base.IsCardMoving)
		{
			return;
		}
		base.Parent.SetDefaultBackButtonHandler();
		base.CardAnimation.OnClicked(0, true);
		this.ShowDeckMenu();
		// The stored flag chooses between the after-format tips path and the before-format tip.
		if (PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.FIRST_TIPS_AFTER_ROTATION_USER_FLAG))
		{
			if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.DeckAfterFormatUser))
			{
				FirstTips.TipsType type = FirstTips.TipsType.DeckAfterFormatUser;
				FirstTips firstTips = UIManager.GetInstance().CheckFirstTips(type);
				if (firstTips != null)
				{
					firstTips.IsEnableBackKeyChange = false;
				}
				// Locked for the duration of the tips; the flag lets OnDisable restore it.
				this.TopBar.BuyCrystalButton.isEnabled = false;
				this._tipsCrystalChanged = true;
				base.StartCoroutine(this.FirstTipsCoroutine(type));
				// Marks the before-format tip as done, so this user never gets it after the
				// after-format tip.
				FirstTips.SaveFinishFirstTips(FirstTips.TipsType.DeckBeforeFormatUser);
				// Greys everything but the rotation buttons, leaving rotation as the only
				// normal-looking choice.
				this.SetDeckTutorialMode(true);
			}
		}
		else if (FirstTips.IsFirstTipsOpen(FirstTips.TipsType.DeckBeforeFormatUser))
		{
			UIManager instance = UIManager.GetInstance();
			instance.CheckFirstTips(FirstTips.TipsType.DeckBeforeFormatUser);
		}
	}

	/// <summary>
	/// Starts loading the tutorial effect data, then waits for both the tip to close and the load
	/// to finish. Only then does it show a dialog. When that dialog closes, a tap effect is placed
	/// at the tips position for the current menu type and parented to it, so it follows that
	/// transform.
	/// </summary>
	private IEnumerator FirstTipsCoroutine(FirstTips.TipsType type)
	{
		bool finishLoad = false;
		this._loadAssetList.AddRange(GameMgr.GetIns().GetEffectMgr().InitCommonEffect("Json/EffectTutorialData", true, false, false, delegate()
		{
			finishLoad = true;
		}));
		while (FirstTips.IsFirstTipsOpen(type))
		{
			yield return null;
		}
		while (!finishLoad)
		{
			yield return null;
		}
		DialogBase dia = UIManager.GetInstance().CreateDialogClose(false);
		dia.SetTitleLabel(Data.SystemText.Get("Dia_Home_001_Title"));
		dia.SetText(Data.SystemText.Get("FirstTips_0035"), false);
		dia.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
		dia.SetPanelDepth(3000);
		dia.OnClose = delegate()
		{
			Vector3 position = this._firstTipsPositions[(int)this._deckMenuType].TransformPoint(0f, 0f, 0f);
			this._firstTipsEffect = GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_TUTORIAL_TAP_1, position, MyPageItemSoroPlay.EFFECT_ROTATION, -1);
			this._firstTipsEffect.Play(position, MyPageItemSoroPlay.EFFECT_ROTATION);
			this._firstTipsEffect.transform.parent = this._firstTipsPositions[(int)this._deckMenuType];
		};
		yield break;
	}

	/// <summary>
	/// With true, footer buttons get SetButtonEnableColorChange(false), the other deck buttons are
	/// greyed and the back button is disabled; false reverses each step. The rotation buttons are
	/// never greyed here.
	/// </summary>
	private void SetDeckTutorialMode(bool isTutorial)
	{
		Footer footer = UIManager.GetInstance()._Footer;
		for (int i = 0; i < footer._underButtons.Length; i++)
		{
			footer.SetButtonEnableColorChange(i, !isTutorial);
		}
		foreach (UIButton uibutton in this._deckUnlimitedButtons)
		{
			UIManager.SetObjectToGrey(uibutton.gameObject, isTutorial);
		}
		UIManager.SetObjectToGrey(this._deckPreRotationButton.gameObject, isTutorial);
		UIManager.SetObjectToGrey(this._deckIntroductionButton.gameObject, isTutorial);
		this.TopBar.SetBackButtonEnable(!isTutorial);
	}

	/// <summary>
	/// デッキメニューの表示状態を設定する
	/// </summary>
	private void SetupDeckMenuType()
	{
		// Iterates every enum value, skips null roots and activates only the root matching
		// _deckMenuType.
		foreach (object obj in Enum.GetValues(typeof(DeckMenuType)))
		{
			DeckMenuType deckMenuType = (DeckMenuType)obj;
			GameObject gameObject = this._deckEditMenuTypeRoots[(int)deckMenuType];
			if (!(gameObject == null))
			{
				gameObject.SetActive(deckMenuType == this._deckMenuType);
			}
		}
	}

	/// <summary>
	/// デッキメニューの種類を解決する
	/// </summary>
	private DeckMenuType GetDeckMenuType()
	{
		// Any prerelease status forces Default. Otherwise WithDeckIntroduction is chosen only if a
		// banner's Click is one of the two deck intro values, and an empty banner list gives
		// Default.
		if (Prerelease.Status != Prerelease.eStatus.NONE)
		{
			return DeckMenuType.Default;
		}
		bool flag = Data.MyPage.data._bannerList.Any((MyPageBannerBase.BannerInfo info) => info.Click == "deck_intro_rotation" || info.Click == "deck_intro_unlimited");
		if (!flag)
		{
			return DeckMenuType.Default;
		}
		return DeckMenuType.WithDeckIntroduction;
	}

	/// <summary>
	/// カードリストボタンを押した時
	/// </summary>
	private void OnPushCardListButton()
	{
		if (base.IsCardMoving)
		{
			return;
		}
		// Plays the card list panel's click animation, then changes to the full card list scene.
		base.CardAnimation.OnClicked(1, true);
		UIManager instance = UIManager.GetInstance();
		instance.ChangeViewScene(UIManager.ViewScene.CardAllList, null);
	}

	/// <summary>
	/// デッキメニューを表示する
	/// </summary>
	private void ShowDeckMenu()
	{
		base.IsEnableFooterCurrentMenu = true;
		base.Parent.SetBackButtonEnable();
		// Removes the deck panel's handler so pushing it again cannot reopen the menu while it is
		// shown.
		this._deckButton.onClick.Clear();
		this.TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0014"));
		// The deck panel slides left, the card list panel fades out and the menu enters from the
		// right.
		base.MoveCardPanelLeftPosition(this._deckButton.gameObject);
		base.FadeOutCardPanelAndNonActive(this._cardListButton.GetComponent<MyPageCardPanel>());
		this._deckEditMenuRoot.SetActive(true);
		base.AppearAnimationFromRight(this._deckEditMenuRoot);
	}

	/// <summary>
	/// デッキ編集アンリミテッドボタンを押した
	/// </summary>
	private void OnPushDeckEditUnlimited()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DeckListUI.ChangeSceneToDeckList(Format.Unlimited, null, null);
	}

	/// <summary>
	/// デッキ編集ローテーションボタンを押した
	/// </summary>
	private void OnPushDeckEditRotation()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DeckListUI.ChangeSceneToDeckList(Format.Rotation, null, null);
		// A rotation push also ends the deck tips: it removes the tap effect if there is one and
		// un-greys the controls.
		if (this._firstTipsEffect != null)
		{
			UnityEngine.Object.Destroy(this._firstTipsEffect.gameObject);
		}
		this.SetDeckTutorialMode(false);
	}

	/// <summary>
	/// デッキ編集プレローテーションボタンを押した
	/// </summary>
	private void OnClickDeckEditPreRotation()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DeckListUI.ChangeSceneToDeckList(Format.PreRotation, null, null);
	}

	/// <summary>
	/// デッキ解説ボタンを押した時
	/// </summary>
	private void OnPushDeckIntroduction()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		// Opens the deck introduction under this object with -1 and the Rotation format.
		DeckIntroduction.Create(this._deckIntroductionPrefab, base.gameObject, -1, Format.Rotation);
	}

	/// <summary>
	/// デッキへ移行する
	/// </summary>
	public void GoToCardDeck()
	{
		// Opens the deck menu directly, without the IsCardMoving check, the click animation or the
		// tips handling that OnPushDeckButton does.
		this.ShowDeckMenu();
	}

	private void OnDestroy()
	{
		// Releases the tutorial effect assets only if FirstTipsCoroutine loaded any.
		if (this._loadAssetList.Count > 0)
		{
			Toolbox.ResourcesManager.RemoveAssetGroup(this._loadAssetList);
		}
	}

	/// <summary>
	/// Values double as indices into _deckEditMenuTypeRoots and _firstTipsPositions.
	/// </summary>
	private enum DeckMenuType
	{
		Default,
		WithDeckIntroduction
	}
}
