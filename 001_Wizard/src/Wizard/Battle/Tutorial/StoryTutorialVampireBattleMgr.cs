/*
 * Scripts a two-turn story tutorial battle with fixed decks, a one-card opening hand and ordered
 * step queues the base class runs. Turn one has the player play one card and read a popup. Once
 * that popup succeeds, the finger hint on the turn-end button appears, with no separate wait step.
 * Turn two attacks the enemy's card, then plays two cards, each followed by a popup. A final
 * attack then closes the dialog and leads to the win popup. The enemy's single turn plays one
 * card, the one the player attacks.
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
    public class StoryTutorialVampireBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialVampireBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            // Same values as the Royal tutorial except the first number, 12 here against 20 there.
            SetupInitialGameState(
                true, false,
                12, 5, 20, 5,
                0, 0, 0, 0,
                9, 9, 0, 0,
                0, false);
        }

        public override int TutorialNumber => 9;
        /// <summary>
        /// The enemy character is 2 here, while the other story tutorials use 500010.
        /// </summary>
        protected override int PlayerCharaID => 6;
        protected override int EnemyCharaID => 2;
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

            deckList.Add(100011020); // スタッグ
            deckList.Add(100611050); // ラルヴァ

            // Two named cards plus 28 fillers gives 30 entries. Both named cards are played by
            // steps below.
            deckList.AddRange(Enumerable.Repeat(100011010, 28)); // 30
            return deckList;
        }

        protected override List<int> CreateEnemyDeck()
        {
            List<int> deckList = new List<int>();
            deckList.Add(900031010); // ガブリエル
            // One named card plus 29 fillers gives 30. The named card is the one the enemy plays
            // and the stagAttack step targets.
            deckList.AddRange(Enumerable.Repeat(100011010, 29)); // 30
            return deckList;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            List<int> playerHand = new List<int>();
            // The opening-hand card is played by the playBead step in turn two.
            playerHand.Add(100624010); // 進化する遺物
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

            // The popup is hooked onto the player's turn-start event. The menu button appears once
            // it succeeds.
            TutorialAction tutoPopup1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoPopup1.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };
            tutoPopup1.OnActionSuccess += () =>
            {
                ShowMenuButton();
            };

            // スタッグを召喚する
            TutorialAction playStag = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100011020, -1));
            // Plays 100011020, the card that attacks in turn two.
            SetUpArrowAnimationEvents(playStag, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // IPポイント移動の説明ポップアップを表示する
            TutorialAction tutoDrawCardPopup1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoDrawCardPopup1.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };
            // Turn one has no WAIT step. The turn-end finger hint starts when this popup succeeds
            // and is removed by OperateMgr.OnTurnEnd.
            tutoDrawCardPopup1.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };
            //---------------------------------------------------------
            // ターン2

            CustomQueue<TutorialAction> queue2 = new CustomQueue<TutorialAction>();

            // Turn two opens with a popup tied to the turn-start event.
            TutorialAction tutoPopup3 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoPopup3.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };

            // ガブリエルにスタッグで攻撃する。
            TutorialAction stagAttack = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100011020, 900031010));
            // Attacks with the card played in turn one; the target is the card the enemy script
            // plays.
            SetUpArrowAnimationEvents(stagAttack, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            TutorialAction tutoAttackPopup1 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoAttackPopup1.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // 進化する遺物をドラッグする。
            TutorialAction playBead = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100624010, -1));
            // Plays the opening-hand card.
            SetUpArrowAnimationEvents(playBead, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // フィールドの遺物をタップして詳細パネルを表示する。パネル内のスペルボタンを押すと遺物が進化する。
            TutorialAction tutoEvolvePopup1 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // Each popup in turn two is created as soon as its step becomes current.
            tutoEvolvePopup1.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };           

            // 手札の「祝福のラピス」をドラッグして召喚する。
            TutorialAction playGabrielle = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100611050, -1));
            // Plays 100611050 from the deck, the same id that makes the final attack.
            SetUpArrowAnimationEvents(playGabrielle, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // ドラッグ時に「アイテムを上手く使おう。」ポップアップを表示する。            
            TutorialAction tutoItemPopup2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoItemPopup2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // プレイヤーにガブリエルで攻撃して、 ゲームを手順3のターン終了ボタンをタップ出来ない様に配置した後に終了する。
            TutorialAction playerAttack = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100611050, 0));
            // The final attack uses the second drag effect. Success disables skipping and closes
            // the dialog before the win popup.
            SetUpArrowAnimationEvents(playerAttack, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            playerAttack.OnActionSuccess += () =>
            {
                DisableSkipAndCloseCurrentDialog();
            };
            TutorialAction tutoWinPopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The win popup is the last step.
            SetupStoryAfterWinPopupAction(tutoWinPopup);

            //--------------------------------------------

            returnQueue.Enqueue(new TutorialSingleTurnActions(queue1.Queue));
            // Turn two follows turn one in the queue.
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue2.Queue));
            return returnQueue;
        }

        /// <summary>
        /// 微笑天使以外はＡＩリストで生成しない。
        /// </summary>
        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            // A single enemy turn with one play, the card the stagAttack step targets.
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();

            //---------------------------------------------------------
            // ターン1＆２

            CustomQueue<TutorialAction> queue = new CustomQueue<TutorialAction>();

            // 「微笑天使」を召喚する。
            queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 900031010, -1));

            returnQueue.Enqueue(new TutorialSingleTurnActions(queue.Queue));

            return returnQueue;
        }
    }
}
