/*
 * Drives one player's or one opponent's panel in a multi-deck room match. Initialize clones a
 * template deck display once per room deck slot, and SetupDeck then fills the slots with decks and
 * per-class win flags from a result map. The panel has two modes: in one, tapping a deck opens the
 * deck-change UI, and in the other, tapping picks the deck to battle with.
 * SetDeckButtonOpenDeckSelectUIEnable switches between them, and UpdateBattleSelectDeckCursor
 * moves the selection frame. SaveDeckList and RestoreDeckList keep the deck choice across room
 * transitions, using PlayerPrefs for the own and enemy sides and static arrays when watching.
 */
namespace Wizard
{
	namespace RoomMatch
	{
		using System.Collections.Generic;
		using UnityEngine;

		public class RoomMultiDeckPlayerDisplay : RoomPlayerDisplayBase
		{
			private const int DECK_MAX = 3;

			[SerializeField]
			private GameObject _emptyRoot = null;

			[SerializeField]
			private GameObject _activeRoot = null;

			[SerializeField]
			private GameObject _deckSelectRoot = null;

			[SerializeField]
			private GameObject _deckNotSelectRoot = null;

			[SerializeField]
			private GameObject _winner = null;

			[SerializeField]
			private RoomDeckDisplay _deckDisplayOriginal = null;

			[SerializeField]
			private GameObject _enemyWaitSelectDeckRoot = null;

			/// <summary>
			/// Vertical step between cloned deck slots: a template at y=0 gives Deck1 at 0, Deck2
			/// at -125 and Deck3 at -250.
			/// </summary>
			readonly Vector3 DECK_DISPLAY_OFFSET = new Vector3(0, -125, 0);

			/// <summary>
			/// Stays null after Initialize, which only sets up display placeholders;
			/// OnSelectAllDeck, OnDeckReceive, restore and recovery assign it.
			/// </summary>
			private List<DeckData> _deckList = null;

			// 送られてきた時点での勝敗
			public bool[] WinList
			{
				get { return _winList; }
			}
			/// <summary>
			/// One flag per deck slot, true when that slot's deck class has already beaten the
			/// current opponent.
			/// </summary>
			private bool[] _winList = null;

			private RoomMultiDeckUI _multiDeckUI = null;

			public int DeckSelectIndex { get { return _deckSelectIndex; } }
			/// <summary>
			/// Index into _deckList of the deck chosen for the next battle; SetupDeck resets it to
			/// the first slot that has not won yet.
			/// </summary>
			private int _deckSelectIndex = 0;

			/// <summary>
			/// Cloned slot displays, one per room deck, in slot order; Start and most methods index
			/// it, so Initialize must run first.
			/// </summary>
			private RoomDeckDisplay[] _deckDisplay = null;

			public List<DeckData> DeckList { get { return _deckList; } }
			/// <summary>
			/// Unlike GetSelectDeck, returns null instead of throwing when no deck list has been
			/// received.
			/// </summary>
			public DeckData BattleUseDeck { get { return _deckList != null ? _deckList[_deckSelectIndex] : null; } }

			public bool DeckSelectEnoughBattle
			{
				// False while no list exists or while any slot is still null, such as the
				// placeholders Initialize builds; an empty list counts as enough.
				get
				{
					if (_deckList == null) { return false; }
					for (int i = 0; i < _deckList.Count; i++)
					{
						if (_deckList[i] == null) { return false; }
					}
					return true;
				}
			}

			// 全勝
			public bool IsAllWin { get { return _allWin; } }
			private bool _allWin = false;

			// マルチデッキ戦の開始処理を受けるかどうか
			private bool _battleDeckSelectEnable = false;

			/// <summary>
			/// Per-slot PlayerPrefs keys, indexed by deck slot, which limits saving to three decks;
			/// the own side stores only a deck ID, the enemy side stores class, sleeve (as a
			/// string) and skin.
			/// </summary>
			readonly KeyValuePair<string, int>[] DECK_LIST_PREFS_KEY = new KeyValuePair<string, int>[]{
				PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM1,
				PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM2,
				PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_MULTI_DECK_ROOM3
			};
			readonly KeyValuePair<string, int>[] ENEMY_DECK_CLASS_LIST_PREFS_KEY = new KeyValuePair<string, int>[]{
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM1,
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM2,
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_CLASS_ID_MULTI_DECK_ROOM3
			};
			readonly KeyValuePair<string, string>[] ENEMY_DECK_SLEEVE_LIST_PREFS_KEY = new KeyValuePair<string, string>[]{
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM1,
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM2,
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SLEEVE_ID_MULTI_DECK_ROOM3
			};
			readonly KeyValuePair<string, int>[] ENEMY_DECK_SKIN_LIST_PREFS_KEY = new KeyValuePair<string, int>[]{
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM1,
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM2,
				PlayerPrefsWrapper.LAST_BATTLE_ENEMY_SKIN_ID_MULTI_DECK_ROOM3
			};

