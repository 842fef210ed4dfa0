/*
 * Prepares the board when a skill asks for target cards to be picked. Outside recovery the
 * constructor stores the acting card and the targets and registers one sequence. The sequence
 * waits for the targets' tweens to settle, restores the background color, raises OnStart and hides
 * attack effects on the other cards. Hand selection then shows frames, updates costs and lays the
 * cards out with SkillSelectHandCardsVfx. In-play selection shows target frames, marks exhausted
 * friendly units and starts a floating loop. OnStart is read when its step runs, so handlers
 * attached before then are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// スキル発動中のキャラ選択時の演出制御
	/// </summary>
	public class StartSkillSelectVfx : SequentialVfxPlayer
	{
		/// <summary>
		/// Longest time, in seconds, that the first step waits for the target cards' tweens before
		/// the sequence moves on.
		/// </summary>
		private float WAIT_ITWEEN_TIMEOUT = 2f;

		// スキル選択時　スキル発動中のCM発動キャラと選択対象キャラ以外を暗転させる
		private readonly BattleCardBase _actCard;              // スキルを発動させているカード
		private IList<BattleCardBase> _targetCards;            // 選択肢にあるカードのリスト


		public StartSkillSelectVfx(BattleCardBase actCard, IList<BattleCardBase> list, bool isHandSelect = false)
		{
			if (BattleMgrBase.GetIns().IsRecovery) return;

			_actCard = actCard;
			_targetCards = list;

			this.Register(StartSelectVfx(isHandSelect));
		}

		public event Action OnStart;

		private VfxBase StartSelectVfx(bool isHandSelect)
		{
			SequentialVfxPlayer startSelectVfx = SequentialVfxPlayer.Create();

			startSelectVfx.Register(WaitEventVfx.Create(() =>
			{
				// 待ち演出で一番時間がかかる演出・・・
				// 2秒間で進まなかった場合強制的に進める
				foreach (var card in _targetCards)
				{
					var obj = card.BattleCardView.CardWrapObject;
					// Only tweens with LoopType.loop are ignored. Any other tween on a target,
					// including pingPong ones, keeps the wait going until the timeout.
					var iTweenArray = obj.GetComponentsInChildren<iTween>().Where(t => t.loopType != iTween.LoopType.loop);
					if (iTweenArray.Count() > 0) return false;
				}
				return true;
			}, WAIT_ITWEEN_TIMEOUT));

			// The color is restored through the first target card's background component.
			startSelectVfx.Register(InstantVfx.Create(() =>
			{
				// 選択カード切り替え開始時に、選択対象カードの色を戻す
				_targetCards[0].BattleCardView.m_BackGround.SetShaderGlobalColorBG.ChangeGlobalShaderColorFadeIn();
			}));

			startSelectVfx.Register(InstantVfx.Create(() =>
			{
				// SKILL SELECT用カメラ演出
				if (OnStart != null) OnStart();
			}));

			startSelectVfx.Register(HideNonTargetCardAttackEffects());

			if (isHandSelect)
			{
				startSelectVfx.Register(ShowInHandSelectFrames());
				startSelectVfx.Register(UpdateCostWithoutFixedUse());
				// Uses the Default kind, so the cards get the random tilt loop and no choice
				// frames.
				startSelectVfx.Register(new SkillSelectHandCardsVfx(_targetCards));
			}
			else
			{
				startSelectVfx.Register(ShowInPlaySelectFrames());
				startSelectVfx.Register(InstantVfx.Create(() =>
				{
					FloatUpAndDown();
				}));
			}
			return startSelectVfx;
		}

		private VfxBase ShowInPlaySelectFrames()
		{
			var vfx = ParallelVfxPlayer.Create();

			vfx.Register(InstantVfx.Create(() =>
			{
				for (int i = 0; i < _targetCards.Count; i++)
				{
					BattleCardBase card = _targetCards[i];
					card.BattleCardView._inPlayFrameEffect.ToggleTargetSelectEffect(true, false);
				}
			}));

			for (int i = 0; i < _targetCards.Count; i++)
			{
				// The attack-finished mark is shown only on units on the acting card's side that
				// have no attacks left.
				if (_targetCards[i].IsPlayer == _actCard.IsPlayer && _targetCards[i].IsUnit && _targetCards[i].AttackableCount <= 0)
				{
					vfx.Register(_targetCards[i].BattleCardView.ShowAttackFinished());
				}
			}
			return vfx;
		}

		private VfxBase ShowInHandSelectFrames()
		{
			return InstantVfx.Create(() =>
			{
				for (int i = 0; i < _targetCards.Count; i++)
				{
					// カードにアタッカーフレームを表示
					BattleCardBase card = _targetCards[i];
					card.BattleCardView.ShowInHandFrameEffect(true);
				}
			});
		}

		private VfxBase UpdateCostWithoutFixedUse()
		{
			return InstantVfx.Create(() =>
			{
				int count = _targetCards.Count;
				for (int i = 0; i < count; i++)
				{
					BattleCardBase card = _targetCards[i];
					card.BattleCardView.UpdateCostWithoutFixedUse(card.Cost);
				}
			});
		}

		private VfxBase HideNonTargetCardAttackEffects()
		{
			var vfx = ParallelVfxPlayer.Create();
			// The player's side always hides its effects; the enemy's side does so only in admin
			// watch.
			vfx.Register(BattleMgrBase.GetIns().BattlePlayer.BattleView.HideCardAttackEffects(_targetCards));
			if (GameMgr.GetIns().IsAdminWatch)
			{
				vfx.Register(BattleMgrBase.GetIns().BattleEnemy.BattleView.HideCardAttackEffects(_targetCards));
			}
			return vfx;
		}

		private void FloatUpAndDown()
		{
			foreach (BattleCardBase card in _targetCards)
			{
				// Class cards are skipped and keep their current motion.
				if (card.IsClass) continue;
				GameObject cardObject = card.BattleCardView.CardWrapObject;
				var transform = card.BattleCardView.Transform;

				// カードの上下ループ：手首スナップ風（MoveAdd--PingPong）
				// カードの傾きループ：手首スナップ風
				float floatLoopTime = UnityEngine.Random.Range(1f, 1.5f);
				// Stops the card's running tweens and resets both transforms to no rotation before
				// starting the new motions.
				iTween.Stop(cardObject);

				transform.rotation = Quaternion.identity;
				cardObject.transform.rotation = Quaternion.identity;

				iTween.MoveTo(cardObject, iTween.Hash(
					"z", -0.0390625f,
					"time", 0.2f,
					"easetype", iTween.EaseType.easeOutBack
				));
				// Starts together with the 0.2 s MoveTo above and then bobs by the same z amount
				// in a pingPong loop of 1 to 1.5 s.
				iTween.MoveAdd(cardObject, iTween.Hash(
					"z", -0.0390625f,
					"time", floatLoopTime,
					"looptype", iTween.LoopType.pingPong,
					"easetype", iTween.EaseType.easeInOutQuad
				));
			}
		}
	}
}
