namespace Wizard
{
	/// <summary>
	/// アイテムマスター1件
	/// Columns: id, name, thumbnail, unit_format, item_type (Type).
	/// </summary>
	public class Item
	{
		/// <summary>
		/// 個別に扱うアイテムID
		/// </summary>
		public enum ID
		{
			ORB = 99,
			ORB_PIECE = 100,
		}

		/// <summary>
		/// アイテム種別
		/// </summary>
		public enum Type
		{
			Normal = 0,
			Ticket = 1,
			CardPackTicket = 2,
		}

		public int UserGoodsId;
		public string name;
		public string thumbnail;
		public string unitFormat;
		public Type itemType;

		public Item(string[] columns)
		{
			UserGoodsId = int.Parse(columns[0]);
			name = columns[1];
			thumbnail = columns[2];
			unitFormat = columns[3];
			itemType = (Type)int.Parse(columns[4]);
		}

		/// <summary>
		/// アイテムの種別. Items the master does not hold, and goods that are not items, are Normal.
		/// </summary>
		public static Type GetItemType(UserGoods.Type goodsType, int userGoodsId)
		{
			if (goodsType != UserGoods.Type.Item)
			{
				return Type.Normal;
			}
			var item = Data.Master.ItemList.Find(x => x.UserGoodsId == userGoodsId);
			return item != null ? item.itemType : Type.Normal;
		}

		/// <summary>
		/// チケット (アリーナ・収穫祭・カードパックのチケット) か
		/// </summary>
		public static bool IsTicket(UserGoods.Type goodsType, long userGoodsId)
		{
			var type = GetItemType(goodsType, (int)userGoodsId);
			return type == Type.Ticket || type == Type.CardPackTicket;
		}
	}
}
