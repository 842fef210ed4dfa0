/*
 * Builds and drives the 2Pick room screen on top of the single-deck room base.
 * CreateDisplayPrefabInstance picks prefabs by rule and spectator mode. The back-draft rule gets a
 * draft UI and two draft displays, while other rules get single-deck displays, and either pair is
 * stored in the inherited owner/guest display fields. Most overrides call the base first, then
 * forward the event to the deck-select component or the draft UI. Because _twoPickDraft is only
 * created under TwoPickBackDraft, its null check doubles as the back-draft test. The opponent's
 * created-card count lives on the opponent Target and is mirrored to whichever display exists.
 */
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

namespace Wizard.RoomMatch
{
	// 2PickUI
	public class RoomTwoPickUI : RoomSingleDeckUIBase
	{

		/// <summary>
		/// Deck-select flow (class select, card select, exit and alive-check handling); the event
		/// overrides null-check it, while RecoveryRoom and DeckCreateCheckDialog's confirm path
		/// reach it directly.
		/// </summary>
		[SerializeField]
		protected RoomTwoPickDeckSelect _roomTwoPickUI = null;

		/// <summary>
		/// Spectator-side UI: its WatchState coroutine is started only when watching, and it is
		/// told when room setup finishes.
		/// </summary>
		[SerializeField]
		private TwoPickWatch _twoPickWatchUI = null;

		[SerializeField]
		private GameObject _twoPickDeckBase = null;		// 2pick用のディスプレイベース

		/// <summary>
		/// Enabled only while an opponent is in the room.
		/// </summary>
		[SerializeField]
		private GameObject _twoPickDeckCreate = null;	// デッキ作成ボタン

		/// <summary>
		/// Shown directly only when there is no draft UI, and greyed here only under the TwoPick
		/// and TwoPickQube rules.
		/// </summary>
		[SerializeField]
		private GameObject _twoPickDeckReCreate = null;	// デッキ再作成ボタン

		/// <summary>
		/// Instantiated only under TwoPickBackDraft.
		/// </summary>
		[SerializeField]
		private GameObject _twoPickDraftPrefab;			// 2Pickのドラフトパーフィブ

		/// <summary>
		/// Used by players under non-back-draft rules; the watch prefabs below replace this pair
		/// for spectators.
		/// </summary>
		[SerializeField]
		private GameObject _twoPickPlayerPrefab = null;			// 自分側の諸情報のプレハブ

		[SerializeField]
		private GameObject _twoPickEnemyPrefab = null;			// 相手側の諸情報のプレハブ

		[SerializeField]
		private GameObject _twoPickWatchPlayerPrefab = null;	// オーナーのデッキ準備中プレハブ

		[SerializeField]
		private GameObject _twoPickWatchEnemyPrefab = null;	// ゲストのデッキ準備中プレハブ

		// バックドラフトの情報表示
		[SerializeField]
		private GameObject _twoPickDraftOwnerPrefab = null;		// オーナーのドラフト用プレハブ

		/// <summary>
		/// Owner/guest draft prefabs are for players, and the watch variants are for spectators.
		/// </summary>
		[SerializeField]
		private GameObject _twoPickDraftGuestPrefab = null;		// ゲストのドラフト用プレハブ

		// バックドラフトの情報表示
		[SerializeField]
		private GameObject _twoPickDraftOwnerWatchPrefab = null;		// オーナーのドラフト用プレハブ

		[SerializeField]
		private GameObject _twoPickDraftGuestWatchPrefab = null;		// ゲストのドラフト用プレハブ


		//---- プライベート ----

		private RoomTwoPickDraftUI _twoPickDraft	= null;	// 2Pickのドラフト情報
		
		/// <summary>
		/// Draft-side displays, also stored as the inherited owner/guest displays so base handlers
		/// update them.
		/// </summary>
		private RoomTwoPickDraftPlayerDisplay _twoPickDraftPlayer	= null;
		private RoomTwoPickDraftPlayerDisplay _twoPickDraftEnemy	= null;


