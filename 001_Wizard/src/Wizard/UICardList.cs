/*
 * Shows a deck's cards as scrolling rows, one row per distinct card id, with a count label on each
 * row and a "current/maximum" total. _cardIdList keeps one entry per added copy and _itemDict maps
 * each id to its row, so RemoveData clears both together, and Init calls it. SetDeck supplies the
 * deck whose copies are checked against the player's owned counts; the missing copies drive the
 * red rows and the red ether total. The blue, red and share buttons run only what callers
 * register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;
using Wizard.RoomMatch;

namespace Wizard
{
	/// <summary>
	/// デッキのカード一覧の窓。カードを1行ずつ(同じカードは枚数をまとめて)並べ、デッキ名、
	/// 枚数(今の枚数/上限)、クラス、フォーマットを出す。行を押すとカード詳細を開き、
	/// 閉じるボタンで閉じる。青・赤・共有のボタンは呼ぶ側が使うかどうかと処理を決める。
	/// </summary>
	public class UICardList : MonoBehaviour
	{
		/// <summary>
		/// Total shown after the slash until SetMaxCardNum changes it, e.g. three cards added reads
		/// "3/40".
		/// </summary>
		private const int DEFAULT_MAX_CARD_NUM = 40;
		/// <summary>
		/// Appended to ResourceCardId to form the header image id in GetLoadFileList, e.g. resource
		/// id 123 becomes "1230".
		/// </summary>
		private const string HEADER_ID_SUFFIX = "0";

		[SerializeField] private UILabel _deckNameLabel;
		[SerializeField] private UILabel _cardNumLabel;
		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIGrid _grid;
		[SerializeField] private UIButton _closeButton;
		[SerializeField] private UIButton _blueButton;
		[SerializeField] private UIButton _redButton;
		[SerializeField] private UIButton _shareButton;
		[SerializeField] private GameObject _deckIntroductionObj;
		[SerializeField] private UILabel _shortageRedEtherLabel;

		/// <summary>カードの読み込みが終わったか(呼ぶ側が立てる)</summary>
		[NonSerialized] public bool _loadingEnd = true;

		public Action OnCardDetailOpen;
		public Action OnCardDetailClose;
		public GenerateDeckCodeTask.SubmitDeckType SubmitDeckType;

		/// <summary>
		/// Duplicates are kept on purpose: a card's copy count is how many times its id appears
		/// here, and the share and shortage code read it the same way.
		/// </summary>
		private readonly List<int> _cardIdList = new List<int>();
		private readonly Dictionary<int, GameObject> _itemDict = new Dictionary<int, GameObject>();
		private Action _onClose;
		/// <summary>
		/// The blue and red listeners read these fields when clicked, so a later setter call
		/// changes what a click runs without registering the listener again.
		/// </summary>
		private Action _onClickBlueButton;
		private Action _onClickRedButton;
		private int _maxCardNum = DEFAULT_MAX_CARD_NUM;
		private CardBasePrm.ClanType _clan;
		private Format _format = Format.Rotation;
		private ConventionDeckList _conventionDeckList;
		private DeckData _deck;
		/// <summary>
		/// Set by SetShortageCardVisible and read by UpdateShortageRedEther, so set it first for
		/// the ether label to appear.
		/// </summary>
		private bool _isShortageCardVisible;

		/// <summary>行を押した時に開くカード詳細</summary>
		public CardDetailUI CardDetail { get; private set; }

		/// <summary>持っていないカードがあり、足りない分の表示ができるか</summary>
		public bool IsEnableShortageCardVisible
		{
			get { return _deck != null && GetShortageCardIdList().Count > 0; }
		}

		private void Awake()
		{
			// Only _grid is tested: when it is unset, a bare scroll view, grid, labels and buttons
			// are all built as children, replacing every listed field, so later calls always have
			// objects to work on.
			if (_grid == null)
			{
				_scrollView = NGUITools.AddChild(gameObject).AddComponent<UIScrollView>();
				_grid = NGUITools.AddChild(_scrollView.gameObject).AddComponent<UIGrid>();
				_deckNameLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_cardNumLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_shortageRedEtherLabel = NGUITools.AddChild(gameObject).AddComponent<UILabel>();
				_closeButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
				_blueButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
				_redButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
				_shareButton = NGUITools.AddChild(gameObject).AddComponent<UIButton>();
				_deckIntroductionObj = NGUITools.AddChild(gameObject);
			}
			EventDelegate.Add(_closeButton.onClick, OnClickClose);
			EventDelegate.Add(_blueButton.onClick, () => _onClickBlueButton.Call());
			EventDelegate.Add(_redButton.onClick, () => _onClickRedButton.Call());
			EventDelegate.Add(_shareButton.onClick, OnClickShare);
			_blueButton.gameObject.SetActive(false);
			_redButton.gameObject.SetActive(false);
			_deckIntroductionObj.SetActive(false);
		}

		/// <summary>
		/// 一覧を置く親、カード詳細、デッキ名、閉じた時の処理、詳細を出すレイヤー、
		/// アバターを置き換えるか、クラス、表示の深さを設定する。
		/// </summary>
		public void Init(GameObject parent, CardDetailUI cardDetail, string deckName, Action onClose, string detailLayerName, bool isReplaceAvatar, CardBasePrm.ClanType? clan = null, int depth = 0)
		{
			transform.parent = parent.transform;
			transform.localPosition = Vector3.zero;
			transform.localScale = Vector3.one;
			CardDetail = cardDetail;
			_onClose = onClose;
			if (clan.HasValue)
			{
				_clan = clan.Value;
			}
			SetDeckName(deckName);
			// Includes inactive panels and adds to their current depth, so calling Init twice adds
			// the offset twice.
			foreach (UIPanel panel in GetComponentsInChildren<UIPanel>(true))
			{
				panel.depth += depth;
			}
			int layer = LayerMask.NameToLayer(detailLayerName);
			if (layer >= 0)
			{
				MotionUtils.SetLayerAll(gameObject, layer);
			}
			// Init ends by clearing earlier rows, so cards must be added after Init.
			RemoveData();
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public void SetDeckName(string deckName)
		{
			_deckNameLabel.text = deckName ?? string.Empty;
		}

		public void SetClan(CardBasePrm.ClanType clan)
		{
			_clan = clan;
		}

		public void SetFormat(Format format, ConventionDeckList conventionDeckList = null)
		{
			_format = format;
			_conventionDeckList = conventionDeckList;
		}

		public void SetDeck(DeckData deck)
		{
			_deck = deck;
			_clan = (CardBasePrm.ClanType)deck.GetDeckClassID();
			_format = deck.Format;
		}

		public void SetMaxCardNum(int maxCardNum)
		{
			_maxCardNum = maxCardNum;
			UpdateCardNumLabel();
		}

		/// <summary>カードを1枚加える。同じカードの行があれば枚数を増やす</summary>
		public void addScrollItem(int cardId)
		{
			_cardIdList.Add(cardId);
			GameObject item;
			if (!_itemDict.TryGetValue(cardId, out item))
			{
				item = NGUITools.AddChild(_grid.gameObject);
				item.name = cardId.ToString();
				NGUITools.AddChild(item).AddComponent<UILabel>();
				UIEventListener.Get(item).onClick = go => OpenCardDetail(go);
				_itemDict.Add(cardId, item);
			}
			// Counts copies by scanning the whole list, e.g. adding 5, 7, 5 leaves row 5 showing
			// "x2" and row 7 "x1".
			item.GetComponentInChildren<UILabel>().text = "x" + _cardIdList.Count(id => id == cardId);
			_grid.Reposition();
			UpdateCardNumLabel();
		}

		public int getCardNum()
		{
			return _cardIdList.Count;
		}

		/// <summary>並べたカードを全て外す</summary>
		public void RemoveData()
		{
			foreach (GameObject item in _itemDict.Values)
			{
				if (item != null)
				{
					Destroy(item);
				}
			}
			_itemDict.Clear();
			_cardIdList.Clear();
			UpdateCardNumLabel();
		}

		public void ResetScroll()
		{
			_scrollView.ResetPosition();
		}

		private void UpdateCardNumLabel()
		{
			_cardNumLabel.text = _cardIdList.Count + "/" + _maxCardNum;
		}

		/// <summary>カードの一覧の行に使う絵のパス(ヘッダー画像)</summary>
		public List<string> GetLoadFileList(List<int> cardIdList)
		{
			// One path per distinct card, in first-seen order, so a card added three times yields
			// one path.
			var pathList = new List<string>();
			CardMaster cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);
			foreach (int cardId in cardIdList.Distinct())
			{
				CardParameter param = cardMaster.GetCardParameterFromId(cardId);
				ResourcesManager.AssetLoadPathType type = param.CharType == CardBasePrm.CharaType.NORMAL
					? ResourcesManager.AssetLoadPathType.UnitHeader
					: ResourcesManager.AssetLoadPathType.OtherHeader;
				pathList.Add(Toolbox.ResourcesManager.GetAssetTypePath(param.ResourceCardId + HEADER_ID_SUFFIX, type, false));
			}
			return pathList;
		}

		private void OpenCardDetail(GameObject item)
		{
			// Returns when ShowCardDetail reports false, so OnCardDetailOpen runs only after the
			// detail has opened.
			if (CardDetail == null || !CardDetail.ShowCardDetail(item))
			{
				return;
			}
			OnCardDetailOpen.Call();
			// The detail's close handler is replaced only when one is set here; otherwise it is
			// left as it was.
			if (OnCardDetailClose != null)
			{
				CardDetail.OnClose = OnCardDetailClose;
			}
		}

		private void OnClickClose()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
			SetActive(false);
			_onClose.Call();
		}

		public void SetEnableBlueButton(bool isEnable, string label, Action onClick)
		{
			_blueButton.gameObject.SetActive(isEnable);
			SetButtonLabel(_blueButton, label);
			_onClickBlueButton = onClick;
		}

		public void SetEnableRedButton(bool isEnable)
		{
			_redButton.gameObject.SetActive(isEnable);
		}

		public void SetRedButtonOnClickCallBack(string label, Action onClick)
		{
			SetButtonLabel(_redButton, label);
			_onClickRedButton = onClick;
		}

		private static void SetButtonLabel(UIButton button, string label)
		{
			UILabel buttonLabel = button.GetComponentInChildren<UILabel>();
			if (buttonLabel == null)
			{
				buttonLabel = NGUITools.AddChild(button.gameObject).AddComponent<UILabel>();
			}
			buttonLabel.text = label;
		}

		/// <summary>デッキの共有(デッキコードの投稿)ボタンを使うか</summary>
		public void SetShareButtonUse(bool isUse)
		{
			_shareButton.gameObject.SetActive(isUse);
		}

		private void OnClickShare()
		{
			// The Twitter component is looked up at click time; with none in the scene the click
			// does nothing.
			Twitter twitter = FindObjectOfType<Twitter>();
			if (twitter != null)
			{
				// Sends one id per copy, duplicates included, with the current clan and
				// SubmitDeckType and an empty extra array.
				twitter.TweetDataFromPortal(_cardIdList.ToArray(), _clan, SubmitDeckType, new int[0]);
			}
		}

		/// <summary>デッキ紹介の表示</summary>
		public void SetEnableDeckIntroductionObj()
		{
			_deckIntroductionObj.SetActive(_deck != null);
		}

		/// <summary>持っていないカードの行に印を付けるか</summary>
		public void SetShortageCardVisible(bool isVisible)
		{
			_isShortageCardVisible = isVisible;
			// Rows whose id is short turn red while visible; all others, and every row when
			// hidden, go white. Only existing rows are coloured, so call again after adding cards.
			List<int> shortage = GetShortageCardIdList();
			foreach (KeyValuePair<int, GameObject> pair in _itemDict)
			{
				UIWidget widget = pair.Value.GetComponentInChildren<UILabel>();
				widget.color = isVisible && shortage.Contains(pair.Key) ? Color.red : Color.white;
			}
		}

		/// <summary>足りないカードを作るのに要るレッドエーテルを出す</summary>
		public void UpdateShortageRedEther()
		{
			CardMaster cardMaster = CardMaster.GetInstance(CardMaster.UseType.Default);
			int redEther = 0;
			// The shortage list repeats an id once per missing copy, so the cost counts per copy,
			// e.g. two missing copies of a 200-ether card add 400.
			foreach (int cardId in GetShortageCardIdList())
			{
				redEther += cardMaster.GetCardParameterFromId(cardId).UseRedEther;
			}
			_shortageRedEtherLabel.text = redEther.ToString();
			_shortageRedEtherLabel.gameObject.SetActive(_isShortageCardVisible && redEther > 0);
		}

		/// <summary>デッキの枚数に対して持っている枚数が足りないカード(足りない枚数だけ並ぶ)</summary>
		private List<int> GetShortageCardIdList()
		{
			var shortage = new List<int>();
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			// Three copies of id 5 with two owned give lack 1 and one entry; owning more than the
			// deck uses gives a negative lack, so the loop adds nothing.
			foreach (IGrouping<int, int> group in _cardIdList.GroupBy(id => id))
			{
				int lack = group.Count() - dataMgr.GetPossessionCardNum(group.Key, true);
				for (int i = 0; i < lack; i++)
				{
					shortage.Add(group.Key);
				}
			}
			return shortage;
		}
	}
}
