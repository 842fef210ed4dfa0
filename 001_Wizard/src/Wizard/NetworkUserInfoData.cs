using System;
using System.Collections.Generic;

namespace Wizard
{
	/// <summary>
	/// Both players of a network battle as the node server (or a replay, a recovery, a watched
	/// room) describes them: the info dictionaries (viewerId, userName, classId, charaId,
	/// sleeveId, rank, degreeId, emblemId, country_code, isOfficial, battlePoint, masterPoint,
	/// isMasterRank, fieldId, seed), the decks, who goes first (TurnState 0: this player), and the
	/// info each side sends at the battle's start.
	/// </summary>
	public class NetworkUserInfoData
	{
		private class PlayerInfo
		{
			public int viewerId;
			public string name = string.Empty;
			public int classId;
			public int charaId;
			public long sleeveId;
			public int rank;
			public int degreeId;
			public long emblemId;
			public string countryCode = string.Empty;
			public bool isOfficialUser;
			public int battlePoint;
			public int masterPoint;
			public bool isMasterRank;
			public List<CardDataModel> deck = new List<CardDataModel>();
		}

		private PlayerInfo _self = new PlayerInfo();
		private PlayerInfo _oppo = new PlayerInfo();
		private int _fieldId;
		private int _randomSeed;

		//先攻後攻(0:自分が先攻)
		public int TurnState;

		//バトル開始時に各自が送る情報
		public Dictionary<string, object> SelfBattleStartInfo { get; private set; }
		public Dictionary<string, object> OppoBattleStartInfo { get; private set; }

		//観戦時に分かる最初の手札
		public List<CardDataModel> _selfFirstCards = new List<CardDataModel>();
		public List<CardDataModel> _oppoFirstCards = new List<CardDataModel>();

		/// <summary>
		/// Forgets this player's info before a new match.
		/// </summary>
		public void InitializeSelfInfo()
		{
			_self = new PlayerInfo();
			SelfBattleStartInfo = null;
			OppoBattleStartInfo = null;
		}

		/// <summary>
		/// In a live battle the node server names this player with an id of the match, so the
		/// player keeps the viewer id they have; a watched room, a replay or a recovery names the
		/// players as they are (isWatchReplayRecovery).
		/// </summary>
		public void SetSelfInfo(Dictionary<string, object> info, bool isWatchReplayRecovery)
		{
			int viewerId = _self.viewerId;
			Read(info, _self);
			if (!isWatchReplayRecovery)
			{
				_self.viewerId = viewerId != 0 ? viewerId : Cute.Certification.ViewerId;
			}
		}

		public void SetOpponentInfo(Dictionary<string, object> info, bool isWatchReplayRecovery)
		{
			Read(info, _oppo);
		}

		public void SetNetworkSelfInfo(Dictionary<string, object> info)
		{
			SelfBattleStartInfo = info;
		}

		public void SetOpponentNetworkInfo(Dictionary<string, object> info)
		{
			OppoBattleStartInfo = info;
		}

		public void SetSelfDeck(List<object> deck)
		{
			_self.deck = ReadDeck(deck);
		}

		public void SetOppoDeck(List<object> deck)
		{
			_oppo.deck = ReadDeck(deck);
		}

		/// <summary>
		/// Puts the first cards that watching revealed in their places in both decks.
		/// </summary>
		public void ReplaceFirstCardData()
		{
			ReplaceCards(_self.deck, _selfFirstCards);
			ReplaceCards(_oppo.deck, _oppoFirstCards);
		}

		public int GetFieldId() { return _fieldId; }
		public int GetRandomSeed() { return _randomSeed; }

		public int GetSelfViewerId() { return _self.viewerId; }
		public string GetSelfName() { return _self.name; }
		public int GetSelfClassId() { return _self.classId; }
		public int GetSelfCharaId() { return _self.charaId; }
		public long GetSelfSleeveId() { return _self.sleeveId; }
		public int GetSelfRank() { return _self.rank; }
		public int GetSelfDegreeId() { return _self.degreeId; }
		public long GetSelfEmblemId() { return _self.emblemId; }
		public string GetSelfCountryCode() { return _self.countryCode; }
		public bool GetSelfIsOfficialUser() { return _self.isOfficialUser; }
		public int GetSelfBattlePoint() { return _self.battlePoint; }
		public List<CardDataModel> GetSelfDeck() { return _self.deck; }

