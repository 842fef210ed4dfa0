using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using Wizard.Scripts.UI.Maintenance;

namespace Wizard
{
	/// <summary>
	/// カードマスター
	/// One master for each use: the default one, and the one of the pre-rotation format when the
	/// server sends it (the default cards stand for it otherwise). The card_master of the server's
	/// load answer is either a list of cards (the default master only) or an object whose
	/// "default" and "pre_rotation" keys hold the lists.
	/// </summary>
	public class CardMaster
	{
		public enum UseType
		{
			Default,
			PreRotation,
		}

		private const string KEY_DEFAULT = "default";
		private const string KEY_PRE_ROTATION = "pre_rotation";

		private static readonly Dictionary<UseType, CardMaster> _instances = new Dictionary<UseType, CardMaster>();

		private static readonly HashSet<int> _mutationBaseCardIds = new HashSet<int>();

		/// <summary>
		/// バトルで使うカードマスター
		/// </summary>
		public static UseType BatttleCardMasterUseType { get; private set; }

		private readonly Dictionary<int, CardParameter> _parameters = new Dictionary<int, CardParameter>();

		private readonly List<int> _cardIds = new List<int>();

		private CardMaster(JsonData cardList)
		{
			for (int i = 0; i < cardList.Count; i++)
			{
				var parameter = new CardParameter(cardList[i]);
				// A card id listed twice keeps its last row.
				if (!_parameters.ContainsKey(parameter.CardId))
				{
					_cardIds.Add(parameter.CardId);
				}
				_parameters[parameter.CardId] = parameter;
				if (cardList[i].IsObject && cardList[i].Keys.Contains("is_mutation") && cardList[i]["is_mutation"].ToInt() == 1)
				{
					_mutationBaseCardIds.Add(parameter.BaseCardId);
				}
			}
		}

		/// <summary>
		/// Null until a card master has been parsed.
		/// </summary>
		public static CardMaster GetInstance(UseType useType = UseType.Default)
		{
			CardMaster master;
			return _instances.TryGetValue(useType, out master) ? master : null;
		}

		public static CardMaster GetInstanceForBattle()
		{
			return GetInstance(BatttleCardMasterUseType);
		}

		public static void SetBattleCardMasterUseType(UseType useType)
		{
			BatttleCardMasterUseType = useType;
		}

		/// <summary>
		/// 別イラスト (ミューテーション) のカードか
		/// </summary>
		public static bool IsMutationCardCheck(int baseCardId)
		{
			return _mutationBaseCardIds.Contains(baseCardId);
		}

		/// <summary>
		/// ロード応答のカードマスターを読み込む
		/// A master sent by the server is read and kept in the local file with its hash. When the
		/// server sent none (the local hash was current), the kept one is read, and before any was
		/// kept, the one shipped with the program. onFinish is called once the masters are set.
		/// </summary>
		public static void ParseCardMaster(LoadTask.ResponceCardMasterData data, Action onFinish)
		{
			if (data != null && data.CardMasterJson != null)
			{
				CardMasterLocalFileUtility.SaveCardMaster(data.CardMasterHash, data.CardMasterJson.ToJson());
				SetCardMaster(data.CardMasterJson);
			}
			else
			{
				string json = CardMasterLocalFileUtility.LoadCardMaster();
				if (json != null)
				{
					SetCardMaster(JsonMapper.ToObject(json));
				}
				else
				{
					var bundled = new LoadTask.ResponceCardMasterData(JsonMapper.ToObject(File.ReadAllText(CardMasterLocalFileUtility.BundledCardMasterPath)));
					SetCardMaster(bundled.CardMasterJson);
				}
			}

			if (onFinish != null)
			{
				onFinish();
			}
		}

		private static void SetCardMaster(JsonData cardMasterJson)
		{
			_instances.Clear();
			_mutationBaseCardIds.Clear();
			if (cardMasterJson.IsArray)
			{
				_instances[UseType.Default] = new CardMaster(cardMasterJson);
				_instances[UseType.PreRotation] = _instances[UseType.Default];
				return;
			}

			_instances[UseType.Default] = new CardMaster(cardMasterJson[KEY_DEFAULT]);
			_instances[UseType.PreRotation] = cardMasterJson.Keys.Contains(KEY_PRE_ROTATION)
				? new CardMaster(cardMasterJson[KEY_PRE_ROTATION])
				: _instances[UseType.Default];
		}

		/// <summary>
		/// An id this master does not hold gives an empty parameter with that id (CardName empty).
		/// </summary>
		public CardParameter GetCardParameterFromId(int cardId)
		{
			CardParameter parameter;
			return _parameters.TryGetValue(cardId, out parameter) ? parameter : new CardParameter(cardId);
		}

		public bool CardExists(int cardId)
		{
			return _parameters.ContainsKey(cardId);
		}

		/// <summary>
		/// マスターの並び順の全カードID (新しいリスト)
		/// </summary>
		public List<int> GetAllCardIds()
		{
			return new List<int>(_cardIds);
		}

		public List<CardParameter> GetAllParameters()
		{
			return _cardIds.ConvertAll(id => _parameters[id]);
		}
	}
}
