using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Keeps the attacker and target chosen by dragging, and the attack pairs decided but not
	/// yet played out. Each card view holds the pairs it takes part in, so a card falls back to
	/// the board only when its last pair is removed.
	/// </summary>
	public class AttackSelectControl
	{
		public class AttackPair
		{
			public class Member
			{
				public readonly BattleCardView _cardView;

				/// <summary>
				/// True once the card stands in attack position. Cards that cannot move are ready
				/// from the start.
				/// </summary>
				public bool _isReady;

				public Member(BattleCardView cardView)
				{
					_cardView = cardView;
					_isReady = false;
				}
			}

			public readonly Member _attackInitiator;
			public readonly Member _attackTarget;

			public AttackPair(BattleCardView attackInitiator, BattleCardView attackTarget)
			{
				_attackInitiator = new Member(attackInitiator);
				_attackTarget = new Member(attackTarget);
			}

			public bool IsReady => _attackInitiator._isReady && _attackTarget._isReady;
		}

		private readonly List<AttackPair> _attackPairs = new List<AttackPair>();

		private BattleCardView _selectingInitiator;
		private BattleCardView _selectingTarget;

		/// <summary>
		/// Called every frame of a drag. Pairs whose cards have left the board are dropped, and
		/// the remaining members stand ready: nothing is drawn here, so the lift into attack
		/// position ends at once.
		/// </summary>
		public void Update()
		{
			foreach (var pair in _attackPairs.ToList())
			{
				if (pair._attackInitiator._cardView == null || pair._attackTarget._cardView == null)
				{
					RemovePair(pair);
					continue;
				}
				pair._attackInitiator._isReady = true;
				pair._attackTarget._isReady = true;
			}
		}

		public void RegisterAttackInitiator(BattleCardBase attackInitiator, BattleEnemy battleEnemy)
		{
			ClearSelection(battleEnemy);
			_selectingInitiator = attackInitiator == null ? null : attackInitiator.BattleCardView;
		}

		/// <summary>
		/// A null target clears the current choice; the previous target stops being marked.
		/// </summary>
		public void RegisterAttackTarget(BattleCardView attackTarget)
		{
			if (_selectingTarget != null && _selectingTarget != attackTarget)
			{
				_selectingTarget._attackTargetSelectInfo._isBeingSelectedInAttack = false;
			}
			_selectingTarget = attackTarget;
			if (attackTarget != null)
			{
				attackTarget._attackTargetSelectInfo._isBeingSelectedInAttack = true;
			}
		}

		/// <summary>
		/// Ends the drag. When the attack is decided, the chosen attacker and target become a
		/// pair that stays until the attack removes it; otherwise the attacker is set straight.
		/// </summary>
		public void CancelAttackSelect(bool isAttackDecided, BattleEnemy battleEnemy)
		{
			if (isAttackDecided && _selectingInitiator != null && _selectingTarget != null)
			{
				var pair = new AttackPair(_selectingInitiator, _selectingTarget);
				pair._attackInitiator._isReady = !IsCardTranslatable(_selectingInitiator);
				pair._attackTarget._isReady = !IsCardTranslatable(_selectingTarget);
				RegisterAttackPair(pair);
			}
			else if (_selectingInitiator != null && !_selectingInitiator._attackTargetSelectInfo.IsCardInvolvedInAttack)
			{
				StartCardIdling(_selectingInitiator);
			}
			ClearSelection(battleEnemy);
		}

		public virtual void RegisterAttackPair(AttackPair attackPair)
		{
			_attackPairs.Add(attackPair);
			attackPair._attackInitiator._cardView?._attackTargetSelectInfo._attackPairsCardIsInvolvedIn.Enqueue(attackPair);
			attackPair._attackTarget._cardView?._attackTargetSelectInfo._attackPairsCardIsInvolvedIn.Enqueue(attackPair);
		}

		/// <summary>
		/// Forgets the pair at once; the returned effect brings back to the board each card that
		/// takes part in no other pair.
		/// </summary>
		public virtual VfxBase RemoveAttackPairVfx(BattleCardView attackInitiator, BattleCardView attackTarget)
		{
			var pair = _attackPairs.FirstOrDefault(p => p._attackInitiator._cardView == attackInitiator && p._attackTarget._cardView == attackTarget);
			if (pair == null)
			{
				return NullVfx.GetInstance();
			}
			RemovePair(pair);
			return SequentialVfxPlayer.Create(ResetIfFree(attackInitiator), ResetIfFree(attackTarget));
		}

		public virtual VfxBase ResetCardAfterAttack(BattleCardView cardToReset)
		{
			if (!IsCardTranslatable(cardToReset))
			{
				return NullVfx.GetInstance();
			}
			return SequentialVfxPlayer.Create(new FallToGroundVfx(cardToReset.CardWrapObject), InstantVfx.Create(() => StartCardIdling(cardToReset)));
		}

		/// <summary>
		/// Sets the card straight again after the drag tilted it.
		/// </summary>
		public virtual void StartCardIdling(BattleCardView battleCardView)
		{
			if (battleCardView != null && battleCardView.Transform != null)
			{
				battleCardView.Transform.localRotation = Quaternion.identity;
			}
		}

		/// <summary>
		/// A card moves with the attack only while it is on the board and no one has disabled its
		/// attack-target movement.
		/// </summary>
		public bool IsCardTranslatable(BattleCardView battleCardView)
		{
			return battleCardView != null && battleCardView.CardWrapObject != null && !battleCardView._attackTargetSelectInfo.IsUneffectedByAttackTargetting;
		}

		private VfxBase ResetIfFree(BattleCardView cardView)
		{
			if (cardView == null || cardView._attackTargetSelectInfo.IsCardInvolvedInAttack)
			{
				return NullVfx.GetInstance();
			}
			return ResetCardAfterAttack(cardView);
		}

		private void RemovePair(AttackPair pair)
		{
			_attackPairs.Remove(pair);
			RemoveFromQueue(pair._attackInitiator._cardView, pair);
			RemoveFromQueue(pair._attackTarget._cardView, pair);
		}

		private static void RemoveFromQueue(BattleCardView cardView, AttackPair pair)
		{
			if (cardView == null)
			{
				return;
			}
			var queue = cardView._attackTargetSelectInfo._attackPairsCardIsInvolvedIn;
			var rest = queue.Where(p => p != pair).ToList();
			queue.Clear();
			foreach (var p in rest)
			{
				queue.Enqueue(p);
			}
		}

		private void ClearSelection(BattleEnemy battleEnemy)
		{
			if (battleEnemy != null)
			{
				foreach (var card in battleEnemy.ClassAndInPlayCardList)
				{
					if (card != null && card.BattleCardView != null)
					{
						card.BattleCardView._attackTargetSelectInfo._isBeingSelectedInAttack = false;
					}
				}
			}
			if (_selectingTarget != null)
			{
				_selectingTarget._attackTargetSelectInfo._isBeingSelectedInAttack = false;
			}
			_selectingInitiator = null;
			_selectingTarget = null;
		}
	}
}
