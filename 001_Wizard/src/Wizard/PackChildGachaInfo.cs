/*
 * Settable fields for one child gacha of a pack. item_number has no setter; on every read it
 * fetches the player's current count for UserGoodsId.
 */
namespace Wizard
{
	public class PackChildGachaInfo
	{

		public int gacha_id {
			get;
			set;
		}

		public int type_detail {
			get;
			set;
		}

		public int cost {
			get;
			set;
		}

		public int count {
			get;
			set;
		}

		public long UserGoodsId {
			get;
			set;
		}

		// 交換で使うアイテム
		public int item_number {
			get {
                return PlayerStaticData.GetItemNum((int)UserGoodsId);
			}
		}

		public bool is_daily_single {
			get;
			set;
		}
	}
}
