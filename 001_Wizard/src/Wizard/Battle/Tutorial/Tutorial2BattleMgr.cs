/*
 * Scripts the second tutorial battle on the same base as the first. The opening sets PP, SP, HP,
 * an enemy deck count and an item flag, and each deck holds 30 cards. The player's four turns are
 * queues of TutorialAction steps with handlers for popups, arrows, finger hints and the turn-end
 * server report. Besides play, attack and wait steps, turn 4 adds an enemy-selection step for a
 * spell and an evolve drag. The enemy passes its first turn, then plays one card on each of its
 * next two.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wizard.BattleMgr;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Cute;


namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// チュートリアル２の戦闘シーケンス
	/// </summary>
	public class Tutorial2BattleMgr : TutorialBattleMgrBase
	{
		#region public インターフェース

		public Tutorial2BattleMgr( IBattleMgrContentsCreator contentsCreator ) : base( contentsCreator )
		{
		}

		protected override int CreateBackgroundId()
		{
			return 1;
		}

		public override void StartOpening( int FirstAttack )
		{
			// The base opening runs first. The values then go, in order, to the longer
			// SetupInitialGameState overload: max 10 and current 9 PP for each side; SP current 2,
			// max 3 and cap 3 for each side; both HP arguments 0; an enemy remaining-deck count of
			// 0; and setItem1 true.
			base.StartOpening( FirstAttack );

			const bool checkPlayerPP = true;
			const bool checkEnemyPP = false;
			const int playerMaxPP = 10;
			const int playerCurrentPP = 9;
			const int enemyMaxPP = 10;
			const int enemyCurrentPP = 9;
			const int playerCurrentSP = 2;
			const int playerMaxSP = 3;
			const int playerMaxSPCap = 3;
			const int enemyCurrentSP = 2;
			const int enemyMaxSP = 3;
			const int enemyMaxSPCap = 3;
			const int playerCurrentHp = 0;
			const int enemyCurrentHp = 0;
			const int enemyRemainingDeckCount = 0;
			const bool setItem1 = true;
			SetupInitialGameState( checkPlayerPP, checkEnemyPP, playerMaxPP, playerCurrentPP,
				enemyMaxPP, enemyCurrentPP, playerCurrentSP, playerMaxSP, playerMaxSPCap,
				enemyCurrentSP, enemyMaxSP, enemyMaxSPCap, playerCurrentHp, enemyCurrentHp, enemyRemainingDeckCount, setItem1 );
		}
		#endregion

		#region プロテクト/プライベート関数

		// チュートリアルの番号
		public override int TutorialNumber { get { return 2; } }

		//--------------------------------------------------
		// この下に各種ストーリー設定記述

		protected override int PlayerCharaID { get { return 500008; } }
		protected override int EnemyCharaID { get { return 500010; } }

		protected override int EnemyClassID
		{
			get { return 1; }
		}

		/// <summary>
		/// プレイヤーのデッキを生成する
		/// </summary>
		protected override List<int> CreatePlayerDeck()
		{
			// デッキを生成
			var deckItems = new List<int>();
			// Four named cards plus 26 filler copies make 30.
			deckItems.Add( 100011020 );
			deckItems.Add( 100012010 );
			deckItems.Add( 100111070 );
			deckItems.Add( 100114010 );

			deckItems.AddRange( Enumerable.Repeat( 100011010, 26 ) );

			return deckItems;
		}

		/// <summary>
		/// 敵のデッキを生成する
		/// </summary>
		protected override List<int> CreateEnemyDeck()
		{
			var deckItems = new List<int>();
			// Both named cards are played by the enemy in CreateEnemyActions; with 28 filler
			// copies the deck totals 30.
			deckItems.Add( 900031010 );
			deckItems.Add( 101021020 );

			deckItems.AddRange( Enumerable.Repeat( 100011010, 28 ) );

			return deckItems;
		}

		/// <summary>
		/// プレイヤーの行動を作成して返す
		/// </summary>
		protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
		{
			var actionsQueue = new Queue<TutorialSingleTurnActions>();

			// １ターン目のアクション
			var player1Queue = new CustomQueue<TutorialAction>();
			var popupAction0 = player1Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			// The first popup waits on OnAfterPlayerTurnStart through the CreateTutorialPopupVfx
			// method group, and the skip button stays hidden until this popup succeeds.
			popupAction0.OnBecomeCurrentAction += () =>
			{
				TutoSkipBtn.gameObject.SetActive( false );
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			popupAction0.OnActionSuccess += () =>
			{
				TutoSkipBtn.gameObject.SetActive( true );
			};
			var playAction = player1Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100011020, -1 ) );
			SetUpArrowAnimationEvents( playAction, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var waitAction = player1Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction );
			// Turn 1 ends on a WAIT here, so its success is where the finger hint, its hiding on
			// turn end and the server report before turn end are hooked; these are subscribed
			// once.
			waitAction.OnActionSuccess += () =>
			{
				ShowFingerAnimationOnTurnEndButton();
				OperateMgr.OnTurnEnd += HideFingerAnimation;
				OperateMgr.OnBeforePlayerTurnEnd += ReportSuccessfulActionToServer;
			};

			// ２ターン目のアクション
			var player2Queue = new CustomQueue<TutorialAction>();
			var popupAction2 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction2.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			// Target 0 pairs with DRAG_2, while the card-targeted attack in turn 3 uses DRAG_1.
			var attackAction1 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011020, 0 ) );
			SetUpArrowAnimationEvents( attackAction1, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			var popupAction2_1 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction2_1.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			var playAction2 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100012010, -1 ) );
			SetUpArrowAnimationEvents( playAction2, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var popupAction2_2 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction2_2.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			// Turn 2 ends on a popup rather than a WAIT, so the finger hint follows that popup's
			// success.
			popupAction2_2.OnActionSuccess += () =>
			{
				ShowFingerAnimationOnTurnEndButton();
			};

			// ３ターン目のアクション
			var player3Queue = new CustomQueue<TutorialAction>();
			var popupAction3 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction3.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			var playAction3 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100111070, -1 ) );
			SetUpArrowAnimationEvents( playAction3, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var popupAction3_2 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction3_2.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			// Attacks the enemy card played on the enemy's second turn, using the card played on
			// turn 1.
			var attackAction3 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011020, 900031010 ) );
			SetUpArrowAnimationEvents( attackAction3, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );

			var waitAction7 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction7 );
			waitAction7.OnActionSuccess += () =>
			{
				ShowFingerAnimationOnTurnEndButton();
			};

			// ４ターン目のアクション
			var player4Queue = new CustomQueue<TutorialAction>();
			var popupAction4 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction4.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			var playAction5 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100114010, -1 ) );
			SetUpArrowAnimationEvents( playAction5, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			// SELECT_ENEMY names the enemy card to pick for the spell played just before;
			// SetupSpellSelectEvents supplies this step's handlers.
			var spellZoomInAction = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.SELECT_ENEMY, 101021020, -1 ) );
			SetupSpellSelectEvents( spellZoomInAction );
			var popupAction4_1 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction4_1.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			var popupAction5_1 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			// Unlike the other popups, this one calls DisplayTutorialPopup directly, with 0.0f and
			// null, when it becomes current; it returns no vfx.
			popupAction5_1.OnBecomeCurrentAction += () =>
			{
				DisplayTutorialPopup( 0.0f, null );
			};
			// EVOLVE_DRAG names the card played in turn 3; its arrows come from
			// SetupEvolveDragArrowEvents rather than SetUpArrowAnimationEvents.
			var evolveDragAction = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.EVOLVE_DRAG, 100111070, -1 ) );
			SetupEvolveDragArrowEvents( evolveDragAction );
			var waitAction12 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction12 );
			var attackAction8 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100111070, 0 ) );
			SetUpArrowAnimationEvents( attackAction8, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			// The last scripted step disables skipping and closes the open dialog.
			attackAction8.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

			actionsQueue.Enqueue( new TutorialSingleTurnActions( player1Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player2Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player3Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player4Queue.Queue ) );

			return actionsQueue;
		}

		/// <summary>
		/// 敵の行動を作成して返す
		/// </summary>
		protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
		{
			// Three enemy turns against the player's four; enemy queues get no handlers.
			var actionsQueue = new Queue<TutorialSingleTurnActions>();

			// 1ターン目、相手は何もしない
			var enemy1Tasks = new Queue<TutorialAction>();
			// NO_ACTION still fills a turn entry, so the two PLAY steps fall on enemy turns 2 and
			// 3.
			enemy1Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.NO_ACTION, -1, -1 ) );

			var enemy2Tasks = new Queue<TutorialAction>();
			enemy2Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 900031010, -1 ) );

			var enemy3Tasks = new Queue<TutorialAction>();
			enemy3Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 101021020, -1 ) );

			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy1Tasks ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy2Tasks ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy3Tasks ) );

			return actionsQueue;
		}
		#endregion
	}
}