			// 初期化
			public void Initialize(RoomMultiDeckUI room)
			{
				_multiDeckUI = room;

				// The base initialization runs before the slots are built, because later calls
				// here read IsEnemy and connection state.
				InitializeBase(room);

				// デッキ表示枠の生成
				this._deckDisplay = new RoomDeckDisplay[room.DeckCount];
				Vector3 pos = _deckDisplayOriginal.transform.localPosition;
				GameObject root = _deckDisplayOriginal.transform.parent.gameObject;
				for (int i = 0; i < this._deckDisplay.Length; ++i)
				{
					// Each clone is parented next to the template and then shifted by
					// DECK_DISPLAY_OFFSET, so slots stack downward in order.
					this._deckDisplay[i] = NGUITools.AddChild(root, _deckDisplayOriginal.gameObject).GetComponent<RoomDeckDisplay>();
					this._deckDisplay[i].transform.localPosition = pos;
					this._deckDisplay[i].gameObject.name = "Deck" + (i + 1).ToString();
					pos += DECK_DISPLAY_OFFSET;
					this._deckDisplay[i].Initialize(room, i);
				}
				// The template is hidden so that only the clones show.
				_deckDisplayOriginal.gameObject.SetActive(false);

				// デッキ枠の選択が有効であること
				SetDeckButtonOpenDeckSelectUIEnable(true);

				// Placeholder list of nulls, one per slot; with a null result map, SetupDeck never
				// reads a deck's class, so null entries are allowed and the slots show empty.
				var deckList = new List<DeckData>(_multiDeckUI.DeckCount);
				for (int i = 0; i < _multiDeckUI.DeckCount; i++)
				{
					deckList.Add(null);
				}
				SetupDeck(null, deckList, parent);
			}

			private void Start()
			{
				// The winner marker is hidden unless a SetupDeck before Start already flagged an
				// all-win.
				if (!_allWin && _winner != null)
				{
					_winner.gameObject.SetActive(false);
				}

				if (_deckSelectRoot != null)
				{
					_deckSelectRoot.SetActive(false);
				}

				// Labels are 1-based, and tapping a slot selects it for battle.
				for (int i = 0; i < _deckDisplay.Length; i++)
				{
					_deckDisplay[i].OnDeckSelect = this.OnBattleSelectDeckButton;
					_deckDisplay[i].SetDeckIndexLabel(i + 1);
				}
			}

			public override void SetExistEnemy(bool exist)
			{
				// Only the opponent panel reacts to opponent presence.
				if (!this.IsEnemy) { return; }

				base.SetExistEnemy(exist);

				if (!exist)
				{
					ClearDeck();
				}

				_emptyRoot.SetActive(!exist);
				_activeRoot.SetActive(exist);

				// The "waiting for deck selection" marker follows presence only until the enemy's
				// list is complete.
				if (!DeckSelectEnoughBattle)
				{
					_enemyWaitSelectDeckRoot.SetActive(exist);
				}
			}

			public override void SetPlayerData(Player player)
			{
				base.SetPlayerData(player);
			}

			public void ClearDeck()
			{
				for (int i = 0; i < _deckDisplay.Length; i++)
				{
					_deckDisplay[i].SetEmpty();
				}
			}

			/// <summary>
			/// The own side has picked all decks; the list is shown with no win data, and the panel
			/// stays in deck-change mode until OnDeckListDecide.
			/// </summary>
			public void OnSelectAllDeck(List<DeckData> deckList)
			{
				_deckList = deckList;
				SetupDeck(null, deckList, parent);

				this.SetDeckButtonOpenDeckSelectUIEnable(true);
			}

			public void OnDeckReceive(List<DeckData> deckList)
			{
				// デッキ選択状態
				SetDeckSelectedDisplay(true);

				_deckList = deckList;

				// The own panel reads the own result map and the opponent panel reads the
				// opponent's result map.
				var resultMap = Data.InitializeRoomBattle.MyResultMap;
				if (IsEnemy) { resultMap = Data.InitializeRoomBattle.OppoResultMap; }
				SetupDeck(resultMap, deckList, parent);
			}