		/// <summary>
		/// Returns the two pick draft UI.
		/// </summary>
		public RoomTwoPickDraftUI TwoPickDraftUI { get{ return _twoPickDraft; } }


		/// <summary>
		/// Returns the room two pick deck select.
		/// </summary>
		public RoomTwoPickDeckSelect RoomTwoPickDeckSelect { get{return _roomTwoPickUI;} }


		/// <summary>
		/// Initalize the watch ui.
		/// </summary>
		public override void Initialize() {
			// The base runs first, and only spectators start the watch-state coroutine.
			base.Initialize();
			if ( RoomBase.ConnectController.IsWatch ) {
				StartCoroutine(_twoPickWatchUI.WatchState());
			}
		}


		// 生成されたら表示デバイスのセットアップをする関数を呼ぶ
		protected override void CreateDisplayPrefabInstance()
		{
			if(RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft){
				// Back-draft rule: the draft UI is created first, then the two player displays it
				// is initialized with.
				_twoPickDraft = CreateDisplayPrefab(_twoPickDraftPrefab).GetComponent<RoomTwoPickDraftUI>();

				if(!RoomBase.ConnectController.IsWatch){
					_twoPickDraftPlayer = CreateDisplayPrefab(_twoPickDraftOwnerPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
					_twoPickDraftEnemy = CreateDisplayPrefab(_twoPickDraftGuestPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
				} else {
					_twoPickDraftPlayer = CreateDisplayPrefab(_twoPickDraftOwnerWatchPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
					_twoPickDraftEnemy = CreateDisplayPrefab(_twoPickDraftGuestWatchPrefab).GetComponent<RoomTwoPickDraftPlayerDisplay>();
				}

				// These inherited fields are what RoomUIBase uses for ready labels, comments, win
				// counts and presence, so they must be set before any of those handlers run.
				_roomDisplayBasePlayer = _twoPickDraftPlayer;
				_roomDisplayBaseEnemy = _twoPickDraftEnemy;
				_twoPickDraft.Initialize(this ,_twoPickDraftPlayer , _twoPickDraftEnemy) ;
			}
			else{

				// マイ情報
				if(!RoomBase.ConnectController.IsWatch){
					// Non-back-draft rules: the single-deck displays need Initialize(this) after
					// creation.
					_roomSingleDeckDisplayPlayer = CreateDisplayPrefab(_twoPickPlayerPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
					_roomSingleDeckDisplayEnemy = CreateDisplayPrefab(_twoPickEnemyPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
				} else {
					_roomSingleDeckDisplayPlayer = CreateDisplayPrefab(_twoPickWatchPlayerPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
					_roomSingleDeckDisplayEnemy = CreateDisplayPrefab(_twoPickWatchEnemyPrefab).GetComponent<RoomSingleDeckPlayerDisplay>();
				}

				_roomDisplayBasePlayer = _roomSingleDeckDisplayPlayer;
				_roomDisplayBaseEnemy = _roomSingleDeckDisplayEnemy;
			
				// セットアップが必要
				_roomSingleDeckDisplayPlayer.Initialize( this );
				_roomSingleDeckDisplayEnemy.Initialize( this );
			}
		}


		/// <summary>
		/// Recovery the room.
		/// </summary>
		protected override IEnumerator RecoveryRoom()
		{
			// The base recovery finishes first, and without a recovered class candidate there is
			// nothing 2Pick-specific to restore.
			yield return base.RecoveryRoom();
			if(RecoveryTask.CandidateClass == null)
				yield break;
				
			Data.TwoPickInfo.classInfo = RecoveryTask.CandidateClass;

			// クラス選択中
			if(RecoveryTask.CandidateClass.selectedClassId == 0){
				_roomTwoPickUI.MoveFromRoomToClassSelect(this.RecoveryTask);
				yield break;
			}

			// デッキ選択を飛ばしている場合は作成したデッキを取得する
			if(RecoveryTask.TwoPickSelectedDeck != null) {
				Data.RoomTwoPickInfo.deckData = RecoveryTask.TwoPickSelectedDeck;

				// カード選択中
				if( RecoveryTask.TwoPickSelectedDeck.cardIds.Length < 30 ) {
					Data.RoomTwoPickInfo.candidateCardInfo = RecoveryTask.CandidateCardInfo;
					_roomTwoPickUI.MoveFromRoomToCardSelect(RecoveryTask.TwoPickSelectedDeck.classId);

					if(RecoveryTask.TwoPickSelectedDeck.cardIds.Length > 0){
						List<int> cards = new List<int>();
						cards.AddRange(RecoveryTask.TwoPickSelectedDeck.cardIds);
						_roomTwoPickUI.CardLoad(cards, false);
					}

				} else {
					// A full deck is rebuilt into a DeckData from its class and card ids and shown
					// in view mode.
					SetDeckButton(eButtonMode.TwoPickDeckView);
					Deck deck = RecoveryTask.TwoPickSelectedDeck;
					DeckData deckData = new DeckData(Wizard.Format.Max, false);
					List<int> cardIds = new List<int>();				
					cardIds.AddRange (deck.cardIds);
					deckData.SetDeckClassID(deck.classId);
					deckData.SetCardIdList(cardIds);
					SetDeckData (deckData);

					// 再レースの場合は、もう1回作成する
					if(RecoveryTask.IsTwoPickFinishBattle){
						// After a finished battle the player may rebuild, so the recreate button
						// is shown.
						SetTwoPickDeckReCreateButtonVisible(true);
					}

					// 2Pick向けに、相手に送信する
					if(RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick)
						SendDeckNotify(deckData);
				}
			}
			
			// 作成したカードの枚数（途中参加、フレンド機能からの復帰で追加
			if(RecoveryTask.IsEnableOpponentInfo) {
				// Restores the opponent's created-card count when the recovered data carries
				// opponent info.
				SetOpponentCardCount(RecoveryTask.OpponentCardCount);
			}

			// 復帰したドラフト情報をセットアップ
			if(_twoPickDraft != null)
			{
				// The draft UI restores its own state last, after the deck and counts above.
				_twoPickDraft.RecoveryRoom();
			}
		}

		/// <summary>
		/// Sends the deck notify.
		/// </summary>
		/// <param name="deck">Deck.</param>
		private void SendDeckNotify(DeckData deck)
		{
			// Passes the deck to the own-player controller's SendDeckInfoForWatch.
			PlayerControllerForOwn own = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
			own.SendDeckInfoForWatch(deck);
		}


		/// <summary>
		/// 戻ってきたの時のセットアップ
		/// </summary>
		protected override IEnumerator SetupOnlyReturnRoom(bool isBattleEnd)
		{
			// ドラフトのカードカウンターをセットアップ
			if(_twoPickDraft != null && RoomBase.ConnectController != null)
			{
				// Before the base runs, the draft counter is synced from the opponent Target's
				// DeckCreateNumber. This method contains no yield, so the sync happens at call
				// time rather than when the returned enumerator is run.
				PlayerControllerForOpponent opponent = RoomBase.ConnectController.OppoCtrl as PlayerControllerForOpponent;
				if(opponent != null)
					_twoPickDraft.SetCardCount(opponent.Target.DeckCreateNumber);
			}

			return base.SetupOnlyReturnRoom(isBattleEnd);
		}


		/// <summary>
		/// 対戦相手の入室/退出反映
		/// </summary>
		protected override void OnChangeExistOpponent(bool exist , bool beforeValue)
		{
			base.OnChangeExistOpponent(exist , beforeValue);

			// -- 2pickボタン制限 --

			// 2Pickの場合
			if (RoomBase.ConnectController.IsTwoPick) {

				// 2Pickの場合のデッキ作成ボタンを表示
				if(_twoPickDeckCreate != null) {
					// Deck creation needs an opponent present, so the button follows exist.
					SetButtonEnable(_twoPickDeckCreate , exist);
				}

				// ドラフト有効
				if(_twoPickDraft != null)
					_twoPickDraft.SetExistOpponent(exist);


				
				// デッキ作成ボタンは相手がいないと消す
				if(!exist){
					// When the opponent leaves, the recreate button is hidden directly, not
					// through the draft routing.
					_twoPickDeckReCreate.gameObject.SetActive( false );
				}
			}
		}

		/// <summary>
		/// 対戦相手退出通知
		/// </summary>
		protected override void OnPlayerEventOpponentExit()
		{
			base.OnPlayerEventOpponentExit();

			// The deck-select flow is told first, then the recreate button is hidden.
			if(_roomTwoPickUI!=null)			// Fatal Error 予防
			_roomTwoPickUI.OnEnemyExitRoom(); 

			SetTwoPickDeckReCreateButtonVisible(false);
		}


		/// <summary>
		/// 自分/相手がクリックしてKICKイベントが発生した
		/// </summary>
		protected override void OnPlayerEventOwnKick() {
			base.OnPlayerEventOwnKick();

			if( _roomTwoPickUI != null ) _roomTwoPickUI.OnEnemyExitRoom();
		}


		/// <summary>
		/// 自分が退出する確認中ダイアログ
		/// </summary>
		protected override void OnCloseRoom()
		{
			base.OnCloseRoom();

			if(_roomTwoPickUI != null)			// Fatal Error 予防
			_roomTwoPickUI.OnMyExitRoom(); 
		}


		// 対戦相手接続状況ポップアップ表示を表示
		public override void SetOpponentAliveCheckDisp( bool disp )
		{
			base.SetOpponentAliveCheckDisp( disp );

			// Mirrors the opponent's connection indicator into the deck-select flow.
			if (_roomTwoPickUI != null) _roomTwoPickUI.SetAliveCheck(RoomTwoPickDeckSelect.ePlayer.Enemy, disp);
		}


		/// <summary>
		/// ゲストがネット回線切断でKICKされるのを表示
		/// </summary>
		public override void GuestSelfDisconnectExitRoom()
		{
			base.GuestSelfDisconnectExitRoom();
			
			if(_roomTwoPickUI != null)			// Fatal Error 予防
			_roomTwoPickUI.OnMyExitRoom();
		}


		/// <summary>
		/// 自分の接続状態をアニメーションで見せる
		/// </summary>
		public override void SetPlayerAliveCheckDisp( bool disp )
		{
			base.SetPlayerAliveCheckDisp( disp );

			// Same as above, for the player's own connection indicator.
			if (_roomTwoPickUI != null) _roomTwoPickUI.SetAliveCheck(RoomTwoPickDeckSelect.ePlayer.Mine, disp);
		}


		/// <summary>
		/// オーナーが退出する確認中ダイアログ
		/// </summary>
		public override void OwnerExitDialog()
		{
			base.OwnerExitDialog();
			
			if(_roomTwoPickUI != null)			// Fatal Error 予防
			_roomTwoPickUI.OnMyExitRoom(); 
		}


		// セットアップ終了時の呼び出し
		protected override void OnSetupFinish(bool isBattleEnd){
			// Outside back-draft, the enemy card count is reset to 0 unless a battle just ended,
			// then shown.
			base.OnSetupFinish( isBattleEnd );

			// 復帰時にラストのボタン制御を有効にする
			if ( RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPickBackDraft ) {
				// 相手の作成済みカード枚数はセットアップ前の値に戻しておく
				if (isBattleEnd == false) _roomSingleDeckDisplayEnemy.UpdateDeckCreateNumber(0);	// 対戦終了以外はリセットする
				_roomSingleDeckDisplayEnemy.SetDeckCreateNumberDisp(true);
			}

			// 対戦終了時はリセット
			if( isBattleEnd == true || isRecoveryRoom == true) {
				SetDeckButton( eButtonMode.TwoPickDeckView );
				// After a battle or recovery, view mode is shown, and recreate is offered once
				// matching has finished or during recovery. The enemy count is then set to 30, so
				// a recovery with isBattleEnd false goes 0 then 30.
				if( RoomBase.IsMatchingFinish == true || isRecoveryRoom == true) SetTwoPickDeckReCreateButtonVisible(true);	// 対象者全員のマッチングが完了してる場合のみ有効

				// 敵の情報も適当にリセット
				if(_roomSingleDeckDisplayEnemy != null) _roomSingleDeckDisplayEnemy.UpdateDeckCreateNumber( 30 );	// 2pick 再レース時、相手の作成済みカード枚数を作成完了の値にしておく
			}

			// 観戦UIに通知
			if (_twoPickWatchUI != null) _twoPickWatchUI.OnRoomUISetupFinish();
		}


		/// <summary>
		/// ノード解析後のセットアップ終了
		/// </summary>
		protected override void SetupFinishAfterNodeParse(bool isBattleEnd)
		{
			base.SetupFinishAfterNodeParse(isBattleEnd);

			// 【2Pick】対戦終了で、かつ、ナニカ選択がされてるなら、デッキを対戦相手に通知する
			if(isBattleEnd) {

				// After a battle under the TwoPick rule, the current deck is sent only if the own
				// player has created at least one card.
				PlayerControllerForOwn own = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn;
				if( own != null ) {
					if( RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick && own.Target.DeckCreateNumber > 0 ){
						SendDeckNotify(GetDeckData());
						
					}
				}
			}

		}

		/// <summary>
		/// 2Pickでのデッキ操作ボタンの有効制御
		/// </summary>
		public override void SetDeckButton( eButtonMode inButtonMode )
		{
			// The base switches buttons first; without a connect controller only that base
			// handling happens.
			base.SetDeckButton(inButtonMode);
			if(RoomBase.ConnectController == null)
				return;

			switch( inButtonMode ) {
				// OFF標準
				case eButtonMode.Normal:
					if(_twoPickDeckBase != null)
						_twoPickDeckBase.SetActive( false );

					if(_normalDeckBase != null)
						_normalDeckBase.SetActive( true );
					break;

				// 2Pickデッキ作成
				case eButtonMode.TwoPickDeckCreate:

					// プレイヤーのみ制御
					if( RoomBase.ConnectController.IsWatch == false ) {

						if(RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPickBackDraft){
							_twoPickDeckBase.SetActive( true );
							_normalDeckBase.SetActive( false );
							_roomDisplayBasePlayer.SetStageSettingButtonVisible(false);
						}

						if(_twoPickDraft != null && IsExistOppo == true)
						{
							_twoPickDraft.SetDeckCreateEnable();
						}
					}
					else {
						// Spectators hide the watch deck button outside back-draft and keep stage
						// settings visible.
						if(RoomBase.ConnectController.Rule != RoomConnectController.eRule.TwoPickBackDraft) {
							Set2PickWatchDeckButton( false );
						}

						_roomDisplayBasePlayer.SetStageSettingButtonVisible(true);
					}

					// Entering creation mode always clears the selected-deck flag, for players and
					// spectators alike.
					IsSelectedDeck = false;
					break;

				case eButtonMode.TwoPickDeckView:

					// プレイヤーのみ制御
					if( RoomBase.ConnectController.IsWatch == false ) {

						if(_twoPickDraft != null) {
							_twoPickDraft.SetDeckView(GetDeckData());
						}
						else {
							if(_twoPickDeckBase != null)
								_twoPickDeckBase.SetActive( false );

							_normalDeckBase.SetActive( true );
							_roomDisplayBasePlayer.SetStageSettingButtonVisible(true);
						}
					}

					break;
			}
		}

		public void Set2PickWatchDeckButton( bool inDisp )
		{
			// Does nothing for players or when there is no connect controller.
			if (RoomBase.ConnectController == null || RoomBase.ConnectController.IsWatch == false)
				return;

			_UpdateDeckViewButton( inDisp );
			if (_deckView != null) _deckView.SetActive( inDisp );
		}


		protected override void AttachPlayerEvent()
		{
			base.AttachPlayerEvent();

			// Both handlers are assigned with "=", replacing any earlier delegate on the opponent
			// Target, and both go through SetOpponentCardCount.
			Player target = RoomBase.ConnectController.OppoCtrl.Target;

			target.OnNotifyDeckCreateNumber = delegate(Dictionary<string, object> received)
			{
				// The count arrives as received["notify"]["deckNumber"] and is parsed from its
				// string form, so a boxed 17 becomes "17" and then 17; a non-numeric value makes
				// int.Parse throw.
				Dictionary<string, object> notify = received["notify"] as Dictionary<string, object>;
				
				// 枚数を更新
				SetOpponentCardCount(int.Parse(notify["deckNumber"].ToString()));
			};


			// もらったら設定
			target.OnSetNotifyDeckCreateNumber = delegate(int num) 
			{
				// 枚数を再セットアップ
				SetOpponentCardCount(num);
			};
		}


		private void SetOpponentCardCount(int count)
		{
			// The Target is written first so both displays read the same stored value.
			RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber = count;

			// 枚数を再セットアップ
			if(_roomSingleDeckDisplayEnemy != null)
				_roomSingleDeckDisplayEnemy.UpdateDeckCreateNumber( RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber );

			// 枚数を再セットアップ
			if(_twoPickDraft != null)
				_twoPickDraft.SetCardCount(RoomBase.ConnectController.OppoCtrl.Target.DeckCreateNumber);
		}


		// デッキを復帰（バックドラフト向け）
		protected override void SetLastUseDeck(bool isBattleEnd)
		{
			base.SetLastUseDeck(isBattleEnd);

			if(RoomBase.ConnectController == null)
				return;

			// Back-draft only: the deck kept in the data manager is restored into the draft and
			// set as the current deck.
			if(_twoPickDraft != null) {
				DeckData deck = GameMgr.GetIns().GetDataMgr()._roomTwoPickDeckData;
				_twoPickDraft.RestoreLastBattleDeck(deck, isBattleEnd);
				SetDeckData(deck);
				return;
			}
		}


		/// <summary>
		/// The opponent opened deck selection, so their count drops to 0, their ready label
		/// changes, and the draft view is reset.
		/// </summary>
		protected override void OnPlayerEventOpponentSelectDeckOpen() {
			base.OnPlayerEventOpponentSelectDeckOpen();

			// 枚数を再セットアップ
			if(_roomSingleDeckDisplayEnemy != null)
				_roomSingleDeckDisplayEnemy.UpdateDeckCreateNumber( 0 );

			// デッキを作成しているので、Readyダイアログを変更しておく
			DisplayObjectGuest.SetReadyLabel(Data.SystemText.Get("RoomBattle_0053"));

			// ドラフトをリセットする
			if(_twoPickDraft != null)
			{
				_twoPickDraft.OnOpponentDeckReset();
			}
		}


		protected override void OnChangeReady(bool ready)
		{
			base.OnChangeReady(ready);

			// While ready, the recreate button is greyed so deck creation can't be cancelled;
			// un-readying re-enables it.
			if(ready)
			{
				// デッキ作成キャンセルできないようにキャンセルボタンをグレーにする
				SetTwoPickDeckReCreateButtonToGrey(true);
			}
			else
			{
				// デッキ作成キャンセルできるようにキャンセルボタンを有効化する
				SetTwoPickDeckReCreateButtonToGrey(false);
			}
		}
		

		/// ゲストが帰宅した
		public override void OnInviteCancel()
		{
			base.OnInviteCancel();

			// Notifies the draft only when no opponent remains in the room.
			if(!IsExistOppo && TwoPickDraftUI != null)
				TwoPickDraftUI.OnInviteFriendCancel();
		}

		/// ゲスト側の情報の表示
		public override IEnumerator DisplayInviteFriendInfo(RoomVisitor friend)
		{
			// The base fills the guest display before the draft is told about the visitor.
			yield return base.DisplayInviteFriendInfo(friend);

			// ドラフト画面がいれば通知
			if(TwoPickDraftUI != null)
				TwoPickDraftUI.OnInviteFriend(friend);
		}


		/// <summary>
		/// Setups the recovery.
		/// </summary>
		protected override void SetupRecovery()
		{
			base.SetupRecovery();

			// 復帰したドラフト情報をセットアップ
			if(_twoPickDraft != null)
			{
				// The draft applies its own recovery after the base setup.
				_twoPickDraft.SetupRecovery();
			}
		}


		/// <summary>
		/// マッチングスタート
		/// </summary>
		protected override void OnMatchingStart()
		{
			base.OnMatchingStart();

			// ドラフトも通知
			if(_twoPickDraft != null)
				_twoPickDraft.OnMatchingStart();
		}
		
		// デッキ表示へ遷移
		protected override void _UpdateDeckViewButton( bool inSelected )
		{
			// When the deck view is selected, the draft gets the current deck, if both exist.
			base._UpdateDeckViewButton( inSelected );

			// バックドラフトのデッキ情報を表示
			if(inSelected){
				DeckData deckData = GetDeckData();
				if(deckData != null && _twoPickDraft != null)
					_twoPickDraft.SetDeckView(deckData);
			}
		}


		//---------------------------------------
		// 2Pick向けのデッキ作成ボタン
		//---------------------------------------

		// デッキ再作成ボタンをセット
		private void SetTwoPickDeckReCreateButtonVisible(bool visible)
		{
			// バックドラフトの場合はドラフトに移譲
			if(_twoPickDraft != null)
				_twoPickDraft.SetTwoPickDeckReCreateButtonVisible(visible);
			else
				_twoPickDeckReCreate.gameObject.SetActive( visible );
		}

		// デッキ再作成ボタンをグレー
		private void SetTwoPickDeckReCreateButtonToGrey(bool isGrey)
		{
			// ドラフトはすぐにセットする
			if(_twoPickDraft != null)
				_twoPickDraft.SetTwoPickDeckReCreateButtonToGrey(isGrey);
			
			
			// The draft was greyed above regardless of rule; the room's own recreate button is
			// greyed only under TwoPick or TwoPickQube.
			if( ( RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPick ) || ( RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickQube ) ) {
				// グレーにする
				UIManager.SetObjectToGrey( _twoPickDeckReCreate.gameObject, isGrey);
			}
		}


		/// <summary>
		/// デッキを再作成する為の確認ダイアログを表示する
		/// </summary>
		public void DeckCreateCheckDialog()
		{
			// Back-draft uses a different confirmation text key.
			string centerLabelText = Data.SystemText.Get("RoomBattle_0055");
			if(RoomBase.ConnectController.Rule == RoomConnectController.eRule.TwoPickBackDraft)
				centerLabelText = Data.SystemText.Get("RoomBattle_0092");

			DialogBase dialog = CreateDialog( Data.SystemText.Get("RoomBattle_0052"),
											  centerLabelText,										// デッキを新たに作り直しますか？
											  null);

			//-- ボタン変更 --

			// Cancel | Return
			dialog.SetButtonLayout (DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText (Data.SystemText.Get("RoomBattle_0097") , null , null);

			// On confirm: buttons return to normal mode, a count of 0 is emitted, a rebuild is
			// requested, deck selection is closed, class selection is reopened with no recovery
			// data, and the recreate button is hidden.
			dialog.onPushButton1 = delegate()		// 再作成
			{
				
				// 一応戻す
				SetDeckButton( eButtonMode.Normal );

				// 枚数をキャンセル
				EmitDeckCreateNumber( 0 );

				// デッキ作成（アレンジ開始）
				PlayerControllerForOwn own = RoomBase.ConnectController.OwnCtrl as PlayerControllerForOwn ;
				own.EmitRetry2PickDeckCreate();

				RoomBase.ConnectController.OwnCtrl.SelectDeckClose();
				
				// クラス選択に戻る
				if ( RoomTwoPickDeckSelect != null ) RoomTwoPickDeckSelect.MoveFromRoomToClassSelect(null);

				// 再作成がボタンを消す
				SetTwoPickDeckReCreateButtonVisible(false);

			};
		}

	}
}
