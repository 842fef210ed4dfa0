/*
 * Holds the build-deck series list and looks up products across it by product id. Both lookups
 * scan series and products in list order and stop at the first match, so if an id appears in
 * several series the earliest one wins.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// ビルドデッキ購入用データ
	/// </summary>
	public class BuildDeckPurchaseInfo
	{
		public List<BuildDeckSeriesPurchaseInfo>	seriesList
		{
			get
			{
				return _seriesList;
			}
		}

		private List<BuildDeckSeriesPurchaseInfo> _seriesList = new List<BuildDeckSeriesPurchaseInfo>();

		/// <summary>
		/// 指定されたproductIDからproductInfoを取り出す
		/// </summary>
		/// <param name="productID"></param>
		public BuildDeckProductInfo GetProductInfo(int productID)
		{
			foreach (var series in _seriesList)
			{
				foreach (var product in series.productList)
				{
					if (product.product_id == productID)
					{
						return product;
					}
				}
			}
			// Null when no product matches, so callers must check before use.
			return null;
		}

		/// <summary>
		/// 指定されたproductIDが属するseriesIDをシリーズリストから取り出す
		/// </summary>
		/// <param name="productID"></param>
		public int GetSeriesId(int productID)
		{
			foreach (var series in _seriesList)
			{
				foreach (var product in series.productList)
				{
					if (product.product_id == productID)
					{
						return series._seriesId;
					}
				}
			}
			// -1 signals that no series holds the product id.
			return -1;
		}
	}
}
