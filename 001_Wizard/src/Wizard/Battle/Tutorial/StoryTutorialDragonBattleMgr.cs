/*
 * Scripts a fixed tutorial battle in which the enemy moves first and the player is guided through
 * two turns. StartOpening lets the base class open the battle and then applies fixed game-state
 * values. The Create overrides supply fixed decks, one-card opening hands and per-turn action
 * scripts. Each turn is a queue of TutorialAction steps (popups, plays, target selections,
 * attacks, waits) wrapped in a TutorialSingleTurnActions. The player and enemy scripts depend on
 * each other: the player's attack and selection steps name cards that the preceding enemy turn has
 * played.
 */
using Wizard.BattleMgr;
using Wizard.Battle.UI;
using Wizard.Battle.Model;
using System.Linq;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
    // 古代竜回(ドラゴンストーリー第4話)
    public class StoryTutorialDragonBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialDragonBattleMgr( IBattleMgrContentsCreator contentsCreator ) : base( contentsCreator ){}

        public override void StartOpening( int FirstAttack )
        {
            // The base opening runs before the fixed state is applied. FirstAttack reaches only
            // this base call, while the first attacker for this battle is set by
            // isFirstAttackPlayer below.
            base.StartOpening( FirstAttack );

            // The enemy moves first. Only the enemy side gets nonzero extra damage values, 5 and
            // 5.
            SetupInitialGameState( isFirstAttackPlayer : false,
                               useOwnerChara : false,
                               playerHp : 20, playerMaxHp : 5,
                               enemyHp : 20, enemyMaxHp : 5,
                               oilPoint : 2, powerBonus : 0,
                               playerExCharaDmg:0, playerExSpellDmg:0, 
                               enemyExCharaDmg:5, enemyExSpellDmg:5);
        }

        public override int TutorialNumber { get { return 7; } }

        protected override int PlayerCharaID  { get { return 4; }}
        protected override int EnemyCharaID   { get { return 500010; } } // (ドラゴンストーリー第4話)に登場するドラゴン（ログボ、イベントクエストと扱いが違う)
        protected override int EnemyClassID   { get { return 4; } }

        /// <summary>
        /// Empty override, so this battle reports nothing to the server.
        /// </summary>
        protected override void ReportSuccessfulActionToServer() {
        }

        protected override List<int> CreatePlayerDeck()
        {
            // Two scripted cards plus 28 copies of 100011010 give 2 + 28 = 30 entries. The player
            // script plays 100411010 on turn 1 and 100421010 on turn 2.
            List<int> result = new List<int>();
            result.Add( 100411010  ); 
            result.Add( 100421010  ); 
            result.AddRange( Enumerable.Repeat( 100011010 , 28 ) );  // 満たされていないデッキの場合28枚足して30枚にする。
            return result;

        }

        protected override List<int> CreateEnemyDeck()
        {
            // Both non-filler IDs are played in the enemy's second turn, and the player's second
            // turn then targets them.
            List<int> result = new List<int>();
            result.Add( 101011010 );
            result.Add( 101021020 );
            result.AddRange( Enumerable.Repeat( 100011010 , 28 ) );  // 満たされていないデッキの場合28枚足して30枚にする。
            return result;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            // Holds 100414010, which the first player turn plays right after 100411010.
            var result = new List<int>();
            result.Add( 100414010 );
            return result;
        }

        protected override List<int> CreateInitialEnemyHand()
        {
            // Holds 100011050, which the enemy plays on its first turn and which the player's
            // first attack targets.
            var result = new List<int>();
            result.Add( 100011050 );
            return result;
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Holds one TutorialSingleTurnActions per player turn, taken in first-in, first-out
            // order, so the first block below is the player's first turn.
            var playerTurnActions = new Queue<TutorialSingleTurnActions>();
            {
                // 一枚目

                var actions = new CustomQueue<TutorialAction>();
                {
                    // Enqueue returns the added action, so each step is configured after it is
                    // queued. This first popup is not created directly: becoming current only
                    // hooks CreateTutorialPopupVfx to BattlePlayer.OnAfterPlayerTurnStart, so it
                    // appears once the turn has started.
                    var action_0 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    action_0.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    // ShowMenuButton is tied only to the first popup of the first turn.
                    action_0.OnActionSuccess += () => {
                        ShowMenuButton();
                    };
                    var action_1 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100411010 ) );
                    SetUpArrowAnimationEvents( action_1 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                    var action_2 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                    // Later popups are created directly when they become current, without waiting
                    // for the turn-start event.
                    action_2.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    var action_2_2 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100414010) );
                    SetUpArrowAnimationEvents( action_2_2 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
var action_2_4 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
action_2_4.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    // Receives the turn's queue itself, so any steps it adds for evolving
                    // 100411010 fall between the popup above and the wait below.
                    SetupEvolveFromDetailPanelEventChain( actions , 100411010);
                    var action_4 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_4 );

                    // Attacks 100011050 with 100411010. This relies on the enemy's first turn,
                    // which comes before this one because the enemy moves first, having played
                    // 100011050.
                    var action_6 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100411010 , 100011050) );
                    SetUpArrowAnimationEvents( action_6 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

                    var action_7 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_7 );
                    // Once the wait succeeds, a finger hint is shown on the turn-end button.
                    // HideFingerAnimation is hooked to OperateMgr.OnTurnEnd so the hint is removed
                    // when the turn ends.
                    action_7.OnActionSuccess += () => {
                        ShowFingerAnimationOnTurnEndButton();
                        OperateMgr.OnTurnEnd += HideFingerAnimation;
                    };
                }

                playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );


                // 二枚目
                {
                    var actions2 = new CustomQueue<TutorialAction>();
                    var action_0 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    action_0.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    // The second turn plays the other scripted deck card, 100421010, then waits
                    // before the evolve chain for it is inserted.
                    var action_1 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100421010) );
                    SetUpArrowAnimationEvents( action_1 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                    var action_2 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_2 );
                    SetupEvolveFromDetailPanelEventChain(actions2 , 100421010);

                    //敵に飛ぶ
                    var action_idou = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.SELECT_ENEMY, 101021020) );
                    // Selects 101021020, which the enemy played on its second turn.
                    SetupSpellSelectEvents( action_idou  );
                    var action_anotherOne = actions2.Enqueue( new TutorialAction(TutorialAction.ActionType.POPUP));
                    action_anotherOne.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    // ドラゴンのダビデのパスコ攻撃
                    var action_3_2 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100421010,101011010) );
                    SetUpArrowAnimationEvents( action_3_2 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);


                    var action_5 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                    action_5.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    // The target is 0 rather than a card ID, and the arrow switches to DRAG_2.
                    // When this attack succeeds, skip is disabled and the current dialog is closed
                    // before the closing popup.
                    var action_6 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100411010 ,0) );
                    SetUpArrowAnimationEvents( action_6 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
                    action_6.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

                    var action_7 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    // The closing story popup is the last step of the last player turn.
                    SetupStoryAfterWinPopupAction( action_7 );

                    playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions2.Queue ) );
                }
            }


            return playerTurnActions;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            var enemyTurnActions = new Queue<TutorialSingleTurnActions>();
            {
                // Enemy turns are also taken in order. They contain only card plays, with no
                // popups or arrows.
                var actions = new CustomQueue<TutorialAction>();
                // スケキンで受ける
                actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100011050 ) );
                enemyTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );

                {
                // パスコの召還と、攻撃力強化
                    var actions2 = new CustomQueue<TutorialAction>();
                    // Both plays of this turn become targets in the player's second turn:
                    // 101011010 is attacked and 101021020 is selected.
                    actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 101011010) );
                    actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 101021020 ) );

                    enemyTurnActions.Enqueue( new TutorialSingleTurnActions( actions2.Queue ) );
                }
            }

            return enemyTurnActions;
        }
    }
}
