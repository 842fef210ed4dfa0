using System.Collections.Generic;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// デッキ1つ分のデータ
	/// A deck as the server sends it (deck_no, deck_name, class_id, sleeve_id, leader_skin_id,
	/// card_id_array, is_complete_deck). A deck can be used when it is complete, holds no card
	/// under maintenance and no card its format leaves out.
	/// </summary>
	public class DeckData
	{
		/// <summary>
		/// デッキの最大枚数
		/// </summary>
		public const int DECK_CARD_NUM = 40;

		/// <summary>
		/// 初期スリーブ
		/// </summary>
		public const long DEFAULT_SLEEVE_ID = 3000011L;

		private int _deckId;
		private string _deckName = string.Empty;
		private int _classId;
		private long _sleeveId = DEFAULT_SLEEVE_ID;
		private int _skinId;
		private List<int> _cardIdList = new List<int>();
		private bool _isComplete;
		private bool _isDefaultDeck;

		public Format Format { get; private set; }

		/// <summary>
		/// ストーリーの構築済みデッキか
		/// </summary>
		public bool IsPreBuildDeck { get; private set; }

		/// <summary>
		/// メンテナンス中のカードを含むか
		/// </summary>
		public bool IsMaintenanceDeck { get; set; }

		/// <summary>
		/// デッキのフォーマットで使えないカードを含むか. In Rotation, every card must be of the basic set
		/// or of the rotation card sets of the load answer (no check before that list is loaded).
		/// </summary>
		public bool IsFormatRestrictError
		{
			get
			{
				if (Format != Format.Rotation || Data.Load.data == null || Data.Load.data.RotationCardSetList == null
					|| Data.Load.data.RotationCardSetList.Count == 0)
				{
					return false;
				}
				var master = CardMaster.GetInstance(CardMaster.UseType.Default);
				if (master == null)
				{
					return false;
				}
				return _cardIdList.Exists(id => !master.GetCardParameterFromId(id).IsAvailableFormat(Format.Rotation));
			}
		}

		/// <summary>
		/// バトルで使えるか
		/// </summary>
		public bool IsUsable
		{
			get { return !IsMaintenanceDeck && !IsFormatRestrictError && _isComplete; }
		}

		public DeckData(Format format, bool isPreBuildDeck)
		{
			Format = format;
			IsPreBuildDeck = isPreBuildDeck;
		}

		/// <summary>
		/// サーバーのデッキ情報で初期化する. Missing keys keep their current value.
		/// </summary>
		public void Initialize(JsonData data)
		{
			var keys = data.Keys;
			if (keys.Contains("deck_no")) { _deckId = data["deck_no"].ToInt(); }
			if (keys.Contains("deck_name") && data["deck_name"] != null) { _deckName = data["deck_name"].ToString(); }
			if (keys.Contains("class_id")) { _classId = data["class_id"].ToInt(); }
			if (keys.Contains("sleeve_id")) { _sleeveId = data["sleeve_id"].ToLong(); }
			if (keys.Contains("leader_skin_id")) { _skinId = data["leader_skin_id"].ToInt(); }
			if (keys.Contains("is_complete_deck")) { _isComplete = data["is_complete_deck"].ToInt() == 1; }
			if (keys.Contains("card_id_array") && data["card_id_array"] != null)
			{
				var cards = data["card_id_array"];
				_cardIdList = new List<int>(cards.Count);
				for (int i = 0; i < cards.Count; i++)
				{
					_cardIdList.Add(cards[i].ToInt());
				}
			}
			UpdateMaintenance();
		}

		/// <summary>
		/// メンテナンス中のカードを含むかを今のメンテナンス情報で決め直す
		/// </summary>
		public void UpdateMaintenance()
		{
			var gameMgr = GameMgr.GetIns();
			var dataMgr = gameMgr != null ? gameMgr.GetDataMgr() : null;
			IsMaintenanceDeck = dataMgr != null && _cardIdList.Exists(dataMgr.IsMaintenanceCard);
		}

		public int GetDeckID() { return _deckId; }
		public void SetDeckID(int deckId) { _deckId = deckId; }
		public string GetDeckName() { return _deckName; }
		public void SetDeckName(string deckName) { _deckName = deckName; }
		public int GetDeckClassID() { return _classId; }
		public void SetDeckClassID(int classId) { _classId = classId; }
		public long GetDeckSleeveID() { return _sleeveId; }
		public void SetDeckSleeveID(long sleeveId) { _sleeveId = sleeveId; }
		public bool GetDeckIsComplete() { return _isComplete; }
		public void SetDeckIsComplete(bool isComplete) { _isComplete = isComplete; }
		public bool IsDefaultDeck() { return _isDefaultDeck; }
		public void SetDeckIsDefaultDeck(bool isDefaultDeck) { _isDefaultDeck = isDefaultDeck; }

		public List<int> GetCardIdList() { return _cardIdList; }

		public void SetCardIdList(List<int> cardIdList)
		{
			_cardIdList = cardIdList ?? new List<int>();
		}

		public bool IsNoCard()
		{
			return _cardIdList.Count == 0;
		}

		/// <summary>
		/// ホーム等でデッキとして表示できるか (カードが入っている)
		/// </summary>
		public bool IsDisplayable()
		{
			return !IsNoCard();
		}

		/// <summary>
		/// 設定されたままのリーダースキンID (未設定は0)
		/// </summary>
		public int GetRawSkinId()
		{
			return _skinId;
		}

		public void SetSkinId(int skinId)
		{
			_skinId = skinId;
		}

		/// <summary>
		/// 表示に使うリーダースキンID. An unset skin, or the opponent's skin while the player chose to
		/// see opponents' default skins, gives the default skin of the deck's class.
		/// </summary>
		public int GetSkinId(bool isPlayer = true)
		{
			bool useDefault = _skinId == 0 || (!isPlayer && PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.SHOW_OPPONENT_DEFAULT_SKIN));
			if (!useDefault)
			{
				return _skinId;
			}
			var chara = DataMgr.GetDefaultCharaPrm(_classId);
			return chara != null ? chara.skin_id : _skinId;
		}
	}
}
