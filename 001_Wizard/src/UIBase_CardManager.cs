/*
 * Builds card data and card GameObjects for the menu screens from card IDs, then loads the card
 * textures before handing the result out. Each creation path runs CreateCards at once and then a
 * LoadCardAssets coroutine. Only when the textures are loaded does it store the list in one of
 * three fields and set _isCreateEnd back to true, which getCreateEndFlag and isAssetAllReady
 * expose. LoadResident must finish before GetUIBaseSleeveTexture returns a material. Sorting and
 * filtering read the CardMaster chosen by the use type or the format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard;

/// <summary>
/// メニューの画面で使うカードのオブジェクトを作る。カードのIDから、名前、コスト、攻撃力、体力
/// (進化後を含む)を持つデータと、カードのオブジェクト(3Dまたは一覧用の2D)を作り、絵を読み込む。
/// カードの並べ替え、条件での絞り込み、スリーブの絵、ラベルの見た目もここで扱う。
/// </summary>
public class UIBase_CardManager : MonoBehaviour
{
	/// <summary>作ったカード1枚のデータ</summary>
	public class CardObjData
	{
		public int ids;
		public GameObject CardObj;
		public string Names;
		public string Cost;
		public string Atks;
		public string lifes;
		public string Evo_Names;
		public string Evo_Costs;
		public string Evo_Atks;
		public string Evo_lifes;
		/// <summary>進化できる(フォロワー)か</summary>
		public bool EvolOk;
		public CardBasePrm.CharaType cardType;
		public CardBasePrm.ClanType clan;
		/// <summary>プレミアムカードか</summary>
		public bool isPremiere;
	}

	/// <summary>カードの一覧での状態</summary>
	public enum CardStatus
	{
		NORMAL,
		NEW,
	}

	/// <summary>カードの絞り込みの条件</summary>
	public class FilterParameter
	{
		/// <summary>
		/// Favorite is a bit set. ALL (3) lets both favorite and non-favorite cards through,
		/// FAVORITE alone keeps only favorites, and zero lets no card through.
		/// </summary>
		[Flags]
		public enum FavoriteBit
		{
			FAVORITE = 1,
			NOT_FAVORITE = 2,
			ALL = FAVORITE | NOT_FAVORITE,
		}

		/// <summary>1なら作れるカードも含める</summary>
		public int Craftable;
		/// <summary>1なら持っているカードだけ</summary>
		public int Own;
		/// <summary>名前か能力の文に含まれる言葉(空なら全て)</summary>
		public string Word = string.Empty;
		public FavoriteBit Favorite = FavoriteBit.ALL;

		public bool IsFavoriteState(FavoriteBit bit)
		{
			// True only when every bit of the argument is set in Favorite; for example, Favorite 1
			// with bit 2 gives (1 & 2) = 0, which is not 2, so the result is false.
			return (Favorite & bit) == bit;
		}

		public override bool Equals(object obj)
		{
			FilterParameter other = obj as FilterParameter;
			// Value equality over all four filter fields, with Word compared by string content; a
			// null argument or one that is not a FilterParameter gives false.
			return !ReferenceEquals(other, null) && Craftable == other.Craftable && Own == other.Own && Word == other.Word && Favorite == other.Favorite;
		}

		public override int GetHashCode()
		{
			// Mixes the same four fields that Equals compares, so equal filters hash equally; a
			// null Word hashes like an empty one.
			return Craftable ^ (Own << 1) ^ ((int)Favorite << 2) ^ (Word ?? string.Empty).GetHashCode();
		}

		public static bool operator ==(FilterParameter a, FilterParameter b)
		{
			// Two nulls are equal and one null is not; otherwise Equals decides, so == compares
			// contents rather than references.
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(FilterParameter a, FilterParameter b)
		{
			return !(a == b);
		}
	}

	/// <summary>カードの枠の材質</summary>
	public class CardFrameManager
	{
		private readonly Dictionary<string, Material> _cache = new Dictionary<string, Material>();

		/// <summary>カードの種類、レアリティ、ファントムかどうかの枠。無ければnull</summary>
		public Material GetFrameMaterial(bool isPhantom, CardBasePrm.CharaType charType, int rarity)
		{
			// This is both the cache key and the asset name; for example, a NORMAL card of rarity
			// 2 that is not phantom gives frame_normal_2, and its phantom version gives
			// frame_normal_2_phantom.
			string name = string.Format("frame_{0}_{1}{2}", charType.ToString().ToLower(), rarity, isPhantom ? "_phantom" : string.Empty);
			Material material;
			if (!_cache.TryGetValue(name, out material))
			{
				string path = Toolbox.ResourcesManager.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.CardFrameMaterialPlus, true);
				material = Toolbox.ResourcesManager.LoadObject(path, true, false) as Material;
				// The result is cached even when the load yields null, so a missing frame is
				// looked up only once per manager.
				_cache.Add(name, material);
			}
			return material;
		}
	}

	private const int DEFAULT_SLEEVE_ID = 3000011;
	private const string CARD_TEXTURE_SUFFIX = "0";
	private const string PREMIUM_SLEEVE_SUFFIX = "_premium";

	public readonly CardFrameManager _3dCardFrameManager = new CardFrameManager();

	/// <summary>作ったカードの絵の読み込みが終わったか</summary>
	public bool isAssetAllReady { get; private set; }

	/// <summary>
	/// Starts true, so IsWizardSetupFinish depends only on the resident load until a card creation
	/// begins.
	/// </summary>
	private bool _isCreateEnd = true;
	private bool _isResidentLoaded;
	private Material _sleeveMaterial;
	private List<CardObjData> _cardListObjs = new List<CardObjData>();
	private List<CardObjData> _selectCardListObjs;
	private List<CardObjData> _cardList2DObjs = new List<CardObjData>();

	//--------------------------------------------------------------------
	// 常駐
	//--------------------------------------------------------------------

	/// <summary>どの画面でも使うもの(既定のスリーブ)を読み込む</summary>
	public IEnumerator LoadResident()
	{
		string path = GetSleevePath(DEFAULT_SLEEVE_ID, false);
		// The group is loaded by its non-fetch path while the texture object is read by its fetch
		// path; UnloadResident removes the group by the same non-fetch path.
		yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(new List<string> { path }, null);
		Texture texture = Toolbox.ResourcesManager.LoadObject<Texture>(GetSleevePath(DEFAULT_SLEEVE_ID, true));
		// Wraps the default sleeve texture in a new unlit material, which GetUIBaseSleeveTexture
		// hands out until UnloadResident clears it.
		_sleeveMaterial = new Material(Shader.Find("Unlit/Texture"));
		_sleeveMaterial.mainTexture = texture;
		_isResidentLoaded = true;
	}

	public void UnloadResident()
	{
		Toolbox.ResourcesManager.RemoveAsset(GetSleevePath(DEFAULT_SLEEVE_ID, false));
		_sleeveMaterial = null;
		_isResidentLoaded = false;
	}

	/// <summary>常駐のものが読み込まれ、カードを作っていない</summary>
	public bool IsWizardSetupFinish()
	{
		return _isResidentLoaded && _isCreateEnd;
	}

	/// <summary>既定のスリーブの材質</summary>
	public Material GetUIBaseSleeveTexture()
	{
		return _sleeveMaterial;
	}

	//--------------------------------------------------------------------
	// カードの作成
	//--------------------------------------------------------------------

	public bool getCreateEndFlag()
	{
		return _isCreateEnd;
	}

	/// <summary>マイページのデッキのカード</summary>
	public List<CardObjData> getCardListObjs()
	{
		return _cardListObjs;
	}

	/// <summary>CrateSelectCardで作った3Dのカード(作り終わるまではnull)</summary>
	public List<CardObjData> getSelectCardListObjs()
	{
		return _selectCardListObjs;
	}

	/// <summary>一覧用の2Dのカード</summary>
	public List<CardObjData> getCardList2DObjs()
	{
		return _cardList2DObjs;
	}

	/// <summary>
	/// カードを作り、その絵を読み込む。is2Dなら一覧用(getCardList2DObjs)、そうでなければ
	/// 3D(getSelectCardListObjs)として返し、終わったらonFinishを呼ぶ。
	/// </summary>
	public void CrateSelectCard(GameObject returnObj, IList<int> cardNums, int layer, bool is2D, Action onFinish, bool isDefaultSleeve, CardMaster.UseType cardMasterUseType)
	{
		// Clearing the flag first makes getCreateEndFlag and IsWizardSetupFinish report false
		// until LoadCardAssets finishes.
		_isCreateEnd = false;
		if (is2D)
		{
			// While loading, the 2D getter returns an empty list and the 3D getter returns null;
			// the new list is published only in the load callback.
			_cardList2DObjs = new List<CardObjData>();
		}
		else
		{
			_selectCardListObjs = null;
		}
		// The objects exist from this line on, but their textures arrive later, so the list stays
		// local until the load ends.
		List<CardObjData> list = CreateCards(returnObj, cardNums, layer, is2D, cardMasterUseType);
		StartCoroutine(LoadCardAssets(cardNums, cardMasterUseType, () =>
		{
			if (is2D)
			{
				_cardList2DObjs = list;
			}
			else
			{
				_selectCardListObjs = list;
			}
			onFinish.Call();
		}));
	}

	/// <summary>ガチャのカードパックから出たカードを一覧用に作る</summary>
	public IEnumerator CreateGachaCardPack(GameObject returnObj, IList<int> cardNums, int layer, bool is2D, int sleeveId)
	{
		_isCreateEnd = false;
		// Unlike the other creation paths, this coroutine is not started here, so the caller must
		// run it; the finished list always goes to the 2D list, while is2D only picks the object
		// components.
		List<CardObjData> list = CreateCards(returnObj, cardNums, layer, is2D, CardMaster.UseType.Default);
		yield return LoadCardAssets(cardNums, CardMaster.UseType.Default, () => _cardList2DObjs = list);
	}

	/// <summary>マイページに出すデッキのカードを作る。デッキにカードが無ければfalse</summary>
	public bool MyPageHomeCreateCustomDeckCard(GameObject returnObj, DeckData deckData, int layer, bool is2D, Format format)
	{
		// The format's default behaviour picks which CardMaster the deck's cards are read from.
		CardMaster.UseType useType = FormatBehaviorManager.GetDefaultBehaviour(format).CardMasterUseType;
		return CreateDeckCards(returnObj, deckData, layer, is2D, useType);
	}

	/// <summary>マイページに出す構築済みデッキ(番号で選ぶ)のカードを作る</summary>
	public bool MyPageHomeCreateDefaultDeckCard(GameObject returnObj, int deckNum, int layer, bool is2D)
	{
		DeckData deckData;
		// An unknown deck number returns false before anything is created.
		if (!GameMgr.GetIns().GetDataMgr().GetDefaultDeckList().TryGetValue(deckNum, out deckData))
		{
			return false;
		}
		return CreateDeckCards(returnObj, deckData, layer, is2D, CardMaster.UseType.Default);
	}

	private bool CreateDeckCards(GameObject returnObj, DeckData deckData, int layer, bool is2D, CardMaster.UseType useType)
	{
		// Distinct leaves one object per card ID, so a deck holding three copies of a card shows
		// that card once.
		List<int> cardIds = deckData.GetCardIdList().Distinct().ToList();
		// An empty deck returns false and leaves _isCreateEnd as it was.
		if (cardIds.Count == 0)
		{
			return false;
		}
		_isCreateEnd = false;
		List<CardObjData> list = CreateCards(returnObj, cardIds, layer, is2D, useType);
		StartCoroutine(LoadCardAssets(cardIds, useType, () => _cardListObjs = list));
		return true;
	}

	private List<CardObjData> CreateCards(GameObject returnObj, IList<int> cardIds, int layer, bool is2D, CardMaster.UseType useType)
	{
		CardMaster cardMaster = CardMaster.GetInstance(useType);
		var list = new List<CardObjData>();
		foreach (int cardId in cardIds)
		{
			CardParameter param = cardMaster.GetCardParameterFromId(cardId);
			var data = new CardObjData();
			data.ids = cardId;
			data.Names = param.CardName;
			data.Cost = param.Cost.ToString();
			data.Atks = param.Atk.ToString();
			data.lifes = param.Life.ToString();
			// Evolving keeps the name and cost, so these repeat the base values; only attack and
			// life take the evolved numbers.
			data.Evo_Names = param.CardName;
			data.Evo_Costs = param.Cost.ToString();
			data.Evo_Atks = param.EvoAtk.ToString();
			data.Evo_lifes = param.EvoLife.ToString();
			data.cardType = param.CharType;
			// Only the NORMAL character type is marked as able to evolve.
			data.EvolOk = param.CharType == CardBasePrm.CharaType.NORMAL;
			data.clan = param.Clan;
			data.isPremiere = param.IsFoil;
			data.CardObj = CreateCardObject(returnObj, cardId, layer, is2D);
			list.Add(data);
		}
		return list;
	}

	/// <summary>カードのオブジェクト。絵は読み込み後に付ける</summary>
	private GameObject CreateCardObject(GameObject returnObj, int cardId, int layer, bool is2D)
	{
		// With a parent, the object is added as its child through NGUITools.AddChild; without one,
		// it is a new root object.
		GameObject obj = returnObj != null ? NGUITools.AddChild(returnObj) : new GameObject();
		obj.name = cardId.ToString();
		if (is2D)
		{
			// 2D objects get a list template and 3D ones a CharIdx, and both receive the card ID
			// before the textures load.
			obj.AddComponent<CardListTemplate>().SetId(cardId);
		}
		else
		{
			obj.AddComponent<CharIdx>().SetCardId(cardId);
		}
		MotionUtils.SetLayerAll(obj, layer);
		return obj;
	}

	private IEnumerator LoadCardAssets(IEnumerable<int> cardIds, CardMaster.UseType useType, Action onLoaded)
	{
		// isAssetAllReady stays false for the whole load and turns true just before the callback.
		isAssetAllReady = false;
		List<string> paths = GetCardTexturePathList(cardIds, useType, false);
		Toolbox.ResourcesManager.CardListAssetPathList.AddRange(paths);
		yield return Toolbox.ResourcesManager.LoadAssetGroupAsync(paths, null);
		isAssetAllReady = true;
		// onLoaded runs before _isCreateEnd is set, so a caller that sees the flag true also finds
		// the new list stored.
		onLoaded();
		_isCreateEnd = true;
	}

	private static List<string> GetCardTexturePathList(IEnumerable<int> cardIds, CardMaster.UseType useType, bool isFetch)
	{
		CardMaster cardMaster = CardMaster.GetInstance(useType);
		var paths = new List<string>();
		// Distinct means a card ID repeated in the input yields only one path.
		foreach (int cardId in cardIds.Distinct())
		{
			CardParameter param = cardMaster.GetCardParameterFromId(cardId);
			// NORMAL cards use the unit texture folder, and every other type uses the spell
			// texture folder.
			ResourcesManager.AssetLoadPathType type = param.CharType == CardBasePrm.CharaType.NORMAL
				? ResourcesManager.AssetLoadPathType.UnitCardTextures
				: ResourcesManager.AssetLoadPathType.SpellCardTextures;
			// The texture name is the resource card ID with CARD_TEXTURE_SUFFIX appended as text,
			// so cards that share a resource ID ask for the same texture.
			paths.Add(Toolbox.ResourcesManager.GetAssetTypePath(param.ResourceCardId + CARD_TEXTURE_SUFFIX, type, isFetch));
		}
		return paths;
	}

	//--------------------------------------------------------------------
	// 並べ替え・絞り込み
	//--------------------------------------------------------------------

	/// <summary>コストの小さい順、同じコストはフォロワー、アミュレット、スペルの順、その中はIDの順</summary>
	public List<int> SortIDList(IList<int> cardIds, CardMaster.UseType useType = CardMaster.UseType.Default)
	{
		CardMaster cardMaster = CardMaster.GetInstance(useType);
		// For example, ID 5 (cost 2, spell), ID 7 (cost 2, NORMAL) and ID 9 (cost 1, another type)
		// come out as 9, 7, 5. Duplicate IDs are kept, and each key reads the card from CardMaster
		// again.
		return cardIds
			.OrderBy(id => cardMaster.GetCardParameterFromId(id).Cost)
			.ThenBy(id => GetCharaTypeOrder(cardMaster.GetCardParameterFromId(id).CharType))
			.ThenBy(id => id)
			.ToList();
	}

	private static int GetCharaTypeOrder(CardBasePrm.CharaType type)
	{
		switch (type)
		{
			case CardBasePrm.CharaType.NORMAL:
				return 0;
			case CardBasePrm.CharaType.SPELL:
				return 2;
			// Every type other than NORMAL and SPELL sorts between those two.
			default:
				return 1;
		}
	}

	/// <summary>フォーマットで使えるカードのうち、条件に合うもののID(並べ替え済み)</summary>
	public IEnumerable<int> SelectAllCardIDInConditionMask(FilterParameter filter, IFormatBehavior formatBehavior, bool isIncludingSpotCard, bool isCraft)
	{
		CardMaster cardMaster = CardMaster.GetInstance(formatBehavior.CardMasterUseType);
		// The iterator is lazy: nothing is filtered until the result is enumerated, and each
		// enumeration runs the checks again in the format's sorted order.
		IEnumerable<int> ids = formatBehavior.SortedDeckUsableCardList;
		foreach (int id in ids)
		{
			CardParameter param = cardMaster.GetCardParameterFromId(id);
			int num = formatBehavior.GetPossessionCardNum(id, isIncludingSpotCard);
			// With Own set, a card with no copies is dropped unless Craftable is also set, isCraft
			// is true and the card is not IsNotCraftDestruct. For example, Own 1, Craftable 1 and
			// isCraft false drop every card with no copies.
			if (filter.Own == 1 && num <= 0 && !(filter.Craftable == 1 && isCraft && !param.IsNotCraftDestruct))
			{
				continue;
			}
			// A null or empty Word skips the text check.
			if (!string.IsNullOrEmpty(filter.Word) && !ContainsWord(param, filter.Word))
			{
				continue;
			}
			bool isFavorite = GameMgr.GetIns().GetDataMgr().FavoriteCardList.Contains(id);
			// Maps the card to its favorite bit and keeps the card only if that bit is on in the
			// filter.
			if (!filter.IsFavoriteState(isFavorite ? FilterParameter.FavoriteBit.FAVORITE : FilterParameter.FavoriteBit.NOT_FAVORITE))
			{
				continue;
			}
			yield return id;
		}
	}

	private static bool ContainsWord(CardParameter param, string word)
	{
		// A case-sensitive ordinal search in the name and both skill texts, where a null text
		// counts as empty.
		return (param.CardName ?? string.Empty).Contains(word)
			|| (param.SkillDescription ?? string.Empty).Contains(word)
			|| (param.EvoSkillDescription ?? string.Empty).Contains(word);
	}

	//--------------------------------------------------------------------
	// スリーブ・ラベル
	//--------------------------------------------------------------------

	private static string GetSleevePath(long sleeveId, bool isFetch)
	{
		// The sleeve ID as text is the asset name, and isFetch selects the path form, as
		// LoadResident shows.
		return Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, isFetch);
	}

	/// <summary>プレミアムスリーブの光る絵(スリーブの絵とは別)を読み込むパスを加える</summary>
	public void AddPremireSleevePath(ref List<string> pathList, Sleeve sleeve)
	{
		string path = Toolbox.ResourcesManager.GetAssetTypePath(sleeve.sleeve_id + PREMIUM_SLEEVE_SUFFIX, ResourcesManager.AssetLoadPathType.SleeveTexture, false);
		// Adds each path only once, so a sleeve listed again is not loaded twice.
		if (!pathList.Contains(path))
		{
			pathList.Add(path);
		}
	}

	/// <summary>読み込み済みのスリーブの絵を貼る</summary>
	public void SetSleeveTexture(UITexture texture, long sleeveId)
	{
		// Expects the sleeve to be loaded already, as LoadResident does for the default one.
		texture.mainTexture = Toolbox.ResourcesManager.LoadObject<Texture>(GetSleevePath(sleeveId, true));
	}

	/// <summary>スリーブの絵だけを貼る(プレミアムスリーブの光る絵は重ねない)</summary>
	public void SetSleeveTextureWithoutPremium(UITexture texture, long sleeveId)
	{
		// Same result as SetSleeveTexture, which never adds the premium layer either.
		SetSleeveTexture(texture, sleeveId);
	}

	/// <summary>カード名の文字。プレミアムカードは金色</summary>
	public void SetNameLabelStyle(UILabel label, bool isPremiere)
	{
		// Gold is RGB (1, 0.85, 0.4), and SetNumberLabelStyle uses the same two colours.
		label.color = isPremiere ? new Color(1f, 0.85f, 0.4f) : Color.white;
	}

	/// <summary>コスト、攻撃力、体力の文字。プレミアムカードは金色</summary>
	public void SetNumberLabelStyle(UILabel label, bool isPremiere)
	{
		label.color = isPremiere ? new Color(1f, 0.85f, 0.4f) : Color.white;
	}
}
