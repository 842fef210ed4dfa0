/*
 * Sale data for a leader skin series bought as a set, holding the set's own price and the list of
 * its skins' products.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SkinPurchase
{
	/// <summary>
	/// リーダースキンのシリーズ (まとめ買い) の販売情報
	/// </summary>
	public class SkinSeriesPurchaseInfo
	{
		private readonly List<SkinProductInfo> _productList = new List<SkinProductInfo>();

		public int series_id { get; set; }
		public ShopCommonSaleInfo saleInfo { get; set; }

		public List<SkinProductInfo> productList
		{
			get { return _productList; }
		}
	}
}
