/*
 * Content of the arena entry dialog. On Start it lets the subclass set its text ids and ticket
 * sprite, then fills the ticket, rupy and crystal rows of ArenaEntryDialogData with owned counts
 * and costs, and wires the three pay buttons. Each pay button opens a confirmation built from an
 * ArenaBuyDialog copy and records the chosen currency in _payType. The confirm button calls Entry,
 * which subclasses override. Clicks are ignored unless ParentDialog is in its WAIT scene, so
 * ParentDialog must be assigned before any click; ArenaEntryBase does this.
 */
using UnityEngine;
using Wizard;
using Cute;

public abstract class ArenaEntryDialogBase : MonoBehaviour
{
	#region メンバー変数
	/// <summary>
	/// チェックボックスダイアログの深度
	/// </summary>
	private const int CHECK_DIALOG_DEPTH = 10;


	/// <summary>
	/// Click sound for the confirmation's first button; it is read when each confirmation is built,
	/// so subclasses can change it beforehand.
	/// </summary>
	protected Se.TYPE _entryButtonSe = Se.TYPE.SYS_BTN_DECIDE_TRANS;

	ArenaEntryDataBase _entryData;
	ArenaEntryDialogData _dialogData;
	/// <summary>
	/// Set by each OnClick method after it builds its confirmation, so Entry overrides can read the
	/// chosen currency.
	/// </summary>
	protected ArenaData.eARENA_PAY _payType;

	/// <summary>
	/// _mainTextId, _ticketSpriteName and _arenaNameTextId are expected to be set by Init, because
	/// Start and the click handlers read them.
	/// </summary>
	protected string _mainTextId;

	protected string _ticketSpriteName;
	protected string _arenaNameTextId;
	#endregion
	#region プロパティ
	public DialogBase ParentDialog
	{
		get;
		set;
	}
	#endregion
	#region メソッド

	//子クラスによって初期化で必要なデータが違うので、個別で初期化して欲しい
	protected abstract void Init();

	//チケットの種類が違うので、個別で初期化して欲しいので仮想関数
	protected abstract int GetTicketNum();

	//EntryDataBaseを継承したクラスのデータをそのまま利用する場合GetComponentを使えない為個別で取得してもらう
	protected abstract ArenaEntryDataBase GetEntryData();


	void Start()
	{
		// Init runs first because the lines below read the ids and sprite name it sets.
		Init();
		_entryData = GetEntryData();
		_dialogData = GetComponent<ArenaEntryDialogData>();

		SystemText systemText = Wizard.Data.SystemText;

		_dialogData._mainText.text = systemText.Get(_mainTextId);

		_dialogData._ticketHaveTitle.text = systemText.Get("Arena_0037");
		_dialogData._ticketHaveNum.text = GetTicketNum().ToString();
		_dialogData._ticketHaveUnit.text = systemText.Get("Common_0117");

		_dialogData._ticketButtonTitle.text = systemText.Get("Arena_0004");
		_dialogData._ticketButtonSubTitle.text = systemText.Get("Arena_0038");
		_dialogData._ticketButtonUseNum.text = _entryData.ticketCost.ToString();

		_dialogData._rupyHaveTitle.text = systemText.Get("Shop_0065");
		_dialogData._rupyHaveNum.text = PlayerStaticData.UserRupyCount.ToString();
		_dialogData._rupyHaveUnit.text = systemText.Get("Common_0120");

		_dialogData._rupyButtonTitle.text = systemText.Get("Arena_0036");
		_dialogData._rupyButtonSubTitle.text = systemText.Get("Shop_0062");
		_dialogData._rupyButtonUseNum.text = _entryData.rupyCost.ToString();

		_dialogData._crystalHaveTitle.text = systemText.Get("Shop_0064");
		_dialogData._crystalHaveNum.text = PlayerStaticData.UserCrystalCount.ToString();
		_dialogData._crystalHaveUnit.text = systemText.Get("Common_0116");

		_dialogData._crystalButtonTitle.text = systemText.Get("Arena_0023");
		_dialogData._crystalButtonSubTitle.text = systemText.Get("Shop_0061");
		_dialogData._crystalButtonUseNum.text = _entryData.crystalCost.ToString();

		_dialogData._ticketSprite.spriteName = _ticketSpriteName;

		_dialogData._ticketButton.onClick.Add(new EventDelegate(() =>
		{
			// Clicks made while the parent dialog is not in WAIT are dropped.
			if (ParentDialog.GetNowScene() != DialogBase.DialogScene.WAIT)
			{
				return;
			}

			OnClickTicketEntryButton();
		}));

		_dialogData._rupyButton.onClick.Add(new EventDelegate(() =>
		{
			if (ParentDialog.GetNowScene() != DialogBase.DialogScene.WAIT)
			{
				return;
			}

			OnClickRupyEntryButton();
		}));

		// If the ticket cost is 2 and the player owns 1, the ticket button is disabled; rupies are
		// checked the same way below.
		if (_entryData.ticketCost > GetTicketNum())
		{
	        SetButtonDisable(_dialogData._ticketButton, _dialogData._ticketButtonTitle);
        }

		if (_entryData.rupyCost > PlayerStaticData.UserRupyCount)
		{
			SetButtonDisable(_dialogData._rupyButton, _dialogData._rupyButtonTitle);
		}

		// The crystal button is never disabled here; a shortage is handled when it is clicked.
		_dialogData._crystalButton.onClick.Add(new EventDelegate(() =>
		{
			if (ParentDialog.GetNowScene() != DialogBase.DialogScene.WAIT)
			{
				return;
			}

			OnClickCrystalEntryButton();
		}));
	}

