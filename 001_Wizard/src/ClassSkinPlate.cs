/*
 * Fills one row of the skin list: the trimmed product name, the price labels through the sale
 * info, and the bought label, which always gets the same system text and is shown only for a
 * bought row.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// リーダースキン購入画面の一覧の1行: 商品名、値段、購入済みの印を出す
/// </summary>
public class ClassSkinPlate : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelProductName;

	[SerializeField]
	private UILabel _labelFree;

	[SerializeField]
	private UILabel _labelCostCrystal;

	[SerializeField]
	private UILabel _labelCostRupy;

	[SerializeField]
	private UILabel _labelPurchased;

	/// <summary>購入済みなら値段の代わりに購入済みの印を出す</summary>
	public void SetData(string productName, ShopCommonSaleInfo saleInfo, bool isPurchased)
	{
		_labelProductName.text = productName.TrimProductName();
		saleInfo.SetCostInfo(_labelCostCrystal, _labelCostRupy, _labelFree);
		_labelPurchased.text = Data.SystemText.Get("Shop_0100");
		_labelPurchased.gameObject.SetActive(isPurchased);
		// Hiding the price labels after SetCostInfo means a bought row ends with them hidden,
		// whatever SetCostInfo left visible.
		if (isPurchased)
		{
			_labelCostCrystal.gameObject.SetActive(false);
			_labelCostRupy.gameObject.SetActive(false);
			_labelFree.gameObject.SetActive(false);
		}
	}
}
