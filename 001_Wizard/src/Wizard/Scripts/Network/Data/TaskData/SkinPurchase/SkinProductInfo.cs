/*
 * Sale data for one leader skin product, filled by SkinPurchaseInfoTask from one product_info
 * entry, including whether it has been bought.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	/// <summary>
	/// リーダースキン1つの販売情報
	/// </summary>
	public class SkinProductInfo
	{
		public int product_id { get; set; }
		public int leader_skin_id { get; set; }
		public string description { get; set; }
		public string cv_name { get; set; }
		public ShopCommonSaleInfo saleInfo { get; set; }
		public bool is_purchased { get; set; }
	}
}
