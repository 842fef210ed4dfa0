/*
 * Scripts a three-turn tutorial battle in which the player moves first. After the base opening,
 * fixed game-state values are applied and fixed 30-card decks are supplied. The player is then
 * guided through play, attack, spell, target-selection and evolve steps. Each turn is a queue of
 * TutorialAction steps wrapped in a TutorialSingleTurnActions. The enemy script is built the same
 * way, and each of its turns plays the card that the following player turn attacks or selects.
 * Opening hands are not overridden here, so the inherited CreateInitialPlayerHand and
 * CreateInitialEnemyHand are used.
 */
using Wizard.BattleMgr;
using Wizard.Battle.UI;
using Wizard.Battle.Model;
using System.Linq;
using System.Collections.Generic;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Tutorial
{
    // エルフまとめ(ドラゴンストーリー第1話)
    public class StoryTutorialElfBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialElfBattleMgr( IBattleMgrContentsCreator contentsCreator ) : base( contentsCreator ){}

        public override void StartOpening( int FirstAttack )
        {
            // The base opening runs first, then the fixed values are applied. The FirstAttack
            // argument reaches only the base call.
            base.StartOpening( FirstAttack );

            // The player moves first with oilPoint 1. Only the enemy gets nonzero extra damage
            // values, 9 each.
            SetupInitialGameState( isFirstAttackPlayer : true,
                               useOwnerChara : false,
                               playerHp : 20, playerMaxHp : 5,
                               enemyHp : 20, enemyMaxHp : 5,
                               oilPoint : 1, powerBonus : 0,
                               playerExCharaDmg:0, playerExSpellDmg:0, 
                               enemyExCharaDmg:9, enemyExSpellDmg:9  );
        }

        public override int TutorialNumber { get { return 4; } }

        protected override int PlayerCharaID  { get { return 1; }}
        protected override int EnemyCharaID   { get { return 500002; } } // (ドラゴンストーリー第1話)に登場するケロ（ログボ、イベントクエストと扱いが違う)
        protected override int EnemyClassID   { get { return 2; } }

        /// <summary>
        /// Empty override, so nothing is reported to the server for this battle.
        /// </summary>
        protected override void ReportSuccessfulActionToServer() {
        }

        protected override List<int> CreatePlayerDeck()
        {
            // Three scripted cards plus 27 copies of 100011010 give 3 + 27 = 30 entries. 100111060
            // is played on turn 1, and 100114010 and 100121020 are played on turn 3.
            List<int> result = new List<int>();
            result.Add( 100111060  ); 
            result.Add( 100114010  ); 
            result.Add( 100121020 );
            result.AddRange( Enumerable.Repeat( 100011010 , 27 ) );  // 満たされていないデッキの場合27枚足して30枚にする。
            return result;

        }

        protected override List<int> CreateEnemyDeck()
        {
            // 101011010 is the enemy's first-turn play and 101011030 its second. The player script
            // attacks the first and selects the second twice.
            List<int> result = new List<int>();
            result.Add( 101011010 );
            result.Add( 101011030 );
            result.AddRange( Enumerable.Repeat( 100011010 , 28 ) );  // 満たされていないデッキの場合28枚足して30枚にする。
            return result;
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Three entries, one per player turn, taken in first-in, first-out order.
            var playerTurnActions = new Queue<TutorialSingleTurnActions>();
            {
                // 一枚目

                var actions = new CustomQueue<TutorialAction>();
                {
                    // The first popup is not created when it becomes current. It is hooked to
                    // BattlePlayer.OnAfterPlayerTurnStart so it appears after the turn starts. Its
                    // success also shows the menu button, which happens only on this first turn.
                    var poppu = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    poppu.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    
                    poppu.OnActionSuccess += () => {
                        ShowMenuButton();
                    };
                    
                    // Turn 1 plays a single card, then waits.
                    var action_1 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100111060 ) );
                    SetUpArrowAnimationEvents( action_1 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                    
                    var action_3 = actions.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_3 );
                    // After the wait, the turn-end button gets a finger hint, and
                    // HideFingerAnimation is hooked to OperateMgr.OnTurnEnd to remove it when the
                    // turn ends.
                    action_3.OnActionSuccess += () => {
                        ShowFingerAnimationOnTurnEndButton();
                        OperateMgr.OnTurnEnd += HideFingerAnimation;
                    };
                }

                playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );


                // 二枚目
                {
                    var actions2 = new CustomQueue<TutorialAction>();

                    var poppu = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    // As on turn 1, the opening popup of this turn waits for
                    // OnAfterPlayerTurnStart instead of being created at once.
                    poppu.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    
                    // 100111060, played on turn 1, attacks 101011010, which the enemy played on
                    // its first turn. DRAG_1 is used for card-targeted attacks in these scripts.
                    var action_2 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100111060 , 101011010) );
                    SetUpArrowAnimationEvents( action_2 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

                //単発スペルを使います。使用者と使用対象を表示します
                    var action_pop2Jyuumon = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                    // Mid-turn popups are created directly when they become current.
                    action_pop2Jyuumon.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();
                    // 900111010 is not among the deck IDs above. The script plays it here, plays
                    // it again on turn 3 and attacks with it at the end of turn 3.
                    var action_jyuumon = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 900111010 ) );
                    SetUpArrowAnimationEvents( action_jyuumon , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

                    var action_6 = actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_6 );
                    // Once the wait succeeds, the finger hint on the turn-end button is shown
                    // again.
                    action_6.OnActionSuccess += () => {
                        ShowFingerAnimationOnTurnEndButton();
                    };
                    
                    playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions2.Queue ) );
                }
                // 三枚目
                {
                    var actions3 = new CustomQueue<TutorialAction>();

                    var poppu = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    poppu.OnBecomeCurrentAction += () => {
                        BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
                    };
                    // Plays 100114010. The next step selects 101011030, which the enemy played on
                    // its second turn.
                    var action_2_1 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100114010) );
                    SetUpArrowAnimationEvents( action_2_1 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

                    //敵を指定する
                    var action_2_3 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.SELECT_ENEMY, 101011030) );
                    SetupSpellSelectEvents( action_2_3  );

                    var action_2_5 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_2_5 );

                    // This is the second play of 900111010 in the battle, made after the selection
                    // for 100114010 has been waited out.
                    var action_3_1 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 900111010) );
                    SetUpArrowAnimationEvents( action_3_1 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);


                    //出し終わった後にポップアップ
                    var action_afterPop = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                    action_afterPop.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();

                    // Plays 100121020, then selects 101011030 as its target again.
                    var action_after100121020 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 100121020 ) );
                    SetUpArrowAnimationEvents( action_after100121020 , /*existTargetSelection:*/true , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

                    //敵を指定する
                    var action_after100121020_Target = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.SELECT_ENEMY, 101011030) );
                    SetupSpellSelectEvents( action_after100121020_Target  );

                    var action_lastPopup = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP  ) );
                    action_lastPopup.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx();

                    //進化出来るようになる
                    SetupEvolveFromDetailPanelEventChain( actions3 , 100111060 );

                    // The evolve chain for 100111060, added to this queue just above, runs before
                    // this wait and before 100111060 attacks.
                    var action_6 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_6 );
                    //進化させて、攻撃する
                    var action_7 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 100111060 ,0) );
                    SetUpArrowAnimationEvents( action_7 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);

                    var action_8 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.WAIT ) );
                    SetUpWaitAction( action_8 );

                    var action_9 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.ATTACK , 900111010 ,0) );
                    SetUpArrowAnimationEvents( action_9 , false , EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);

                    // Skip is disabled and the dialog closed only when this second attack on
                    // target 0 succeeds, just before the closing story popup.
                    action_9.OnActionSuccess += DisableSkipAndCloseCurrentDialog;

                    var action_x_1 = actions3.Enqueue( new TutorialAction( TutorialAction.ActionType.POPUP ) );
                    // The closing story popup is the last step of the last player turn.
                    SetupStoryAfterWinPopupAction( action_x_1 );

                    playerTurnActions.Enqueue( new TutorialSingleTurnActions( actions3.Queue ) );
                }                
            }


            return playerTurnActions;
        }

        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            var enemyTurnActions = new Queue<TutorialSingleTurnActions>();
            {
                // Enemy turns contain one card play each and nothing else. Because the player
                // moves first, enemy turn 1 follows player turn 1.
                var actions = new CustomQueue<TutorialAction>();
                // 受ける
                actions.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 101011010 ) );
                enemyTurnActions.Enqueue( new TutorialSingleTurnActions( actions.Queue ) );

                {
                    var actions2 = new CustomQueue<TutorialAction>();
                    // Plays 101011030, the card both SELECT_ENEMY steps target in the player's
                    // third turn.
                    actions2.Enqueue( new TutorialAction( TutorialAction.ActionType.PLAY , 101011030) );
                    enemyTurnActions.Enqueue( new TutorialSingleTurnActions( actions2.Queue ) );
                }
            }

            return enemyTurnActions;
        }
    }
}
