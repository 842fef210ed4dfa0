/*
 * Serves the player's profile, currency counts, rank state and rank-related icons from static
 * members. The user info and crystal properties read and write Data.Load.data directly. Item
 * counts live in a private dictionary filled by UpdateItemNum, and
 * UpdateHaveUserGoodsNumByJsonData routes each reward entry to the store for its goods type. Rank
 * checks compare the user's rank for a format with rank ids counted from the end of
 * rank_info_list. Icon textures are cached one per load-path type: a Load method fills both sizes,
 * and an Attach method hands the cached texture to a UI texture.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// プレイヤー自身の情報
	/// Most values are read from the load answer (Data.Load.data: user_info, user_rank,
	/// user_crystal_count, rank_info_list); the items and goods counts are kept here as the
	/// answers report them. The rank info list ends with the master rank and the grand master
	/// rank, in that order.
	/// </summary>
	public static class PlayerStaticData
	{
		/// <summary>
		/// 規約・プライバシーポリシーの同意状態 (サーバーの番号)
		/// </summary>
		public enum AgreementState
		{
			Reset = 0,
			Agreed = 1,
		}

		/// <summary>
		/// ルートボックス規制の種類 (loot_box_reguration の並び)
		/// </summary>
		public enum LootBoxType
		{
			/// <summary>
			/// IsLootBoxRegulation uses each member's number as an index into loot_box_reguration,
			/// so GACHA reads element 0 and SPECIAL_CRYSTAL element 4; the order must match that
			/// array.
			/// </summary>
			GACHA = 0,
			TWOPICK,
			SEALED,
			COLOSSEUM,
			SPECIAL_CRYSTAL,
		}

		public enum RankTexSize { S, L }
		public enum EmblemTexSize { S, M }
		public enum DegreeTexSize { S, M }
		public enum CountryTexSize { S, M }

		/// <summary>
		/// サーバー時刻 (ロード時のサーバー時刻と、その後の経過時間から)
		/// </summary>
		public class ServerTime
		{
			/// <summary>
			/// Estimates the current server time as the last connect time plus the real seconds
			/// since that connect. Example: ConnectSinceStartUp 100 and realtimeSinceStartup 160
			/// give ConnectTimeForMasterReset plus 60 seconds. Time.timeScale does not affect
			/// realtimeSinceStartup, so slowing game time does not skew the result.
			/// </summary>
			public DateTime GetNowTime_UTC()
			{
				var user = Data.User;
				return user.ConnectTimeForMasterReset.AddSeconds(Time.realtimeSinceStartup - user.ConnectSinceStartUp);
			}
		}

		public static AgreementState _tosAgreementState;
		public static AgreementState _privacyPolicyAgreementState;

		public static bool IsOfficialUser;
		public static bool IsOfficialUserDisplay;
		public static int UserSpotCardPointCount;

		// 昇級戦
		public static bool UserPromotionFlag;
		public static int UserPromotionMatchCount;

		public static readonly ServerTime UserTime = new ServerTime();

		/// <summary>
		/// Item and goods counts by id, as last reported; an id missing from the dictionary reads
		/// as 0 through GetItemNum.
		/// </summary>
		private static readonly Dictionary<long, int> _itemNum = new Dictionary<long, int>();

		#region ユーザー情報

		public static int UserViewerID
		{
			get { return Cute.Certification.ViewerId; }
		}

		public static string UserName
		{
			// Getter and setter work on Data.Load.data.user_info directly, so a name that is set
			// is seen by later reads through this property and by anything else that reads
			// user_info.
			get { return Data.Load.data.user_info.name; }
			set { Data.Load.data.user_info.name = value; }
		}

		public static string UserBirthDay
		{
			get { return Data.Load.data.user_info.birth_day; }
			set { Data.Load.data.user_info.birth_day = value; }
		}

		public static string UserCountryCode
		{
			get { return Data.Load.data.user_info.country_code; }
			set { Data.Load.data.user_info.country_code = value; }
		}

		public static long UserEmblemID
		{
			get { return Data.Load.data.user_info.selected_emblem_id; }
			set { Data.Load.data.user_info.selected_emblem_id = value; }
		}

		public static int UserDegreeID
		{
			get { return Data.Load.data.user_info.selected_degree_id; }
			set { Data.Load.data.user_info.selected_degree_id = value; }
		}

		#endregion

		#region 所持数

		public static int UserCrystalCount
		{
			get { return Data.Load.data.user_crystal_count.total_crystal; }
		}

		public static int UserRupyCount
		{
			get { return Data.Load.data.user_crystal_count.rupy; }
		}

		public static int UserRedEtherCount
		{
			get { return Data.Load.data.user_crystal_count.red_ether; }
		}

		public static int UserOrbNum
		{
			get { return GetItemNum((long)Item.ID.ORB); }
		}

		public static int UserTwoPickTicketNum
		{
			get { return GetItemNum((long)UserGoods.UserGoodsMaster.Arena_OnePassTicket); }
		}

		public static int UserColosseumTicketNum
		{
			get { return GetItemNum((long)UserGoods.UserGoodsMaster.Colosseum_Ticket); }
		}

		public static int GetItemNum(long itemId)
		{
			int num;
			return _itemNum.TryGetValue(itemId, out num) ? num : 0;
		}

		public static void UpdateItemNum(long itemId, int number)
		{
			// Overwrites rather than adds: reporting 3 and then 5 for one id leaves 5.
			_itemNum[itemId] = number;
		}

		/// <summary>
		/// 種別とIDで所持数. Goods that are not counted (cards, cosmetics) are 0.
		/// </summary>
		public static int GetHaveUserGoods(UserGoods.Type type, long id)
		{
			// Card and Sleeve, like any unlisted type, fall to the default and return 0.
			switch (type)
			{
				case UserGoods.Type.Item:
					return GetItemNum(id);
				case UserGoods.Type.RedEther:
					return UserRedEtherCount;
				case UserGoods.Type.Rupy:
					return UserRupyCount;
				case UserGoods.Type.SpotCardPoint:
					return UserSpotCardPointCount;
				default:
					return 0;
			}
		}

		/// <summary>
		/// 報酬リスト (reward_type, reward_detail_id, reward_number の配列、または1件) の所持数に
		/// する (reward_number は得た後に持っている数、スリーブは獲得済みにする)
		/// </summary>
		public static void UpdateHaveUserGoodsNumByJsonData(JsonData jsonDataList)
		{
			if (jsonDataList == null)
			{
				return;
			}
			// A single reward object is handled on its own; anything else is treated as an array
			// and walked by index.
			if (jsonDataList.IsObject)
			{
				SetUserGoods(jsonDataList);
				return;
			}
			for (int i = 0; i < jsonDataList.Count; i++)
			{
				SetUserGoods(jsonDataList[i]);
			}
		}

		private static void SetUserGoods(JsonData reward)
		{
			var type = (UserGoods.Type)reward["reward_type"].ToInt();
			// An entry without reward_detail_id uses id 0.
			long id = reward.Keys.Contains("reward_detail_id") ? reward["reward_detail_id"].ToLong() : 0;
			int number = reward["reward_number"].ToInt();
			var crystal = Data.Load.data != null ? Data.Load.data.user_crystal_count : null;
			switch (type)
			{
				case UserGoods.Type.Item:
					UpdateItemNum(id, number);
					break;
				case UserGoods.Type.RedEther:
					crystal.red_ether = number;
					break;
				case UserGoods.Type.Rupy:
					crystal.rupy = number;
					break;
				case UserGoods.Type.SpotCardPoint:
					UserSpotCardPointCount = number;
					break;
				// Sets the card's count to reward_number instead of adding to it, on a clone that
				// then replaces the owned-card data; a card not yet owned gets a new entry.
				case UserGoods.Type.Card:
					var dataMgr = GameMgr.GetIns().GetDataMgr();
					var cards = dataMgr.ClonePossessionCardDictionary(false);
					cards[(int)id] = number;
					dataMgr.SetUserOwnCardData(cards);
					break;
				case UserGoods.Type.Sleeve:
					Data.Master.SleeveMgr.Acquired(id);
					break;
			}
		}

		/// <summary>
		/// ルートボックス規制中か
		/// </summary>
		public static bool IsLootBoxRegulation(LootBoxType type)
		{
			var regulation = Data.Load.data != null ? Data.Load.data.loot_box_reguration : null;
			// Returns false when there is no load data, no regulation array, or an array shorter
			// than the type's index. For example, a three-element array reports COLOSSEUM (3) and
			// SPECIAL_CRYSTAL (4) as not regulated.
			return regulation != null && (int)type < regulation.Length && regulation[(int)type];
		}

		/// <summary>
		/// ルートボックス購入時の通知が要るか (どれかの規制があるとき)
		/// </summary>
		public static bool IsPurchaseNotificationOfLootBox()
		{
			foreach (LootBoxType type in Enum.GetValues(typeof(LootBoxType)))
			{
				if (IsLootBoxRegulation(type))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region ランク

		private static UserRank GetUserRank(Format format)
		{
			// user_rank is indexed by the Format value cast to int, so its order must follow the
			// Format enum.
			return Data.Load.data.user_rank[(int)format];
		}

		private static RankInfo GetRankInfo(int rankId)
		{
			// List.Find returns null when no entry has this rank id; the point methods below fall
			// back in that case.
			return Data.Load.data.rank_info_list.Find(info => info.RankId == rankId);
		}

		private static int GetRankIdFromLast(int indexFromLast)
		{
			var list = Data.Load.data.rank_info_list;
			// Counts from the end: index 0 is the last rank id and index 1 the one before it. With
			// fewer entries than needed it returns int.MaxValue, which no rank reaches, so the
			// rank checks read false.
			return list.Count > indexFromLast ? list[list.Count - 1 - indexFromLast].RankId : int.MaxValue;
		}

		public static int UserRank(Format format) { return GetUserRank(format).rank; }
		public static int UserRankCurrentFormat() { return UserRank(Data.CurrentFormat); }

		/// <summary>
		/// ランクの高い方のフォーマット (同じならローテーション)
		/// </summary>
		public static Format HighRankFormat()
		{
			// Ties go to Rotation: equal ranks of 10 in each format return Format.Rotation.
			return UserRank(Format.Unlimited) > UserRank(Format.Rotation) ? Format.Unlimited : Format.Rotation;
		}

		public static int UserRankHighAllFormat() { return UserRank(HighRankFormat()); }

		public static int UserBattlePoint(Format format) { return GetUserRank(format).battle_point; }
		public static int UserBattlePointCurrentFormat() { return UserBattlePoint(Data.CurrentFormat); }
		public static int UserBattlePointHighFormat() { return UserBattlePoint(HighRankFormat()); }

		public static int UserMasterPoint(Format format) { return GetUserRank(format).master_point; }
		public static int UserMasterPointCurrentFormat() { return UserMasterPoint(Data.CurrentFormat); }
		public static int UserMasterPointHighAllFormat() { return UserMasterPoint(HighRankFormat()); }

		/// <summary>
		/// 今のランクに入ってから得たポイント
		/// </summary>
		public static int UserBattlePointEachRank(Format format)
		{
			var info = GetRankInfo(UserRank(format));
			// Points earned since reaching the current rank: battle_point 1200 with
			// accumulate_point 1000 gives 200. A result below 0 becomes 0, and a rank missing from
			// the list returns the whole battle_point.
			return info != null ? Math.Max(0, UserBattlePoint(format) - info.accumulate_point) : UserBattlePoint(format);
		}

		public static int UserBattlePointEachRankCurrentFormat() { return UserBattlePointEachRank(Data.CurrentFormat); }

		/// <summary>
		/// 次のランクまでのポイント (最高ランクでは0)
		/// </summary>
		public static int UserNextRankExp(Format format)
		{
			var info = GetRankInfo(UserRank(format));
			if (info == null || IsMaxRank(format))
			{
				return 0;
			}
			// Points still needed: accumulate_point 1000 plus necessary_point 500 less
			// battle_point 1200 gives 300, with a floor of 0.
			return Math.Max(0, info.accumulate_point + info.necessary_point - UserBattlePoint(format));
		}

		/// <summary>
		/// Example with the list ending in rank ids 24 and 25: a rank of 25 or more is max and
		/// grand master, and 24 or more is master. IsMaxRank and IsGrandMasterRank compare against
		/// the same id, so they always agree.
		/// </summary>
		public static bool IsMaxRank(Format format) { return UserRank(format) >= GetRankIdFromLast(0); }
		public static bool IsMasterRank(Format format) { return UserRank(format) >= GetRankIdFromLast(1); }
		public static bool IsMasterRankCurrentFormat() { return IsMasterRank(Data.CurrentFormat); }
		public static bool IsGrandMasterRank(Format format) { return UserRank(format) >= GetRankIdFromLast(0); }
		public static bool IsGrandMasterRankCurrentFormat() { return IsGrandMasterRank(Data.CurrentFormat); }

		public static int UserPromotionWinCount
		{
			get { return GetUserRank(Data.CurrentFormat).user_promotion_match.win; }
		}

		public static int UserPromotionLoseCount
		{
			get { return GetUserRank(Data.CurrentFormat).user_promotion_match.lose; }
		}

		/// <summary>
		/// 昇級戦の index 戦目に勝ったか. battle_result holds one bit a match, the first match in
		/// the lowest bit.
		/// </summary>
		public static bool UserPromotionIsWin(int index)
		{
			// Example: battle_result 5 (binary 101) gives true for indexes 0 and 2 and false for
			// index 1.
			return (GetUserRank(Data.CurrentFormat).user_promotion_match.battle_result & (1 << index)) != 0;
		}

		#endregion

		#region テクスチャ

		/// <summary>
		/// One cached texture per load-path type, so loading a new key for a type replaces the
		/// earlier texture in that slot.
		/// </summary>
		private static readonly Dictionary<Cute.ResourcesManager.AssetLoadPathType, Texture> _textures = new Dictionary<Cute.ResourcesManager.AssetLoadPathType, Texture>();
		private static readonly Dictionary<Cute.ResourcesManager.AssetLoadPathType, string> _textureKeys = new Dictionary<Cute.ResourcesManager.AssetLoadPathType, string>();

		private static void LoadTexture(string key, Cute.ResourcesManager.AssetLoadPathType type)
		{
			var resourcesManager = Cute.Toolbox.ResourcesManager;
			// LoadObject's result is cast with as, so an object that is not a Texture is cached as
			// null; the key is recorded either way.
			_textures[type] = resourcesManager.LoadObject(resourcesManager.GetAssetTypePath(key, type, true), true) as Texture;
			_textureKeys[type] = key;
		}

		/// <summary>
		/// 今のIDのテクスチャを付ける (読んだときからIDが変わっていれば読み直す)
		/// </summary>
		private static void AttachTexture(UITexture texture, string key, Cute.ResourcesManager.AssetLoadPathType type)
		{
			string loadedKey;
			// Reloads when the slot was never loaded or was loaded for a different key; otherwise
			// it reuses the cached texture.
			if (!_textureKeys.TryGetValue(type, out loadedKey) || loadedKey != key)
			{
				LoadTexture(key, type);
			}
			AttachTexture(texture, type);
		}

		private static void AttachTexture(UITexture texture, Cute.ResourcesManager.AssetLoadPathType type)
		{
			Texture loaded;
			texture.mainTexture = _textures.TryGetValue(type, out loaded) ? loaded : null;
		}

		/// <summary>
		/// フォーマットのランクアイコンを読み込む
		/// </summary>
		public static void LoadUserRankTexture(Format format)
		{
			// Formats the rank with two digits: rank 7 loads key "07" and rank 12 loads key "12".
			LoadRankTexture(UserRank(format).ToString("00"));
		}

		/// <summary>
		/// ランクが変わったときにアイコンを読み直す
		/// </summary>
		public static void ReLoadUserRankTexture(string beforeRank, string afterRank, Format format)
		{
			// Plain string comparison, so "7" and "07" count as different and cause afterRank to
			// load.
			if (beforeRank != afterRank)
			{
				LoadRankTexture(afterRank);
			}
		}

		private static void LoadRankTexture(string rankKey)
		{
			LoadTexture(rankKey, Cute.ResourcesManager.AssetLoadPathType.RankIcon_S);
			LoadTexture(rankKey, Cute.ResourcesManager.AssetLoadPathType.RankIcon_L);
		}

		public static void LoadUserEmblemTexture()
		{
			string path = Data.Master.EmblemMgr.GetResourcePath(UserEmblemID);
			LoadTexture(path, Cute.ResourcesManager.AssetLoadPathType.Emblem_S);
			LoadTexture(path, Cute.ResourcesManager.AssetLoadPathType.Emblem_M);
		}

		public static void LoadUserDegreeTexture()
		{
			string path = Data.Master.DegreeMgr.GetResourcePath(UserDegreeID);
			LoadTexture(path, Cute.ResourcesManager.AssetLoadPathType.Degree_S);
			LoadTexture(path, Cute.ResourcesManager.AssetLoadPathType.Degree_M);
		}

		public static void LoadUserCountryTexture()
		{
			LoadTexture(UserCountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_S);
			LoadTexture(UserCountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_M);
		}

		public static void AttachUserRankTexture(UITexture texture, RankTexSize size)
		{
			// Uses the keyless AttachTexture, so the icon shown is whatever LoadUserRankTexture or
			// ReLoadUserRankTexture loaded last; a rank change is not picked up here.
			AttachTexture(texture, size == RankTexSize.L ? Cute.ResourcesManager.AssetLoadPathType.RankIcon_L : Cute.ResourcesManager.AssetLoadPathType.RankIcon_S);
		}

		public static void AttachUserEmblemTexture(UITexture texture, EmblemTexSize size)
		{
			// Passes the current emblem path, so a changed emblem path reloads that size's slot
			// before attaching.
			AttachTexture(texture, Data.Master.EmblemMgr.GetResourcePath(UserEmblemID), size == EmblemTexSize.M ? Cute.ResourcesManager.AssetLoadPathType.Emblem_M : Cute.ResourcesManager.AssetLoadPathType.Emblem_S);
		}

		public static void AttachUserDegreeTexture(UITexture texture, DegreeTexSize size)
		{
			AttachTexture(texture, Data.Master.DegreeMgr.GetResourcePath(UserDegreeID), size == DegreeTexSize.M ? Cute.ResourcesManager.AssetLoadPathType.Degree_M : Cute.ResourcesManager.AssetLoadPathType.Degree_S);
		}

		public static void AttachUserCountryTexture(UITexture texture, CountryTexSize size)
		{
			AttachTexture(texture, UserCountryCode, size == CountryTexSize.M ? Cute.ResourcesManager.AssetLoadPathType.Country_M : Cute.ResourcesManager.AssetLoadPathType.Country_S);
		}

		#endregion
	}
}
