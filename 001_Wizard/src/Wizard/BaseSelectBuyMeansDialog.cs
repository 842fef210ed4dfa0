using System;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The content of a dialog choosing how to pay for a product: its price in crystals and in
	/// rupies, each with its button. A currency the product is not sold for, or a button with no
	/// callback (a free product), is hidden.
	/// </summary>
	public class BaseSelectBuyMeansDialog : MonoBehaviour
	{
		[SerializeField]
		protected UIButton _buyCrystalButton;

		[SerializeField]
		protected UIButton _buyRupyButton;

		[SerializeField]
		protected UILabel _crystalCostLabel;

		[SerializeField]
		protected UILabel _rupyCostLabel;

		[SerializeField]
		protected UILabel _freeLabel;

		protected DialogBase _dialog;

		protected void _Init(ShopCommonSaleInfo saleInfo, DialogBase dialog, Action onPushBuyCrystalBtnCallBack, Action onPushBuyRupyBtnCallBack)
		{
			_dialog = dialog;
			if (_crystalCostLabel != null && _rupyCostLabel != null && _freeLabel != null)
			{
				saleInfo.SetCostInfo(_crystalCostLabel, _rupyCostLabel, _freeLabel);
			}
			SetButton(_buyCrystalButton, !saleInfo.isFree && saleInfo.costCrystal.HasValue, onPushBuyCrystalBtnCallBack);
			SetButton(_buyRupyButton, !saleInfo.isFree && saleInfo.costRupy.HasValue, onPushBuyRupyBtnCallBack);
		}

		private static void SetButton(UIButton button, bool isSold, Action onPush)
		{
			if (button == null)
			{
				return;
			}
			bool isActive = isSold && onPush != null;
			button.gameObject.SetActive(isActive);
			button.onClick.Clear();
			if (isActive)
			{
				button.onClick.Add(new EventDelegate(() => onPush()));
			}
		}
	}
}