		public string GetOpponentName() { return _oppo.name; }
		public int GetOpponentClassId() { return _oppo.classId; }
		public int GetOpponentCharaId() { return _oppo.charaId; }
		public long GetOpponentSleeveId() { return _oppo.sleeveId; }
		public int GetOpponentRank() { return _oppo.rank; }
		public int GetOpponentDegreeId() { return _oppo.degreeId; }
		public long GetOpponentEmblemId() { return _oppo.emblemId; }
		public string GetOpponentCountryCode() { return _oppo.countryCode; }
		public bool GetOpponentIsOfficialUser() { return _oppo.isOfficialUser; }
		public int GetOpponentBattlePoint() { return _oppo.battlePoint; }
		public int GetOpponentMasterPoint() { return _oppo.masterPoint; }
		public bool GetOpponentIsMasterRank() { return _oppo.isMasterRank; }
		public List<CardDataModel> GetOpponentDeck() { return _oppo.deck; }

		/// <summary>
		/// Only the keys that info holds change; the battle's field and seed are the same on both
		/// sides.
		/// </summary>
		private void Read(Dictionary<string, object> info, PlayerInfo player)
		{
			object value;
			if (info.TryGetValue("fieldId", out value)) _fieldId = Convert.ToInt32(value);
			if (info.TryGetValue("seed", out value)) _randomSeed = Convert.ToInt32(value);
			if (info.TryGetValue("viewerId", out value)) player.viewerId = Convert.ToInt32(value);
			if (info.TryGetValue("userName", out value)) player.name = Convert.ToString(value);
			if (info.TryGetValue("classId", out value)) player.classId = Convert.ToInt32(value);
			if (info.TryGetValue("charaId", out value)) player.charaId = Convert.ToInt32(value);
			if (info.TryGetValue("sleeveId", out value)) player.sleeveId = Convert.ToInt64(value);
			if (info.TryGetValue("rank", out value)) player.rank = Convert.ToInt32(value);
			if (info.TryGetValue("degreeId", out value)) player.degreeId = Convert.ToInt32(value);
			if (info.TryGetValue("emblemId", out value)) player.emblemId = Convert.ToInt64(value);
			if (info.TryGetValue("country_code", out value)) player.countryCode = Convert.ToString(value);
			if (info.TryGetValue("isOfficial", out value)) player.isOfficialUser = Convert.ToBoolean(value);
			if (info.TryGetValue("battlePoint", out value)) player.battlePoint = Convert.ToInt32(value);
			if (info.TryGetValue("masterPoint", out value)) player.masterPoint = Convert.ToInt32(value);
			if (info.TryGetValue("isMasterRank", out value)) player.isMasterRank = Convert.ToBoolean(value);
		}

		/// <summary>
		/// A deck is a list of cards, each {"idx", "cardId"}, or of card ids numbered in order.
		/// </summary>
		private static List<CardDataModel> ReadDeck(List<object> deck)
		{
			var cards = new List<CardDataModel>();
			for (int i = 0; i < deck.Count; i++)
			{
				var card = new CardDataModel();
				var entry = deck[i] as Dictionary<string, object>;
				if (entry != null)
				{
					card.Index = Convert.ToInt32(entry["idx"]);
					card.CardId = Convert.ToInt32(entry["cardId"]);
				}
				else
				{
					card.Index = i + 1;
					card.CardId = Convert.ToInt32(deck[i]);
				}
				cards.Add(card);
			}
			return cards;
		}

		private static void ReplaceCards(List<CardDataModel> deck, List<CardDataModel> firstCards)
		{
			foreach (CardDataModel first in firstCards)
			{
				CardDataModel card = deck.Find(c => c.Index == first.Index);
				if (card != null)
				{
					card.CardId = first.CardId;
				}
			}
		}
	}
}
