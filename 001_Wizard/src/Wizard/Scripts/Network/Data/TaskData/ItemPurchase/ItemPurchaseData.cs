using System;

namespace Wizard.Scripts.Network.Data.TaskData.ItemPurchase
{
    /// <summary>
    /// アイテム購入データを格納するクラス
    /// </summary>
	public class ItemPurchaseData
	{
        /// <summary>
        /// 交換ID
        /// </summary>
		public int purchase_id { get; set; }

        /// <summary>
        /// 交換対象アイテムのアイテム種別
        /// </summary>
		public UserGoods.Type purchase_item_type { get; set; }

        /// <summary>
        /// 交換対象アイテムのID
        /// </summary>
		public long PurchaseUserGoodsId { get; set; }

        /// <summary>
        /// 交換対象アイテムの数量
        /// </summary>
		public int purchase_item_num { get; set; }

        /// <summary>
        /// 交換名
        /// </summary>
		public string purchase_name { get; set; }

        /// <summary>
        /// 必要アイテムのアイテム種別
        /// </summary>
		public UserGoods.Type require_item_type { get; set; }

        /// <summary>
        /// 必要アイテムのアイテムデータID
        /// </summary>
		public long RequireUserGoodsId { get; set; }

        /// <summary>
        /// 必要アイテムの数量
        /// </summary>
		public int require_item_num { get; set; }

        /// <summary>
        /// 月初リセットフラグ ture:する false:しない
        /// </summary>
		public bool isMonthryReset { get; set; }

        /// <summary>
        /// 購入開始日
        /// </summary>
		public string purchase_begin_time { get; set; }

        /// <summary>
        /// 購入終了日
        /// </summary>
		public string purchase_end_time { get; set; }

        /// <summary>
        /// 残り購入可能数
        /// </summary>
		public int rest { get; set; }

        /// <summary>
        /// アイテム画像のアセット名
        /// </summary>
		public string textureName { get; set; }
	}
}
