/*
 * Fills an arena entry dialog with description texts, an optional rate web-view button and, for
 * tickets, rupies and crystals, the player's balance beside the entry cost. Init must run first:
 * it stores the entry data, callback and parent dialog that the click handlers read later, and
 * greys the ticket and rupy buttons when the balance is short. Each entry button plays a decide
 * sound and passes its payment type to the stored callback. The crystal button first checks
 * loot-box regulation and then crystal balance, and opens a different dialog instead of calling
 * back when either blocks entry.
 */
using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 疑似エントリーダイアログ.
	/// </summary>
	public class ArenaCommonEntryDialog : MonoBehaviour 
	{
		[SerializeField]
		private UILabel			_infoLabel				= null;			// 説明テキスト
		[SerializeField]
		private UILabel			_instructionLabel		= null;			// 説明テキスト
		[SerializeField]
		private WebViewButton	_rateWebViewButton		= null;			// webview起動ボタン
		[SerializeField]
		private UIButton		_ticketEntryButton		= null;			// チケットエントリーボタン
		[SerializeField]
		private UILabel			_possessionTicketNumLabel	= null;		// チケット所持数ラベル
		[SerializeField]
		private UILabel			_consumptionTicketNumLabel	= null;		// チケット消費数ラベル
		[SerializeField]
		private UIButton		_rupyEntryButton		= null;			// Rupyエントリーボタン
		[SerializeField]
		private UILabel			_possessionRupyNumLabel = null;			// ルピー所持数ラベル
		[SerializeField]
		private UILabel			_consumptionRupyNumLabel = null;		// ルピー消費数ラベル		
		[SerializeField]
		private UIButton		_crystalEntryButton		= null;			// クリスタルエントリーボタン
		[SerializeField]
		private UILabel			_possessionCrystalNumLabel = null;		// Crystal所持数ラベル
		[SerializeField]
		private UILabel			_consumptionCrystalNumLabel = null;		// Crystal消費数ラベル

		/// <summary>
		/// Init sets the info label's y to 132 when the rate button is shown and to 102 when it is
		/// hidden.
		/// </summary>
		private const float INFO_LABEL_POSY_NO_RATE_BUTTON	= 102f;		// レートボタンを使用しない際のInfoLabelのY座標
		private const float INFO_LABEL_POSY_HAS_RATE_BUTTON	= 132f;		// レートボタンを使用する	際のInfoLabelのY座標

		/// <summary>
		/// Set by Init and read by the click handlers, so Init must run before any button is
		/// clicked.
		/// </summary>
		private ArenaEntryDataBase		_entryData				= null;		// 疑似エントリーデータ
		private Action<ArenaData.eARENA_PAY>	_entryButtonClickCallback = null;	// ボタンが押された際のコールバック
		/// <summary>
		/// May be null; the crystal shortage popup closes it only when set.
		/// </summary>
		private DialogBase				_parentDialog			= null;		// 親ダイアログ

		/// <summary>
		/// 初期化する.
		/// </summary>
		public void Init(string infoText, string instructionText, UIManager.WebViewType rateWebViewType, ArenaEntryDataBase entryData, Action<ArenaData.eARENA_PAY> entryButtonClickCallback, DialogBase parentDialog)
		{
			this._entryData = entryData;
			this._entryButtonClickCallback = entryButtonClickCallback;
			this._parentDialog = parentDialog;

			this._infoLabel.text = infoText; // 説明文テキスト

			this._instructionLabel.text = instructionText; // 追記分テキスト

			// WebViewType.NONE hides the rate button; the type is assigned to the button either
			// way.
			bool useWebview = rateWebViewType != UIManager.WebViewType.NONE;
			this._rateWebViewButton.gameObject.SetActive(useWebview); // 表示判定
			this._rateWebViewButton.WebViewType = rateWebViewType;	// 開くWebviewタイプを設定する

			Vector3 textLocalPosition = this._infoLabel.transform.localPosition;
			// Only y changes; the label keeps its current x and z.
			textLocalPosition.y = useWebview == false ? INFO_LABEL_POSY_NO_RATE_BUTTON : INFO_LABEL_POSY_HAS_RATE_BUTTON;
			this._infoLabel.transform.localPosition = textLocalPosition;
			
			// チケット.
			this._possessionTicketNumLabel.text = PlayerStaticData.UserTwoPickTicketNum.ToString();
			this._consumptionTicketNumLabel.text = entryData.ticketCost.ToString();

			// Rupy.
			this._possessionRupyNumLabel.text = PlayerStaticData.UserRupyCount.ToString();
			this._consumptionRupyNumLabel.text = entryData.rupyCost.ToString();

			// Crystal.
			this._possessionCrystalNumLabel.text = PlayerStaticData.UserCrystalCount.ToString();
			this._consumptionCrystalNumLabel.text = entryData.crystalCost.ToString();

			// コールバック追加
			UIEventListener.Get(this._ticketEntryButton.gameObject).onClick = this.OnClickTicketEntryButton;
			UIEventListener.Get(this._rupyEntryButton.gameObject).onClick = this.OnClickRupyEntryButton;
			UIEventListener.Get(this._crystalEntryButton.gameObject).onClick = this.OnClickCrystalEntryButton;

			// 所持数が不足していればグレーアウト処理する.
			UIManager.SetObjectToGrey(this._ticketEntryButton.gameObject, PlayerStaticData.UserTwoPickTicketNum < entryData.ticketCost);
			// Only ticket and rupy buttons are greyed; the crystal button stays active because its
			// handler checks regulation and balance itself and opens the matching dialog.
			UIManager.SetObjectToGrey(this._rupyEntryButton.gameObject, PlayerStaticData.UserRupyCount < entryData.rupyCost);
		}

		#region ボタンコールバック
		/// <summary>
		/// 通常チケットボタンが押された際のコールバック.
		/// </summary>
		private void OnClickTicketEntryButton(GameObject clickedObject)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// 通常チケットボタンを押された際の処理を行う
			this._entryButtonClickCallback(ArenaData.eARENA_PAY.Ticket);
		}

		/// <summary>
		/// ルピーボタンが押された際のコールバック.
		/// </summary>
		private void OnClickRupyEntryButton(GameObject clickedObject)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);			

			// ルピーボタンを押された際の処理を行う
			this._entryButtonClickCallback(ArenaData.eARENA_PAY.Rupy);
		}

		/// <summary>
		/// クリスタボタンが押された際のコールバック.
		/// </summary>
		private void OnClickCrystalEntryButton(GameObject clickedObject)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// クリスタが不足している場合はダイアログを生成
			// 生成するダイアログが変わるので、先にチェックする.
			if (PlayerStaticData.IsLootBoxRegulation(this._entryData.LootBoxType))
			{
				// ガチャ規制中なら規制ダイアログを生成する
				UIManager.GetInstance().CreateLootBoxRegulationDialog(this._entryData.LootBoxType);
				// Regulation is checked before balance, so a regulated player gets the regulation
				// dialog even with enough crystals, and no payment callback is made.
				return;
			}

			// A balance equal to the cost proceeds to entry; only a strictly smaller balance shows
			// the shortage popup.
			if (PlayerStaticData.UserCrystalCount < this._entryData.crystalCost)
			{
				// クリスタルショートポップアップを表示
				DialogBase dialog = ShopCommonUtility.CreateCrystalShortagePopup();
				
				// ボタンが押されたら、親のダイアログを閉じる
				dialog.onPushButton1 += () =>
				{
					// Null when Init was given no parent, in which case this button handler closes
					// nothing.
					if (this._parentDialog != null)
					{
						this._parentDialog.Close();
					}
				};
				
				// The payment callback is not invoked when crystals are short.
				return;
			}

			// クリスタルボタンを押された際の処理を行う
			this._entryButtonClickCallback(ArenaData.eARENA_PAY.Crystal);
		}
		#endregion ボタンコールバック
	}
}
