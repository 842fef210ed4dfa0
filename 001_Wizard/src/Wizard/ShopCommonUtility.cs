/*
 * Shared shop helpers as extension and static methods. The cost check and the cost labels read the
 * nullable crystal and rupy prices and the free flag on a sale info. The dialog builders put
 * together confirm, shortage and success popups from system text. The reward helpers map a goods
 * type and id to a display name or an asset path and fall back to an empty string or the type
 * name.
 */
using System;
using UnityEngine;
using Cute;

namespace Wizard
{
	/// <summary>
	/// ショップの共通の処理。支払い方法、所持で足りるかの判定、購入確認・不足・購入完了のダイアログ、
	/// 報酬の名前と画像、商品名の短縮、ボタンの文字の見た目。
	/// </summary>
	public static class ShopCommonUtility
	{
		/// <summary>支払い方法。値はサーバーに送る番号</summary>
		public enum SalesType
		{
			free = 0,
			crystal = 1,
			rupy = 2,
		}

		/// <summary>
		/// Appended by TrimProductName after the cut.
		/// </summary>
		private const string ELLIPSIS = "…";

		/// <summary>所持で足りるか。足りなければonShortageを呼んでfalse</summary>
		public static bool IsHaveEnoughCost(this ShopCommonSaleInfo info, SalesType costType, Action onShortage)
		{
			// For crystal or rupy, a missing price counts as not enough. Any other SalesType value
			// is enough only when the item is free. For example, 100 crystals against a price of
			// 150 gives false and calls onShortage.
			bool isEnough;
			switch (costType)
			{
				case SalesType.crystal:
					isEnough = info.costCrystal.HasValue && PlayerStaticData.UserCrystalCount >= info.costCrystal.Value;
					break;
				case SalesType.rupy:
					isEnough = info.costRupy.HasValue && PlayerStaticData.UserRupyCount >= info.costRupy.Value;
					break;
				default:
					isEnough = info.isFree;
					break;
			}
			// A null onShortage is allowed; the result is still returned.
			if (!isEnough && onShortage != null)
			{
				onShortage();
			}
			return isEnough;
		}

		/// <summary>料金の表示(クリスタル、ルピ、無料)</summary>
		public static void SetCostInfo(this ShopCommonSaleInfo info, UILabel crystalLabel, UILabel rupyLabel, UILabel freeLabel)
		{
			// A free item hides both price labels even when prices are set. Either price label
			// shows only if its price exists.
			crystalLabel.gameObject.SetActive(!info.isFree && info.costCrystal.HasValue);
			rupyLabel.gameObject.SetActive(!info.isFree && info.costRupy.HasValue);
			freeLabel.gameObject.SetActive(info.isFree);
			// The label texts are written whatever the labels' visibility; a missing price leaves
			// the text empty.
			crystalLabel.text = info.costCrystal.HasValue ? info.costCrystal.Value.ToString() : string.Empty;
			rupyLabel.text = info.costRupy.HasValue ? info.costRupy.Value.ToString() : string.Empty;
		}

		/// <summary>購入確認のダイアログの枠。ボタン1で購入(onPurchase)</summary>
		public static DialogBase CreateBasePopupPurchaseConfirm(EventDelegate onPurchase)
		{
			SystemText text = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(text.Get("Common_0001"), text.Get("Common_0005"));
			// The passed delegate is attached to the first button, which carries the Common_0001
			// text; the second button uses the Common_0005 text.
			dialog.SetButtonDelegate(onPurchase);
			return dialog;
		}

		/// <summary>商品の購入確認。支払う量と残りを出し、ボタン1で購入(buy)。注意の文言があれば出す</summary>
		public static DialogBase CreatePurchaseConfirmPopup(this ShopCommonSaleInfo info, SalesType costType, PurchaseConfirm prefab, Action buy, string errorMessageId = null)
		{
			// The buy callback is wrapped in a new EventDelegate, so it runs when the dialog's
			// first button is pressed.
			DialogBase dialog = CreateBasePopupPurchaseConfirm(new EventDelegate(() => buy.Call()));
			// A new instance of the prefab is made for each dialog and placed into it by SetObj.
			PurchaseConfirm confirm = UnityEngine.Object.Instantiate(prefab);
			SystemText text = Data.SystemText;
			if (costType == SalesType.crystal)
			{
				// A missing price shows as 0 next to the player's current crystal count; the rupy
				// branch works the same way.
				confirm.SetCost(text.Get("Common_0200"), info.name, PlayerStaticData.UserCrystalCount, info.costCrystal ?? 0);
			}
			else if (costType == SalesType.rupy)
			{
				confirm.SetCost(text.Get("Common_0201"), info.name, PlayerStaticData.UserRupyCount, info.costRupy ?? 0);
			}
			else
			{
				// Any other type, free included, shows no currency label and zero amounts.
				confirm.SetCost(string.Empty, info.name, 0, 0);
			}
			dialog.SetObj(confirm.gameObject);
			// A null or empty id adds no body text.
			if (!string.IsNullOrEmpty(errorMessageId))
			{
				dialog.SetText(text.Get(errorMessageId), false);
			}
			return dialog;
		}