			// デッキ保存
			public void SaveDeckList()
			{
				if (_deckList == null) { return; }
				// More decks than the three prefs keys would index past the key arrays, so saving
				// is refused.
				if (_deckList.Count > DECK_LIST_PREFS_KEY.Length)
				{
					Debug.LogError("デッキの数が想定以上に多いため、デッキ保存できません");
					return;
				}
				if (IsEnemy)
				{
					SaveDeckListEnemy();
					return;
				}

				// 観戦の場合は、閲覧者のデッキではなく、オーナーのデッキを使う
				if (RoomBase.ConnectController.IsWatch)
				{
					SaveDeckListWatchOwner();
					return;
				}

				// Every entry must be non-null here, because each deck's ID is read.
				for (int i = 0; i < _deckList.Count; ++i)
				{
					DeckData deck = _deckList[i];
					KeyValuePair<string, int> prefsKey = DECK_LIST_PREFS_KEY[i];

					// デッキID保存
					PlayerPrefsWrapper.SetValue(prefsKey, deck.GetDeckID());
				}
			}

			/// <summary>
			/// Static, so the watched owner's decks outlive this panel and can be restored when
			/// watch mode is reopened; the size of three matches the prefs key arrays.
			/// </summary>
			private static int[] SaveWatchOwnerClass = new int[3];
			private static long[] SaveWatchOwnerSleeve = new long[3];
			private static int[] SaveWatchOwnerSkin = new int[3];

			private void SaveDeckListWatchOwner()
			{
				for (int i = 0; i < _deckList.Count; ++i)
				{
					DeckData deck = _deckList[i];
					SaveWatchOwnerClass[i] = deck.GetDeckClassID();
					SaveWatchOwnerSleeve[i] = deck.GetDeckSleeveID();
					SaveWatchOwnerSkin[i] = deck.GetSkinId();
				}
			}

			/// <summary>
			/// 観戦閉じた後に再度開く場合、観戦中のプレイヤーのデスク情報を復元しなくてはならないので
			/// 保存していたものを復元
			/// </summary>
			private void RestoreDeckListWatchOwner(int deckCount, RoomBase parent)
			{
				// 保存されている情報を取得する
				_deckList = new List<DeckData>();
				for (int i = 0; i < deckCount; ++i)
				{
					// Rebuilt decks carry only class, sleeve and skin, which is enough for display
					// but not their card contents.
					DeckData deck = new DeckData(Format.Max, false);
					deck.SetDeckClassID(SaveWatchOwnerClass[i]);
					deck.SetDeckSleeveID(SaveWatchOwnerSleeve[i]);
					deck.SetSkinId(SaveWatchOwnerSkin[i]);

					_deckList.Add(deck);
				}
				SetupDeck(null, _deckList, parent);
			}

			private void SaveDeckListEnemy()
			{
				if (_deckList == null) { return; }

				for (int i = 0; i < _deckList.Count; ++i)
				{
					DeckData deck = _deckList[i];
					KeyValuePair<string, int> prefsKeyClassId = ENEMY_DECK_CLASS_LIST_PREFS_KEY[i];
					KeyValuePair<string, string> prefsKeySleeveID = ENEMY_DECK_SLEEVE_LIST_PREFS_KEY[i];
					KeyValuePair<string, int> prefsKeySkinID = ENEMY_DECK_SKIN_LIST_PREFS_KEY[i];

					// デッキID保存
					PlayerPrefsWrapper.SetValue(prefsKeyClassId, deck.GetDeckClassID());
					// The sleeve ID is a long, but the key stores a string; RestoreDeckListEnemy
					// parses it back with long.Parse, which throws if the stored text is not a
					// number.
					PlayerPrefsWrapper.SetValue(prefsKeySleeveID, deck.GetDeckSleeveID().ToString());
					PlayerPrefsWrapper.SetValue(prefsKeySkinID, deck.GetSkinId());
				}
			}

