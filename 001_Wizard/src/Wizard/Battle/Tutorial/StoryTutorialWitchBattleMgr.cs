/*
 * Scripts a two-turn story tutorial battle with fixed decks, a one-card opening hand and ordered
 * step queues for the base class. Turn one plays two cards, each followed by a popup, with a
 * spell-target selection after the first. Turn-end guidance starts when the last popup succeeds.
 * Turn two plays two more cards, each followed by an enemy selection and a popup. It then enqueues
 * an evolve chain for 900311020, waits, and ends with that card's attack and the win popup. The
 * enemy's single turn plays the card the selections aim at.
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
    public class StoryTutorialWitchBattleMgr : TutorialBattleMgrBase
    {
        public StoryTutorialWitchBattleMgr(IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            // The base opening runs first, then values matching the Royal tutorial except the
            // third number group, which starts with 1.
            SetupInitialGameState(
                true, false,
                20, 5, 20, 5,
                1, 0, 0, 0,
                9, 9, 0, 0,
                0, false);
        }

        public override int TutorialNumber => 6;
        protected override int PlayerCharaID => 3;
        protected override int EnemyCharaID => 500010;
        protected override int EnemyClassID => 3;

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

            deckList.Add(100314040); // 永眠の囁き1
            deckList.Add(100314030); // 死の誘惑1
            deckList.Add(100321030); // ウィッチカタリナ3

            // Three named cards plus 27 fillers gives 30 entries. Each named card is played by a
            // step in turn one or two.
            deckList.AddRange(Enumerable.Repeat(100011010, 27)); // 27

            return deckList;
        }

        protected override List<int> CreateEnemyDeck()
        {
            List<int> deckList = new List<int>();
            deckList.Add(900031010); // 微笑みの天使
            // One named card plus 29 fillers gives 30. The named card is the one the enemy plays
            // and the select steps target.
            deckList.AddRange(Enumerable.Repeat(100011010, 29)); // 30
            return deckList;
        }

        protected override List<int> CreateInitialPlayerHand()
        {
            List<int> playerHand = new List<int>();
            // This card is played by the first play step of turn one.
            playerHand.Add(100314020); // 甘いささやき
            return playerHand;
        }

        /// <summary>
        /// プレイヤーの行動を作成する
        /// </summary>
        /// <returns>指定された行動リスト</returns>
        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            // Holds one entry per player turn, queue1 then queue2.
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();


            CustomQueue<TutorialAction> queue1 = new CustomQueue<TutorialAction>();
            // 甘いささやきの説明ポップアップを表示する。
            TutorialAction tutoInformation1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The opening popup is hooked onto the player's turn-start event. The menu button
            // appears once it succeeds.
            tutoInformation1.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };
            tutoInformation1.OnActionSuccess += () =>
            {
                ShowMenuButton();
            };

            // 手札の「甘いささやき」を使用して微笑みの天使を選択状態にする
            TutorialAction playSelectSasayaki = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100314020, -1));
            SetUpArrowAnimationEvents(playSelectSasayaki, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
            
            // This select step names card id 0, unlike the turn-two select steps, which name
            // 900031010. It directly follows the play so the spell-select events apply to that
            // card.
            TutorialAction sasayakiDetailPU = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.SELECT_ENEMY, 0, -1));
            SetupSpellSelectEvents(sasayakiDetailPU);

            // 「甘いささやきを使って【微笑みの天使】とあなたのカタリナの2ターン攻撃加速をつけ、次ターンで速攻の加護をつけましょう。」をポップアップで表示する
            TutorialAction tutoSelectSasayaki1 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The popups in these queues are created as soon as their step becomes current.
            tutoSelectSasayaki1.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };

            // 手札の「死の誘惑」を使用して微笑みの天使を選択状態にする
            TutorialAction playSelectShi = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100314030, -1));
            // Plays the second named deck card. No select step follows it.
            SetUpArrowAnimationEvents(playSelectShi, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
                        
            // 「死の誘惑を使って【微笑みの天使】の状態異常を回復し、死の誘惑の効果で食欲を＋3付与しましょう。」をポップアップで表示する
            TutorialAction tutoSelectShi2 = queue1.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoSelectShi2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            };
            // This popup ends turn one's script. On success the finger hint points at the turn-end
            // button until OperateMgr.OnTurnEnd hides it.
            tutoSelectShi2.OnActionSuccess += () =>
            {
                ShowFingerAnimationOnTurnEndButton();
                OperateMgr.OnTurnEnd += HideFingerAnimation;
            };
            
            CustomQueue<TutorialAction> queue2 = new CustomQueue<TutorialAction>();

            TutorialAction tutoShowPlayerHandPopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // Turn two opens with a popup tied to the turn-start event.
            tutoShowPlayerHandPopup.OnBecomeCurrentAction += () =>
            {
                BattlePlayer.OnAfterPlayerTurnStart += CreateTutorialPopupVfx;
            };

            // 手札の「永眠の囁き」を使用して微笑みの天使を選択状態にする
            TutorialAction playSelectShiNehime = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100314040, -1));
            SetUpArrowAnimationEvents(playSelectShiNehime, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
            
            // 微笑みの天使を選択状態にし、「永眠の囁きを使って【微笑みの天使】にリザレクション、睡眠、麻痺のデバフで行動不可と崩落の状態異常を付けましょう。」をポップアップで表示する
            TutorialAction selectShiNehime = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.SELECT_ENEMY, 900031010, -1));
            // Select step aimed at 900031010, the card CreateEnemyActions plays.
            SetupSpellSelectEvents(selectShiNehime);
            TutorialAction tutoSelectSP1 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoSelectSP1.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            }; 

            // 手札の「ウィッチカタリナ」を使用して微笑みの天使を選択状態にする
            TutorialAction playCatalina = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 100321030, -1));
            // Plays the third named deck card, followed like the previous play by a select step
            // and a popup.
            SetUpArrowAnimationEvents(playCatalina, true, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_1);
            
            // 微笑みの天使を選択状態にし、「ウィッチカタリナのスペルスキルを使用して死の誘惑で微笑みの天使に食欲0を付与し、進化しましょう。」をポップアップで表示する
            TutorialAction selectCatalina = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.SELECT_ENEMY, 900031010, -1));
            SetupSpellSelectEvents(selectCatalina);
            TutorialAction tutoSelectSP2 = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            tutoSelectSP2.OnBecomeCurrentActionFunc += () =>
            {
                return CreateTutorialPopupVfx();
            }; 
            
            // カタリナを「永眠の微笑みの天使を」進化させリバウンドにする
            // 「ウィッチカタリナは倒された状態でスペルスキルを使用することでリバウンドに進化します。進化させましょう。」をポップアップで表示する            
            SetupEvolveFromDetailPanelEventChain(queue2, 900311020);
            
            // The evolve chain for 900311020 is enqueued right before this wait, so its steps run
            // between the popup above and the wait. The final attack below is made by that same
            // id.
            TutorialAction wait = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.WAIT, -1, -1));
            SetUpWaitAction(wait);
            
            // 最後にウィッチカタリナリバウンド微笑みの天使に攻撃する
            TutorialAction finalAttack =
                queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.ATTACK, 900311020, 0));
            // The final attack uses the second drag effect. Its success disables skipping and
            // closes the dialog.
            SetUpArrowAnimationEvents(finalAttack, false, EffectMgr.EffectType.CMN_TUTORIAL_DRAG_2);
            finalAttack.OnActionSuccess += () => { DisableSkipAndCloseCurrentDialog(); };
            
            TutorialAction tutoWinPopup = queue2.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP, -1, -1));
            // The win popup is the last step.
            SetupStoryAfterWinPopupAction(tutoWinPopup);
            
            // turn one must be enqueued before turn two.
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue1.Queue));
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue2.Queue));
            return returnQueue;
        }

        /// <summary>
        /// 微笑天使以外はＡＩリストで生成しない。
        /// </summary>
        protected override Queue<TutorialSingleTurnActions> CreateEnemyActions()
        {
            Queue<TutorialSingleTurnActions> returnQueue = new Queue<TutorialSingleTurnActions>();

            CustomQueue<TutorialAction> queue = new CustomQueue<TutorialAction>();

            // 「微笑天使」を召喚する。
            queue.Enqueue(new TutorialAction(TutorialAction.ActionType.PLAY, 900031010, -1));
            // A single enemy turn holding one play of 900031010.
            returnQueue.Enqueue(new TutorialSingleTurnActions(queue.Queue));

            return returnQueue;
        }
    }
}
