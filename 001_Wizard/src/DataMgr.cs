/*
 * Keeps the state that screens and battles share in one instance: owned card counts, optionally
 * with lent spot cards added, the maintenance and new-card sets, custom decks per format, the
 * chosen deck, both sides' leaders, sleeves and voice ids, the enemy AI settings, and per-class
 * data from the server. Leaders are looked up in Data.Master.ClassCharacterList by chara, skin or
 * class id. An AI deck is found through Data.Master's AI deck file names and m_AIDataLibrary.
 * SpecialBattleSetting carries story overrides, which ApplyOnOpening applies only while the battle
 * type is STORY.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Wizard;
using Wizard.Scripts.Network.Data;

/// <summary>
/// ゲーム中のデータ管理
/// Holds what the screens and the battle share: the battle type, the player's cards, decks and
/// classes, the leaders, sleeves, decks and AI settings of both sides of the next battle, and the
/// lookups into the class character master.
/// </summary>
public class DataMgr
{
	/// <summary>
	/// バトル種別
	/// </summary>
	public enum BattleType
	{
		/// <summary>
		/// NONE is the starting value and counts as neither a single nor a network battle. The
		/// numbers also name battles: GetBattleNameFromMatchType(3), which is RANKBATTLE, reads the
		/// text BattleType_03.
		/// </summary>
		NONE = 0,
		STORY,
		PRACTICE,
		RANKBATTLE,
		FREEBATTLE,
		ROOMBATTLE,
		ROOMTWOPICK,
		TWOPICKBACKDRAFT,
		ROOM_WATCH_BATTLE,
		TWO_PICK,
		SEALED,
		COLOSSEUM_NORMAL,
		COLOSSEUM_TWOPICK,
		COLOSSEUM_HOF,
		COLOSSEUM_WIND_FALL,
	}

	/// <summary>
	/// ストーリーの特殊バトル設定
	/// </summary>
	public class SpecialBattleSetting
	{
		/// <summary>先攻 (nullはランダム)</summary>
		public bool? PlayerFirstTurn { get; private set; }
		/// <summary>
		/// Empty or null skill text attaches nothing, because AttachSkill returns early.
		/// </summary>
		public string PlayerAttachSkill { get; private set; }
		public string EnemyAttachSkill { get; private set; }
		/// <summary>
		/// ApplyOnOpening treats only values above 0 as set; 0 or less keeps what the battle
		/// already has.
		/// </summary>
		public int PlayerStartPp { get; private set; }
		public int EnemyStartPp { get; private set; }
		public int PlayerStartLife { get; private set; }
		public int EnemyStartLife { get; private set; }
		public string IdOverrideInBattleLog { get; private set; }

		/// <summary>
		/// The setters are private, so a setting cannot change once built; a different setting
		/// needs a new object.
		/// </summary>
		public SpecialBattleSetting(bool? playerFirstTurn, string playerAttachSkill, string enemyAttachSkill, int playerStartPp, int enemyStartPp, int playerStartLife, int enemyStartLife, string idOverrideInBattleLog)
		{
			PlayerFirstTurn = playerFirstTurn;
			PlayerAttachSkill = playerAttachSkill;
			EnemyAttachSkill = enemyAttachSkill;
			PlayerStartPp = playerStartPp;
			EnemyStartPp = enemyStartPp;
			PlayerStartLife = playerStartLife;
			EnemyStartLife = enemyStartLife;
			IdOverrideInBattleLog = idOverrideInBattleLog;
		}

		/// <summary>
		/// ストーリーのバトルの始まり(オープニング)に設定を当てる: 先攻、両者の開始PPと開始体力 (0は既定のまま)、
		/// 両者のリーダーに付けるスキル (Skill_attach_skillのskillオプションと同じ書式、空は無し)
		/// </summary>
		public static void ApplyOnOpening(BattleMgrBase battle)
		{
			// Each step may be null. A setting still held after a story battle is ignored in any
			// other battle type.
			var gameMgr = GameMgr.GetIns();
			var dataMgr = gameMgr != null ? gameMgr.GetDataMgr() : null;
			var setting = dataMgr != null && dataMgr.m_BattleType == BattleType.STORY ? dataMgr.SpecialBattleSettingInfo : null;
			if (setting == null)
			{
				return;
			}
			if (setting.PlayerFirstTurn.HasValue)
			{
				// When PlayerFirstTurn is null, IsFirst keeps whatever the battle already decided.
				battle.IsFirst = setting.PlayerFirstTurn.Value;
			}
			// The flags tell which side's PP to take. For example, PlayerStartPp 3 with
			// EnemyStartPp 0 passes (true, false, 3, 0).
			battle.SetupInitialGameState(setting.PlayerStartPp > 0, setting.EnemyStartPp > 0, setting.PlayerStartPp, setting.EnemyStartPp);
			if (setting.PlayerStartLife > 0 && battle.BattlePlayer.Class != null)
			{
				// Sets only the current life and keeps MaxLife, so a start life of 10 with a max
				// of 20 shows 10/20.
				battle.BattlePlayer.Class.SetLife(setting.PlayerStartLife, battle.BattlePlayer.Class.MaxLife);
			}
			if (setting.EnemyStartLife > 0 && battle.BattleEnemy.Class != null)
			{
				battle.BattleEnemy.Class.SetLife(setting.EnemyStartLife, battle.BattleEnemy.Class.MaxLife);
			}
			// No guard is needed here, because AttachSkill itself skips a null leader or an empty
			// text.
			AttachSkill(battle.BattlePlayer.Class, setting.PlayerAttachSkill);
			AttachSkill(battle.BattleEnemy.Class, setting.EnemyAttachSkill);
		}

		static void AttachSkill(Wizard.Battle.Model.ClassBattleCardBase leader, string skillText)
		{
			if (leader == null || string.IsNullOrEmpty(skillText))
			{
				return;
			}
			// The creator is built from the leader's own player, its opponent and its resource
			// manager, and the skill it makes is added to that leader's Skills.
			var creator = leader.CreateSkillCreator(leader.SelfBattlePlayer, leader.OpponentBattlePlayer, leader.ResourceMgr);
			leader.Skills.Add(creator.Create(Skill_attach_skill.CreateAttachSkillBuildInfo(skillText, null), leader, true));
		}
	}

	// リーダーの初期体力
	private const int DEFAULT_MAX_LIFE = 20;

	// バトル名のシステムテキスト (BattleType順)
	private const string BATTLE_NAME_TEXT_ID = "BattleType_";

	/// <summary>
	/// ApplyOnOpening and the instance battle type checks below read this value.
	/// </summary>
	public BattleType m_BattleType = BattleType.NONE;

	/// <summary>
	/// お気に入り (保護) カード
	/// </summary>
	public List<int> FavoriteCardList = new List<int>();

	public SpotCardData SpotCardData = new SpotCardData();

	public Dictionary<int, DeckData> m_DefaultDeckDataDict = new Dictionary<int, DeckData>();
	public IList<int> m_DefaultDeckIdList = new List<int>();
	public DeckData _roomTwoPickDeckData;
	public AIDataLibrary m_AIDataLibrary = new AIDataLibrary();

	/// <summary>
	/// Null means no special setting; ClearSpecialBattleSettingInfo puts it back to null.
	/// </summary>
	public SpecialBattleSetting SpecialBattleSettingInfo;

	// 敵AI設定
	public int m_EnemyAIDifficulty;
	/// <summary>
	/// SetCurrentEnemyDeckDataFromAIDeck sets these enemy AI fields together, and ResetEnemyData
	/// zeroes them.
	/// </summary>
	public int m_EnemyAILogicLevel;
	public int m_EnemyAIMaxLife;
	public int m_EnemyAIDeckId;
	public int m_EnemyAIStyleId;
	public int m_EnemyAIEmoteId;
	public bool m_EnemyAIUseInnerEmote;

	/// <summary>
	/// 練習の難易度の称号ID
	/// </summary>
	public int PracticeDifficultyDegreeId { get; set; }

	/// <summary>
	/// Card id to owned count. SetUserOwnCardData replaces it with a copy, so later changes to the
	/// caller's dictionary do not show here.
	/// </summary>
	private Dictionary<int, int> _userOwnCardData = new Dictionary<int, int>();
	private readonly HashSet<int> _maintenanceCardIds = new HashSet<int>();
	private readonly HashSet<int> _newCardIds = new HashSet<int>();
	/// <summary>
	/// Class id to card ids. The dictionary given to SetDefaultCachedDeckList is kept as it is, not
	/// copied.
	/// </summary>
	private IDictionary<int, IList<int>> _defaultCachedDeckList = new Dictionary<int, IList<int>>();
	/// <summary>
	/// Custom decks per format. A format with no entry reads as an empty list through GetDeckList.
	/// </summary>
	private readonly Dictionary<Format, List<DeckData>> _customDeckList = new Dictionary<Format, List<DeckData>>();
	/// <summary>
	/// Keyed by whatever Data.CurrentFormat is when SetDeckMaxCount runs.
	/// </summary>
	private readonly Dictionary<Format, int> _deckMaxCount = new Dictionary<Format, int>();
	private readonly Dictionary<int, ClassCharaPrm> _classPrmDict = new Dictionary<int, ClassCharaPrm>();

	private int _selectDeckId;
	private bool _selectDefDeck;
	private Format _selectDeckFormat = Format.Rotation;
	/// <summary>
	/// Each set replaces these two lists with new ones, so a list fetched earlier does not see
	/// later sets.
	/// </summary>
	private List<int> _currentDeckData = new List<int>();
	private List<int> _currentEnemyDeckData = new List<int>();
	private int _battleDeckMaxCount;

	private int _playerCharaId;
	private int _enemyCharaId;
	private long _playerSleeveId = DeckData.DEFAULT_SLEEVE_ID;
	private long _enemySleeveId = DeckData.DEFAULT_SLEEVE_ID;
	/// <summary>
	/// The setters turn null into an empty string, so these ids are never null.
	/// </summary>
	private string _playerEmotionId = string.Empty;
	private string _enemyEmotionId = string.Empty;
	private int _storyBgmId;
	private int _story3DFieldId;
	private ClassCharacterMasterData _playerCharaData;
	private ClassCharacterMasterData _enemyCharaData;

	public DataMgr()
	{
	}

	#region バトル種別

	/// <summary>
	/// オフライン (ストーリー・練習) のバトルか
	/// </summary>
	public static bool IsSingleBattleType(BattleType type)
	{
		return type == BattleType.STORY || type == BattleType.PRACTICE;
	}

	public static bool IsNetworkBattleType(BattleType type)
	{
		// Every type except NONE, STORY and PRACTICE counts as network; for example,
		// ROOM_WATCH_BATTLE does.
		return type != BattleType.NONE && !IsSingleBattleType(type);
	}

	/// <summary>
	/// フォーマットアイコンを出すバトルか (フォーマットを選んで遊ぶもの)
	/// </summary>
	public static bool IsEnableFormatIconBattleType(BattleType type)
	{
		// PRACTICE is the only single battle that also shows the format icon.
		return type == BattleType.RANKBATTLE || type == BattleType.FREEBATTLE || type == BattleType.ROOMBATTLE || type == BattleType.PRACTICE;
	}

	public bool IsRoomBattleType()
	{
		return m_BattleType == BattleType.ROOMBATTLE || m_BattleType == BattleType.ROOMTWOPICK
			|| m_BattleType == BattleType.TWOPICKBACKDRAFT || m_BattleType == BattleType.ROOM_WATCH_BATTLE;
	}

	public bool IsTwoPickBattleType()
	{
		return m_BattleType == BattleType.TWO_PICK || m_BattleType == BattleType.ROOMTWOPICK
			|| m_BattleType == BattleType.TWOPICKBACKDRAFT || m_BattleType == BattleType.COLOSSEUM_TWOPICK;
	}

	/// <summary>
	/// フォーマット毎のランクが動くバトルか (ランクマッチ)
	/// </summary>
	public bool IsFormatEnableBattleType()
	{
		return m_BattleType == BattleType.RANKBATTLE;
	}

	/// <summary>
	/// 高い方のフォーマットのランクを表示するか (ランクが動かないバトル)
	/// </summary>
	public bool IsDipslayHighRankFormat()
	{
		// Only RANKBATTLE gives false; NONE and every other type give true.
		return !IsFormatEnableBattleType();
	}

	/// <summary>
	/// マッチ種別 (BattleTypeの値) のバトル名
	/// </summary>
	public string GetBattleNameFromMatchType(int matchType)
	{
		// The number is padded to two digits, so 4 reads BattleType_04 and 12 reads BattleType_12.
		return Data.SystemText.Get(BATTLE_NAME_TEXT_ID + matchType.ToString("00"));
	}

	#endregion

	#region 所持カード

	public void SetUserOwnCardData(IDictionary<int, int> userOwnCardData)
	{
		_userOwnCardData = new Dictionary<int, int>(userOwnCardData);
	}

	/// <summary>
	/// 所持カード (カードID→枚数). With spot cards, the ones lent for now are counted in.
	/// </summary>
	public IDictionary<int, int> GetUserOwnCardData(bool isIncludingSpotCard)
	{
		return ClonePossessionCardDictionary(isIncludingSpotCard);
	}

	public Dictionary<int, int> ClonePossessionCardDictionary(bool isIncludingSpotCard)
	{
		// A copy, so callers may change the result without touching the owned counts. Example:
		// owning 2 of a card and being lent 1 of it gives 3.
		var dict = new Dictionary<int, int>(_userOwnCardData);
		if (isIncludingSpotCard && SpotCardData != null)
		{
			foreach (var pair in SpotCardData.GetSpotCardList())
			{
				int num;
				// A card that is lent but not owned starts from 0, since TryGetValue leaves num at
				// 0 when the key is missing.
				dict.TryGetValue(pair.Key, out num);
				dict[pair.Key] = num + pair.Value;
			}
		}
		return dict;
	}

	public int GetPossessionCardNum(int cardId, bool isIncludingSpotCard = false)
	{
		int num;
		// An id that is not owned counts as 0 here as well.
		_userOwnCardData.TryGetValue(cardId, out num);
		if (isIncludingSpotCard && SpotCardData != null)
		{
			num += SpotCardData.GetSpotCardNum(cardId);
		}
		return num;
	}

	/// <summary>
	/// 同じベースカードIDのカード (通常・プレミアム・再録) の合計枚数
	/// </summary>
	public int GetPossessionBaseCardNum(int baseCardId, bool isIncludingSpotCard, CardMaster.UseType useType)
	{
		// Gives 0 when there is no card master for the use type, instead of reading cards.
		var master = CardMaster.GetInstance(useType);
		if (master == null)
		{
			return 0;
		}
		// Every owned id is looked up in the master, and its count is added when the base id
		// matches. Example: 2 normal and 1 premium copy of the same base give 3.
		return ClonePossessionCardDictionary(isIncludingSpotCard)
			.Where(pair => master.GetCardParameterFromId(pair.Key).BaseCardId == baseCardId)
			.Sum(pair => pair.Value);
	}

	public List<int> GetPossessionCardIdList()
	{
		// Ids with a count of 0 or less are left out.
		return _userOwnCardData.Where(pair => pair.Value > 0).Select(pair => pair.Key).ToList();
	}

	/// <summary>
	/// ログイン時にカードの新着表示を消す
	/// </summary>
	public void InitAllCard()
	{
		_newCardIds.Clear();
	}

	public bool IsNewCard(int cardId)
	{
		return _newCardIds.Contains(cardId);
	}

	/// <summary>
	/// Adding an id already in the set, or removing one that is not there, changes nothing.
	/// </summary>
	public void SetIsNewCard(int cardId, bool isNew)
	{
		if (isNew)
		{
			_newCardIds.Add(cardId);
		}
		else
		{
			_newCardIds.Remove(cardId);
		}
	}

	/// <summary>
	/// ロード時に取っておいた獲得スリーブをスリーブマスターに付ける
	/// </summary>
	public void InitAllSleeves()
	{
		// Nothing is done when the load data, its sleeve list or the sleeve manager is missing.
		var loadData = Data.Load.data;
		if (loadData == null || loadData.acquired_sleeve_list == null || Data.Master.SleeveMgr == null)
		{
			return;
		}
		foreach (long sleeveId in loadData.acquired_sleeve_list)
		{
			// Each sleeve is marked acquired and has its new flag cleared, in that order.
			Data.Master.SleeveMgr.Acquired(sleeveId);
			Data.Master.SleeveMgr.UnsetNew(sleeveId);
		}
	}

	/// <summary>
	/// メンテナンス中のカード (maintenance_card_list の card_id). The decks already held are
	/// checked again.
	/// </summary>
	public void SetMaintenanceCardIds(JsonData maintenanceCardList)
	{
		// Cleared first, so the list replaces the old set rather than adding to it; a null list
		// leaves no maintenance cards.
		_maintenanceCardIds.Clear();
		if (maintenanceCardList != null)
		{
			for (int i = 0; i < maintenanceCardList.Count; i++)
			{
				var item = maintenanceCardList[i];
				// An item may be an object with card_id or a bare number.
				_maintenanceCardIds.Add(item.IsObject ? item["card_id"].ToInt() : item.ToInt());
			}
		}
		// Every custom deck of every loaded format gets UpdateMaintenance after the set changes.
		foreach (var decks in _customDeckList.Values)
		{
			decks.ForEach(deck => deck.UpdateMaintenance());
		}
	}

	/// <summary>
	/// Works like the JSON overload, but takes plain card ids.
	/// </summary>
	public void SetMaintenanceCardIds(IEnumerable<int> cardIds)
	{
		_maintenanceCardIds.Clear();
		if (cardIds != null)
		{
			_maintenanceCardIds.UnionWith(cardIds);
		}
		foreach (var decks in _customDeckList.Values)
		{
			decks.ForEach(deck => deck.UpdateMaintenance());
		}
	}

	public bool IsMaintenanceCard(int cardId)
	{
		return _maintenanceCardIds.Contains(cardId);
	}

	#endregion

	#region デッキ

	/// <summary>
	/// サーバーのデッキ一覧 (user_deck の配列、またはそれを user_deck に持つもの) をフォーマットのデッキにする
	/// </summary>
	public void SetCustomDeck(JsonData userDeckList, bool isClear, Format format)
	{
		List<DeckData> decks;
		// A new list is made when the format has none yet or isClear is set; otherwise the decks
		// are added to the end of the existing list.
		if (!_customDeckList.TryGetValue(format, out decks) || isClear)
		{
			decks = new List<DeckData>();
			_customDeckList[format] = decks;
		}
		// The clear above has already happened, so SetCustomDeck(null, true, format) empties that
		// format.
		if (userDeckList == null)
		{
			return;
		}
		// Takes either the bare array or an object that holds it under user_deck.
		if (userDeckList.IsObject && userDeckList.Keys.Contains("user_deck"))
		{
			userDeckList = userDeckList["user_deck"];
		}
		for (int i = 0; i < userDeckList.Count; i++)
		{
			var deck = new DeckData(format, false);
			deck.Initialize(userDeckList[i]);
			decks.Add(deck);
		}
	}

	public List<DeckData> GetDeckList(Format format)
	{
		List<DeckData> decks;
		// The empty list for a format with no entry is not stored, so adding to it adds no deck.
		return _customDeckList.TryGetValue(format, out decks) ? decks : new List<DeckData>();
	}

	public int GetCustomDeckNum(Format format)
	{
		return GetDeckList(format).Count;
	}

	public int GetCustomDeckNumCurrentFormat()
	{
		return GetCustomDeckNum(Data.CurrentFormat);
	}

	public DeckData GetCustomDeck_UsingOffset(Format format, int offset)
	{
		// Throws for an offset outside 0 to count-1, and for any offset when the format has no
		// decks.
		return GetDeckList(format)[offset];
	}

	/// <summary>
	/// Null when the format has no deck with that id.
	/// </summary>
	public DeckData GetCustomDeck_UsingDeckId(int deckId, Format format)
	{
		// Gives the first deck with the id.
		return GetDeckList(format).Find(deck => deck.GetDeckID() == deckId);
	}

	public bool HasCustomDeckById(Format format, int deckId)
	{
		return GetCustomDeck_UsingDeckId(deckId, format) != null;
	}

	public Dictionary<int, DeckData> GetDefaultDeckList()
	{
		return m_DefaultDeckDataDict;
	}

	/// <summary>
	/// クラス毎のデフォルトデッキのカード
	/// </summary>
	public void SetDefaultCachedDeckList(IDictionary<int, IList<int>> defaultCachedDeckList)
	{
		_defaultCachedDeckList = defaultCachedDeckList;
	}

	public IList<int> GetDefaultCachedDeck(int classId)
	{
		IList<int> cards;
		// Null for a class with no cached deck.
		return _defaultCachedDeckList.TryGetValue(classId, out cards) ? cards : null;
	}

	/// <summary>
	/// フォーマットのデッキの最大数
	/// </summary>
	public void SetDeckMaxCount(int count, bool isBattleDeck)
	{
		if (isBattleDeck)
		{
			_battleDeckMaxCount = count;
		}
		else
		{
			// Counts for a non-battle deck go under the current format, so Data.CurrentFormat must
			// be set before this call.
			_deckMaxCount[Data.CurrentFormat] = count;
		}
	}

	public int GetBattleDeckMaxCount()
	{
		return _battleDeckMaxCount;
	}

	public int GetSelectDeckId() { return _selectDeckId; }
	public void SetSelectDeckId(int deckId) { _selectDeckId = deckId; }
	public bool GetSelectDefDeck() { return _selectDefDeck; }
	public void SetSelectDefDeck(bool isDefaultDeck) { _selectDefDeck = isDefaultDeck; }
	public Format GetSelectDeckFormat() { return _selectDeckFormat; }
	public void SetSelectDeckFormat(Format format) { _selectDeckFormat = format; }

	/// <summary>
	/// 選んだデッキがカードのない (空の) デッキか
	/// </summary>
	public bool IsSelectEmptyDeck()
	{
		// A default deck never counts as empty; a custom deck counts as empty when it is not found
		// or has no cards.
		if (_selectDefDeck)
		{
			return false;
		}
		var deck = GetCustomDeck_UsingDeckId(_selectDeckId, _selectDeckFormat);
		return deck == null || deck.IsNoCard();
	}

	public void SetCurrentDeckData(IEnumerable<int> cardIds)
	{
		_currentDeckData = new List<int>(cardIds);
	}

	public List<int> GetCurrentDeckData()
	{
		return _currentDeckData;
	}

	public void SetCurrentEnemyDeckData(IEnumerable<int> cardIds)
	{
		_currentEnemyDeckData = new List<int>(cardIds);
	}

	public List<int> GetCurrentEnemyDeckData()
	{
		return _currentEnemyDeckData;
	}

	/// <summary>
	/// 次のバトルの自分の側を決める (デッキとリーダー)
	/// </summary>
	public void Load()
	{
		// Refreshes only the cached player leader from _playerCharaId.
		_playerCharaData = GetCharaPrmByCharaId(_playerCharaId);
	}

	/// <summary>
	/// 次のバトルの相手の側を決める
	/// </summary>
	public void LoadEnemy()
	{
		LoadEnemyClassData();
	}

	public void LoadEnemyClassData()
	{
		// Refreshes the cached enemy leader from _enemyCharaId.
		_enemyCharaData = GetCharaPrmByCharaId(_enemyCharaId);
	}

	#endregion

	#region 敵AI

	/// <summary>
	/// AIのデッキと設定を敵にする. The enemy deck is the AI deck's cards when that deck is loaded.
	/// </summary>
	public void SetCurrentEnemyDeckDataFromAIDeck(int classId, int difficulty, int logicLevel, int maxLife, int deckId, int styleId, int emoteId, bool isForce)
	{
		m_EnemyAIDifficulty = difficulty;
		m_EnemyAILogicLevel = logicLevel;
		m_EnemyAIMaxLife = maxLife;
		m_EnemyAIDeckId = deckId;
		m_EnemyAIStyleId = styleId;
		m_EnemyAIEmoteId = emoteId;
		m_EnemyAIUseInnerEmote = isForce;
		// Example: with a class 2 enemy leader and classId 3, _enemyCharaId becomes class 3's
		// first leader in the master. A classId of 0 keeps the current leader.
		if (classId != 0 && (_enemyCharaData == null || _enemyCharaData.class_id != classId))
		{
			var chara = GetDefaultCharaPrm(classId);
			if (chara != null)
			{
				_enemyCharaId = chara.chara_id;
			}
		}

		if (Data.Master.AIDeckFileNameList != null)
		{
			// The deck is searched for as "ai/" plus deckId's file name. When there is no file
			// list or no deck is found, the enemy deck stays as it was.
			var aiDeck = m_AIDataLibrary.SearchDeckData("ai/" + Data.Master.AIDeckFileNameList.GetFileName(deckId));
			if (aiDeck != null)
			{
				// Takes the keys of CardDic, one list entry per key.
				_currentEnemyDeckData = new List<int>(aiDeck.CardDic.Keys);
			}
		}
	}

	/// <summary>
	/// ストーリーの敵AI (story AI setting) を敵にする
	/// </summary>
	public void SetStoryAILogicAndDeckData(int enemyClassId, int enemyAIId)
	{
		var setting = Data.Master.StoryAISettingList.GetSettingData(enemyAIId);
		// Story AIs always use difficulty 0 and a max life of 20. A setting for enemyAIId must
		// exist, because its fields are read without a check.
		SetCurrentEnemyDeckDataFromAIDeck(enemyClassId, 0, setting.LogicLevel, DEFAULT_MAX_LIFE, setting.DeckId, setting.StyleId, setting.EmoteId, setting.UseInnerEmote);
	}

	public void ClearSpecialBattleSettingInfo()
	{
		SpecialBattleSettingInfo = null;
	}

	public void SetStoryBgmID(int bgmId) { _storyBgmId = bgmId; }
	public int GetStoryBgmID() { return _storyBgmId; }
	public void SetStory3DFieldID(int fieldId) { _story3DFieldId = fieldId; }
	public int GetStory3DFieldID() { return _story3DFieldId; }

	#endregion

	#region リーダー・スリーブ

	public void SetPlayerCharaId(int charaId)
	{
		_playerCharaId = charaId;
		// The id and the cached leader are set together, so the two stay matched.
		_playerCharaData = GetCharaPrmByCharaId(charaId);
	}

	public int GetPlayerCharaId() { return _playerCharaId; }

	public void SetPlayerCharaIdBySkinId(int skinId)
	{
		// An unknown skin leaves the player's leader unchanged.
		var chara = GetCharaPrmBySkinId(skinId);
		if (chara != null)
		{
			SetPlayerCharaId(chara.chara_id);
		}
	}

	public void SetPlayerCharaIdByClassId(int classId, bool isLocalPlayerData = true)
	{
		// This call uses the class's chosen leader by default, while GetCharaPrmByClassId itself
		// defaults to the class's default leader.
		var chara = GetCharaPrmByClassId(classId, isLocalPlayerData);
		if (chara != null)
		{
			SetPlayerCharaId(chara.chara_id);
		}
	}

	public void SetEnemyCharaId(int charaId)
	{
		_enemyCharaId = charaId;
		_enemyCharaData = GetCharaPrmByCharaId(charaId);
	}

	public int GetEnemyCharaId() { return _enemyCharaId; }

	public ClassCharacterMasterData GetPlayerCharaData()
	{
		// Looks the leader up in the master when nothing is cached, and gives null when no
		// character has the id.
		return _playerCharaData ?? GetCharaPrmByCharaId(_playerCharaId);
	}

	public ClassCharacterMasterData GetEnemyCharaData()
	{
		return _enemyCharaData ?? GetCharaPrmByCharaId(_enemyCharaId);
	}

	public int GetPlayerClassId()
	{
		var chara = GetPlayerCharaData();
		// 0 when there is no leader; the skin getters below do the same.
		return chara != null ? chara.class_id : 0;
	}

	public int GetEnemyClassId()
	{
		var chara = GetEnemyCharaData();
		return chara != null ? chara.class_id : 0;
	}

	public int GetPlayerSkinId()
	{
		var chara = GetPlayerCharaData();
		return chara != null ? chara.skin_id : 0;
	}

	public int GetEnemySkinId()
	{
		var chara = GetEnemyCharaData();
		return chara != null ? chara.skin_id : 0;
	}

	public void SetPlayerSleeveId(long sleeveId) { _playerSleeveId = sleeveId; }
	public long GetPlayerSleeveId() { return _playerSleeveId; }
	public void SetEnemySleeveId(long sleeveId) { _enemySleeveId = sleeveId; }
	public long GetEnemySleeveId() { return _enemySleeveId; }

	/// <summary>
	/// ボイスの差し替えID (空ならリーダーのスキンのボイス)
	/// </summary>
	public void SetPlayerEmotionId(string emotionId) { _playerEmotionId = emotionId ?? string.Empty; }
	public string GetPlayerEmotionId() { return _playerEmotionId; }
	public void SetEnemyEmotionId(string emotionId) { _enemyEmotionId = emotionId ?? string.Empty; }
	public string GetEnemyEmotionId() { return _enemyEmotionId; }

	public Dictionary<ClassCharaPrm.EmotionType, Emotion> GetEmotionDataBySkinId(string skinId)
	{
		Dictionary<ClassCharaPrm.EmotionType, Emotion> emotions;
		// Looks up by skin id as text. An unknown key gives a new empty dictionary, not null.
		return Data.Master._emotionDic.TryGetValue(skinId, out emotions) ? emotions : new Dictionary<ClassCharaPrm.EmotionType, Emotion>();
	}

	public Dictionary<ClassCharaPrm.EmotionType, Emotion> GetPlayerEmotionData()
	{
		// An emotion id set for the player comes first; otherwise the skin id is used as text, so
		// skin 123 looks up "123".
		return GetEmotionDataBySkinId(string.IsNullOrEmpty(_playerEmotionId) ? GetPlayerSkinId().ToString() : _playerEmotionId);
	}

	public Dictionary<ClassCharaPrm.EmotionType, Emotion> GetEnemyEmotionData()
	{
		return GetEmotionDataBySkinId(string.IsNullOrEmpty(_enemyEmotionId) ? GetEnemySkinId().ToString() : _enemyEmotionId);
	}

	/// <summary>
	/// 敵のリーダーを反転して出すか (CharaSkillReverse: プレイヤーと同じスキンのときON)
	/// </summary>
	public int GetEnemyBattleSkillReverse()
	{
		// Example: when both leaders use the same skin, the result is ON; when the skins differ,
		// it is OFF.
		return GetEnemySkinId() == GetPlayerSkinId() ? CharaSkillReverse.ON : CharaSkillReverse.OFF;
	}

	/// <summary>
	/// 次のバトルの相手の情報を消す
	/// </summary>
	public void ResetEnemyData()
	{
		// Resets only the enemy side; the battle type, the player data and
		// SpecialBattleSettingInfo stay as they are.
		_enemyCharaId = 0;
		_enemyCharaData = null;
		_enemySleeveId = DeckData.DEFAULT_SLEEVE_ID;
		_enemyEmotionId = string.Empty;
		_currentEnemyDeckData = new List<int>();
		m_EnemyAIDifficulty = m_EnemyAILogicLevel = m_EnemyAIMaxLife = 0;
		m_EnemyAIDeckId = m_EnemyAIStyleId = m_EnemyAIEmoteId = 0;
		m_EnemyAIUseInnerEmote = false;
	}

	#endregion

	#region クラス

	/// <summary>
	/// ユーザーのクラス情報 (user_class_list) とランクマッチ戦績 (user_rank_match_list)
	/// </summary>
	public void SetClassPrm(JsonData userClassList, JsonData userRankMatchList)
	{
		// The null check sits in the loop condition, so a null list simply skips its loop.
		for (int i = 0; userClassList != null && i < userClassList.Count; i++)
		{
			GetOrCreateClassPrm(userClassList[i]["class_id"].ToInt()).SetClassData(userClassList[i]);
		}
		for (int i = 0; userRankMatchList != null && i < userRankMatchList.Count; i++)
		{
			// The rank match data goes onto the same per-class entry as the class data, and the
			// entry is created if it is missing.
			GetOrCreateClassPrm(userRankMatchList[i]["class_id"].ToInt()).SetRankMatchData(userRankMatchList[i]);
		}
	}

	private ClassCharaPrm GetOrCreateClassPrm(int classId)
	{
		ClassCharaPrm prm;
		if (!_classPrmDict.TryGetValue(classId, out prm))
		{
			// Entries are created on first use and kept from then on.
			prm = new ClassCharaPrm(classId);
			_classPrmDict.Add(classId, prm);
		}
		return prm;
	}

	/// <summary>
	/// A class the server has not told about gets a fresh level 1 entry.
	/// </summary>
	public ClassCharaPrm GetClassPrm(int classId)
	{
		// Never null, because reading creates the entry; so the dictionary GetClassPrmDictionary
		// returns grows with each new class id read.
		return GetOrCreateClassPrm(classId);
	}

	public Dictionary<int, ClassCharaPrm> GetClassPrmDictionary()
	{
		return _classPrmDict;
	}

	public ClassCharacterMasterData GetCharaPrmByCharaId(int charaId)
	{
		// Gives the first match in the master, or null; the skin lookup below works the same way.
		return Data.Master.ClassCharacterList.Find(chara => chara.chara_id == charaId);
	}

	public ClassCharacterMasterData GetCharaPrmBySkinId(int skinId)
	{
		return Data.Master.ClassCharacterList.Find(chara => chara.skin_id == skinId);
	}

	/// <summary>
	/// クラスのリーダー. For the local player it is the leader chosen for the class, when one is;
	/// otherwise the class's default leader.
	/// </summary>
	public ClassCharacterMasterData GetCharaPrmByClassId(int classId, bool isLocalPlayerData = false)
	{
		ClassCharaPrm prm;
		// Uses the chosen leader only for the local player, when CurrentCharaId is not 0 and
		// exists in the master; otherwise falls back to the class's default leader.
		if (isLocalPlayerData && _classPrmDict.TryGetValue(classId, out prm) && prm.CurrentCharaId != 0)
		{
			var chara = GetCharaPrmByCharaId(prm.CurrentCharaId);
			if (chara != null)
			{
				return chara;
			}
		}
		return GetDefaultCharaPrm(classId);
	}

	/// <summary>
	/// クラスのデフォルトのリーダー (マスターで最初のもの)
	/// </summary>
	public static ClassCharacterMasterData GetDefaultCharaPrm(int classId)
	{
		// The first leader of the class in the master's order, or null.
		return Data.Master.ClassCharacterList.Find(chara => chara.class_id == classId);
	}

	/// <summary>
	/// クラス名 (ニュートラルはシステムテキスト)
	/// </summary>
	public static string GetClanName(int clan)
	{
		var chara = GetDefaultCharaPrm(clan);
		// Any class with no leader in the master gets the ClassName_00 text.
		return chara != null ? chara._className : Data.SystemText.Get("ClassName_00");
	}

	public string GetClanNameByKey(int clan)
	{
		return GetClanName(clan);
	}

	/// <summary>
	/// タイプ名
	/// </summary>
	public static string GetTribeNameByKey(int tribe)
	{
		// Padded to two digits, so tribe 5 reads Tribe_05.
		return Data.SystemText.Get("Tribe_" + tribe.ToString("00"));
	}

	#endregion
}
