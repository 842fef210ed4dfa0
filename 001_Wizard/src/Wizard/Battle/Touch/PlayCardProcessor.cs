/*
 * Finishes a card-play touch gesture by either queuing the play or undoing it. End first decides
 * whether to cancel, based on a forced end, a disconnect or it not being the player's turn. A play
 * already waiting in the queue with no selected cards overrides that and forces the play through.
 * A play clears the prediction, counts the touch, confirms a pending skill target and checks the
 * card is still in hand before handing it to the operate manager. A cancel runs a delayed reset at
 * once and queues the hand-return animation. Start and Update do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using Wizard.Battle.Card;
using DG.Tweening;
using UnityEngine;
using Wizard.Battle;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using NetworkBattleSender = Wizard.NetworkBattleSender;

namespace Wizard.Battle.Touch
{
	public class PlayCardProcessor : ITouchProcessor
	{
		private readonly BattleMgrBase _battleManager;
		private readonly Prediction _prediction;
        private readonly BattleCardBase _actCard;
        /// <summary>
        /// May be null; End checks for null before using it.
        /// </summary>
        private List<BattleCardBase> _selectedCards;
		private bool _isEvol;
        private bool _isPlayAfterSkillTargetSelect;
        /// <summary>
        /// When true, IsCancel is never consulted, so the play goes ahead.
        /// </summary>
        private bool _ignoreStopFlag;

        public PlayCardProcessor (BattleMgrBase battleMgr, BattleCardBase actCard, List<SkillBase> selectSkills, Prediction prediction, List<BattleCardBase> selectCards = null, bool ignoreStopFlag = false, bool isPlayAfterSkillTargetSelect = false)
		{
            _actCard = actCard;
            _prediction = prediction;
            _battleManager = battleMgr;
            _selectedCards = selectCards;
            _ignoreStopFlag = ignoreStopFlag;
            _isPlayAfterSkillTargetSelect = isPlayAfterSkillTargetSelect;
		}	

        public VfxBase Start()
        {
            return NullVfx.GetInstance();
        }

        public VfxBase Update(float dt, Camera camera)
        {
            return NullVfx.GetInstance();
        }

		public VfxWith<ITouchProcessor> End()
        {
            NetworkBattleSender.PlayActionLogMsg += "PlayCardProcessorEnd \n";
            bool isCancel = false;
            if (!_ignoreStopFlag)
            {
                isCancel = IsCancel();
            }

            var battlePlayerView = _actCard.SelfBattlePlayer.BattleView;
            
            // With at least one queued play and no selected cards, the play proceeds even when
            // cancelling was decided, e.g. queue count 1 and a null list gives isCancel false.
            if (battlePlayerView.PlayQueueView.QueueCount() >= 1 &&
               !_selectedCards.IsNotNullOrEmpty())
            {
                isCancel = false;
            }
            var seq = SequentialVfxPlayer.Create();
			if (isCancel == false)
			{
                var operateMgr = _battleManager.OperateMgr;

                // カードタッチ中のカード重複表示を防ぐ
                var btlUIContainer = _battleManager.BattleUIContainer;
                var queueCnt = _battleManager.BattlePlayer.BattleView.PlayQueueView.QueueCount();
                // The menu is re-enabled only when nothing is queued; the cancel branch enables it
                // unconditionally.
                if (!btlUIContainer.IsEnableMenu() && queueCnt == 0)
                {
                    btlUIContainer.EnableMenu();
                }

                _prediction.Clear();

                _battleManager.BattlePlayer.PlayCardTouchCount++;

                // スキル目標選択からのカード出撃のプレイ時は直前の選択を確定
                if (_isPlayAfterSkillTargetSelect && _selectedCards != null && _selectedCards.Any())
                {
                    BattleCardBase lastTouch = _selectedCards.Last();
                    operateMgr.CompleteSelectCard(lastTouch ,false);
					EmitHandUtility.SendSelectSkill(NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect, _battleManager, lastTouch, false, null);
                }

                // 手札にカードがいるかチェック
                CheckPlayCardInHand();

                seq.Register(operateMgr.PlayCard (_actCard, true, _selectedCards, _isEvol));
			}
			else
			{
                // 取り消し・最終判定で失敗と思われる場合を同時実行

                // キャンセル時の初期化のタイミング調整
                var seqForCx = SequentialVfxPlayer.Create();
                // The short wait delays the cancel reset, which runs in the immediate queue
                // independently of seq.
                seqForCx.Register(WaitVfx.Create(0.1f));
                seqForCx.Register(InstantVfx.Create(() => { _actCard.SelfBattlePlayer.BattleView.CancelPlayCard(_actCard); }));

                // 表示時のVfxとしてキューに登録
                seqForCx.Register(_actCard.BattleCardView.ShowHandCardInfo(false));
                _battleManager.VfxMgr.RegisterImmediateVfx(seqForCx);

                // 戻す動作だけを通常のキューに登録
                seq.Register(_actCard.SelfBattlePlayer.BattleView.HandUnfocus());
                seq.Register(InstantVfx.Create(() => {
                    _actCard.SelfBattlePlayer.UpdateHandCardsPlayability();
                }));
                _battleManager.BattleUIContainer.EnableMenu();
			}

            // Returns no follow-up processor.
            return new VfxWith<ITouchProcessor>(seq, null);
		}

        /// <summary>
        /// Always true, so the gesture ends after one processing pass.
        /// </summary>
        public virtual bool CheckIsEnd()
        {
            return true;
        }

        public bool IsCancel()
        {
            // Any one of these three conditions cancels the play.
            return _battleManager.TouchControl.IsForceEnd || 
                    _battleManager.TouchControl.IsDisconnect ||
                    !_battleManager.BattlePlayer.IsSelfTurn;
        }

        // プレイ対象が手札に存在するかチェックする
        // 出撃時に特定条件下で出撃し、キャンセルが正しく処理されないことを防ぐ
        public void CheckPlayCardInHand()
        {
            var playPlayer = _actCard.SelfBattlePlayer;
            // SingleOrDefault also throws if the same card appears more than once in the hand.
            var targetPlayCard = playPlayer.HandCardList.SingleOrDefault(_ => _ == _actCard);

            if (targetPlayCard == null)
            {
                // The message carries the card id so the failing card can be identified.
                var exString = "CheckPlayCardInHand[" + _actCard.CardId + "]";
                throw new Exception(exString);
            }
        }
    }
}
