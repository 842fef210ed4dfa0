/*
 * Pairs a reward type with an id and resolves them to a display name and a thumbnail sprite name
 * through static lookups, which the Name and Thumbnail properties forward to. Names for ids come
 * from the card master or the lists in Data.Master, while red ether, rupy and spot card points use
 * system text. Thumbnails come from the item master for items and from fixed type-based names
 * otherwise.
 */
namespace Wizard
{
	/// <summary>
	/// ユーザーが得るもの (報酬・交換品) の種別とID
	/// The type numbers are the server's reward_type.
	/// </summary>
	public class UserGoods
	{
		public enum Type
		{
			None = 0,
			RedEther = 1,
			Item = 4,
			Card = 6,
			Emblem = 7,
			Degree = 8,
			Rupy = 9,
			Sleeve = 10,
			Skin = 11,
			SpotCard = 12,
			SpotCardPoint = 13,
		}

		/// <summary>
		/// 個別に扱うアイテムのID. Item ids from ItemToCardPackTransitionStart on are card pack
		/// tickets whose id is the pack's gacha id.
		/// </summary>
		public enum UserGoodsMaster
		{
			Arena_OnePassTicket = 1,
			Colosseum_Ticket = 2,
			ItemToCardPackTransitionStart = 10000,
		}

		public Type GoodsType { get; private set; }
		public long Id { get; private set; }

		public UserGoods(Type type, long id)
		{
			GoodsType = type;
			Id = id;
		}

		public string Name
		{
			get { return getUserGoodsName(GoodsType, Id); }
		}

		public string Thumbnail
		{
			get { return GetUserGoodsImageName(GoodsType, Id); }
		}

		/// <summary>
		/// 名前. Goods the masters do not hold have an empty name.
		/// </summary>
		public static string getUserGoodsName(Type type, long id)
		{
			switch (type)
			{
				case Type.Card:
				case Type.SpotCard:
					// Card and SpotCard share the card master, with the id cast to int for the
					// lookup; a null master gives an empty name.
					var master = CardMaster.GetInstance();
					return master != null ? master.GetCardParameterFromId((int)id).CardName : string.Empty;
				case Type.Item:
					// Items are matched on UserGoodsId, not on list position, and the first match
					// wins; no match gives an empty name or thumbnail.
					var item = Data.Master.ItemList.Find(x => x.UserGoodsId == id);
					return item != null ? item.name : string.Empty;
				case Type.Sleeve:
					var sleeve = Data.Master.SleeveMgr.Get(id);
					return sleeve != null ? sleeve.sleeve_name : string.Empty;
				case Type.Emblem:
					var emblem = Data.Master.EmblemMgr.Get(id);
					return emblem != null ? emblem._name : string.Empty;
				case Type.Degree:
					var degree = Data.Master.DegreeMgr.Get((int)id);
					return degree != null ? degree._name : string.Empty;
				case Type.Skin:
					var chara = Data.Master.ClassCharacterList.Find(x => x.chara_id == id);
					return chara != null ? chara.chara_name : string.Empty;
				case Type.RedEther:
					return Data.SystemText.Get("Common_0205");
				case Type.Rupy:
					return Data.SystemText.Get("Common_0115");
				case Type.SpotCardPoint:
					return Data.SystemText.Get("Common_0161");
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// サムネイル画像名 (アイテムはマスターの画像、他は種別の画像)
		/// </summary>
		public static string GetUserGoodsImageName(Type type, long id)
		{
			switch (type)
			{
				case Type.Item:
					var item = Data.Master.ItemList.Find(x => x.UserGoodsId == id);
					return item != null ? item.thumbnail : string.Empty;
				case Type.RedEther:
					return "thumbnail_liquid";
				case Type.Card:
				case Type.SpotCard:
					return "thumbnail_card";
				case Type.Emblem:
					return "thumbnail_emblem";
				case Type.Degree:
					return "thumbnail_title";
				case Type.Rupy:
					return "thumbnail_rupy";
				default:
					// Types without a case fall back to the lower-cased enum name, e.g. Sleeve
					// gives "thumbnail_sleeve" and SpotCardPoint "thumbnail_spotcardpoint".
					return "thumbnail_" + type.ToString().ToLowerInvariant();
			}
		}
	}
}
