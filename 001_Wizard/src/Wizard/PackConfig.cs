/*
 * Describes one purchasable pack. PackConfig holds the parent gacha ID, dates, texts, sleeves,
 * category, open counts, remaining time, gacha point exchange state, prerelease data, child gacha
 * entries and banner entries. PackBannerData is one banner's file name and title. Both lists are
 * created with the object and exposed without setters, so callers fill them in place. The pack
 * category drives the layout flags and decides which gacha ID the draw effect and UI resources are
 * chosen by.
 */
using System.Collections.Generic;

namespace Wizard
{
	public class PackBannerData
	{

		public string BannerFileName { get; set; }
	    public string BannerTitle { get; set; }
	}

	public class PackConfig
	{

		/// <summary>
		/// Only ever assigned here. child_gacha_info returns this same reference, so additions made
		/// through it land in this list.
		/// </summary>
		private List<PackChildGachaInfo> m_child_gacha_info = new List<PackChildGachaInfo>();
		private List<PackBannerData> _listPackBanner = new List<PackBannerData>();

		public List<PackChildGachaInfo> child_gacha_info {
			get {
				return this.m_child_gacha_info;
			}
		}

		public int parent_gacha_id { get; set; }

		public int gacha_type { get; set; }

		public string commence_date { get; set; }

		public string complete_date { get; set; }

		public string gacha_title { get; set; }

		public string gacha_detail { get; set; }
			
		public int _sleeve_id { get; set; }

		public int _special_sleeve_id { get; set; }

		public PackCategory _packCategory { get; set; }

		// 特定パックの演出時に上書きで使用する演出ID
		public int OverrideDrawEffectPackId { get; set; }

		public int OverrideUIEffectPackId { get; set; }

		/// <summary>
		/// 報酬が足りない場合購入ボタンを非表示にするかどうか
		/// TRUEで非表示
		/// </summary>
		public bool IsHideNotEnoughBuy { get; set; }

	    /// <summary>
	    /// パック開封回数
	    /// </summary>
	    public int OpenCount { get; set; }

		/// <summary>
		/// 開封回数の上限
		/// </summary>
		public int OpenCountLimit { get; set; }

        public RemainTime RemainTime { get; set; }

		public bool IsNew { get; set; }

		/// <summary>
		/// パックにバナー出す用MyPageBannerとほぼ同じ
		/// </summary>
		public List<PackBannerData> ListPackBanner
		{
			get { return _listPackBanner; }
		}

		public int GachaPoint { get; set; }
		public int ExchangeableGachaPoint { get; set; }
		public bool IsExchangeableGachaPoint { get; set; }

		/// <summary>
		/// True for both legend and special card packs. A legend pack therefore gets the special
		/// layout even though IsSpecialCardPack is false for it.
		/// </summary>
		public bool IsSpecialLayout
		{
			get { return _packCategory == PackCategory.LegendCardPack || _packCategory == PackCategory.SpecialCardPack; }
		}

		public bool IsSpecialCardPack
		{
			get { return _packCategory == PackCategory.SpecialCardPack; }
		}

		public bool IsLegendCardPack
		{
			get { return _packCategory == PackCategory.LegendCardPack; }
		}

		// 開封演出用のガチャIDを取得
		public int GetGachaIdForEffectResource()
		{
			// Only a special card pack uses OverrideDrawEffectPackId. Every other category,
			// including legend packs, falls back to parent_gacha_id.
			return IsSpecialCardPack ? OverrideDrawEffectPackId : parent_gacha_id;
		}

		// UI用のガチャIDを取得
		public int GetGachaIdForUIResource()
		{
			// Same choice as the effect ID, but with OverrideUIEffectPackId: special card packs
			// take the override, and all others take parent_gacha_id.
			return IsSpecialCardPack ? OverrideUIEffectPackId : parent_gacha_id;
		}

		public bool IsPrerelease { get; set; }

		/// <summary>
		/// プレリリース特典用のデータ
		/// </summary>
		public PrereleasePurchaseInfo PrereleasePurchaseInfo { get; set; }
	}
}