			// デッキ復元
			public void RestoreDeckList(int deckCount, RoomBase parent)
			{
				// 相手の場合の復元
				if (IsEnemy)
				{
					RestoreDeckListEnemy(deckCount, parent);
					return;
				}

				// 観戦の場合の復元
				if (RoomBase.ConnectController.IsWatch)
				{
					RestoreDeckListWatchOwner(deckCount, parent);
					return;
				}

				// デッキIDの保存から、デッキを生成する
				_deckList = new List<DeckData>();
				for (int i = 0; i < deckCount; ++i)
				{
					KeyValuePair<string, int> prefsKey = DECK_LIST_PREFS_KEY[i];

					// In convention mode, the stored value is used as an index into the convention
					// deck list, not as a custom deck ID.
					int usingDeckId = PlayerPrefsWrapper.GetValue(prefsKey);
					if (RoomBase.ConnectController.IsConvention)
					{
						_deckList.Add(parent.ConventionDeckList.DeckList[usingDeckId]);
					}
					else
					{
						_deckList.Add(GameMgr.GetIns().GetDataMgr().GetCustomDeck_UsingDeckId(usingDeckId, Data.CurrentFormat));
					}
				}

				// After a restore the choice is already made, so the panel moves to battle-deck
				// selection.
				SetupDeck(Data.InitializeRoomBattle.MyResultMap, _deckList, parent);

				// デッキ枠の選択が無効であること
				SetDeckButtonOpenDeckSelectUIEnable(false);
			}

			private void RestoreDeckListEnemy(int deckCount, RoomBase parent)
			{
				// デッキIDの保存から、デッキを生成する
				_deckList = new List<DeckData>();
				for (int i = 0; i < deckCount; ++i)
				{
					KeyValuePair<string, int> prefsKeyClassId = ENEMY_DECK_CLASS_LIST_PREFS_KEY[i];
					KeyValuePair<string, string> prefsKeySleeveID = ENEMY_DECK_SLEEVE_LIST_PREFS_KEY[i];
					KeyValuePair<string, int> prefsKeySkinID = ENEMY_DECK_SKIN_LIST_PREFS_KEY[i];

					// デッキIDから、デッキのクラスIDを修復する
					int classId = PlayerPrefsWrapper.GetValue(prefsKeyClassId);

					// デッキIDから、デッキのスリーブIDを修復する
					long sleeveItemId = long.Parse(PlayerPrefsWrapper.GetValue(prefsKeySleeveID));

					// デッキIDから、デッキのスキンIDを修復する
					int skinId = PlayerPrefsWrapper.GetValue(prefsKeySkinID);

					// デッキクラスIDから、デッキ（CustomDeckData）を復元する
					DeckData deck = new DeckData(Format.Max, false);
					deck.SetDeckClassID(classId);
					deck.SetDeckSleeveID(sleeveItemId);
					deck.SetSkinId(skinId);

					_deckList.Add(deck);
				}

				// The opponent panel stays in whatever tap mode it already had, since cursor
				// updates are ignored for the enemy anyway.
				SetupDeck(Data.InitializeRoomBattle.OppoResultMap, _deckList, parent);
			}

			public void SetDeckButtonOpenDeckSelectUIEnable(bool isOpenDeckSelectUI)
			{
				// The flag is the inverse of the argument: with deck-change mode on, battle
				// selection is off.
				_battleDeckSelectEnable = !isOpenDeckSelectUI;
				foreach (var deck in _deckDisplay)
				{
					// The change button always opens the deck-change UI; only the slot tap handler
					// depends on the mode.
					deck.OnDeckChangeButton = this.OnClickDeckChangeButton;
					if (isOpenDeckSelectUI)
					{
						deck.OnDeckSelect = this.OnClickDeckChangeButton;
					}
					else
					{
						deck.OnDeckSelect = this.OnBattleSelectDeckButton;
					}
				}

				// Entering battle mode redraws the frame on the current selection; entering change
				// mode leaves the frames as they are.
				if (_battleDeckSelectEnable)
				{
					UpdateBattleSelectDeckCursor(_deckSelectIndex);
				}
			}

			private void OnClickDeckChangeButton()
			{
				_multiDeckUI.OnPushChangeDeckButton();
			}


			/// <summary>
			/// Overload whose int parameter matches the OnDeckSelect callback signature, so a slot
			/// tap can open the change UI.
			/// </summary>
			private void OnClickDeckChangeButton(int dummy)
			{
				_multiDeckUI.OnPushChangeDeckButton();
			}

			public void OnDeckListDecide()
			{
				if (IsEnemy) { return; }

				// 変更完了送信
				PlayerControllerForOwn ownCtrl = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
				// The send happens only when the own controller is a PlayerControllerForOwn; the
				// mode switch below runs either way.
				if (ownCtrl != null)
				{
					ownCtrl.SendSetMultiDeck(_deckList);
				}

				SetDeckButtonOpenDeckSelectUIEnable(false);
			}

			public void OnReady() { }

