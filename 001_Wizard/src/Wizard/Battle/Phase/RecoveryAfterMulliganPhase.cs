/*
 * Phase that restores a battle interrupted after the mulligan and then hands over to the main
 * phase. Setup subscribes to the recovery manager's end event and starts the replay. Each Update
 * advances effects and the replay, and once the event has fired it returns the main phase built by
 * the injected factory. Teardown commits the single-battle record file, settles any class deaths
 * already present in the restored state, and resets touch and hand state. It then returns one
 * sequential effect that restarts music, rebuilds the UI, re-enables touch and finally plays the
 * result judgement.
 */
using System;
using Wizard.Battle.Recovery;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Phase
{
    /// <summary>
    /// マリガン後の復帰時フェーズ
    /// </summary>
    public class RecoveryAfterMulliganPhase : IPhase
    {
        /// <summary>
        /// 復帰データ全般管理
        /// </summary>
        private readonly IRecoveryManager _recoveryManager;

        /// <summary>
        /// バトルマネージャー
        /// </summary>
        private readonly BattleMgrBase _battleMgr;

        /// <summary>
        /// メインフェーズ作成するための関数
        /// </summary>
        private readonly Func<IPhase> _createMainPhase;

        /// <summary>
        /// 自プレイヤー
        /// </summary>
        private readonly BattlePlayer _battlePlayer;

        /// <summary>
        /// 敵プレイヤー
        /// </summary>
        private readonly BattleEnemy _battleEnemy;

        /// <summary>
        /// タッチコントロール
        /// </summary>
        private readonly TouchControl _touchControl;

        /// <summary>
        /// 復帰が終了したかどうか
        /// </summary>
        private bool _isEndRecovery;

        /// <summary>
        /// RecoveryAfterMulliganPhaseクラスのコンストラクタ
        /// </summary>
        /// <param name="recoveryManager"></param>
        /// <param name="battleMgr"></param>
        /// <param name="createMainPhase"></param>
        public RecoveryAfterMulliganPhase(IRecoveryManager recoveryManager, BattleMgrBase battleMgr, Func<IPhase> createMainPhase)
        {
            _recoveryManager = recoveryManager;
            _battleMgr = battleMgr;
            _createMainPhase = createMainPhase;
            // Player, enemy and touch control are read from the manager once here; Teardown uses
            // them alongside fresh reads through _battleMgr.
            _battlePlayer = battleMgr.BattlePlayer;
            _battleEnemy = battleMgr.BattleEnemy;
            _touchControl = battleMgr.TouchControl;
        }

        /// <summary>
        /// フェーズ開始時に行う演出
        /// </summary>
        /// <returns>フェーズ開始時の演出Vfx</returns>
        public VfxBase Setup()
        {
            // Subscribed before Recovery is called so that an end signalled while it runs is not
            // missed; the flag this sets is what Update polls.
            _recoveryManager.OnEndRecovery += () => { _isEndRecovery = true; };
            // The coroutine starter is passed in so the recovery manager can run its replay over
            // several frames through the shared BattleCoroutine instance.
            return _recoveryManager.Recovery(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy, BattleCoroutine.GetInstance().StartCoroutine);
        }

        /// <summary>
        /// フレームごとに行う更新処理
        /// </summary>
        /// <param name="dt">更新間隔</param>
        /// <returns>更新時の演出Vfxと次のフェーズ</returns>
        public VfxWith<IPhase> Update(float dt)
        {
            // Effects are advanced every frame during the replay as well, so queued animations
            // keep playing while recovery proceeds.
            _battleMgr.VfxMgr.Update(dt);

            // UpdateRecovery runs before the flag is read, so the frame on which recovery ends
            // still returns that frame's effect together with the main phase.
            var vfx = _recoveryManager.UpdateRecovery();
            if (_isEndRecovery)
            {
                //復帰終了時
                return new VfxWith<IPhase>(vfx, _createMainPhase.Invoke());
            }

            //復帰中
            return new VfxWith<IPhase>(vfx);
        }

        /// <summary>
        /// フェーズ終了時に行う演出
        /// </summary>
        /// <returns>フェーズ終了時の演出Vfx</returns>
        public VfxBase Teardown()
        {
            //棋譜保存(シングルバトル限定 次のフェーズで消える)
            if (_recoveryManager is SingleBattleRecoveryManager)
            {
                ((SingleBattleRecoveryManager)_recoveryManager).CreateRecoveryFileFromTempFile();
                // Only reached for single battles: the static manager instance is cast to
                // SingleBattleMgr to get its record manager, and the temp path is cleared only
                // after the record file has been created from it.
                var battleManager = (SingleBattleMgr)SingleBattleMgr.GetIns();
                var record = (SingleBattleRecoveryRecordManager)battleManager.ContentsCreator.RecoveryRecordManager;
                //棋譜保存がうまく行ったので仮ファイル消す
                record.ClearRecoderTempFilePath();
            }

            // The judgement is computed before any view is touched, but its effect is the last
            // item of the returned sequence, so it plays after the UI has been restored.
            var judgeResultVfx = _battleMgr.JudgeBattleResult();
            var recoveryUi = SequentialVfxPlayer.Create();

            //中断リザルトの時, 中断ダイアログを隠す
            _battleMgr.BattlePlayer.PlayerBattleView.PlayQueueView.ForceClearPlayQueue();
            _battleMgr.BattleEnemy.BattleEnemyView.PlayQueueView.ForceClearPlayQueue();
            if (_battleMgr.IsBattleEnd)
            {
                //バトルログ消しとく
                BattleLogManager.GetInstance().SetActiveShowButton(false);
            }

            // 両クラスが同時に死亡判定を受けている場合
            if (_battleMgr.BattlePlayer.Class.IsDead && _battleMgr.BattleEnemy.Class.IsDead)
            {
                // With both classes dead, the death shown follows the turn: when it is not the
                // player's turn DeadClass(false, ...) plays, otherwise DeadClass(true, ...).
                // Unlike the single-death branches, no game-end call is registered here.
                VfxBase deadClassVfx = !_battleMgr.BattlePlayer.IsSelfTurn ?
                   _battleMgr.DeadClass(false, BattleMgrBase.FINISH_TYPE.NORMAL)
                   : _battleMgr.DeadClass(true, BattleMgrBase.FINISH_TYPE.NORMAL);

                recoveryUi.Register(deadClassVfx);
            }
            else if (_battleMgr.BattlePlayer.Class.IsDead)
            {
                //自クラスが死亡判定を受けていたら死亡演出とゲーム終了処理を行う
                recoveryUi.Register(_battleMgr.DeadClass(true, BattleMgrBase.FINISH_TYPE.NORMAL));
                // Wrapped in an InstantVfx so the game-end sequence starts only after the death
                // effect registered before it in recoveryUi; the argument is false when the
                // player's class died and true when the enemy's did.
                recoveryUi.Register(InstantVfx.Create(() =>
                {
                    _battleMgr.InitiateGameEndSequence(false);
                }));
            }
            else if (_battleMgr.BattleEnemy.Class.IsDead)
            {
                //敵クラスが死亡判定を受けていたら死亡演出とゲーム終了処理を行う
                recoveryUi.Register(_battleMgr.DeadClass(false, BattleMgrBase.FINISH_TYPE.NORMAL));
                recoveryUi.Register(InstantVfx.Create(() =>
                {
                    _battleMgr.InitiateGameEndSequence(true);
                }));
            }

            //復帰時に選択状態だったカードを、非選択状態に戻しておく
            //2016.09.18 クラス自身のクラススキルが選択状態だった時にクラスの上下がぶれる不具合対応
            if (_battlePlayer.PlayerBattleView.IsSelecting)
            {
                // A selection left active by the restored state is cancelled before touch control
                // is exited.
                _touchControl.SelectCancelActCard();
            }
            // Exit runs whether or not a card was selected.
            _touchControl.Exit();

            //手札の行動可能状態を正しく復帰させる。
            //これは1ターン目の先攻後攻及びD&Dが1、2ターン目ずれて出ないように必要。2016.09.10
            if (_battlePlayer.IsSelfTurn)
            {
                // Movability is recomputed for each hand card only on the player's own turn; on
                // the enemy's turn the hand is left as restored.
                for (int battleCardCounter = 0; battleCardCounter < _battlePlayer.HandCardList.Count; battleCardCounter++)

                {
                    _battlePlayer.HandCardList[battleCardCounter].BattleCardView.UpdateMovability();
                }
            }

            // The thinking animation is added only on the enemy's turn; otherwise a NullVfx fills
            // its slot in the sequence.
            VfxBase showThinkingAnimationVfx = _battleEnemy.IsSelfTurn ? _battleEnemy.CreateThinkingVfx(_battleMgr)
                : NullVfx.GetInstance();

            VfxBase uiRestoreVfxs = RestoreUI(_battleMgr);

            // Playback order is music, UI restore, class info and turn-end button recovery, touch
            // re-enable, thinking animation, death and game-end effects, and then the result
            // judgement.
            return SequentialVfxPlayer.Create(

                   InstantVfx.Create(() =>
                   {
                       _battleMgr.BackGround.PlayBgm();
                   }),
                   uiRestoreVfxs,

                   //2016.09.14 ここでやらないとバグる
                   InstantVfx.Create(() =>
                   {
                       _battleMgr.BattlePlayer._classInfomationUI.Recovery();
                       _battleMgr.BattleEnemy._classInfomationUI.Recovery();
                       _battleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.Recovery();
                       _battleMgr.BattleResultControl.Recovery();
                       if (!_battleMgr.IsBattleEnd) //リザルトじゃないとき
                       {
                           //ターンエンドボタンを戻して押せるようにしたいので強制offを解除
                           var battlePlayerView = _battleMgr.BattlePlayer.PlayerBattleView;
                           battlePlayerView.TurnEndButtonUI._isButtonForcedOff = false;
                           // Turn-start effects are ended and the pulse is hidden before the
                           // button is shown, so a resumed turn shows the plain turn-end button.
                           _battleMgr.BattlePlayer.TurnStartEffectEnd();
                           battlePlayerView.HideTurnEndPulseEffect();
                           battlePlayerView.ShowTurnEndButton();
                       }
                   }),

                   //バトルロード時に封じていた画面のタッチ判定を有効化する
                   new BattleLoadingEndVfx(_battleMgr),
                   showThinkingAnimationVfx,   //考え中エフェクト
                   recoveryUi,                 
                   judgeResultVfx              //勝敗が決まっていたらリザルト処理を行う。
            );
        }

        /// <summary>
        /// バトルシーンの復帰で固有の演出はここにおく
        /// </summary>
        public static VfxBase RestoreUI(BattleMgrBase battleMgr)
        {
            //復帰演出
            var restoreVfx = SequentialVfxPlayer.Create();

            //今ターン進化していない場合はEPアイコンをオフ表示に戻す
            restoreVfx.Register<VfxBase>(battleMgr.BattlePlayer.NowTurnEvol
                ? NullVfx.GetInstance() : InstantVfx.Create(() => { battleMgr.BattlePlayer.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off"; }));

            // The enemy follows the same rule as the player: the EP icon is switched to the off
            // sprite only when that side has not evolved this turn; otherwise NullVfx leaves the
            // icon as it is.
            restoreVfx.Register<VfxBase>(battleMgr.BattleEnemy.NowTurnEvol
                ? NullVfx.GetInstance() : InstantVfx.Create(() => { battleMgr.BattleEnemy.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off"; }));

            //デッキの残り枚数を正常表示にする為にダミーのカードをデッキの枚数分だけ復帰させる
            restoreVfx.Register(new DummyDeckChangeCardVfx(true, battleMgr.BattlePlayer.DeckCardList.Count));
            // Each side gets dummy cards matching its current deck count; for example, a player
            // deck of 25 gives DummyDeckChangeCardVfx(true, 25), with true marking the player
            // side.
            restoreVfx.Register(new DummyDeckChangeCardVfx(false, battleMgr.BattleEnemy.DeckCardList.Count));

            //両クラスのスキル効果を再適用する
            restoreVfx.Register(ParallelVfxPlayer.Create(
                 battleMgr.BattlePlayer.Class.SkillApplyInformation.AllSkillEffectRestart(),
                 battleMgr.BattleEnemy.Class.SkillApplyInformation.AllSkillEffectRestart()));

            //手札の情報表示と、場のカードのアイコン表示を復帰する
            foreach (var card in battleMgr.BattlePlayer.HandCardList)
            {
                // One info effect is registered per hand card, in hand order.
                restoreVfx.Register(card.BattleCardView.ShowHandCardInfo());
            }
            // Player cards come first and enemy cards after them, copied into one list so that a
            // single loop covers both sides.
            var cardInPlay = System.Linq.Enumerable.ToList(battleMgr.BattlePlayer.InPlayCards);
            cardInPlay.AddRange(System.Linq.Enumerable.ToList(battleMgr.BattleEnemy.InPlayCards));
            for (int inPlayCardCounter = 0; inPlayCardCounter < cardInPlay.Count; inPlayCardCounter++)
            {
                // A card's icons are initialised from its current skills before they are shown, so
                // these two effects must stay in this order for each card.
                restoreVfx.Register(cardInPlay[inPlayCardCounter].BattleCardView
                    .InitializeBattleCardIcon(cardInPlay[inPlayCardCounter], cardInPlay[inPlayCardCounter].Skills));
                restoreVfx.Register(cardInPlay[inPlayCardCounter].BattleCardView.ShowBattleCardIcon());
            }
            // Returned without being played; the caller places it within its own sequence.
            return restoreVfx;
        }

        /// <summary>
        /// 中断中に行うVfx
        /// </summary>
        public void Pause()
        {
            //不要
        }
    }
}
