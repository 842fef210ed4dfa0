/*
 * Shapes sleeve shop data in three levels. The purchase info holds series; each series holds
 * products and a new flag; each product holds its sale info, reward list and purchased flag. Lists
 * start empty and are returned by reference, so callers fill them in place.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.SleevePurchase
{
	public class SleevePurchaseInfo
	{
		private List<SleeveSeriesPurchaseInfo> m_SeriesList = new List<SleeveSeriesPurchaseInfo>();

		public List<SleeveSeriesPurchaseInfo> seriesList {
			get { return m_SeriesList;}
		}
	}
	
	public class SleeveSeriesPurchaseInfo
	{
		public int series_id { get; set; }
		
		private List<SleeveProductInfo> m_ProductList = new List<SleeveProductInfo>();

		public List<SleeveProductInfo> productList {
			get { return m_ProductList; }	
		}

		public bool IsNew { get; set; }
	}
	
	public class SleeveProductInfo
	{
		public int product_id { get; set; }
		/// <summary>
		/// This has no initializer, so it stays null until it is assigned.
		/// </summary>
		public ShopCommonSaleInfo saleInfo { get; set; }
		
		private List<ShopCommonRewardInfo> _rewardInfoList = new List<ShopCommonRewardInfo>();
		public List<ShopCommonRewardInfo> rewardInfoList {
			get {
				return _rewardInfoList;
			}
		}
		
		public bool is_purchased { get; set; }
	}
}
