/*
 * Scripts a two-turn story tutorial battle with fixed decks, a one-card opening hand and ordered
 * step queues that the base class runs. In turn one the player plays two cards guided by drag
 * arrows and a popup, then waits, with a finger hint on the turn-end button. In turn two the
 * player plays one more card and attacks, which closes the dialog and leads to the win popup. The
 * enemy's single turn plays one card aimed at a player card. It then shows a popup that completes
 * itself through a callback.
 */
using System.Collections.Generic;
using System.Linq;
using Cute;
using TMPro;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using Wizard.BattleMgr;

namespace Wizard.Battle.Tutorial
{
    public class StoryTutorialRoyalBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialRoyalBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            // The base opening runs first, then this battle's fixed values are applied
            // positionally: both 20/5 pairs, all-zero counters and the 9, 9 pair.
            SetupInitialGameState(
                true, false,
                20, 5, 20, 5,
                0, 0, 0, 0,
                9, 9, 0, 0,
                0, false);
        }

        /// <summary>
        /// Identifies this tutorial to the base class; the other story tutorials use 6, 9 and 11.
        /// </summary>
        public override int TutorialNumber =>  5;

        protected override int PlayerCharaID => 2;
        protected override int EnemyCharaID => 500010;
        protected override int EnemyClassID => 2;

        /// <summary>
        /// Left empty, so this override sends nothing to the server.
        /// </summary>
        protected override void ReportSuccessfulActionToServer()
        {
            // nothing
        }

        protected override List<int> CreatePlayerDeck()
        {
            List<int> deckList = new List<int>();

            deckList.Add(100211050); // 祝福のラピス1
            deckList.Add(100222010); // サリエル2

            // Two named cards plus 28 fillers gives 30 entries. The first named card is both
            // played in turn one and used for the final attack.
            deckList.AddRange(Enumerable.Repeat(100011010, 28)); // 30

            return deckList;
        }

        protected override List<int> CreateEnemyDeck()
        {
            List<int> deckList = new List<int>();
            deckList.Add(101024030); // スケルトンヴィクター3
            // One named card plus 29 fillers gives 30. The named card is the one the enemy script
            // plays.
            deckList.AddRange(Enumerable.Repeat(100011010, 29)); // 30
            return deckList;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            List<int> playerHand = new List<int>();
            // This card is played by the playStag step and is also the target of the enemy's play.
            playerHand.Add(100011020); // スタッグ　0
            return playerHand;
        }

        /// <summary>
        /// プレイヤーの行動を作成する
        /// </summary>
        /// <returns>指定された行動リスト</returns>
        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // One entry per player turn, enqueued in turn order at the end.
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();

            //---------------------------------------------------------
            // ターン1
            CustomQueue<TutorialAction> queue1 = new CustomQueue<TutorialAction>();

            // The opening popup is hooked onto the player's turn-start event rather than shown at
            // once. The menu button appears only after it succeeds.
            TutorialAction tutoInformation1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoInformation1.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };
            tutoInformation1.OnActionSuccess += () =>
            {
                ShowMenuButton();                
            };

            // ガブリエルを召喚する
            TutorialAction playGabrielle = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100211050, -1));
            // Plays 100211050 from the deck. The same id makes the final attack in turn two.
            SetUpArrowAnimationEvents(playGabrielle, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
            

            // カードを引くためのポップアップを表示する。
            TutorialAction tutoDrawCardPopup1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // Created as soon as the step becomes current, between the two plays.
            tutoDrawCardPopup1.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // スタッグを召喚する。
            TutorialAction playStag = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100011020, -1));
            // Plays the opening-hand card, which the enemy's play later names as its target.
            SetUpArrowAnimationEvents(playStag, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            TutorialAction waitTurnEnd1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT, -1, -1));
            // After the wait succeeds, the finger points at the turn-end button until
            // OperateMgr.OnTurnEnd fires HideFingerAnimation.
            SetUpWaitAction(waitTurnEnd1);
            waitTurnEnd1.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };
            //---------------------------------------------------------
            // ターン2

            CustomQueue<TutorialAction> queue2 = new CustomQueue<TutorialAction>();

            // Turn two begins with a popup tied to the turn-start event, like turn one.
            TutorialAction tutoPopup3 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoPopup3.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };

            // サリエルを召喚する
            TutorialAction playSalieru = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100222010, -1));
            // Plays the second named deck card.
            SetUpArrowAnimationEvents(playSalieru, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // IPポイント移動の説明ポップアップを表示する
            TutorialAction tutoDrawCardPopup2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoDrawCardPopup2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // ガブリエルで攻撃し、プレイヤーにダメージを与える。
            TutorialAction playerAttack = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100211050, 0));
            // The final attack uses the second drag effect. Its success disables skipping and
            // closes the dialog before the win popup.
            SetUpArrowAnimationEvents(playerAttack, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            playerAttack.OnActionSuccess += () =>
            {
                DisableSkipAndCloseCurrentDialog();
            };

            TutorialAction tutoWinPopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The win popup is the last step.
            SetupStoryAfterWinPopupAction(tutoWinPopup);
            
            // turn one must be enqueued before turn two.
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue1.Queue));
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue2.Queue));
            return returnQueue;
        }

        /// <summary>
        /// スタッグはＡＩリストで生成しない。
        /// </summary>
        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            // The enemy script has one turn entry.
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();

            //---------------------------------------------------------
            // ターン1＆２

            CustomQueue<TutorialAction> queue = new CustomQueue<TutorialAction>();

            // スケルトンヴィクターを召喚する
            queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101024030, 100011020));
            // The play just enqueued names 100011020 as its target: the player card placed by
            // playStag in turn one.
            TutorialAction tutoPopupAfterVictor = queue.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The popup is created after a 0.5 delay. The callback handed along calls this step's
            // own success handlers, so the step can finish without any player action.
            tutoPopupAfterVictor.OnBecomeCurrentActionFunc += () => CreateTutorialPopupVfx(0.5f, () => tutoPopupAfterVictor.OnActionSuccess.Call());

            returnQueue.Enqueue(new TutorialSingleTurnActions(queue.Queue));

            return returnQueue;
        }
    }
}