			/// <summary>
			/// デッキ選択状態が存在する場合は、そのデッキを返却する
			/// </summary>
			public DeckData GetSelectDeck()
			{
				// Throws if _deckList is null.
				return _deckList[_deckSelectIndex];
			}

			// プレイヤー側を再初期化
			public void ResetPlayer()
			{
				ResetCommon();

				// 戦闘デッキマーカーを処理できるように
				for (int i = 0; i < _multiDeckUI.DeckCount; i++)
				{
					_deckDisplay[i].BattleDeckSelectEnable = true;
				}
			}

			// 相手側を再初期化
			public void ResetEnemy(List<DeckData> deckList)
			{
				ResetCommon();
				SetExistEnemy(true);

				// Only as many slots as the given list has are cleared, so the list should not
				// exceed the slot count.
				for (int i = 0; i < deckList.Count; ++i)
				{
					_deckDisplay[i].SetEmpty();
				}

				SetDeckSelectedDisplay(false);
			}

			// 共通
			private void ResetCommon()
			{
				ClearWinDisplay();
			}

			/// <summary>
			/// After the opponent leaves, the player may change decks again, and all win marks and
			/// selection frames are reset.
			/// </summary>
			public void OnLeaveOpponentForPlayer()
			{
				// 手動デッキ選択有効の変更
				SetDeckButtonOpenDeckSelectUIEnable(true);

				// 勝敗状態を戻す
				ClearWinDisplay();

				// 戦闘デッキ選択を設定可能に変更
				for (int i = 0; i < _deckDisplay.Length; i++)
				{
					_deckDisplay[i].BattleDeckSelectEnable = true;
					_deckDisplay[i].SetDeckSelectFrameVisible(false);
				}

				// 観戦の場合、デッキが消えて見える
				if (RoomBase.ConnectController.IsWatch)
				{
					SetDeckSelectedDisplay(false);
				}
			}

			public void OnLeaveOpponentForEnemy()
			{
				// 勝敗状態を戻す
				ClearWinDisplay();

				// 生存確認表示を戻す
				SetAliveCheckDisp(false);

				// デッキ選択まだ
				SetDeckSelectedDisplay(false);
			}

			// 勝敗状態を戻す
			private void ClearWinDisplay()
			{
				_allWin = false;

				if (_winner != null)
				{
					_winner.SetActive(false);
				}
				for (int i = 0; i < _deckDisplay.Length; ++i)
				{
					_deckDisplay[i].ClearWin();
				}
			}

			// デッキ選択状態の表示
			private void SetDeckSelectedDisplay(bool isSelected)
			{
				if (_deckSelectRoot != null)
				{
					_deckSelectRoot.SetActive(isSelected);
				}
				if (_deckNotSelectRoot != null)
				{
					_deckNotSelectRoot.SetActive(!isSelected);
				}
			}

			/// <summary>
			/// 観戦の準備完了ラベルの表示設定
			/// 観戦は、云われるまでもなく準備完了状態なので、その表示を行う
			/// </summary>
			public void SetReadyLabelEnableForWatch()
			{
				// デッキ選択状態
				SetDeckSelectedDisplay(false);
			}

			/// <summary>
			/// 観戦モードの場合、先に勝敗情報が送られてくる。その情報を元にデッキ情報を表示する
			/// </summary>
			public void ReceiveWatchWinList(bool[] win)
			{
				// The win array must have at least _deckList.Count entries; only _winList and the
				// displays change, not _allWin. With an empty list, the winner marker shows, since
				// 0 equals 0.
				_winList = new bool[_deckList.Count];
				int winCount = 0;
				for (int i = 0; i < _deckList.Count; i++)
				{
					_winList[i] = win[i];
					_deckDisplay[i].Setup(_deckList[i], win[i], !IsEnemy);
					_deckDisplay[i].BattleDeckSelectEnable = !_winList[i];
					if (win[i])
					{
						winCount++;
					}
				}

				if (_winner != null)
				{
					_winner.SetActive(winCount == _deckList.Count);
				}
			}

			/// <summary>
			/// 復帰デッキ初期化
			/// ※　別ルームへ飛んだ際の復帰では、ルームのコンストラクタで行われるので注意が必要
			/// </summary>
			public void SetupDeckRoomRecovery(Dictionary<int, Dictionary<int, EventBattleResult>> resultMap, List<DeckData> deckList, RoomBase parent)
			{
				// The list is adopted only when non-empty; a null or empty list leaves the
				// previous _deckList and tap mode in place.
				SetupDeck(resultMap, deckList, parent);

				// 選択済みだった場合
				if (deckList != null && deckList.Count > 0)
				{
					_deckList = deckList;
					SetDeckButtonOpenDeckSelectUIEnable(false);
				}
			}

