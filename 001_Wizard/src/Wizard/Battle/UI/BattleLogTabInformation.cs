/*
 * Builds an info list for the player or enemy side from the master BattleInfo rows. Each row's
 * condition is checked through the skill filter system against the chosen side, and each row that
 * passes shows its value resolved to an int. For the player side, one more item lists deck cards
 * that can summon themselves from the deck, grouped by base card id with counts and sorted by
 * cost. Show and every side switch rebuild the whole list, and _isPlayer decides which side each
 * step reads. SetUp must run before Show because it stores the log window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Wizard.Data;
using Wizard;

namespace Wizard.Battle.UI
{
	public class BattleLogTabInformation : MonoBehaviour
	{
		[SerializeField]
		private UIButton _playerButton;
		[SerializeField]
		private UIButton _enemyButton;
		[SerializeField]
		private UILabel _playerLabel;
		[SerializeField]
		private UILabel _enemyLabel;
		[SerializeField]
		private UITable _content;
		[SerializeField]
		private UIPanel _panel;
		[SerializeField]
		private UIScrollView _scrollview;

		private const string ITEM_PREFAB = "Prefab/UI/Log/BattleLogInfoItem";

		private UISprite _playerSprite;
		private UISprite _enemySprite;

		private BattleLogWindow _logWindow;

		/// <summary>
		/// AddItem and AddDeckSummonCards read this during each Build to decide which side they
		/// query.
		/// </summary>
		private bool _isPlayer = true;

		public UIPanel Panel => _panel;

		public void SetUp(BattleLogWindow logWindow)
		{
			_isPlayer = true;
			_logWindow = logWindow;
			var gameMgr = GameMgr.GetIns();
			_playerLabel.text =
				(!gameMgr.IsWatchBattle || gameMgr.IsReplayBattle) ? Data.SystemText.Get("BattleLog_0140") : Data.SystemText.Get("RoomBattle_0031");
			_enemyLabel.text =
				(!gameMgr.IsWatchBattle || gameMgr.IsReplayBattle) ? Data.SystemText.Get("BattleLog_0137") : Data.SystemText.Get("RoomBattle_0032");

			// The sound manager is fetched once and captured by both click handlers.
			var soundMgr = gameMgr.GetSoundMgr();

			this._playerSprite = this._playerButton.GetComponent<UISprite>();
			this._playerButton.onClick.Clear();
			this._playerButton.onClick.Add(new EventDelegate(delegate()
			{
				if (this._isPlayer) return;
				soundMgr.PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				this.ChangePlayer(true);
			}));

			this._enemySprite = this._enemyButton.GetComponent<UISprite> ();
			this._enemyButton.onClick.Clear ();
			this._enemyButton.onClick.Add (new EventDelegate (delegate() {
				if (!this._isPlayer) return;
				soundMgr.PlaySe(Se.TYPE.SYS_TOGGLE_ON);
				this.ChangePlayer (false);
			}));

			this._playerSprite.spriteName = this._playerButton.pressedSprite;
			this._playerButton.normalSprite = this._playerSprite.spriteName;
			this._enemySprite.spriteName = this._enemyButton.disabledSprite;
			this._enemyButton.normalSprite = this._enemySprite.spriteName;
		}

		public void Show()
		{
			_logWindow.SetSwipeEvent();
			_logWindow._mainPanelTitle.text = Data.SystemText.Get("BattleInfo_Title");
			var dataMgr = GameMgr.GetIns().GetDataMgr();
			var enemy = BattleMgrBase.GetIns().BattleEnemy.Class;
			if (dataMgr.GetEnemyCharaId() != (int)enemy.BaseParameter.Clan) {
				// 情報として利用したいだけなので、情報取得用のパラメータを生成してしまっている可能性のある場合に再生成する
				enemy.CreateParameter();
			}
			Build();
		}

		private void Build()
		{
			// Old items are destroyed first, so every Build starts from an empty table; the scroll
			// view is reset before and after because the content size changes.
			NGUITools.DestroyChildren(_content.transform);
			_scrollview.ResetPosition();
			var masterData = Data.Master;
			var systemText = Data.SystemText;
			// Rows are added in master order, and AddItem may skip a row whose condition fails.
			foreach (var info in masterData.BattleInfo) {
				var desc = systemText.Get(info._desc);
				AddItem(info._condition, info._value, desc);
			}

			AddDeckSummonCards();

			_content.Reposition();
			_scrollview.ResetPosition();
		}

		private void AddItem(string conditionText, string valueText, string desc) {

			var battleMgr = BattleMgrBase.GetIns();
			var infoPair = battleMgr.GetBattlePlayerInfoPair(_isPlayer);
			var myCard = battleMgr.GetBattlePlayer(_isPlayer).Class;

			// A row with no condition text is always added.
			if (!string.IsNullOrEmpty(conditionText)) {
				List<SkillFilterCreator.ContentInfo> infoList = new List<SkillFilterCreator.ContentInfo>();
				List<string> conditionList = new List<string>();
				// The condition text is split into condition strings, and each one adds a filter
				// built against this side's class card; the item is added only if the collection's
				// Filtering returns true.
				SkillCreator.ParseCondition(conditionText, ref infoList, ref conditionList);
				var filterCollection = new ConditionSkillFilterCollection();
				foreach (var condition in conditionList) {
					SkillFilterCreator.SetupCondition(filterCollection, condition, myCard);
				}

				var checkOption = new SkillOptionValue(string.Empty);
				checkOption.SetupFilterVariable(infoPair, null, myCard, false);
				SkillConditionCheckerOption checkerOption			= new SkillConditionCheckerOption();
				if (!filterCollection.Filtering(infoPair, null, myCard, checkerOption, checkOption)) {
					// 条件にかなってないものは登録しない
					return;
				}
			}

			// The value text is wrapped as a v= option so the same variable setup used for skill
			// options resolves it, and the result is read back as an int for display.
			var valueOption = new SkillOptionValue("v=" + valueText);
			valueOption.SetupFilterVariable(infoPair, null, myCard, false);
			int value = valueOption.GetInt(SkillFilterCreator.ContentKeyword.v);

			var item = createItem();
			item.SetDescValue(desc, value.ToString());
		}

		private BattleLogInfoItem createItem() {
			// Each item is instantiated from the prefab, parented under the table, and given unit
			// scale and zero local position.
			GameObject go = Instantiate(Resources.Load(ITEM_PREFAB)) as GameObject;

			var item = go.GetComponent<BattleLogInfoItem>();

			go.transform.parent = _content.gameObject.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			// Dragging an item scrolls this scroll view, and its drag events go to the log
			// window's handlers.
			var dragScrollView= item._widget.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = _scrollview;

			var eventLog = UIEventListener.Get(item._widget);
			eventLog.onDragStart = _logWindow.LogOnDragStart;
			eventLog.onDrag		 = _logWindow.LogOnDrag;
			eventLog.onDragEnd	 = _logWindow.LogOnDragEnd;

			return item;
		}

		private void ChangePlayer(bool isPlayer)
		{
			// The side is set without a guard; only the click handlers stop a click on the side
			// that is already selected.
			_isPlayer = isPlayer;
			if (isPlayer) {
				this._playerSprite.spriteName = this._playerButton.pressedSprite;
				this._playerButton.normalSprite = this._playerSprite.spriteName;
				this._enemySprite.spriteName = this._enemyButton.disabledSprite;
				this._enemyButton.normalSprite = this._enemySprite.spriteName;
			} else {
				this._enemySprite.spriteName = this._enemyButton.pressedSprite;
				this._enemyButton.normalSprite = this._enemySprite.spriteName;
				this._playerSprite.spriteName = this._playerButton.disabledSprite;
				this._playerButton.normalSprite = this._playerSprite.spriteName;
			}
			var logManager = BattleLogManager.GetInstance();
			if (logManager._clickLogItem != null) {
				logManager._clickLogItem.OnUnClickLog();
			}
			// Rebuilds every item for the newly selected side.
			Build();
		}
		public void AddDeckSummonCards() {
			// プレイヤー側のみ
			if (!_isPlayer) {
				return;
			}

			var battleMgr = BattleMgrBase.GetIns();
			var player = battleMgr.BattlePlayer;
			var list = player.DeckSkillCardList;
			// Keeps deck cards that have a summon skill flagged IsDeckSelfSummon; with none, no
			// summon item is added.
			var collection = list.Where(c => c.Skills.Any(s => s is Skill_summon_card && (s as Skill_summon_card).IsDeckSelfSummon)).ToList();
			if (collection.Count == 0) {
				return;
			}
			var targetList = new List<BattleCardBase>();
			// targetList keeps one card per BaseCardId. A card with an unseen base id is added,
			// and a later card with a known base id replaces the kept one only when some kept card
			// has a larger CardId.
			for (int i = 0; i < collection.Count; i++) {
				var card = collection[i];
				if (!targetList.Any(s => s.BaseParameter.BaseCardId == card.BaseParameter.BaseCardId)) {
					targetList.Add(card);
				} else if (targetList.Any(s => s.BaseParameter.CardId > card.BaseParameter.CardId)){
					targetList.RemoveAll(s => s.BaseParameter.BaseCardId == card.BaseParameter.BaseCardId);
					targetList.Add(card);
				}
			}

			var item = createItem();
			item.SetDescValue(Data.SystemText.Get("Battle_0504"), string.Empty);
			item._summon.SetActive(true);
			item._normalSeparator.SetActive(false);

			var infoPair = battleMgr.GetBattlePlayerInfoPair(_isPlayer);
			var table = item.GetComponentInChildren<UITable>();

			// idごとの枚数をdictで持つ
			var idToCount = new Dictionary<int, int>();
			// Counts come from collection, not targetList, so three copies that share a base id
			// give a count of 3 while targetList holds one of them.
			foreach (var card in collection) {
				var id = card.BaseParameter.BaseCardId;
				if (idToCount.ContainsKey(id)) {
					idToCount[id]++;
				} else {
					idToCount[id] = 1;
				}
			}

			var idList = new List<int>(idToCount.Keys);

			// コスト順からID順にしてソート
			idList.Sort(CompareIdByCost);

			var logManager = BattleLogManager.GetInstance();
			var logList = new List<BattleLogItem>();
			// index advances once per handled id and becomes each item's name (0, 1, 2 ...); a
			// skipped null item does not advance it.
			int index = 0;
			foreach (var id in idList) {
				// findex is the logList position whose card id, converted from premium to normal,
				// equals id; a match updates that item instead of creating another.
				int findex = GetDeckSummonCardObjectIndex(logList, id);
				var count = idToCount[id];
				var cardList = targetList.Where(c => c.BaseParameter.BaseCardId == id).ToList();
				if (findex != -1) {
					var existedItem = logList[findex];
					existedItem.ReplaceDeckSummonLogCard(cardList);
					existedItem.gameObject.name = index.ToString();
					existedItem.UpdateBattleLogCardCount(count);
				} else {
					BattleLogItem cardItem = BattleLogManager.CreateLogItem();
					if (cardItem == null) {
						continue;
					}
					// A new item is greyed and set up from the first kept card of that id, with
					// ForceNormal texture.
					cardItem.SetCardTextureColorToGrey();

					cardItem.Setup(cardList[0], battleMgr.BattlePlayer, battleMgr, logManager, false, textureOption:BattleLogItem.CardTextureOption.ForceNormal);
					cardItem.ReplaceDeckSummonLogCard(cardList);
					cardItem.gameObject.name = index.ToString();
					cardItem.SetDeckSummonCardList(count);

					logList.Add(cardItem);

					cardItem.transform.parent = table.transform;
					cardItem.transform.localScale = Vector3.one;
					cardItem.transform.localPosition = Vector3.zero;
					cardItem.gameObject.SetActive(true);
				}
				index++;
			}
			// Lays out all the card items inside the summon item's table.
			table.Reposition();

		}

		/// <summary>
		/// Sorts by ascending cost: costs 2 and 5 return -3, so the cost-2 id comes first. Equal
		/// costs fall back to BattleLogManager.CompareIdInPlayCardLog.
		/// </summary>
		private static int CompareIdByCost(int a, int b) {
			var aCost = GetCardCost(a);
			var bCost = GetCardCost(b);
			if (aCost != bCost) {
				return aCost - bCost;
			}

			return BattleLogManager.CompareIdInPlayCardLog(a, b);
		}

		/// <summary>
		/// Static, so a cost looked up once stays cached for all instances and later builds.
		/// </summary>
		private static Dictionary<int, int> _costCache = new Dictionary<int, int>();
		private static int GetCardCost(int id) {
			if (!_costCache.Keys.Contains(id)) {
				var cost = CardMaster.GetInstanceForBattle().GetCardParameterFromId(id).Cost;
				_costCache.Add(id, cost);
			}
			return _costCache[id];
		}

		/// <summary>
		/// Returns the first matching index, or -1 when none matches or the list is empty.
		/// </summary>
		private static int GetDeckSummonCardObjectIndex(List<BattleLogItem> list, int id) {
			for (var i = 0; i < list.Count; i ++)
			{
				var card = list[i].GetCard();
				var bid = card.CardId;
				bid = BattleLogManager.ConvertPremiumIdToNormalId(bid);
				if (bid == id) {
					return i;
				}
			}
			return -1;
		}
	}
}
