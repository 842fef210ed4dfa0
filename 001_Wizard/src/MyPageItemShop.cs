/*
 * Runs the shop page of the my-page menu, which has three card panels: supply, card and crystal.
 * Show resets the panels and submenus, binds the supply and card buttons again, applies the
 * tutorial locks, sets the appeal badges from Data.MyPage.data.ShopNotification, and starts a
 * coroutine that loads the supply panel texture. Opening a submenu slides its panel to the left,
 * fades out the other two panels, slides the submenu in from the right, and puts maintenance
 * plates on any button whose code is in maintenance_code_list. Purchase handlers play a decide
 * sound, then change the view scene or open a dialog. Loaded asset paths are kept and released in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Wizard;
using static Wizard.Data;
using static Cute.Toolbox;

public class MyPageItemShop : MyPageItem
{
	[SerializeField]
	ShopSupplyCardPanel _supplyCardPanel;
	[SerializeField]
	ShopPanelAppealItem _supplyAppealItem;

	[SerializeField]
	MyPageCardPanel _cardPackCardPanel;
	[SerializeField]
	ShopPanelAppealItem _cardPackAppealItem;

	[SerializeField]
	MyPageCardPanel _crystalCardPanel;

	[SerializeField]
	UIButton _supplyButton;
	[SerializeField]
	UIButton _buyCardSleeveButton;
	[SerializeField]
	ShopPanelAppealItem _sleeveAppealItem;
	[SerializeField]
	UIButton _buyLeaderSkinButton;
	[SerializeField]
	ShopPanelAppealItem _skinAppealItem;
	[SerializeField]
	UIButton _buyItemButton;
	[SerializeField]
	DialogItemPurchase _itemPurchaseDialog;
	[SerializeField]
	SpotCardExchangeDialog _dialogSpotCardExchange;
	[SerializeField]
	GameObject _supplyMenuRoot;

	[SerializeField]
	UIButton _cardButton;
	[SerializeField]
	GameObject _cardMenuRoot;
	[SerializeField]
	UIButton _buyCardPackButton;
	[SerializeField]
	ShopPanelAppealItem _packAppealItem;
	[SerializeField]
	UIButton _buyDeckButton;
	[SerializeField]
	ShopPanelAppealItem _deckAppealItem;
	[SerializeField]
	UIButton _exchangeSpotCardButton;
	[SerializeField]
	GameObject _cardPackMenuRoot;

	[SerializeField]
	UIButton _crystalButton;

	[SerializeField]
	UILabel _supplyMaintenanceBaseLabel;

	/// <summary>
	/// Plates returned by SetMaintenanceVisible. Each opening of a submenu passes the stored plate
	/// back in and keeps whatever the call returns.
	/// </summary>
	CardPanelMaintenancePlate _buyCardSleeveMaintenancePlate;
	CardPanelMaintenancePlate _buyLeaderSkinMaintenancePlate;
	CardPanelMaintenancePlate _buyItemMaintenancePlate;
	CardPanelMaintenancePlate _buyCardPackMaintenancePlate;
	CardPanelMaintenancePlate _buyBuildDeckMaintenancePlate;
	CardPanelMaintenancePlate _exchangeSpotCardMaintenancePlate;

	/// <summary>
	/// Base sprite names for the sleeve and skin buttons. SetSpriteSpecialBtn adds "_special" to
	/// them when the matching appeal is a collaboration panel.
	/// </summary>
	const string SLEEVE_BTN_SPRITE_NAME_BASE = "btn_supply_sleeve";
	const string SKIN_BTN_SPRITE_NAME_BASE = "btn_supply_skin";

	/// <summary>
	/// Seconds of delay passed to DelaySetActiveAppealObj when a submenu opens, so the panel's
	/// appeal badge hides shortly after the move starts.
	/// </summary>
	const float SET_ACTIVE_APPEAL_OBJ_DELAY_TIME = 0.15f;

	/// <summary>
	/// Picks the special sleeve button sprite in ShowSupplyMenu.
	/// </summary>
	bool IsSpecialSleeveMode
	{
		get
		{
			return Data.MyPage.data.ShopNotification.AppealSleeve.IsCollaborationPanel;
		}
	}

	bool IsSpecialSkinMode
	{
		get
		{
			return Data.MyPage.data.ShopNotification.AppealLeaderSkin.IsCollaborationPanel;
		}
	}

	/// <summary>
	/// Tutorial handling depends only on this step value. The greyed panels, the disabled footer,
	/// the guide effects and the ignored presses across this class all test it.
	/// </summary>
	bool IsTutorial
	{
		get
		{
			return Data.Load.data.user_tutorial.TutorialStep == 41;
		}
	}

	[SerializeField]
	MyPageShopCrystalApeal _crystalAppeal;
	public MyPageShopCrystalApeal CrystalAppeal { get { return _crystalAppeal; } }

	[SerializeField]
	GameObject _cardBuyCampaignRoot;
	[SerializeField]
	UILabel _cardBuyCampaignLabel;

	/// <summary>
	/// Paths loaded by LoadCardPanelCoroutine. They are held here so that OnDestroy can remove the
	/// same asset group.
	/// </summary>
	List<string> _shopCardPanelResource = new List<string>();

	/// <summary>
	/// Panel indices passed to CardAnimation.OnClicked to say which panel was pressed.
	/// </summary>
	const int CARD_INDEX_SUPPLY = 0;
	const int CARD_INDEX_CARD = 1;
	const int CARD_INDEX_CRYSTAL = 2;

	/// <summary>
	/// Purchase buttons are bound once here. The supply and card buttons are bound in Show instead,
	/// because opening their submenus clears those handlers.
	/// </summary>
	public override void Initialize(MyPageMenu parent)
	{
		base.Initialize(parent);

		_buyCardSleeveButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushBuyCardSleeve();
		}));
		_buyLeaderSkinButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushBuyLeaderSkin();
		}));
		_buyItemButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushBuyItem();
		}));
		_buyCardPackButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPusBuyCardPack();
		}));
		_buyDeckButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushBuyBuildDeck();
		}));
		_exchangeSpotCardButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushExchangeSpotCard();
		}));
		_crystalButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushBuyCrystal();
		}));
		// Positions recorded here are put back by RestoreDefaultPosition in Show, after the
		// slide-in animations have moved the submenu roots.
		SaveDefaultPosition(_cardPackMenuRoot);

		// The crystal panel uses the Steam payment maintenance code. ShowCardPanelAppeal checks
		// the same code to hide the crystal appeal.
		_crystalCardPanel.MaintenanceType = NetworkDefine.MAINTENANCE_TYPE.PAYMENT_MAINTENANCE_STEAM;

		SaveDefaultPosition(_cardPackMenuRoot);
		SaveDefaultPosition(_supplyMenuRoot);
	}

	public override void Show(bool skipCardAnimation = false)
	{
		base.Show(skipCardAnimation);

		// Both submenus are hidden and the panels are put back before the appear animation, so
		// each Show starts from the three-panel view.
		_supplyMenuRoot.SetActive(false);
		_cardPackMenuRoot.SetActive(false);
		RestoreCardPanelPosition();

		StartCardPanelAppearAnimation();

		// ShowSupplyMenu and ShowCardMenu clear these handlers when they open, so a second press
		// does nothing until Show adds them again. Clearing first also keeps the handlers from
		// being added twice.
		_supplyButton.onClick.Clear();
		_supplyButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushSupplyButton();
		}));
		_cardButton.onClick.Clear();
		_cardButton.onClick.Add(new EventDelegate(delegate ()
		{
			OnPushCardButton();
		}));
		RestoreDefaultPosition(_cardPackMenuRoot);
		RestoreDefaultPosition(_supplyMenuRoot);

		if (IsTutorial)
		{
			SetTutorial();

			// SetTutorial leaves footer button 5 enabled while this page is inactive. This call
			// disables it in every case.
			UIManager.GetInstance()._Footer.SetButtonEnableColorChange(5, false);
		}

		ShowCardPanelAppeal();

		// Runs on UIManager, so deactivating this page does not stop the texture load.
		UIManager.GetInstance().StartCoroutine(LoadCardPanelCoroutine());
	}

	IEnumerator LoadCardPanelCoroutine()
	{
		ShopNotification notify = Data.MyPage.data.ShopNotification;
		// A collaboration appeal on either the sleeve or the skin makes the supply panel need its
		// special resource rather than the default one.
		bool isSpecialPanel = notify.AppealSleeve.IsCollaborationPanel || notify.AppealLeaderSkin.IsCollaborationPanel;

		// Resourceが読み込まれてない
		if ((isSpecialPanel && !_supplyCardPanel.IsLoadedSpecialCardPanelResource) ||
			(!isSpecialPanel && !_supplyCardPanel.IsLoadedDefaultCardPanelResource))
		{
			_shopCardPanelResource.Add(_supplyCardPanel.GetResourcePath(false));
			yield return ResourcesManager.LoadAssetGroupSync(_shopCardPanelResource);

			// The texture is attached only after the load has finished. If the needed resource was
			// already loaded, nothing is done here.
			_supplyCardPanel.AttachCardPanelTexture();
		}
	}

	void OnDestroy()
	{
		// Frees the asset group gathered by LoadCardPanelCoroutine.
		ResourcesManager.RemoveAssetGroup(_shopCardPanelResource);
		_shopCardPanelResource.Clear();
	}

	public override void OnMyPageInfoReceive()
	{
		base.OnMyPageInfoReceive();
		// Tutorial locks are applied again whenever new my-page info arrives.
		if (IsTutorial)
		{
			SetTutorial();
		}
	}

	/// <summary>
	/// Greys out the supply panel and the crystal button, leaving the card panel as the only active
	/// choice.
	/// </summary>
	void SetCardPanelTutorialMode()
	{
		UIManager.SetObjectToGrey(_supplyCardPanel.gameObject, true);
		UIManager.SetObjectToGrey(_crystalButton.gameObject, true);
	}
	void SetTutorial()
	{
		SetCardPanelTutorialMode();

		UIManager.SetObjectToGrey(TopBar.BackButton.gameObject, true);
		TopBar.BuyCrystalButton.isEnabled = false;

		Footer footer = UIManager.GetInstance()._Footer;
		// Every footer button except index 5 is disabled. Index 5 stays enabled only while this
		// page is not active in the hierarchy.
		for (int n = 0; n < footer._underButtons.Length; ++n)
		{
			if (n == 5)
			{
				footer.SetButtonEnableColorChange(n, gameObject.activeInHierarchy == false);
			}
			else
			{
				footer.SetButtonEnableColorChange(n, false);
			}
		}

		//カードパックをガイド表示
		if (gameObject.activeInHierarchy)
		{
			//カードパックをガイド
			Vector3 offset = new Vector3(-40.0f, 0.0f, 0.0f);
			float rotationAngle = -45.0f;
			// The guide points at the card pack panel, shifted 40 units left and turned -45
			// degrees. It is shown only when the page is visible.
			Parent.SetGuideEffect(_cardPackCardPanel.transform, offset, rotationAngle);
		}
	}

	/// <summary>
	/// カードボタンを押した時の処理
	/// </summary>
	void OnPushCardButton()
	{
		// Presses are ignored while a panel animation is running.
		if (IsCardMoving)
		{
			return;
		}
		Parent.SetDefaultBackButtonHandler();

		CardAnimation.OnClicked(CARD_INDEX_CARD, true);
		ShowCardMenu();

		if (IsTutorial)
		{
			//カードパックのガイドをリセット
			Parent.SetGuideEffect(_buyCardPackButton.transform, Vector3.zero, -45.0f);
		}
	}

	/// <summary>
	/// サプライボタンを押した時の処理
	/// </summary>
	void OnPushSupplyButton()
	{
		// The supply panel cannot be opened during the tutorial.
		if (IsTutorial)
		{
			return;
		}
		if (IsCardMoving)
		{
			return;
		}
		Parent.SetDefaultBackButtonHandler();

		ShowSupplyMenu();

		CardAnimation.OnClicked(CARD_INDEX_SUPPLY, true);
	}

	void ShowSupplyMenu()
	{
		IsEnableFooterCurrentMenu = true;
		Parent.SetBackButtonEnable();
		// Clearing the handler stops the panel from opening the menu again. Show adds it back.
		_supplyButton.onClick.Clear();
		TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0017"));

		SetSpriteSpecialBtn(_buyCardSleeveButton, SLEEVE_BTN_SPRITE_NAME_BASE, IsSpecialSleeveMode);
		SetSpriteSpecialBtn(_buyLeaderSkinButton, SKIN_BTN_SPRITE_NAME_BASE, IsSpecialSkinMode);

		// Hides the supply panel's badge once the panel starts moving.
		_supplyAppealItem.DelaySetActiveAppealObj(false, SET_ACTIVE_APPEAL_OBJ_DELAY_TIME);

		MoveCardPanelLeftPosition(_supplyCardPanel.gameObject);
		FadeOutCardPanelAndNonActive(_cardPackCardPanel);
		FadeOutCardPanelAndNonActive(_crystalCardPanel);

		_supplyMenuRoot.SetActive(true);
		AppearAnimationFromRight(_supplyMenuRoot);

		// Each flag is true when its maintenance code is present. The depth of
		// _supplyMaintenanceBaseLabel is used for the plates in both submenus.
		bool bSleeve = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE);
		bool bSkin = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE);
		bool bItem = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_ITEM_MAINTENANCE);
		_buyCardSleeveMaintenancePlate = SetMaintenanceVisible(bSleeve, _buyCardSleeveButton, _buyCardSleeveMaintenancePlate, _supplyMaintenanceBaseLabel.depth);
		_buyLeaderSkinMaintenancePlate = SetMaintenanceVisible(bSkin, _buyLeaderSkinButton, _buyLeaderSkinMaintenancePlate, _supplyMaintenanceBaseLabel.depth);
		_buyItemMaintenancePlate = SetMaintenanceVisible(bItem, _buyItemButton, _buyItemMaintenancePlate, _supplyMaintenanceBaseLabel.depth);
	}

	void SetSpriteSpecialBtn(UIButton button, string buttonSpriteNameBase, bool isSpecial)
	{
		// For example, "btn_supply_sleeve" becomes "btn_supply_sleeve_special" when isSpecial is
		// true.
		button.normalSprite = isSpecial == false ? buttonSpriteNameBase : buttonSpriteNameBase + "_special";
	}

	/// <summary>
	/// Opens the submenu directly, without the IsCardMoving check or the card click animation that
	/// OnPushSupplyButton uses.
	/// </summary>
	public void GoToShopSupply()
	{
		ShowSupplyMenu();
	}

	public void GoToShopCard()
	{
		ShowCardMenu();
	}

	void OnPushBuyCardSleeve()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.CardSleevePurchasePage);
	}

	void OnPushBuyLeaderSkin()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.ClassSkinPurchasePage);
	}

	void OnPushBuyItem()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		_itemPurchaseDialog.CreateItemPurcahseDialog();
	}

	void ShowCardMenu()
	{
		// The footer's current-menu button stays disabled during the tutorial.
		if (IsTutorial == false)
		{
			IsEnableFooterCurrentMenu = true;
		}

		Parent.SetBackButtonEnable();

		_cardButton.onClick.Clear();
		TopBar.SetTitleLabel(Data.SystemText.Get("MyPage_0016"));

		_cardPackAppealItem.DelaySetActiveAppealObj(false, SET_ACTIVE_APPEAL_OBJ_DELAY_TIME);

		// Panels are put back before the card panel moves left, so the move starts from the
		// default layout.
		RestoreCardPanelPosition();

		MoveCardPanelLeftPosition(_cardPackCardPanel.gameObject);
		FadeOutCardPanelAndNonActive(_supplyCardPanel);
		FadeOutCardPanelAndNonActive(_crystalCardPanel);

		_cardPackMenuRoot.SetActive(true);
		AppearAnimationFromRight(_cardPackMenuRoot);

		bool bPack = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);
		bool bBuild = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE);
		bool bSpotCard = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SPOTCARD_EXCHANGE);
		_buyCardPackMaintenancePlate = SetMaintenanceVisible(bPack, _buyCardPackButton, _buyCardPackMaintenancePlate, _supplyMaintenanceBaseLabel.depth);
		_buyBuildDeckMaintenancePlate = SetMaintenanceVisible(bBuild, _buyDeckButton, _buyBuildDeckMaintenancePlate, _supplyMaintenanceBaseLabel.depth);
		_exchangeSpotCardMaintenancePlate = SetMaintenanceVisible(bSpotCard, _exchangeSpotCardButton, _exchangeSpotCardMaintenancePlate, _supplyMaintenanceBaseLabel.depth);

		// Only the card pack button stays usable in the tutorial, because the deck and spot-card
		// buttons are greyed and the other panels are locked again.
		if (IsTutorial)
		{
			UIManager.SetObjectToGrey(_buyDeckButton.gameObject, true);
			UIManager.SetObjectToGrey(_exchangeSpotCardButton.gameObject, true);
			SetCardPanelTutorialMode();
		}
	}

	/// <summary>
	/// ガチャページへ
	/// </summary>
	void OnPusBuyCardPack()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gacha);

		// Leaving for the gacha scene ends the tutorial guide: it is moved to the parent with no
		// rotation, and the first-guide effect is switched off.
		if (IsTutorial)
		{
			//ガイド消す
			Parent.SetGuideEffect(Parent.transform, Vector3.zero, 0.0f);
			Parent.FirstGuidEffect.gameObject.SetActive(false);
		}
	}

	void OnPushBuyBuildDeck()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.BuildDeckPurchasePage);
	}

	void OnPushExchangeSpotCard()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		_dialogSpotCardExchange.CreateSpotCardExchangeDialog();
	}

	void OnPushBuyCrystal()
	{
		// The crystal panel does nothing during the tutorial. Otherwise it plays the panel
		// animation and opens the crystal purchase view.
		if (IsTutorial)
		{
			return;
		}
		CardAnimation.OnClicked(CARD_INDEX_CRYSTAL, true);
		UIManager.GetInstance().createBuyCrystal(false);
	}

	void ShowCardPanelAppeal()
	{
		// In the tutorial, every badge, the crystal appeal and the campaign banner are hidden, and
		// no notification data is read.
		if (IsTutorial == true)
		{
			_supplyAppealItem.SetActiveAppealObj(false);
			_cardPackAppealItem.SetActiveAppealObj(false);

			_sleeveAppealItem.SetActiveAppealObj(false);
			_skinAppealItem.SetActiveAppealObj(false);

			_packAppealItem.SetActiveAppealObj(false);
			_deckAppealItem.SetActiveAppealObj(false);

			_crystalAppeal.gameObject.SetActive(false);

			_cardBuyCampaignRoot.SetActive(false);
			return;
		}

		bool bSleeve = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SLEEVE_MAINTENANCE);
		bool bSkin = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_SKIN_MAINTENANCE);
		bool bPack = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_CARDPACK_MAINTENANCE);
		bool bBuild = Data.MyPage.data.maintenance_code_list.Contains(NetworkDefine.MAINTENANCE_TYPE.SHOP_BUILDDECK_MAINTENANCE);

		ShopNotification notify = Data.MyPage.data.ShopNotification;
		ShopNotification.ShopAppealInfo tmpApealInfo;
		List<ShopNotification.ShopAppealInfo> infoList = new List<ShopNotification.ShopAppealInfo>();

		{
			infoList.Add(notify.AppealSleeve);
			infoList.Add(notify.AppealLeaderSkin);
			// The supply panel badge shows the higher-priority appeal of the sleeve and the leader
			// skin.
			tmpApealInfo = PriorizeAppealInfo(infoList);
			_supplyAppealItem.SetAppeal(tmpApealInfo);
		}

		{
			// パック　＋　デッキ
			infoList = new List<ShopNotification.ShopAppealInfo>();
			infoList.Add(notify.AppealCardPack);
			infoList.Add(notify.AppealBuildDeck);
			ShopNotification.ShopAppealInfo packItem = PriorizeAppealInfo(infoList);
			_cardPackAppealItem.SetAppeal(packItem);
		}

		_sleeveAppealItem.SetAppeal(notify.AppealSleeve);
		_skinAppealItem.SetAppeal(notify.AppealLeaderSkin);
		_packAppealItem.SetAppeal(notify.AppealCardPack);
		_deckAppealItem.SetAppeal(notify.AppealBuildDeck);

		// A combined badge is shown only when neither of its items is under maintenance. Each
		// single badge depends only on its own maintenance flag.
		_supplyAppealItem.SetActiveAppealObj((bSleeve == false) && (bSkin == false));
		_cardPackAppealItem.SetActiveAppealObj((bPack == false) && (bBuild == false));

		_sleeveAppealItem.SetActiveAppealObj(bSleeve == false);
		_skinAppealItem.SetActiveAppealObj(bSkin == false);

		_packAppealItem.SetActiveAppealObj(bPack == false);
		_deckAppealItem.SetActiveAppealObj(bBuild == false);

		// Before rotation, when card packs are not under maintenance, the campaign banner shows
		// the prerelease end time in local time and takes the place of the card panel badge.
		if (bPack == false && Prerelease.Status == Prerelease.eStatus.PRE_ROTATION)
		{
			_cardBuyCampaignRoot.SetActive(true);
			_cardBuyCampaignLabel.text = Data.SystemText.Get("MyPage_0048", new string[] { ConvertTime.ToLocal(Prerelease.Instance.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG) });
			// 通常表示 OFF
			_cardPackAppealItem.SetActiveAppealObj(false);
		}
		else
		{
			_cardBuyCampaignRoot.SetActive(false);
		}

		NetworkDefine.MAINTENANCE_TYPE crystalMainte = NetworkDefine.MAINTENANCE_TYPE.PAYMENT_MAINTENANCE_STEAM;
		if (Data.MyPage.data.maintenance_code_list.Contains(crystalMainte) == true)
		{
			// This method only ever turns the crystal appeal off, and that happens only under
			// Steam payment maintenance.
			_crystalAppeal.gameObject.SetActive(false);
		}
	}

	ShopNotification.ShopAppealInfo PriorizeAppealInfo(List<ShopNotification.ShopAppealInfo> appealInfoList)
	{
		// Appeals with a remaining time come first; the one with the smallest RemainTime.Second is
		// chosen. For example, Second values of 100 and 50 pick the second appeal. If none has a
		// time, the first appeal marked IsNew is used. If none is new either, an empty
		// ShopAppealInfo is returned instead of null.
		List<ShopNotification.ShopAppealInfo> remainTimeApeal = appealInfoList.FindAll(info => info.RemainTime != null);

		if (remainTimeApeal.Count > 0)
		{
			return SkillCompareFuncCreator.FindMin(remainTimeApeal, info => info.RemainTime.Second);
		}
		else
		{
			ShopNotification.ShopAppealInfo newApeal = appealInfoList.Find(info => info.IsNew == true);
			return newApeal == null ? new ShopNotification.ShopAppealInfo() : newApeal;
		}
	}
}