			// デッキの設定
			public void SetupDeck(Dictionary<int, Dictionary<int, EventBattleResult>> resultMap, List<DeckData> deckList, RoomBase parent)
			{
				// 相手の表示は、デッキ選択待ち状態を消す
				if (_enemyWaitSelectDeckRoot != null)
				{
					_enemyWaitSelectDeckRoot.SetActive(false);
				}

				// デッキ選択状態
				SetDeckSelectedDisplay(true);

				_winList = new bool[_multiDeckUI.DeckCount];
				// The result map is keyed by opponent viewer ID: the own panel looks up the
				// opponent, and the enemy panel looks up the local player.
				var opponentViewId = RoomBase.ConnectController.OppoCtrl.Target.ViewerId;
				if (IsEnemy)
				{
					opponentViewId = RoomBase.ConnectController.OwnCtrl.Target.ViewerId;
					if (opponentViewId == 0)
					{
						// フレンド対戦の間だけの処置です
						// 自分が作成している相手キャラなので対戦相手は自分になる
						opponentViewId = PlayerStaticData.UserViewerID;
					}
				}
				int selectDeckIndex = -1;
				// With a result map, deckList needs DeckCount non-null entries, because each
				// deck's class ID is read.
				if (resultMap != null && resultMap.ContainsKey(opponentViewId))
				{
					int winCount = 0;
					var result = resultMap[opponentViewId];
					for (var i = 0; i < _multiDeckUI.DeckCount; ++i)
					{
						var deck = deckList[i];
						var classId = deck.GetDeckClassID();
						if (result.ContainsKey(classId))
						{
							// Classes with no recorded result stay false, which counts as not won.
							_winList[i] = result[classId] == EventBattleResult.Win;
							if (_winList[i]) { winCount++; }
						}
						// The first slot that has not won becomes the battle deck. For example,
						// with results {A: Win, B: Lose} for classes A, B and C, the flags are
						// [true, false, false] and slot 1 is selected.
						if (!_winList[i] && selectDeckIndex < 0)
						{
							selectDeckIndex = i;
						}
					}
					// All-win compares against the list length, not DeckCount.
					if (winCount == deckList.Count)
					{
						// 全部勝っている
						_allWin = true;
					}
				}
				else
				{
					_allWin = false;
				}

				// When every slot has won, or there is no data, selection falls back to slot 0.
				if (selectDeckIndex < 0) { selectDeckIndex = 0; }
				_deckSelectIndex = selectDeckIndex;
				UpdateBattleSelectDeckCursor(_deckSelectIndex);

				if (_winner != null)
				{
					_winner.SetActive(_allWin);
				}

				for (var i = 0; i < _multiDeckUI.DeckCount; ++i)
				{
					var deck = deckList[i];
					_deckDisplay[i].Setup(deck, _winList[i], !IsEnemy);
					// Decks that have already won can no longer be picked as the battle deck.
					_deckDisplay[i].BattleDeckSelectEnable = !_winList[i];
				}
			}

			public void ResetForRematch()
			{
				SetDeckButtonOpenDeckSelectUIEnable(true);
				ResetPlayer();

				// Change mode is on at this point, so this sets the index to 0 while keeping all
				// frames hidden.
				UpdateBattleSelectDeckCursor(0);
			}

			// デッキボタンを押した
			private void OnBattleSelectDeckButton(int index)
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

				UpdateBattleSelectDeckCursor(index);
			}

			// 選択カーソルの更新
			private void UpdateBattleSelectDeckCursor(int index)
			{
				// 相手側の処理実装は無し
				if (IsEnemy) { return; }
				// 「決定」後は無し
				if (_multiDeckUI != null && _multiDeckUI.IsReady) { return; }

				// The index is stored even when battle selection is off, so a later mode switch
				// shows the frame on this slot.
				_deckSelectIndex = index;

				for (int i = 0; i < _deckDisplay.Length; i++)
				{
					if (_battleDeckSelectEnable)
					{
						_deckDisplay[i].SetDeckSelectFrameVisible(i == index);
					}
					// 選択処理不可OR「決定」後の場合、カーソル見えなくする
					else
					{
						_deckDisplay[i].SetDeckSelectFrameVisible(false);
					}
				}
			}
		}
	}
}
