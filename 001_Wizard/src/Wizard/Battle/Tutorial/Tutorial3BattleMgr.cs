/*
 * Sets up a scripted tutorial battle that walks the player through the mulligan and then hands
 * over a turn against an AI-controlled enemy. InitializeDeck loads a fixed player deck and an
 * enemy deck built from practice AI settings. CreatePlayerActions builds a single queued turn of
 * TutorialAction steps, and SetupNextTurnActions dequeues it so GetNextTutorialAction can move
 * through it step by step. Mulligan events from the base class are sent to ExecuteTutorialAction
 * along with the matching step type. Step callbacks turn the end-turn, skip and mulligan submit
 * buttons on and off, and canPlayerStartActing is flipped once the turn-start popup succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.Mulligan;
using UnityEngine.Assertions;
using Wizard.Battle;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using UnityEngine;
using Cute;

namespace Wizard.Battle.Tutorial
{
    public class Tutorial3BattleMgr : TutorialBattleMgrBase
    {
        #region Variables

        /// <summary>
        /// Stays false until the turnStart step succeeds. The touch control reads it through a
        /// closure rather than a copy, so the change is seen without rebuilding the touch control.
        /// </summary>
        bool canPlayerStartActing = false;

        #endregion

        #region Implementation of Battle.Tutorial.TutorialBattleMgrBase

        public Tutorial3BattleMgr(Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
        {
        }

        /// <summary>
        /// The lambda captures this and returns the field's current value on each call.
        /// </summary>
        protected override TouchControl CreateTouchControl() { return new TutorialWithMulliganTouchControl(this, this._battleCamera, this._backGround, () => canPlayerStartActing); }
        protected override int CreateBackgroundId() { return 1; }
        public override void StartOpening(int FirstAttack)
        {
            base.StartOpening(FirstAttack);
            SetupInitialGameState(false, false, 20, 10);
        }

        /// <summary>
        /// Left empty, so this tutorial attaches no per-card events.
        /// </summary>
        public override void SetupCardEvent(BattleCardBase card) { }
        public override void SetupEnemyAI()
        {
            // The buffered battle state is loaded before the AI is assigned and initialised with
            // both sides, and the enemy's AI flag is switched on only after that.
            EnemyAI enemyAi = new EnemyAI();
            enemyAi.LoadBufferedBattleState();
            EnemyAI = enemyAi;
            EnemyAI.InitOnGame(BattleEnemy, BattlePlayer);
            BattleEnemy.EnableEnemyAI = true;
        }

        /// <summary>
        /// Returns true for every type, so this check never blocks an action type.
        /// </summary>
        public override bool IsActionTypeExecutable(TutorialAction.ActionType actionTypeToCompare)
        {
            return true;
        }

        protected override void SetupTutorialActionEvents()
        {
            // Start and cancel callbacks fire only while the current step is a MULLIGAN_DRAG.
            // Entering or leaving the abandon zone during any other step does nothing.
            OnEnterMulliganAbandonZone += () =>
            {
                if (currentAction != null && currentAction.actionType == TutorialAction.ActionType.MULLIGAN_DRAG)
                {
                    currentAction.OnActionStart?.Call();
                }
            };
            OnExitMulliganAbandonZone += () =>
            {
                if (currentAction != null && currentAction.actionType == TutorialAction.ActionType.MULLIGAN_DRAG)
                {
                    currentAction.OnActionCancel?.Call();
                }
            };
            // Drag success and submit each return ExecuteTutorialAction's result for their own
            // step type.
            OnMulliganDragSuccess += () => { return ExecuteTutorialAction(TutorialAction.ActionType.MULLIGAN_DRAG); };

            OnSubmitMulligan += () =>
            {
                return ExecuteTutorialAction(TutorialAction.ActionType.MULLIGAN_SUBMIT);
            };
        }

        public override int TutorialNumber
        {
            get { return 3; }
        }

        protected override int PlayerCharaID { get => 500008; }
        protected override int EnemyCharaID { get => 500010; }
        protected override int EnemyClassID { get => 1; }

        /// <summary>
        /// Holds 30 cards: five single copies followed by 25 grouped copies. Each of the first five
        /// ids reaches three copies in total, and those five include both cards the mulligan drag
        /// steps target.
        /// </summary>
        protected override List<int> CreatePlayerDeck()
        {
            List<int> deck = new List<int>();

            deck.AddRange(Enumerable.Repeat<int>(100011020, 1));
            deck.AddRange(Enumerable.Repeat<int>(100011050, 1));
            deck.AddRange(Enumerable.Repeat<int>(100111070, 1));
            deck.AddRange(Enumerable.Repeat<int>(100111020, 1));
            deck.AddRange(Enumerable.Repeat<int>(100011040, 1));

            deck.AddRange(Enumerable.Repeat<int>(100011020, 2));
            deck.AddRange(Enumerable.Repeat<int>(100011030, 3));
            deck.AddRange(Enumerable.Repeat<int>(100011040, 2));
            deck.AddRange(Enumerable.Repeat<int>(100011050, 2));
            deck.AddRange(Enumerable.Repeat<int>(100111010, 3));
            deck.AddRange(Enumerable.Repeat<int>(100111020, 2));
            deck.AddRange(Enumerable.Repeat<int>(100111060, 3));
            deck.AddRange(Enumerable.Repeat<int>(100111030, 3));
            deck.AddRange(Enumerable.Repeat<int>(100111070, 2));
            deck.AddRange(Enumerable.Repeat<int>(100114010, 3));

            return deck;
        }

        /// <summary>
        /// InitializeDeck does not call this; it sets the enemy deck from the practice AI settings
        /// instead.
        /// </summary>
        protected override List<int> CreateEnemyDeck()
        {
            return new List<int>();

        }

        /// <summary>
        /// The player deck and character id are set before Load. The enemy character and class ids
        /// are set before the AI deck data is applied and LoadEnemy runs, using the settings entry
        /// at (0, 0).
        /// </summary>
        protected override void InitializeDeck()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            var playerDeck = CreatePlayerDeck();
            
            dataMgr.SetCurrentDeckData(playerDeck);
            dataMgr.SetPlayerCharaId(PlayerCharaID);
            dataMgr.Load();

            dataMgr.SetEnemyCharaId(EnemyCharaID);
            AreaSelectUI._selectStoryEnemyClassId = EnemyClassID;
            var practiceAISettingData = PracticeAISettingList.GetSettingData(0, 0);
            dataMgr.SetCurrentEnemyDeckDataFromAIDeck(0, practiceAISettingData.Difficulty, practiceAISettingData.LogicLevel, practiceAISettingData.MaxLife, practiceAISettingData.DeckId, practiceAISettingData.StyleId, practiceAISettingData.EmoteId, isForce: true);
            dataMgr.LoadEnemy();
        }

        /// <summary>
        /// Only one turn is ever queued, so the first call takes it and any later call sets
        /// currentTurnActions to null.
        /// </summary>
        public override void SetupNextTurnActions()
        {
            if (playerActions.Any())
            {
                currentTurnActions = playerActions.Dequeue();
                GetNextTutorialAction();
            }
            else
            {
                currentTurnActions = null;
            }
        }

        /// <summary>
        /// GetNextTutorialAction dereferences currentTurnActions without a null check, so it must
        /// only run after a non-null assignment. Plain handlers run first, including
        /// SetupTargetCards, which the constructor adds. Then the Func results are combined into
        /// one vfx. When the turn has no steps left, NullVfx is returned.
        /// </summary>
        protected override VfxBase GetNextTutorialAction()
        {
            currentAction = currentTurnActions.GetNextAction();
            if (currentAction != null)
            {
                currentAction.OnBecomeCurrentAction?.Call();
                return VfxResultEventExtension.GetAllFuncVfxResults(currentAction.OnBecomeCurrentActionFunc);
            }
            else
            {
                return NullVfx.GetInstance();
            }
        }

        /// <summary>
        /// Only the base behaviour runs; this tutorial adds no extra instant end-turn conditions.
        /// </summary>
        protected override void SetupTutorialInstantEndTurnConditions(System.Action baseFunctionCall)
        {
            baseFunctionCall?.Call();
        }

        protected override Queue<TutorialSingleTurnActions> CreatePlayerActions()
        {
            var turnActions = new Queue<TutorialSingleTurnActions>();
            
            #region Draw and Mulligan
            var turn0 = new CustomQueue<TutorialAction>();
            // The first step locks the UI. The end-turn button is forced off, skip is hidden and
            // mulligan submit is disabled. A popup and random draw are also queued for when the
            // mulligan actually starts.
            var disableEndBtn = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            disableEndBtn.OnBecomeCurrentAction += () =>
            {
                var turnEndButtonUI = BattlePlayer.PlayerBattleView.TurnEndButtonUI;
                turnEndButtonUI._isButtonForcedOff = true;
                TutoSkipBtn.gameObject.SetActive(false);
                MulliganInfoControl mulliganInfoControl = MulliganMgr.GetMulliganInfo();
                mulliganInfoControl.SubmitBtn.isEnabled = false;
                mulliganInfoControl.SubmitBtn.UpdateColor(true);
                
                mulliganInfoControl.OnStartMulligan += () => 
                {
                    DisplayTutorialPopup(1f);
                    IsRandomDraw = true;
                };
            };

            var introduceMulligan = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            {
                introduceMulligan.OnBecomeCurrentAction += () =>
                {
                    DisplayTutorialPopup(0f);
                };

                // Re-enables the UICamera component when the introduction popup succeeds.
                introduceMulligan.OnActionSuccess += () =>
                {
                    UIManager.GetInstance().getCamera().GetComponent<UICamera>().enabled = true;
                };
            }

            // SetupTargetCards resolves each id to the first matching card in the player's first
            // draw list. The steps must be completed in this order.
            var mulliganCard1 = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.MULLIGAN_DRAG, 100011050));
            SetupMulliganDragArrowEvents(mulliganCard1);
            
            var mulliganCard2 = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.MULLIGAN_DRAG, 100111070));
            SetupMulliganDragArrowEvents(mulliganCard2);

            // The popup is returned as a vfx through the Func rather than shown directly. On
            // success, the submit button that the first step disabled is enabled again.
            var displayMulliganSubmit = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            {
                displayMulliganSubmit.OnBecomeCurrentActionFunc += () =>
                {     
                    return CreateTutorialPopupVfx();
                };

                displayMulliganSubmit.OnActionSuccess += () =>
                {     
                    MulliganInfoControl mulliganInfoControl = MulliganMgr.GetMulliganInfo();
                    mulliganInfoControl.SubmitBtn.isEnabled = true;
                    mulliganInfoControl.SubmitBtn.UpdateColor(true);
                };
            }

            var mulliganSubmit = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.MULLIGAN_SUBMIT));
            SetupMulliganSubmitEvents(mulliganSubmit);

            var preTurnAgain = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)); //1-ターン開始時説明
            {
                // Plays the popup, then a BlockingVfx that only finishes when the popup's callback
                // calls StopBlocking. This holds the turn start, before the draw, until the popup
                // closes.
                Func<SkillProcessor, VfxBase> CreatePopupAndBlockingVfx = (SkillProcessor skillProcessor) =>
                {
                    SequentialVfxPlayer vfx = SequentialVfxPlayer.Create();
                    BlockingVfx blockingVfx = new BlockingVfx();
                    
                    vfx.Register(CreateTutorialPopupVfx(0, () =>
                    {
                        blockingVfx.StopBlocking();
                    }));
                    vfx.Register(blockingVfx);
                    
                    return vfx;
                };

                preTurnAgain.OnBecomeCurrentAction += () =>
                {
                    // The same delegate instance is added here and removed on success, so it only
                    // runs for turn starts while this step is current.
                    BattlePlayer.OnTurnStartBeforeDraw += CreatePopupAndBlockingVfx;
                };

                preTurnAgain.OnActionSuccess += () =>
                {
                    BattlePlayer.OnTurnStartBeforeDraw -= CreatePopupAndBlockingVfx;
                };
            }

            var turnStart = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP)); 
            {
                turnStart.OnBecomeCurrentAction += () =>
                {
                    DisplayTutorialPopup(0f);
                };

                // Reverses the first step's lock: the end-turn button is un-forced, enabled and
                // its pulse updated, skip is shown again, and touch input is allowed to act.
                turnStart.OnActionSuccess += () =>
                {
                    var turnEndButtonUI = BattlePlayer.PlayerBattleView.TurnEndButtonUI;
                    turnEndButtonUI._isButtonForcedOff = false;
                    turnEndButtonUI.EnableButton();
                    this.BattlePlayer.PlayerBattleView.UpdateTurnEndPulseEffect();
                    TutoSkipBtn.gameObject.SetActive(true);
                    canPlayerStartActing = true;
                    
                };
            }

            // The final step is never completed by a player action. It subscribes to the enemy
            // class's destruction and to OnWin, and shows the rewards popup with a delay of 4.5
            // unless the mode is tutorial replay.
            var enemyTapped = turn0.Enqueue(new TutorialAction(TutorialAction.ActionType.POPUP));
            {
                enemyTapped.OnBecomeCurrentAction += () =>
                {
                    BattleEnemy.Class.OnDamageDestroy += DisableSkipAndCloseCurrentDialog;
                    OnWin += () =>
                    {
                        DisableSkipAndCloseCurrentDialog();
                        if (AreaSelectUI.AREASELECT_MODE != AreaSelectUI.AreaSelectMode.TutorialReplay)
                        {
                            DisplayTutorialRewardsPopup(5f - 0.5f);
                        }
                    };
                };
            }

            #endregion
            // All steps are wrapped into the single turn that SetupNextTurnActions dequeues.
            turnActions.Enqueue(new TutorialSingleTurnActions(turn0.Queue));
            return turnActions;
        }
        #endregion
        
        /// <summary>
        /// Adds no behaviour of its own; its end is set from outside through StopBlocking, so a
        /// callback decides when a sequence may continue.
        /// </summary>
        public class BlockingVfx : VfxBase
        {
            public void StopBlocking()
            {
                IsEnd = true;
            }
        }
    }
}
