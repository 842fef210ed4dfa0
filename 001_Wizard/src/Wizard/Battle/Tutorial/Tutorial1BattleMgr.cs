/*
 * Scripts the first tutorial battle on top of the tutorial base class. It fixes the starting PP,
 * both 30-card decks and the character and class ids, then builds per-turn queues of the steps the
 * player must perform and the cards the enemy plays. Each player step is a TutorialAction in a
 * CustomQueue. The handlers and setup helpers attached to a step decide which popup, arrow, finger
 * hint or layering change appears when that step becomes current or succeeds. Two private helpers
 * lift a UI object above the tutorial popup through a temporary NGUI panel, then drop it back once
 * the open dialog closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Wizard.BattleMgr;
using Wizard.Battle;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View;


namespace Wizard.Battle.Tutorial
{
	/// <summary>
	/// チュートリアル１のための戦闘シーケンス
	/// </summary>
	public class Tutorial1BattleMgr : TutorialBattleMgrBase
	{
		#region public インターフェース

		public Tutorial1BattleMgr( IBattleMgrContentsCreator contentsCreator ) : base( contentsCreator )
		{
		}

		protected override int CreateBackgroundId()
		{
			return 1;
		}

		public override void StartOpening( int FirstAttack )
		{
			// The base opening runs before SetupInitialGameState, so the fixed values below are
			// applied after it: the player's check flag is true and the enemy's false, with 20 and
			// 9 PP.
			base.StartOpening( FirstAttack );

			const bool checkPlayerPP = true;
			const bool checkEnemyPP = false;
			const int playerPP = 20;
			const int enemyPP = 9;
			SetupInitialGameState( checkPlayerPP, checkEnemyPP, playerPP, enemyPP );
		}
		#endregion

		#region プロテクト/プライベート関数

		// チュートリアルの番号
		public override int TutorialNumber { get { return 1; } }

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
			// デッキの候補を作成
			var deckItems = new List<int>();
			// Five scripted cards lead the list; the first of them, 100011010, is also the filler
			// repeated below.
			deckItems.Add( 100011010 );

			deckItems.Add( 100011020 );
			deckItems.Add( 100011030 );
			deckItems.Add( 100011050 );
			deckItems.Add( 100011040 );

			// Five named entries plus 25 filler copies give a 30-card deck.
			deckItems.AddRange( Enumerable.Repeat( 100011010, 25 ) );

			return deckItems;
		}

		/// <summary>
		/// 敵のデッキを生成する
		/// </summary>
		protected override List<int> CreateEnemyDeck()
		{
			// デッキの候補を作成
			var deckItems = new List<int>();
			// 900111010 is listed twice because CreateEnemyActions plays it on two separate enemy
			// turns.
			deckItems.Add( 900111010 );
			deckItems.Add( 900111010 );
			deckItems.Add( 101021020 );
			deckItems.Add( 900031010 );

			// Four named entries plus 26 filler copies give 30 cards.
			deckItems.AddRange( Enumerable.Repeat( 100011010, 26 ) );

			return deckItems;
		}

		/// <summary>
		/// プレイヤーの行動を作成して返す
		/// </summary>
		protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
		{
			// Holds one TutorialSingleTurnActions per player turn, in the order they are enqueued
			// at the end; there are five turns here.
			var actionsQueue = new Queue<TutorialSingleTurnActions>();

			// １ターン目のアクション
			var player1Queue = new CustomQueue<TutorialAction>();
			// CustomQueue.Enqueue returns the stored action, which is how each handler below is
			// attached to its own step; steps are expected in enqueue order.
			var popupAction0 = player1Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			// A turn's first popup is not shown at once: it subscribes to OnAfterPlayerTurnStart,
			// so the popup, followed by lifting the PP icon above it, plays after turn-start
			// handling. The skip button stays hidden while this popup is pending.
			popupAction0.OnBecomeCurrentAction += () =>
			{
				TutoSkipBtn.gameObject.SetActive( false );
				BattlePlayer.OnAfterPlayerTurnStart += () =>
				{
					return SequentialVfxPlayer.Create( new[]{ CreateTutorialPopupVfx(), 
						SetUIRenderLayerAbovePopup( GetPpIconObject() ) } );
				};
			};
			// Undoes the setup: the PP icon's layering is restored only when the currently open
			// dialog closes, and the skip button comes back.
			popupAction0.OnActionSuccess += () =>
			{
				SetUIRenderLayerBelowPopup( GetPpIconObject() );
				TutoSkipBtn.gameObject.SetActive( true );
			};
			// PLAY steps carry only the card id, with -1 for the target, and pass true to
			// SetUpArrowAnimationEvents; attack steps pass false.
			var playAction = player1Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100011010, -1 ) );
			SetUpArrowAnimationEvents( playAction, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var popupAction1 = player1Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			// Mid-turn popups return their vfx straight from OnBecomeCurrentActionFunc instead of
			// waiting on a turn-start event.
			popupAction1.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			// After turn 1's last step the turn-end button gets a finger hint, which is hidden on
			// turn end; ReportSuccessfulActionToServer runs before the player's turn ends. These
			// subscriptions are added only here.
			popupAction1.OnActionSuccess += () =>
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
			// ATTACK steps name the attacker, then the target. The target is a card id paired with
			// DRAG_1, or 0 as in later turns, paired with DRAG_2.
			var attackAction1 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011010, 900111010 ) );
			SetUpArrowAnimationEvents( attackAction1, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var popupAction2_1 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			// Same pattern as turn 1's first popup, but on the whole PP panel rather than its
			// icon, and the vfx plays as soon as this step is current.
			popupAction2_1.OnBecomeCurrentActionFunc += () =>
			{
				return SequentialVfxPlayer.Create( new[]{ CreateTutorialPopupVfx(), 
					SetUIRenderLayerAbovePopup( BattlePlayer.StatusPanelControl.GetPPPanel() ) } );
			};
			popupAction2_1.OnActionSuccess += () =>
			{
				SetUIRenderLayerBelowPopup( BattlePlayer.StatusPanelControl.GetPPPanel() );
			};
			var playAction2 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100011020, -1 ) );
			SetUpArrowAnimationEvents( playAction2, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			// WAIT steps separate scripted moves and get their behaviour from SetUpWaitAction; the
			// success of a turn's final WAIT shows the finger hint on the turn-end button.
			var waitAction2 = player2Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction2 );
			waitAction2.OnActionSuccess += () =>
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
			// Target 0 with DRAG_2, unlike the card-targeted attacks that use DRAG_1.
			var attackAction3 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011010, 0 ) );
			SetUpArrowAnimationEvents( attackAction3, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			var waitAction3 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction3 );
			var attackAction4 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011020, 900111010 ) );
			SetUpArrowAnimationEvents( attackAction4, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var waitAction4 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction4 );
			var playAction5 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100011030, -1 ) );
			SetUpArrowAnimationEvents( playAction5, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var waitAction5 = player3Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction5 );
			waitAction5.OnActionSuccess += () =>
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
			var attackAction5 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011020, 101021020 ) );
			SetUpArrowAnimationEvents( attackAction5, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var waitAction6 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction6 );
			var attackAction7 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011010, 0 ) );
			SetUpArrowAnimationEvents( attackAction7, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			var waitAction8 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction8 );
			var attackAction9 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011030, 0 ) );
			SetUpArrowAnimationEvents( attackAction9, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			var waitAction10 = player4Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction10 );
			waitAction10.OnActionSuccess += () =>
			{
				ShowFingerAnimationOnTurnEndButton();
			};

			// ５ターン目のアクション
			var player5Queue = new CustomQueue<TutorialAction>();
			var popupAction5 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction5.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			var playAction11 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100011040, -1 ) );
			SetUpArrowAnimationEvents( playAction11, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var waitAction11 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction11 );
			// Given the turn-5 queue at this point, so anything it enqueues lands between
			// waitAction11 and popupAction6.
			SetupEvolveFromDetailPanelEventChain( player5Queue, 100011040 );
			var popupAction6 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction6.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			var attackAction11 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011040, 900031010 ) );
			SetUpArrowAnimationEvents( attackAction11, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			var popupAction8 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP, -1, -1 ) );
			popupAction8.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			var attackAction13 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011010, 0 ) );
			SetUpArrowAnimationEvents( attackAction13, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			var waitAction13 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT, -1, -1 ) );
			SetUpWaitAction( waitAction13 );
			var attackAction14 = player5Queue.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100011030, 0 ) );
			SetUpArrowAnimationEvents( attackAction14, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );
			// The final scripted step of the battle disables skipping and closes the open dialog.
			attackAction14.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

			// Each CustomQueue's underlying Queue is wrapped per turn, keeping turn order 1 to 5.
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player1Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player2Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player3Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player4Queue.Queue ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( player5Queue.Queue ) );

			return actionsQueue;
		}

		/// <summary>
		/// 敵の行動を作成して返す
		/// </summary>
		protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
		{
			// Enemy turns hold a single PLAY each and no handlers; there are four of them against
			// the player's five.
			var actionsQueue = new Queue<TutorialSingleTurnActions>();

			var enemy1Tasks = new Queue<TutorialAction>();
			enemy1Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 900111010, -1 ) );

			var enemy2Tasks = new Queue<TutorialAction>();
			enemy2Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 900111010, -1 ) );

			var enemy3Tasks = new Queue<TutorialAction>();
			enemy3Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 101021020, -1 ) );

			var enemy4Tasks = new Queue<TutorialAction>();
			enemy4Tasks.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 900031010, -1 ) );

			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy1Tasks ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy2Tasks ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy3Tasks ) );
			actionsQueue.Enqueue( new TutorialSingleTurnActions( enemy4Tasks ) );

			return actionsQueue;
		}
		#endregion

		/// <summary>
		/// Wraps the layering change in an InstantVfx. Inside a SequentialVfxPlayer it then runs
		/// after the popup vfx instead of when this method is called.
		/// </summary>
		VfxBase SetUIRenderLayerAbovePopup( UnityEngine.GameObject uiObject )
		{
			return InstantVfx.Create( () =>
			{
				// If the tutorial mission has already failed, the UI object is left untouched.
				if( wasTutorialMissionFailed )
				{
					return;
				}
				// AddMissingComponent reuses an existing UIPanel or adds one; toggling the object
				// off and on lets its widgets pick up the panel, and sortingOrder 2 is the layer
				// given to it.
				var panel = NGUITools.AddMissingComponent<UIPanel>( uiObject );
				uiObject.SetActive( false );
				uiObject.SetActive( true );
				panel.sortingOrder = 2;
			} );
		}

		// 開いているダイアログが閉じたら、追加したパネルを外して表示を戻す。
		void SetUIRenderLayerBelowPopup( UnityEngine.GameObject uiObject )
		{
			// The dialog is read at call time, so this must run while the popup dialog is still
			// open; the actual restore waits for that dialog's OnClose.
			var openDialog = UIManager.GetInstance().NowOpenDialog;
			openDialog.OnClose += () =>
			{
				// Removes the panel added by SetUIRenderLayerAbovePopup and toggles the object
				// again, so its widgets go back to their former panel.
				var panel = uiObject.GetComponent<UIPanel>();
				UnityEngine.Object.DestroyImmediate( panel );
				uiObject.SetActive( false );
				uiObject.SetActive( true );
			};
		}

		UnityEngine.GameObject GetPpIconObject()
		{
			// Transform.Find returns null when no child is named PPIcon, and reading gameObject
			// then throws.
			return BattlePlayer.StatusPanelControl.GetPPPanel().transform.Find( "PPIcon" ).gameObject;
		}
	}
}
