/*
 * Scripts a three-turn tutorial battle in which the player moves first, starting with oilPoint 0.
 * After the base opening it applies fixed game state and supplies 30-card decks and one-card
 * opening hands. It also queues a player script and an enemy script, each turn being a
 * TutorialSingleTurnActions built from a queue of TutorialAction steps. The player's second turn
 * attacks the card the enemy played first. The enemy's second turn plays its opening-hand card at
 * a player card and shows a popup that raises its own success. The player's last turn selects the
 * card the enemy played after that.
 */
using Wizard.BattleMgr;
using Wizard.Battle.UI;
using Wizard.Battle.Model;
using System.Linq;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
    // チュートリアルネクロマンサー(ドラゴンストーリー第5話)バトル
    public class StoryTutorialNecromancerBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialNecromancerBattleMgr( IBattleMgrContentsCreator contentsCreator ) : base( contentsCreator ){}

        public override void StartOpening( int FirstAttack )
        {
            // The base opening runs first, then the fixed values are applied. FirstAttack is
            // passed only to the base call.
            base.StartOpening( FirstAttack );

            // oilPoint is 0 here. Only the enemy gets nonzero extra damage values, 9 each.
            SetupInitialGameState( isFirstAttackPlayer : true,
                               useOwnerChara : false,
                               playerHp : 20, playerMaxHp : 5,
                               enemyHp : 20, enemyMaxHp : 5,
                               oilPoint : 0, powerBonus : 0,
                               playerExCharaDmg:0, playerExSpellDmg:0, 
                               enemyExCharaDmg:9, enemyExSpellDmg:9 );
        }

        public override int TutorialNumber { get { return 8; } }

        protected override int PlayerCharaID  { get { return 5; }}
        protected override int EnemyCharaID   { get { return 500010; } } // (ドラゴンストーリー第5話)に登場するドラゴン（ログボ、イベントクエストと扱いが違う)
        protected override int EnemyClassID   { get { return 5; } }

        /// <summary>
        /// Empty override, so this battle reports nothing to the server.
        /// </summary>
        protected override void ReportSuccessfulActionToServer() {
        }

        protected override List<int> CreatePlayerDeck()
        {
            // Three scripted cards plus 27 copies of 100011010 give 3 + 27 = 30 entries. 100511020
            // is played on the first player turn and 100514010 on the last.
            List<int> result = new List<int>();
            result.Add( 100511020  ); 
            result.Add( 100514010  ); 
            result.Add( 100011020 );
            result.AddRange( Enumerable.Repeat( 100011010 , 27 ) );  // 満たされていないデッキの場合27枚足して30枚にする。
            return result;

        }

        protected override List<int> CreateEnemyDeck()
        {
            // 100011050 is the enemy's first play. 101011030 is the last card the enemy plays, and
            // the player's final turn selects it.
            List<int> result = new List<int>();
            result.Add( 100011050 );
            result.Add( 101011030 );
            result.AddRange( Enumerable.Repeat( 100011010 , 28 ) );  // 満たされていないデッキの場合28枚足して30枚にする。
            return result;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            var result = new List<int>();
            // 100521020 is played on the first player turn and attacks target 0 on the second. The
            // enemy's 101024030 play is aimed at it.
            result.Add( 100521020 );
            return result;
        }

        protected override List<int> CreateInitialEnemyHand()
        {
            var result = new List<int>();
            // 101024030 stays in hand until the enemy's second turn, where it is played with
            // 100521020 as its target.
            result.Add( 101024030 );
            return result;
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Three entries, one per player turn, taken in first-in, first-out order.
            var playerTurnActions = new Queue<TutorialSingleTurnActions>();
            
            {
                //ターン1:獲得不協和音
                var actions = new CustomQueue<TutorialAction>();
                {
                    var poppu = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    // The first popup waits for BattlePlayer.OnAfterPlayerTurnStart instead of
                    // appearing when it becomes current. Its success shows the menu button, which
                    // happens only on this first turn.
                    poppu.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    
                    poppu.OnActionSuccess += () => {
                        ShowMenuButton();
                    };

                    // Two plays this turn, each followed by a wait: 100511020 from the deck, then
                    // 100521020 from the opening hand.
                    var action_1a = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100511020 ) );
                    SetUpArrowAnimationEvents( action_1a , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                    var action_3a = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_3a );

                    var action_1b = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100521020 ) );
                    SetUpArrowAnimationEvents( action_1b , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                    var action_3b = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_3b );
                    // After the last wait, the turn-end button gets a finger hint, and
                    // HideFingerAnimation is hooked to OperateMgr.OnTurnEnd to remove it when the
                    // turn ends.
                    action_3b.OnActionSuccess += () => {
                        ShowFingerAnimationOnTurnEndButton();
                        OperateMgr.OnTurnEnd += HideFingerAnimation;
                    };
                }
                playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );
            }

            {
                //ターン3:不協和音で獲得攻撃
                var actions = new CustomQueue<TutorialAction>();
                {
                    var poppu = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    // As on the first turn, this opening popup is hooked to the turn-start event.
                    poppu.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    // 100511020 attacks 100011050, which the enemy played on its first turn.
                    // Card-targeted attacks in these scripts use DRAG_1.
                    var action_atk1 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100511020 , 100011050) );
                    SetUpArrowAnimationEvents( action_atk1 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

                    var poppu2 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    poppu2.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    // 100521020 attacks target 0 rather than a card ID, so the arrow uses DRAG_2.
                    var action_atk2 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100521020 , 0) );
                    SetUpArrowAnimationEvents( action_atk2 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);

                    var action_turnEnd = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT  ) );
                    SetUpWaitAction( action_turnEnd );
                    // Once the wait succeeds, the finger hint on the turn-end button is shown
                    // again.
                    action_turnEnd.OnActionSuccess += () => {
                        ShowFingerAnimationOnTurnEndButton();
                    };
                }
                playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );
            }
          
            // ターン5:キャラコスト減少で出るスケキン召喚、ドラゴンのロトを召喚、攻撃
            {
                var actions = new CustomQueue<TutorialAction>();                
                {
                    var poppu = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    poppu.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };

                    // Plays 100514010. The following SELECT_ENEMY step targets 101011030, the last
                    // card the enemy played on its second turn.
                    var action_callRot = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100514010 ) );
                    SetUpArrowAnimationEvents( action_callRot , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                    var action_3a = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.SELECT_ENEMY,101011030 ) );
                    SetupSpellSelectEvents( action_3a  );

                    var poppu2 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                    poppu2.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    // The attacker 900511040 is not among this player's deck or hand IDs above. It
                    // attacks target 0 with DRAG_2, and its success disables skip and closes the
                    // dialog before the closing story popup.
                    var action_atkRot = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 900511040 ,0) );
                    SetUpArrowAnimationEvents( action_atkRot , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
                    action_atkRot.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

                    var action_x_1 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    SetupStoryAfterWinPopupAction( action_x_1 );
                }
                playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );
            }

            return playerTurnActions;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            var enemyTurnActions = new Queue<TutorialSingleTurnActions>();

            {
                // Enemy turns are taken in order. The first one only plays 100011050.
                var actions = new CustomQueue<TutorialAction>();
                // スケキンで受ける
                actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100011050 ) );
                enemyTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );

                // エレキング召喚し、不協和音を攻撃
                var actions2 = new CustomQueue<TutorialAction>();
                // A PLAY step with a second ID: 101024030 is played with 100521020 as its target,
                // unlike the one-ID plays elsewhere.
                actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 101024030 , 100521020) );

                var action_1 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                // This popup completes itself. CreateTutorialPopupVfx is given 0.5f and a callback
                // that raises action_1's own OnActionSuccess through Cute.EventExtension.Call, so
                // success comes from the popup's callback rather than from a later step.
                action_1.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx( 0.5f , () => Cute.EventExtension.Call(action_1.OnActionSuccess) ); 



                // ロトの召喚にはターゲット選択はありません
                actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 101011030) );

                // The second enemy turn runs the targeted play, the self-completing popup and then
                // the 101011030 play, in that order.
                enemyTurnActions.Enqueue( new TutorialSingleTurnActions( actions2.Queue ) );
            }
            return enemyTurnActions;
        }
    }
}
