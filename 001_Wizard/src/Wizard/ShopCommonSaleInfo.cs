/*
 * Plain data holders for shop display: a sale entry with optional crystal and rupy costs, a reward
 * entry, and a purchase reward that groups reward entries with an obtained flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class ShopCommonSaleInfo																						{
		public string name								{ get; set; }
		public string path								{ get; set; }
		public bool isFree								{ get; set; }
		public int? costCrystal							{ get; set; }
		public int? costRupy							{ get; set; }
	}

	public class ShopCommonRewardInfo {
		public int Type									{ get; set; }
		public long UserGoodsId							{ get; set; }
		public int Num									{ get; set; }
	}

	/// <summary>
	/// 購入ご報酬情報.
	/// </summary>
	public class PurchaseRewardInfo {
        public string PurchaseNthText { get; set; } = string.Empty;         ///< ◯回目のテキスト.

		/// <summary>
		/// Returns the private list itself, so callers fill or read it in place; it is never null
		/// because the field is initialized.
		/// </summary>
		public List<ShopCommonRewardInfo> RewardInfoList { get { return this.rewardInfoList; } }

		public bool IsGet { get; set; } = false;  ///< 報酬取得済.

		// 表示報酬情報リスト.
		private List<ShopCommonRewardInfo> rewardInfoList = new List<ShopCommonRewardInfo>();
    }
}
