/*
 * One build-deck series: its id, products, series-wide purchase rewards, introduction text and a
 * New flag. The product and reward lists are created once and exposed only through getters, so
 * they are filled in place rather than replaced.
 */
using System.Collections.Generic;

namespace Wizard.Scripts.Network.Data.TaskData.BuildDeckPurchase
{
	/// <summary>
	/// 分けて保存することも考えたのでクラス分割 シリーズのデータ
	/// </summary>
	public class BuildDeckSeriesPurchaseInfo
	{
		public int _seriesId { get; set; }

		public List<BuildDeckProductInfo> productList
		{
			get
			{
				return _productList;
			}
		}

		private List<BuildDeckProductInfo> _productList = new List<BuildDeckProductInfo>();

		public List<PurchaseRewardInfo> SeriesRewardList
		{
			get { return _seriesRewardList; }
		}

		private readonly List<PurchaseRewardInfo> _seriesRewardList = new List<PurchaseRewardInfo>();

		/// <summary>
		/// 説明文
		/// </summary>
		public string _introduction { get; set; }

		/// <summary>
		/// New表示をするかどうか
		/// </summary>
		public bool _isNew { get; set; }
	}
}