	private void SetButtonDisable(UIButton in_Button, UILabel in_Label)
	{
		// Besides disabling the button, the label is greyed and the colour tween duration is set
		// to zero so the button's state colour applies at once.
		in_Button.GetComponent<UIButton>().isEnabled = false;
		in_Label.color = LabelDefine.TEXT_COLOR_BUTTON_DISABLE;
		in_Button.GetComponent<TweenColor>().duration = 0.0f;
	}

	private void OnClickTicketEntryButton()
	{
		int userTicketCount = GetTicketNum();
		SystemText systemText = Wizard.Data.SystemText;

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DialogBase ticketConfirmDialog = UIManager.GetInstance().CreateDialogClose(false);
		ticketConfirmDialog.SetTitleLabel(systemText.Get("Arena_0005"));
		ticketConfirmDialog.SetPanelDepth(CHECK_DIALOG_DEPTH);

		ArenaBuyDialog ticketCheckDialog = ((GameObject)Instantiate(_dialogData.BuyDialogObject)).GetComponent<ArenaBuyDialog>();
		ticketConfirmDialog.SetObj(ticketCheckDialog.gameObject);

		// The cost and the owned count are passed so the buy dialog can show the balance after
		// payment.
		ticketCheckDialog.SetTicketConfirmDialog(_entryData.ticketCost, userTicketCount, _arenaNameTextId, _ticketSpriteName);

		//購入ボタンに登録
		ticketConfirmDialog.onPushButton1 = Entry;
		ticketConfirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

		ticketConfirmDialog.SetButtonText(systemText.Get("Dia_Arena_003_Button"), null, null);
		ticketConfirmDialog.ClickSe_Btn1 = _entryButtonSe;

		_payType = ArenaData.eARENA_PAY.Ticket;
	}

	private void OnClickCrystalEntryButton()
	{
		// The loot box regulation check runs before the crystal count check; when it applies, only
		// the regulation dialog opens.
		if(PlayerStaticData.IsLootBoxRegulation(_entryData.LootBoxType))
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			UIManager.GetInstance().CreateLootBoxRegulationDialog(_entryData.LootBoxType);
			return;
		}

		// 残数が足りない場合
		if (_entryData.crystalCost > PlayerStaticData.UserCrystalCount)
		{
			// クリスタル不足ポップ作成
			DialogBase dialog = ShopCommonUtility.CreateCrystalShortagePopup();
			// Pressing the shortage popup's first button also closes the whole entry dialog.
			dialog.onPushButton1 += () =>
			{
				ParentDialog.Close();
			};
			return;
		}

		int userCrystalCount = PlayerStaticData.UserCrystalCount;
		SystemText systemText = Wizard.Data.SystemText;

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DialogBase crystalConfirmDialog = UIManager.GetInstance().CreateDialogClose(false);
		crystalConfirmDialog.SetTitleLabel(systemText.Get("Arena_0005"));
		crystalConfirmDialog.SetPanelDepth(CHECK_DIALOG_DEPTH);

		ArenaBuyDialog crystalCheckDialog = ((GameObject)Instantiate(_dialogData.BuyDialogObject)).GetComponent<ArenaBuyDialog>();
		crystalConfirmDialog.SetObj(crystalCheckDialog.gameObject);

		crystalCheckDialog.SetClystalConfirmDialog(_entryData.crystalCost, userCrystalCount, _arenaNameTextId);
		crystalConfirmDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

		crystalConfirmDialog.SetButtonText(systemText.Get("Dia_Arena_004_Button"), null, null);
		crystalConfirmDialog.ClickSe_Btn1 = _entryButtonSe;

		//購入ボタンに登録
		crystalConfirmDialog.onPushButton1 = Entry;

		_payType = ArenaData.eARENA_PAY.Crystal;
		return;
	}

	/// <summary>
	/// Same flow as the ticket button, using rupy cost and count; affordability was already
	/// enforced by disabling the button in Start.
	/// </summary>
	private void OnClickRupyEntryButton()
	{
		int userRupyCount = PlayerStaticData.UserRupyCount;
		SystemText systemText = Wizard.Data.SystemText;

		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
		DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false);
		dialog.SetTitleLabel(systemText.Get("Arena_0005"));
		dialog.SetPanelDepth(CHECK_DIALOG_DEPTH);

		ArenaBuyDialog ruphyCheckDialog = ((GameObject)Instantiate(_dialogData.BuyDialogObject)).GetComponent<ArenaBuyDialog>();
		dialog.SetObj(ruphyCheckDialog.gameObject);

		ruphyCheckDialog.SetRupyConfirmDialog(_entryData.rupyCost, userRupyCount, _arenaNameTextId);

		//購入ボタンに登録
		dialog.onPushButton1 = Entry;
		dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);

		dialog.SetButtonText(systemText.Get("Dia_Arena_005_Button"), null, null);
		dialog.ClickSe_Btn1 = _entryButtonSe;

		_payType = ArenaData.eARENA_PAY.Rupy;
	}

	/// <summary>
	/// The base version only closes the parent dialog without a selection; overrides that skip base
	/// leave it open.
	/// </summary>
	protected virtual void Entry()
	{
		ParentDialog.CloseWithoutSelect();
	}
	#endregion
}
