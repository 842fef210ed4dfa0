/*
 * Scripts one fixed story tutorial battle, number 10, through the hooks of TutorialBattleMgrBase:
 * fixed character and class IDs, a preset starting state, fixed decks and enemy hand, and per-turn
 * queues of scripted actions for each side. The player's script covers three turns and the enemy's
 * two, with each turn's actions kept in enqueue order. The player cards scripted to be played are
 * exactly the first three deck entries, and the enemy plays its hand card and its first two deck
 * entries, so decks and action queues must be changed together.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Battle.Tutorial
{
	public class StoryTutorialBishopBattleMgr : TutorialBattleMgrBase
	{
		public StoryTutorialBishopBattleMgr( Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator )
			: base( contentsCreator )
		{

		}

		public override void StartOpening( int FirstAttack )
		{
			base.StartOpening( FirstAttack );

			// Runs after the base opening and passes these literal values through unchanged.
			SetupInitialGameState( true, false, 20, 3, 20, 3, 1, 0, 0, 0, 9, 9, 0, 0, 0, false );
		}

		public override int TutorialNumber
		{
			get { return 10; }
		}

		protected override int PlayerCharaID
		{
			get { return 7; }
		}
		protected override int EnemyCharaID
		{
			get { return 500010; }
		}
		protected override int EnemyClassID
		{
			get { return 7; }
		}

		/// <summary>
		/// The empty body means nothing in this tutorial is reported to the server from here.
		/// </summary>
		protected override void ReportSuccessfulActionToServer() { }

		/// <summary>
		/// Three scripted cards plus 27 copies of one filler card make 30; the enemy deck below
		/// also totals 2 + 28 = 30.
		/// </summary>
		protected override List<int> CreatePlayerDeck()
		{
			List<int> deck = new List<int>();
			deck.Add( 100713010 );
			deck.Add( 100721010 );
			deck.Add( 100714020 );

			deck.AddRange( Enumerable.Repeat( 100011010, 27 ).ToList() );
			return deck;
		}

		protected override List<int> CreateEnemyDeck()
		{
			List<int> deck = new List<int>();
			deck.Add( 100011050 );
			deck.Add( 101021010 );
			deck.AddRange( Enumerable.Repeat( 100011010, 28 ) );
			return deck;
		}


		protected override List<int> CreateInitialEnemyHand()
		{
			List<int> deck = new List<int>();
			deck.Add( 101011020 );
			return deck;
		}

		protected override Queue<Wizard.Battle.Tutorial.TutorialSingleTurnActions> CreatePlayerActions()
		{
			Queue<Wizard.Battle.Tutorial.TutorialSingleTurnActions> FinalActions = new Queue<Wizard.Battle.Tutorial.TutorialSingleTurnActions>();

			// 第1ターン行動
			CustomQueue<TutorialAction> FirstTurnActions = new CustomQueue<TutorialAction>();
			// Each turn's first popup subscribes CreateTutorialPopupVfx to OnAfterPlayerTurnStart
			// when it becomes current, while later popups in the turn call it directly through
			// OnBecomeCurrentActionFunc and return its result.
			TutorialAction FirstTurnFirstAction = FirstTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			FirstTurnFirstAction.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			FirstTurnFirstAction.OnActionSuccess += () =>
			{
				ShowMenuButton();
			};

			TutorialAction FirstTurnSecondAction = FirstTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100713010 ) );
			SetUpArrowAnimationEvents( FirstTurnSecondAction, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );

			TutorialAction FirstTurnThirdAction = FirstTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			FirstTurnThirdAction.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			// After turn 1's last popup, the finger points at the turn-end button, and
			// HideFingerAnimation is hooked to OperateMgr.OnTurnEnd to remove it when the turn
			// ends.
			FirstTurnThirdAction.OnActionSuccess += () =>
			{
				ShowFingerAnimationOnTurnEndButton();
				OperateMgr.OnTurnEnd += HideFingerAnimation;
			};


			// 第2ターン行動
			CustomQueue<TutorialAction> SecondTurnActions = new CustomQueue<TutorialAction>();
			TutorialAction SecondTurnFirstAction = SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			SecondTurnFirstAction.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			TutorialAction SecondTurnSecondAction = SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100721010 ) );
			SetUpArrowAnimationEvents( SecondTurnSecondAction, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );

			TutorialAction SecondTurnThirdAction = SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			SecondTurnThirdAction.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};

			// Enqueues the evolve-from-detail-panel steps for 900711020 between the popup and the
			// following wait; the same ID is the attacker in the next attack and the target of the
			// enemy's turn-2 attack.
			SetupEvolveFromDetailPanelEventChain( SecondTurnActions,  900711020 );

			TutorialAction SecondTurnFifthAction = SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
			SetUpWaitAction( SecondTurnFifthAction );

			// The target, 100011050, is the card the enemy plays on its first turn.
			TutorialAction SecondTurnSixthAction = SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 900711020, 100011050 ) );
			SetUpArrowAnimationEvents( SecondTurnSixthAction, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );

			TutorialAction SecondTurnSeventhAction = SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
			SetUpWaitAction( SecondTurnSeventhAction );

			// Once the last wait of turn 2 succeeds, the finger is shown on the turn-end button.
			SecondTurnSeventhAction.OnActionSuccess += ShowFingerAnimationOnTurnEndButton;

			// 第3ターン行動
			CustomQueue<TutorialAction> ThirdTurnActions = new CustomQueue<TutorialAction>();
			TutorialAction ThirdTurnFirstAction = ThirdTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			ThirdTurnFirstAction.OnBecomeCurrentAction += () =>
			{
				BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
			};
			TutorialAction ThirdTurnSecondAction = ThirdTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100714020 ) );
			SetUpArrowAnimationEvents( ThirdTurnSecondAction, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1 );
			// Targets 101021010, which the enemy plays on its second turn, using the spell-select
			// event setup.
			TutorialAction ThirdTurnThirdAction = ThirdTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.SELECT_ENEMY, 101021010 ) );
			SetupSpellSelectEvents( ThirdTurnThirdAction );
			TutorialAction ThirdTurnFourthAction = ThirdTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			ThirdTurnFourthAction.OnBecomeCurrentActionFunc += () =>
			{
				return CreateTutorialPopupVfx();
			};
			TutorialAction ThirdTurnFifthAction = ThirdTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 100721010, 0 ) );
			SetUpArrowAnimationEvents( ThirdTurnFifthAction, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2 );

			// When the final attack succeeds, skipping is disabled and the open dialog closed
			// before the after-win story popup that ends the player's script.
			ThirdTurnFifthAction.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

			TutorialAction ThirdTurnSixthAction = ThirdTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
			SetupStoryAfterWinPopupAction( ThirdTurnSixthAction );




			// Turns are queued in order, each wrapping one turn's inner queue.
			FinalActions.Enqueue( new TutorialSingleTurnActions( FirstTurnActions.Queue ) );
			FinalActions.Enqueue( new TutorialSingleTurnActions( SecondTurnActions.Queue ) );
			FinalActions.Enqueue( new TutorialSingleTurnActions( ThirdTurnActions.Queue ) );
			return FinalActions;
		}


		protected override Queue<Wizard.Battle.Tutorial.TutorialSingleTurnActions> CreateEnemyActions()
		{
			Queue<Wizard.Battle.Tutorial.TutorialSingleTurnActions> FinalActions = new Queue<Wizard.Battle.Tutorial.TutorialSingleTurnActions>();

			// 第1ターン行動
			CustomQueue<TutorialAction> FirstTurnActions = new CustomQueue<TutorialAction>();
			FirstTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 101011020 ) );
			FirstTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 100011050 ) );


			// 第2ターン行動
			CustomQueue<TutorialAction> SecondTurnActions = new CustomQueue<TutorialAction>();
			SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY, 101021010 ) );
			// The target is the ID used in the player's evolve step on turn 2.
			SecondTurnActions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK, 101011020, 900711020 ) );

			FinalActions.Enqueue( new TutorialSingleTurnActions( FirstTurnActions.Queue ) );
			FinalActions.Enqueue( new TutorialSingleTurnActions( SecondTurnActions.Queue ) );

			return FinalActions;
		}
	}
}
