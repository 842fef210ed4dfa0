using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.UI
{
	/// <summary>
	/// The battle log of the scene: the skills' entries, the log window and the button opening it.
	/// The window and the entries are made from their prefabs; without them the battle goes on
	/// with nothing logged on screen.
	/// </summary>
	public class BattleLogManager
	{
		private const string LOG_WINDOW_PREFAB_PATH = "Prefab/Battle/BattleLog/BattleLogWindow";
		private const string LOG_ITEM_PREFAB_PATH = "Prefab/Battle/BattleLog/BattleLogItem";

		private static BattleLogManager _instance;

		public BattleLogWindow _logWindow;

		/// <summary>
		/// The entry and the buff entry tapped last; their details are open.
		/// </summary>
		public BattleLogItem _clickLogItem;
		public BattleLogItem _clickSubLogItem;

		private readonly List<BattleLogItem> _logItems = new List<BattleLogItem>();
		private BattleLogButton _logButton;

		public static BattleLogManager GetInstance()
		{
			if (_instance == null)
			{
				BattleLogUtility.SetupStatic();
				_instance = new BattleLogManager();
			}
			return _instance;
		}

		public bool IsOpen { get; private set; }

		#region Window and button

		public void ShowLog(BattleLogWindow.BattleLogType logType, bool isPlayer)
		{
			if (_logWindow == null)
			{
				var prefab = Resources.Load(LOG_WINDOW_PREFAB_PATH) as GameObject;
				if (prefab == null)
				{
					return;
				}
				_logWindow = UnityEngine.Object.Instantiate(prefab).GetComponent<BattleLogWindow>();
				if (_logWindow == null)
				{
					return;
				}
			}
			_logWindow.gameObject.SetActive(true);
			_logWindow.Show(logType, isPlayer);
			IsOpen = true;
		}

		public void HideLog()
		{
			UnclickItems();
			if (_logWindow != null)
			{
				_logWindow.Hide();
				_logWindow.gameObject.SetActive(false);
			}
			IsOpen = false;
		}

		public void EnableButton()
		{
			var button = FindLogButton();
			if (button != null)
			{
				button.EnableButton();
			}
		}

		public void DisableButton()
		{
			var button = FindLogButton();
			if (button != null)
			{
				button.DisableButton();
			}
		}

		public void SetActiveShowButton(bool isActive)
		{
			var button = FindLogButton();
			if (button != null)
			{
				button.gameObject.SetActive(isActive);
			}
		}

		/// <summary>
		/// Empties the log for a new battle.
		/// </summary>
		public void Clear()
		{
			HideLog();
			foreach (var item in _logItems)
			{
				DestroyLogItem(item);
			}
			_logItems.Clear();
			if (_logWindow != null)
			{
				_logWindow.Clear();
			}
			_logButton = null;
		}

		#endregion

		#region Entries of the skills

		public void AddLogSkillGain(List<BattleCardBase> targetCards, SkillBase skill, SkillGainType gainType, int value = 0)
		{
			AddLogs(targetCards, item => item.SetGain(gainType, OwnerCard(skill), value, skill));
		}

		public void AddLogSkillBanishHand(List<BattleCardBase> targetCards, bool isPlayer, SkillBase skill)
		{
			AddLogs(targetCards, item => item.SetBanishHandCard(skill), isPlayer);
		}

		/// <summary>
		/// Open banished deck cards get an entry each; closed ones only their number, on the skill's
		/// card.
		/// </summary>
		public void AddLogSkillBanishDeck(List<BattleCardBase> targetCards, SkillBase skill, bool isOpen)
		{
			if (targetCards == null || targetCards.Count == 0)
			{
				return;
			}
			if (isOpen)
			{
				AddLogs(targetCards, item => item.SetBanishDeckCard(skill));
			}
			else
			{
				AddLogs(new[] { OwnerCard(skill) }, item => item.SetBanishDeckCardNum(targetCards, skill));
			}
		}

		public void AddLogSkillUsePp(SkillBase skill, BattleCardBase classCard, int usePp)
		{
			AddLogs(new[] { classCard }, item => item.SetUsePp(skill, usePp));
		}

		public void AddLogSkillRandomArray(List<BattleCardBase> targetCards, int[] randomResults, SkillBase skill)
		{
			AddLogs(targetCards, item => item.SetRandomArray(randomResults));
		}

		public void AddLogSkillDeath(List<BattleCardBase> targetCards, SkillBase skill)
		{
			AddLogs(targetCards, item => item.SetBanish());
		}

		public void AddLogSkillAttackCountRecovery(List<BattleCardBase> targetCards, SkillBase skill)
		{
			AddLogs(targetCards, item => item.SetAttackCountRecovery(skill));
		}

		public void AddLogSkillReturnCard(List<BattleCardBase> targetCards, SkillBase skill)
		{
			AddLogs(targetCards, item => item.SetReturnCard(skill));
		}

		public void AddLogOverDrawCards(List<BattleCardBase> targetCards)
		{
			AddLogs(targetCards, item => item.SetOverDraw(false));
		}

		public void AddLogOpenCard(BattleCardBase card)
		{
			AddLogs(new[] { card }, item => item.SetOpenDraw());
		}

		public void AddLogLoseLastWords(BattleCardBase targetCard, SkillBase skill)
		{
			AddLogs(new[] { targetCard }, item => item.SetLoseLastWords(skill));
		}

		#endregion

		#region Entries

		/// <summary>
		/// A new entry from the prefab, inactive; null when there is no prefab.
		/// </summary>
		public static BattleLogItem CreateLogItem()
		{
			var prefab = Resources.Load(LOG_ITEM_PREFAB_PATH) as GameObject;
			if (prefab == null)
			{
				return null;
			}
			var item = UnityEngine.Object.Instantiate(prefab).GetComponent<BattleLogItem>();
			if (item != null)
			{
				item.gameObject.SetActive(false);
			}
			return item;
		}

		public static void DestroyLogItem(BattleLogItem item)
		{
			if (item != null)
			{
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}

		/// <summary>
		/// The entry of a buff shown in a card's detail; isPlayerSide overrides the side the entry
		/// is drawn on (a robbed buff).
		/// </summary>
		public static BattleLogItem CreateBuffLogItem(BattleCardBase card, BattleCardBase detailCard, bool? isPlayerSide)
		{
			var item = CreateLogItem();
			var battleMgr = BattleMgrBase.GetIns();
			if (item != null && battleMgr != null)
			{
				item.Setup(card, battleMgr.BattlePlayer, battleMgr, GetInstance(), card.IsPlayer, BattleLogItem.CardTextureOption.Null, detailCard, isPlayerSide);
			}
			return item;
		}

		/// <summary>
		/// A premium card's id is its normal card's id plus one.
		/// </summary>
		public static int ConvertPremiumIdToNormalId(int cardId)
		{
			return CardMaster.GetInstanceForBattle().GetCardParameterFromId(cardId).NormalCardId;
		}

		/// <summary>
		/// Cards sort by their normal card; a premium card follows its normal one.
		/// </summary>
		public static int CompareIdInPlayCardLog(int a, int b)
		{
			int result = ConvertPremiumIdToNormalId(a).CompareTo(ConvertPremiumIdToNormalId(b));
			return result != 0 ? result : a.CompareTo(b);
		}

		#endregion

		private static BattleCardBase OwnerCard(SkillBase skill)
		{
			return skill == null ? null : skill.SkillPrm.ownerCard;
		}

		private void AddLogs(IEnumerable<BattleCardBase> cards, Action<BattleLogItem> set, bool? isPlayer = null)
		{
			var battleMgr = BattleMgrBase.GetIns();
			if (cards == null || battleMgr == null)
			{
				return;
			}
			foreach (var card in cards.Where(c => c != null))
			{
				var item = CreateLogItem();
				if (item == null)
				{
					return;
				}
				item.Setup(card, battleMgr.BattlePlayer, battleMgr, this, false, BattleLogItem.CardTextureOption.Null, null, isPlayer);
				set(item);
				if (_logWindow != null && _logWindow.LogBattle != null)
				{
					item.transform.parent = _logWindow.LogBattle.LogGrid.transform;
					item.transform.localScale = Vector3.one;
					item.gameObject.SetActive(true);
					_logWindow.LogBattle.SortLogItem();
				}
				_logItems.Add(item);
			}
		}

		private void UnclickItems()
		{
			if (_clickLogItem != null)
			{
				_clickLogItem.OnUnClickLog();
				_clickLogItem = null;
			}
			if (_clickSubLogItem != null)
			{
				_clickSubLogItem.OnUnClickLog();
				_clickSubLogItem = null;
			}
		}

		private BattleLogButton FindLogButton()
		{
			if (_logButton == null)
			{
				_logButton = UnityEngine.Object.FindObjectOfType<BattleLogButton>();
			}
			return _logButton;
		}
	}
}
