/*
 * Replays a recorded single-player battle from an operation file. Recovery turns off enemy AI and
 * emotions and redoes the mulligan with the recorded swaps. It then stores the action commands and
 * arms per-frame updates. After that, each UpdateRecovery call runs one recorded command. When the
 * turn passes to the enemy, the enemy AI runs at once and the commands up to the enemy's recorded
 * turn end are skipped. Once the commands run out, the data is normalised and the call returns a
 * sequential effect that restores the views, reloads the leader skins, re-enables AI and emotions,
 * raises the end event and plays the turn start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Operation;
using System.Linq;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    public class SingleBattleRecoveryManager : RecoveryManagerBase
    {
        protected BattlePlayer _battlePlayer;
        protected BattleEnemy _battleEnemy;

        protected IEnumerable<IOperationCommand> _commands;

        /// <summary>
        /// This flag is true while the last update saw the player's turn. The enemy turn's first
        /// frame is found by this flag being true while the enemy's IsSelfTurn is also true.
        /// </summary>
        protected bool _isBeforeFramePlayerTurn = true;

        public SingleBattleRecoveryManager(string filePath) : base(filePath)
        {
        }

        protected override List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo)
        {
            // Keeps the recorded deck order.
            return enemyInfo.DeckCardInfos.Select(i => i.CardId.Value).ToList();
        }

        public override VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy,
            Func<IEnumerator, Coroutine> startCoroutine)
        {
            _battlePlayer = battlePlayer;
            _battleEnemy = battleEnemy;
            // The replay drives every action, so AI and emotions stay off until the final effect
            // of UpdateRecovery turns them back on.
            _battleEnemy.EnableEnemyAI = false;
            _battlePlayer.Emotion.Enable = false;
            _battleEnemy.Emotion.Enable = false;

            // Evolve counts depend on who went first, so the recorded order is used.
            BattleMgrBase.GetIns().SetupEvolCount(_operationInfo.SetupInfo.DidPlayerGoFirst);

            // NOTE : 環境によるが、一部のプレイヤーの場合にマリガン画面で落ちてしまう問題発生のため暫定対応。参照：MOD-3155
            SingleMulliganMgr mulliganMgr = new SingleMulliganMgr();

            GameObject go = GameMgr.GetIns().GetGameObjMgr().AddUIContainerChildPrefab("Prefab/UI/MulliganInfo");
            MulliganInfoControl mulliganInfo = go.GetComponent<MulliganInfoControl>();
            mulliganMgr.InitMulligan(mulliganInfo, battlePlayer.PlayerBattleView);

            this.StartRecoveryEvent.Call();

            // NOTE : マリガン対象が一枚も無い時は処理を分岐させておく(Submitが先行実行されるとエラーが発生するため)
            if (!HasMulliganInfo)
            {
                // NOTE : null参照回避のため
                this.EndDataRecoveryEvent.Call();
                // With no mulligan info, recovery ends at once: both end events fire and
                // _needUpdate stays false, so UpdateRecovery does nothing.
                this.EndRecoveryEvent.Call();
                return NullVfx.GetInstance();
            }

            SkillProcessor skillProcessor = new SkillProcessor();

            // Draws the opening hand for the recorded turn order. The loop below looks up the
            // replaced cards by Index in this hand.
            mulliganMgr.MulliganStartDraw(_operationInfo.SetupInfo.DidPlayerGoFirst, skillProcessor);

            foreach (int cardIndex in _operationInfo.SetupInfo.PlayerMulliganReplaceCards)
            {
                // An index not found in hand is skipped. If two hand cards shared one index,
                // SingleOrDefault would throw.
                BattleCardBase card = battlePlayer.HandCardList.SingleOrDefault(c => c.Index == cardIndex);

                if (card != null)
                {
                    mulliganMgr.AbandonList.Add(card);
                }
            }

            // Submitting the swaps and then marking the player ready completes the mulligan
            // without user input.
            mulliganMgr.Submit(BattleMgrBase.GetIns());
            mulliganMgr.GetMulliganInfo().SetPlayerReady();

            // The commands are kept as a lazy sequence, and UpdateRecovery consumes it by chaining
            // Skip calls. IsRecovery stays true until the final effect is built.
            _commands = _operationInfo.ActionCommands;
            _needUpdate = true;
            BattleMgrBase.GetIns().IsRecovery = true;

            return NullVfx.GetInstance();
        }

        /// <summary>
        /// Scans the commands only up to the first TurnEndOperationCommand. If a
        /// ChangeAIOperationCommand comes first, its QueueCount becomes the AI's
        /// WeakLogicRecoveryCountdown. The AI then runs, waiting or not as useWait says.
        /// </summary>
        private void OpearateEnemyAI(BattleMgrBase battleMgr, IEnumerable<IOperationCommand> commands, bool useWait)
        {
            // NOTE: 呪いの参照回数を正常化の途中で元に戻す為AIの実行タイミングを早くして
            //       AIが動いている間は戻さず、AIを動かさない場合は最後に元に戻すようにしている
            foreach (IOperationCommand command in commands)
            {
                if (command is ChangeAIOperationCommand)
                {
                    ChangeAIOperationCommand ope = command as ChangeAIOperationCommand;
                    ((EnemyAI)battleMgr.EnemyAI).WeakLogicRecoveryCountdown = ope.QueueCount;
                    break;
                }

                if (command is TurnEndOperationCommand)
                {
                    break;
                }
            }

            ((EnemyAI)battleMgr.EnemyAI).ExecuteEnemyAI(useWait);
        }

        public override VfxBase UpdateRecovery()
        {
            // Before Recovery has armed the replay, or after an empty mulligan, every frame
            // returns an empty effect.
            if (!_needUpdate)
            {
                return NullVfx.GetInstance();
            }

            var battleMgr = BattleMgrBase.GetIns();

            var haveAIOperationCommand = false;

            // This branch runs only on the first frame of an enemy turn, because the flag is
            // cleared below.
            if (_isBeforeFramePlayerTurn && _battleEnemy.IsSelfTurn)
            {
                // The flag is true when no enemy turn end remains, meaning the rest belongs to an
                // unfinished enemy turn. For example, [Play] gives true, while [Play, TurnEnd,
                // Play] gives false.
                haveAIOperationCommand = !_commands.Any(c => c is TurnEndOperationCommand);

                if (haveAIOperationCommand)
                {
                    // The leftover enemy commands are dropped, so this frame falls through to the
                    // end-of-recovery path below with nothing to run.
                    _commands = new IOperationCommand[] { };
                }
                else
                {
                    // Lets the AI replay the enemy turn without waits, then skips through the
                    // enemy's turn end. For example, [A, B, TurnEnd, C] becomes [C].
                    OpearateEnemyAI(battleMgr, _commands, false);

                    // エネミーターンのターンエンドコマンドはスキップ
                    _commands =
                        _commands.SkipWhile(c => !(c is TurnEndOperationCommand)).Skip(1);
                }

                _isBeforeFramePlayerTurn = false;
            }

            // While the AI's turn is running, each frame stops here until the turn returns to the
            // player.
            if (_battleEnemy.IsSelfTurn)
            {
                foreach (var card in _battleEnemy.HandCardList)
                {
                    card.SetOnDraw(false);
                }

                // 敵AIの実行中に途中で戦闘終了した場合、コマンドに残っているTurnEndOperationCommandがなくなるため強制的にここで戦闘終了に辿り着くようにしておく
                if (_battlePlayer.Class.IsDead || _battleEnemy.Class.IsDead)
                {
                    EndDataRecovery();
                }

                if (!haveAIOperationCommand)
                {
                    return NullVfx.GetInstance();
                }
            }

            // Resetting the flag lets the next switch to the enemy turn be detected again.
            _isBeforeFramePlayerTurn = true;

            // One command runs per frame. FirstOrDefault gives null once the list is empty, and
            // then nothing runs.
            var command = _commands.FirstOrDefault();

            if (command != null)
            {
                command.Operation(battleMgr);
            }

            _commands = _commands.Skip(1);

            // A final turn end also returns here. On the next frame, the enemy turn sees an empty
            // list, takes the no-turn-end branch above and reaches the end below in that frame.
            if (_commands.Any() || command is TurnEndOperationCommand)
            {
                return NullVfx.GetInstance();
            }

            // 最後がターンエンド操作だった場合
            if (command is TurnEndOperationCommand)
            {
                // かくかくしかじかで戦闘終了に辿り着かないので、ここで戦闘終了までもっていく
                OpearateEnemyAI(battleMgr, _commands, true);
            }

            // データの正常化
            EndDataRecovery();

            // NOTE : リカバリー中はOnEnableが呼ばれないから、ここで演出のGameObjectを切る処理を行っている。ちゃんとやるためにはOnEnableが呼ばれる方法にするかOnEnableが呼ばれない方法とOnEnableが呼ばれる方法の比較を行う必要があるが、良い方法が思いつかず暫定対処
            RecoveryTurnStartPanel();

            BattlePlayerView battlePlayerView = _battlePlayer.PlayerBattleView;

            // Discards plays queued on both views during the replay.
            battlePlayerView.ClearPlayQueue();

            if (_battlePlayer.IsSelfTurn)
            {
                _battlePlayer.TurnStartEffectEnd();
            }

            var battleEnemyView = _battleEnemy.BattleEnemyView;

            battleEnemyView.ClearPlayQueue();

            // Runs in parallel: a font refresh, both battle views rebuilt with their own go-first
            // flag (the enemy gets the inverse), and both sides' own recovery.
            ParallelVfxPlayer parallelVfx = ParallelVfxPlayer.Create(
                InstantVfx.Create(() =>
                {
                    GameMgr.GetIns().GetBattleCtrl().StartCoroutine(FontChanger.FontChange(null));
                }),
                _battlePlayer.BattleView.Recovery(_operationInfo.SetupInfo.DidPlayerGoFirst),
                _battleEnemy.BattleView.Recovery(!_operationInfo.SetupInfo.DidPlayerGoFirst),
                _battlePlayer.Recovery(),
                _battleEnemy.Recovery()
            );

            // Waits for both leader skin assets. Each skin ID is padded to two digits, so 7
            // becomes "07".
            parallelVfx.Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                GameMgr.GetIns().GetDataMgr().GetPlayerSkinId().ToString("00"),
                ResourcesManager.AssetLoadPathType.ClassCharaBase, false), null)); // プレイヤースキン読み込み
            parallelVfx.Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(
                GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00"),
                ResourcesManager.AssetLoadPathType.ClassCharaBase, false), null)); // 敵スキン読み込み

            // The turn start plays on the enemy view when recovery ended inside an unfinished
            // enemy turn; otherwise it plays on the player view.
            IBattlePlayerView turnStartView = !haveAIOperationCommand ? _battlePlayer.BattleView : _battleEnemy.BattleView;

            // The order is: restore in parallel, hide the enemy hand, re-enable AI and emotions
            // and raise the end event, then play the turn start.
            SequentialVfxPlayer sequentialVfx = SequentialVfxPlayer.Create();
            sequentialVfx.Register(parallelVfx);

            // デメリットがある場合は敵の手札が表になってしまうので裏に向きます
            sequentialVfx.Register(HandViewBase.CreateHideCardMeshesVfx(_battleEnemy.HandCardList));
            sequentialVfx.Register(InstantVfx.Create(() =>
            {
                _battleEnemy.EnableEnemyAI = true;
                _battlePlayer.Emotion.Enable = true;
                _battleEnemy.Emotion.Enable = true;

                ResetLeaderAnimation(_battlePlayer, _battleEnemy);

                // 残りのリカバリー処理がすべて終わった後に#4519で追加した、手札の色替えを行います
                _battlePlayer.UpdateHandCardsPlayability(false);

                Dump(_battlePlayer, _battleEnemy);

                this.EndRecoveryEvent.Call();
            }));
            sequentialVfx.Register(turnStartView.RecoveryTurnStart());

            // IsRecovery is cleared now, before the returned effect has played.
            battleMgr.IsRecovery = false;

            return sequentialVfx;
        }

        public SetupConditionInfo GetSetupConditionInfo()
        {
            // Returns null when no operation info was loaded.
            if (_operationInfo == null)
            {
                return null;
            }

            return _operationInfo.SetupInfo;
        }

        public void CreateRecoveryFileFromTempFile()
        {
            // Does nothing when no temporary recovery file exists.
            if (!SingleBattleRecoveryRecordManager.IsExistsTempSingleRecoveryFile())
            {
                return;
            }

            // The paths are built by plain concatenation, so RecordDirectoryPath must end with a
            // separator. The temp file overwrites any existing recovery file and is then deleted.
            string originDir = OperationRecorderBase.RecordDirectoryPath;
            string originFile = originDir + "temp_recovery_single.json";
            string changedFile = originDir + "recovery_single.json";
            System.IO.File.Copy(originFile, changedFile, true);
            SingleBattleRecoveryRecordManager.DeleteTempRecoveryFile();
        }
    }
}
