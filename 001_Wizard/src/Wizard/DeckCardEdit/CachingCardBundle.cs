/*
 * Keeps one card object per card ID and reuses it: GetOrCreate makes an object the first time an
 * ID is asked for, and later calls reuse it. _objectList is the current arrangement, with a count
 * per kind. CreateCards replaces the arrangement, Add and Remove change one card at a time, and
 * the filter only decides which arranged objects are active. Objects leaving the arrangement are
 * hidden, not destroyed; only DestroyAll removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.DeckCardEdit
{
	/// <summary>
	/// カードのオブジェクトをIDごとに作って使い回す束。一覧のページやデッキ(選択枠)に使う。
	/// 種類ごとに並べている枚数を持ち、絞り込みで見せる種類を選べる。
	/// </summary>
	public class CachingCardBundle
	{
		private const float ROTATE_TIME = 0.3f;

		private CardCreator _creator;
		private readonly Transform _parent;
		private readonly UITexture _sleeveOriginal;
		private readonly float _scale;
		private readonly bool _isShowNum;
		private readonly IFormatBehavior _formatBehavior;
		/// <summary>
		/// Every object ever created, by card ID. Entries stay after a kind leaves the arrangement,
		/// so it can be shown again without being rebuilt.
		/// </summary>
		private readonly Dictionary<int, CardObject> _cache = new Dictionary<int, CardObject>();
		private List<CardObject> _objectList = new List<CardObject>();
		/// <summary>
		/// Starts by passing every card; ApplyFilter replaces it.
		/// </summary>
		private Func<CardObject, bool> _filter = card => true;
		private float _rotateEndTime;

		/// <summary>カードのオブジェクトを作った時</summary>
		public event Action<CardObject> OnCreateCard;

		public CachingCardBundle(CardCreator creator, Transform parent, UITexture sleeveOriginal, float scale, bool isShowNum, IFormatBehavior formatBehavior)
		{
			_creator = creator;
			_parent = parent;
			_sleeveOriginal = sleeveOriginal;
			_scale = scale;
			_isShowNum = isShowNum;
			_formatBehavior = formatBehavior;
		}

		/// <summary>並べているカード(絞り込み後、並び順)</summary>
		public List<CardObject> ObjectList
		{
			// A new list on each read, in arrangement order, with filtered-out kinds left out.
			// Indexes here can differ from those in CardList.
			get { return _objectList.Where(_filter).ToList(); }
		}

		/// <summary>並べているカード(絞り込み無し)</summary>
		public List<CardObject> CardList
		{
			get { return _objectList; }
		}

		public int CountKind
		{
			get { return ObjectList.Count; }
		}

		public int CountKindNoFilter
		{
			get { return _objectList.Count; }
		}

		/// <summary>並べている枚数の合計</summary>
		public int CountSum
		{
			get { return _objectList.Sum(card => card.TotalCardNum); }
		}

		/// <summary>カードIDごとの並べている枚数</summary>
		public Dictionary<int, int> DictCardIdNum
		{
			get { return _objectList.ToDictionary(card => card.ids, card => card.TotalCardNum); }
		}

		public CardObject FindWithID(int cardId)
		{
			return _objectList.Find(card => card.ids == cardId);
		}

		public CardObject FindWithIndex(int index)
		{
			List<CardObject> list = ObjectList;
			return index >= 0 && index < list.Count ? list[index] : null;
		}

		/// <summary>カードの作り方を作り直す(カードの見た目の設定が変わった時)</summary>
		public void UpdateCardCreator()
		{
			_creator = new CardCreator();
		}

		private CardObject GetOrCreate(int cardId, List<CardObject> created)
		{
			CardObject card;
			// Cached objects are returned as they are, keeping their count and active state.
			if (_cache.TryGetValue(cardId, out card))
			{
				return card;
			}
			GameObject obj = NGUITools.AddChild(_parent.gameObject);
			obj.name = cardId.ToString();
			obj.transform.localScale = Vector3.one * _scale;
			CardListTemplate template = obj.AddComponent<CardListTemplate>();
			template.SetId(cardId);
			if (!_isShowNum)
			{
				template.HideNum();
			}
			if (_sleeveOriginal != null)
			{
				UITexture sleeve = NGUITools.AddChild(obj).AddComponent<UITexture>();
				sleeve.mainTexture = _sleeveOriginal.mainTexture;
			}
			card = new CardObject(cardId, obj);
			_cache.Add(cardId, card);
			// Only newly made objects go into created, so callers can tell which ones are new.
			created.Add(card);
			if (OnCreateCard != null)
			{
				OnCreateCard(card);
			}
			return card;
		}

		/// <summary>idのカードのオブジェクトを先に作っておく。作ったものを渡してonLoadedを呼ぶ</summary>
		public void Load(List<int> cardIds, bool isShow, Action<List<CardObject>> onLoaded)
		{
			var created = new List<CardObject>();
			foreach (int cardId in cardIds)
			{
				// Already cached IDs are only shown or hidden. onLoaded receives just the objects
				// made in this call, and the arrangement is left unchanged.
				GetOrCreate(cardId, created).CardObj.SetActive(isShow);
			}
			if (onLoaded != null)
			{
				onLoaded(created);
			}
		}

		/// <summary>idの順にカードを並べる(それ以外は隠す)。スリーブを付けたらonCreateSleeve、並べたらonCreated</summary>
		public void CreateCards(List<int> cardIds, bool isShow, bool isResetNum, Action onCreateSleeve, Action onCreated)
		{
			var created = new List<CardObject>();
			// The old arrangement is hidden first, so kinds missing from cardIds stay hidden while
			// the kept ones are shown again below.
			foreach (CardObject card in _objectList)
			{
				card.CardObj.SetActive(false);
			}
			_objectList = cardIds.Select(id => GetOrCreate(id, created)).ToList();
			foreach (CardObject card in _objectList)
			{
				card.CardObj.SetActive(isShow);
				if (isResetNum)
				{
					card.TotalCardNum = 0;
				}
			}
			if (onCreateSleeve != null)
			{
				onCreateSleeve();
			}
			if (onCreated != null)
			{
				onCreated();
			}
		}

		/// <summary>カードを1枚加える。その種類の並び位置を返す</summary>
		public int Add(int cardId)
		{
			CardObject card = FindWithID(cardId);
			if (card == null)
			{
				card = GetOrCreate(cardId, new List<CardObject>());
				_objectList.Add(card);
				// Keeps the arrangement sorted by cost, then by card ID, so a new kind lands at
				// its sorted place; for example, adding a cost 2 card to cards of cost 1 and 3
				// puts it at index 1.
				_objectList = _objectList.OrderBy(c => CardMaster.GetInstance(_formatBehavior.CardMasterUseType).GetCardParameterFromId(c.ids).Cost).ThenBy(c => c.ids).ToList();
				// A new kind is shown only if it passes the current filter.
				card.CardObj.SetActive(_filter(card));
				RotateIn(card);
			}
			card.TotalCardNum++;
			card.CardObj.GetComponent<CardListTemplate>().SetNum(card.TotalCardNum);
			// The index is taken from the unfiltered arrangement.
			return _objectList.IndexOf(card);
		}

		/// <summary>カードを1枚外す。無くなった種類は並びから外す。外した種類の並び位置を返す(無ければ-1)</summary>
		public int Remove(int cardId)
		{
			CardObject card = FindWithID(cardId);
			if (card == null)
			{
				return -1;
			}
			// Taken before removal, so the caller still gets the kind's old place when its last
			// card leaves.
			int index = _objectList.IndexOf(card);
			card.TotalCardNum--;
			card.CardObj.GetComponent<CardListTemplate>().SetNum(card.TotalCardNum);
			if (card.TotalCardNum <= 0)
			{
				_objectList.Remove(card);
				card.CardObj.SetActive(false);
			}
			return index;
		}

		/// <summary>並べる時に裏から表へ回す</summary>
		private void RotateIn(CardObject card)
		{
			iTween.RotateFrom(card.CardObj, iTween.Hash("y", 180f, "time", ROTATE_TIME, "islocal", true));
			// Each rotation moves the end time, so IsEndRotateAnimation waits for the latest one.
			_rotateEndTime = Time.time + ROTATE_TIME;
		}

		/// <summary>並べた時の回転が終わったか</summary>
		public bool IsEndRotateAnimation()
		{
			return Time.time >= _rotateEndTime;
		}

		/// <summary>条件に合うカードだけを見せる</summary>
		public void ApplyFilter(UIBase_CardManager.FilterParameter filter)
		{
			_filter = card =>
			{
				// An empty or null word shows every kind.
				if (string.IsNullOrEmpty(filter.Word))
				{
					return true;
				}
				CardParameter param = CardMaster.GetInstance(_formatBehavior.CardMasterUseType).GetCardParameterFromId(card.ids);
				// A case-sensitive substring match on the card name; a card without a name never
				// matches a non-empty word.
				return (param.CardName ?? string.Empty).Contains(filter.Word);
			};
			foreach (CardObject card in _objectList)
			{
				card.CardObj.SetActive(_filter(card));
			}
		}

		/// <summary>作ったカードを全て消す</summary>
		public void DestroyAll()
		{
			foreach (CardObject card in _cache.Values)
			{
				// Objects already destroyed elsewhere compare equal to null in Unity and are
				// skipped.
				if (card.CardObj != null)
				{
					UnityEngine.Object.Destroy(card.CardObj);
				}
			}
			_cache.Clear();
			_objectList.Clear();
		}
	}
}
