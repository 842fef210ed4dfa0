/*
 * Scripts a fixed two-turn story tutorial battle. It sets the opening game state and gives both
 * sides fixed decks and one-card opening hands. It then builds ordered queues of TutorialAction
 * steps for the base class to walk through. Each step names an action type, a card id and a target
 * id, with -1 meaning none. Hooks on the steps show popups, drag arrows and a finger hint on the
 * turn-end button. The last player steps close the dialog and set up the win popup. The enemy
 * script is one turn that plays two cards in a fixed order.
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
    /// <summary>
    /// Every piece of this battle is an override of TutorialBattleMgrBase, so the turn flow and the
    /// handling of the queued steps belong to the base class.
    /// </summary>
    public class StoryTutorialNemesisBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialNemesisBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        public override void StartOpening(int FirstAttack)
        {
            // The base opening runs first. SetupInitialGameState then applies this battle's values
            // positionally. Next to the Royal tutorial, only the 4s (there 5s), the first 1 (there
            // 0) and the 8, 8 pair (there 9, 9) differ.
            base.StartOpening(FirstAttack);
            SetupInitialGameState(
                true, false,
                20, 4, 20, 4,
                1, 0, 0, 0,
                8, 8, 0, 0,
                0, false);
        }

        public override int TutorialNumber => 11;

        protected override int PlayerCharaID => 8;
        protected override int EnemyCharaID => 500010;
        protected override int EnemyClassID => 8;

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

            deckList.Add(100811040); // デスの妻（進化前）0
            deckList.Add(100821020); // 妻ミイラ3　0

            // Two named cards followed by 27 copies of one filler id, giving 2 + 27 = 29 entries.
            deckList.AddRange(Enumerable.Repeat(100011010, 27)); // 27

            return deckList;
        }

        protected override List<int> CreateEnemyDeck()
        {
            List<int> deckList = new List<int>();
            deckList.Add(101021020); // うようよ　0
            // One named card plus 28 fillers, giving 29 entries. Its named card is the target of
            // the selectSagigawa step.
            deckList.AddRange(Enumerable.Repeat(100011010, 28)); // 28
            return deckList;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            // The single card here is the one the playWife2 step in turn two asks the player to
            // play.
            List<int> playerHand = new List<int>();
            playerHand.Add(100811050); // デスの妻2　0
            return playerHand;
        }

        protected override List<int> CreateInitialEnemyHand()
        {
            // The enemy opens holding the card that CreateEnemyActions plays first and that the
            // SelfAttack step later attacks.
            List<int> enemyHand = new List<int>();
            enemyHand.Add(101011010); // スタッグ　0
            return enemyHand;
        }

        /// <summary>
        /// プレイヤーの行動を作成する
        /// </summary>
        /// <returns>指定された行動リスト</returns>
        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Holds one TutorialSingleTurnActions per player turn, in turn order: queue1 is
            // enqueued before queue2 at the end.
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();

            CustomQueue<TutorialAction> queue1 = new CustomQueue<TutorialAction>();

            // This first popup is not shown when the step becomes current. Instead, popup creation
            // is hooked onto BattlePlayer.OnAfterPlayerTurnStart, so it appears once the player's
            // turn has begun.
            TutorialAction tutoInformation1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoInformation1.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };
            // The menu button appears only after this opening popup succeeds.
            tutoInformation1.OnActionSuccess += () =>
            {
                ShowMenuButton();
            };

            // 「デスの妻」？を召喚する
            TutorialAction playWife = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100811040, -1));
            // ドラッグ操作のアニメーションを設定する。
            SetUpArrowAnimationEvents(playWife, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // The wait step follows the first play. When it succeeds, the finger points at the
            // turn-end button. HideFingerAnimation is hooked to OperateMgr.OnTurnEnd so the hint
            // disappears when the turn ends.
            TutorialAction waitTurnEnd1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT, -1, -1));
            SetUpWaitAction(waitTurnEnd1);

            // ターンを終わらせて、ターン終了ボタンに指のアニメーションを再生しする。
            waitTurnEnd1.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };

            // Steps for the second player turn.
            CustomQueue<TutorialAction> queue2 = new CustomQueue<TutorialAction>();

            // Turn two opens the same way as turn one, with its popup tied to the turn-start
            // event.
            TutorialAction tutoEvolvePopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoEvolvePopup.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };

            // This popup and the next are shown directly, with zero delay and no callback.
            TutorialAction tutoBlank1 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoBlank1.OnBecomeCurrentAction += () =>
            {
                DisplayTutorialPopup(0f, null);
            };

            TutorialAction tutoBlank2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoBlank2.OnBecomeCurrentAction += () =>
            {
                DisplayTutorialPopup(0f, null);
            };

            // 手札の「デスの妻」をドラッグして召喚する。
            TutorialAction playWife2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100811050, -1));
            SetUpArrowAnimationEvents(playWife2, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // ドラッグ時に「メイドも使ってみよう」ポップアップを表示する。
            TutorialAction tutoTurnEndPopup2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // These popups are created as soon as the step becomes current, and their result is
            // handed back through OnBecomeCurrentActionFunc. The opening popups instead wait for
            // the turn-start event.
            tutoTurnEndPopup2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // 「妻ミイラ」をドラッグして召喚する。
            TutorialAction playMummy = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100821020, -1));
            SetUpArrowAnimationEvents(playMummy, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // ドラッグ時に「遺物を使用して進化しよう」ポップアップを表示する。            
            TutorialAction tutoEvolvePopup2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoEvolvePopup2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // 「妻ミイラ」詳細パネルからスペル使用をタップで、遺物に進化する。
            SetupEvolveFromDetailPanelEventChain(queue2, 100821020);

            // フィールドのうようよを対象にする。
            TutorialAction selectSagigawa = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.SELECT_ENEMY, 101021020, -1));
            // The evolve chain for 100821020 is enqueued onto queue2 just before this step, so its
            // steps run between the popup above and this enemy selection. The target 101021020 is
            // the card CreateEnemyActions plays second.
            SetupSpellSelectEvents(selectSagigawa);

            TutorialAction tutoAttackPopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoAttackPopup.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // 「スタッグ」に自身で攻撃する。
            TutorialAction SelfAttack = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100821020, 101011010));
            // ドラッグ操作のアニメーションを設定する。
            SetUpArrowAnimationEvents(SelfAttack, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);

            // A popup between the two attacks, created as soon as the step is current.
            TutorialAction tutoAttackPopup2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoAttackPopup2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // プレイヤーにデスの妻で攻撃する。
            TutorialAction playerAttack = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 100811040, 0));
            // Attack steps pass false where the play steps pass true, and this one uses the second
            // drag effect. Its success disables skipping and closes the current dialog before the
            // win popup step.
            SetUpArrowAnimationEvents(playerAttack, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            playerAttack.OnActionSuccess += () =>
            {
                DisableSkipAndCloseCurrentDialog();
            };

            TutorialAction tutoWinPopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The win popup is the final step of the script.
            SetupStoryAfterWinPopupAction(tutoWinPopup);

            // Enqueue order fixes which turn each queue belongs to.
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue1.Queue));
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue2.Queue));
            return returnQueue;
        }

        /// <summary>
        /// うようよ、スタッグはバトルマネージャーコンテンツクリエーターで生成しない。
        /// </summary>
        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            // The enemy script has a single turn: the card from its opening hand is played first,
            // then the one from its deck.
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();
            CustomQueue<TutorialAction> queue = new CustomQueue<TutorialAction>();

            // スタッグを召喚する。
            queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101011010, -1));

            // うようよを召喚する。
            queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 101021020, -1));
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue.Queue));
            return returnQueue;
        }
    }
}
