/*
 * Container for ItemPurchaseData entries. The list is created with the object and handed out by
 * reference with no setter, so callers add and remove entries on it directly.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
    /// <summary>
    /// アイテムと交換するアイテム購入データを格納するクラス
    /// </summary>
	public class ItemPurchaseInfo
	{
        /// <summary>
        /// アイテムと交換するアイテム購入データリスト
        /// </summary>
		private List<ItemPurchaseData> _itemPurchaseList = new List<ItemPurchaseData>();

        /// <summary>
        /// アイテムと交換するアイテム購入データリストを返却する
        /// </summary>
		public List<ItemPurchaseData> itemPurchaseList
		{
			get
			{
				return this._itemPurchaseList;
			}
		}
	}
}