		/// <summary>クリスタルが足りない時のダイアログ。ボタン1でクリスタルの購入へ</summary>
		public static DialogBase CreateCrystalShortagePopup()
		{
			SystemText text = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.M);
			dialog.SetTitleLabel(text.Get("Dia_BuyCrystal_001_Title"));
			dialog.SetText(text.Get("Dia_BuyCrystal_001"), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(text.Get("Dia_BuyCrystal_004_Button"), text.Get("Common_0005"));
			// The first button opens crystal purchase.
			dialog.onPushButton1 = () => UIManager.GetInstance().createBuyCrystal();
			return dialog;
		}

		/// <summary>購入完了のダイアログ</summary>
		public static DialogBase CreatePurchaseSuccess(string productName)
		{
			SystemText text = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(text.Get("Common_0021"));
			dialog.SetText(text.Get("Shop_0082", productName), false);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			return dialog;
		}

		/// <summary>報酬の画像のパス(スリーブ、エンブレム、アイテム)。それ以外は空</summary>
		public static string GetRewardImagePath(this ShopCommonRewardInfo rewardInfo, bool isFetch = false)
		{
			ResourcesManager resources = Toolbox.ResourcesManager;
			switch ((UserGoods.Type)rewardInfo.Type)
			{
				case UserGoods.Type.Sleeve:
					// Sleeve ids pass through GetExistingSleeveId before the path is built.
					long sleeveId = resources.GetExistingSleeveId(rewardInfo.UserGoodsId);
					return resources.GetAssetTypePath(sleeveId.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, isFetch);
				case UserGoods.Type.Emblem:
					return resources.GetAssetTypePath(rewardInfo.UserGoodsId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M, isFetch);
				case UserGoods.Type.Item:
					// Items are matched by UserGoodsId in the master item list; with no match, the
					// path is empty.
					Item item = Data.Master.ItemList.Find(data => data.UserGoodsId == rewardInfo.UserGoodsId);
					return item == null ? string.Empty : resources.GetAssetTypePath(item.thumbnail, ResourcesManager.AssetLoadPathType.Item, isFetch);
				default:
					return string.Empty;
			}
		}

		/// <summary>報酬の名前と数(「名前 x数」)</summary>
		public static string GetRewardDetailName(ShopCommonRewardInfo rewardInfo)
		{
			string name;
			string num;
			GetRewardNames(rewardInfo.Type, rewardInfo.UserGoodsId, rewardInfo.Num, out name, out num);
			// The count is appended only above 1. For example, Num 3 gives "name x3", and Num 1
			// gives just the name.
			return rewardInfo.Num > 1 ? name + " x" + num : name;
		}

		/// <summary>報酬の種類の名前と報酬の名前</summary>
		public static void GetRewardNames(ShopCommonRewardInfo rewardInfo, out string typeName, out string name)
		{
			typeName = GetGoodsTypeName((UserGoods.Type)rewardInfo.Type);
			string num;
			// The count text is computed but not passed back by this overload.
			GetRewardNames(rewardInfo.Type, rewardInfo.UserGoodsId, rewardInfo.Num, out name, out num);
		}

		/// <summary>報酬(種類、ID、数)の名前と数の文字</summary>
		public static void GetRewardNames(int type, long userGoodsId, int num, out string name, out string numText)
		{
			numText = num.ToString();
			switch ((UserGoods.Type)type)
			{
				case UserGoods.Type.Card:
					// The long goods id is cast to int for the card lookup.
					name = CardMaster.GetInstance(CardMaster.UseType.Default).GetCardParameterFromId((int)userGoodsId).CardName;
					break;
				case UserGoods.Type.Sleeve:
					name = Data.Master.SleeveMgr.Get(userGoodsId).sleeve_name;
					break;
				case UserGoods.Type.Item:
					Item item = Data.Master.ItemList.Find(data => data.UserGoodsId == userGoodsId);
					name = item == null ? string.Empty : item.name;
					break;
				default:
					// Any type without its own case is named by its type name.
					name = GetGoodsTypeName((UserGoods.Type)type);
					break;
			}
		}

		private static string GetGoodsTypeName(UserGoods.Type type)
		{
			// The key is built from the type's number padded to two digits, so type 5 reads
			// "UserGoods_05".
			return Data.SystemText.Get("UserGoods_" + ((int)type).ToString("00"));
		}

		/// <summary>長すぎる商品名を縮める</summary>
		public static string TrimProductName(string name, int maxLength)
		{
			// Null or empty names, and names that fit, are returned unchanged.
			if (string.IsNullOrEmpty(name) || name.Length <= maxLength)
			{
				return name;
			}
			// The result is one character longer than maxLength. For example, "ABCDEFG" with
			// maxLength 5 gives "ABCDE…".
			return name.Substring(0, maxLength) + ELLIPSIS;
		}

		/// <summary>ボタンの文字を、押せるかどうかに合わせた色にする</summary>
		public static void SetButtonLabelStyle(UIButton button, UILabel label)
		{
			// The color follows isEnabled at the time of the call, so call this again whenever the
			// button's state changes.
			label.color = button.isEnabled ? LabelDefine.TEXT_COLOR_BUTTON_ENABLE : LabelDefine.TEXT_COLOR_BUTTON_DISABLE;
		}
	}
}
