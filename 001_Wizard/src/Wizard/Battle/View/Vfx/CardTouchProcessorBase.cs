using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.Touch;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// A touch that starts on a card and ends on a target card or nowhere. Subclasses wire the
	/// events in SetupTouchProcessorEvents: the touch starting, a target under the pointer gained
	/// or lost, and the release on a target or elsewhere.
	/// </summary>
	public abstract class CardTouchProcessorBase : ITouchProcessor
	{
		protected readonly BattleMgrBase _battleMgr;
		protected readonly BattlePlayer _battlePlayer;
		protected readonly BattleCardBase _firstTouchCard;
		protected readonly InputMgr _inputMgr;

		/// <summary>
		/// The cards the touch may end on; subclasses set them in their constructor.
		/// </summary>
		protected IEnumerable<BattleCardBase> _targetCards = Enumerable.Empty<BattleCardBase>();

		/// <summary>
		/// The card under the pointer at the last update: a target, the touched card itself, or
		/// null.
		/// </summary>
		protected BattleCardBase _lastFocusedObject;

		protected event Action OnTouchStart;
		protected event Func<BattleCardBase, VfxBase> OnFocusTarget;
		protected event Func<BattleCardBase, VfxBase> OnUnfocusTarget;
		protected event Func<BattleCardBase, VfxBase> OnSelectTarget;
		protected event Action<BattleCardBase> OnNotSelectTarget;

		protected CardTouchProcessorBase(BattleMgrBase battleMgr, BattleCardBase touchCard, InputMgr inputMgr)
		{
			_battleMgr = battleMgr;
			_battlePlayer = battleMgr.BattlePlayer;
			_firstTouchCard = touchCard;
			_inputMgr = inputMgr;
			SetupTouchProcessorEvents();
		}

		protected virtual void SetupTouchProcessorEvents()
		{
		}

		public virtual VfxBase Start()
		{
			OnTouchStart?.Invoke();
			return NullVfx.GetInstance();
		}

		/// <summary>
		/// Follows the pointer: leaving a target and reaching a new one raise their events once.
		/// </summary>
		public virtual VfxBase Update(float dt, Camera camera)
		{
			var focused = FindCardUnderPointer(camera);
			if (focused == _lastFocusedObject)
			{
				return NullVfx.GetInstance();
			}
			var vfx = SequentialVfxPlayer.Create();
			if (IsTarget(_lastFocusedObject) && OnUnfocusTarget != null)
			{
				vfx.Register(OnUnfocusTarget(_lastFocusedObject));
			}
			_lastFocusedObject = focused;
			if (IsTarget(focused) && OnFocusTarget != null)
			{
				vfx.Register(OnFocusTarget(focused));
			}
			return vfx;
		}

		/// <summary>
		/// The touch ends on release.
		/// </summary>
		public virtual bool CheckIsEnd()
		{
			return !_inputMgr.IsPress();
		}

		/// <summary>
		/// Releasing on a target selects it; anywhere else reports the card last under the pointer.
		/// No touch follows.
		/// </summary>
		public virtual VfxWith<ITouchProcessor> End()
		{
			VfxBase vfx = NullVfx.GetInstance();
			if (IsTarget(_lastFocusedObject))
			{
				if (OnSelectTarget != null)
				{
					vfx = OnSelectTarget(_lastFocusedObject);
				}
			}
			else
			{
				OnNotSelectTarget?.Invoke(_lastFocusedObject);
			}
			return new VfxWith<ITouchProcessor>(vfx, null);
		}

		/// <summary>
		/// Opens the detail panel of the card, on the side of its owner.
		/// </summary>
		protected VfxBase CreateOpenCardDetailVfx(BattleCardBase card, bool isPlayer)
		{
			return InstantVfx.Create(() =>
			{
				_battlePlayer.PlayerBattleView.ShowDetailPanel(_battleMgr, _battleMgr.OperateMgr, card, DetailPanelControl.ShowRequest.NORMAL);
				EmitHandUtility.SendSelectObject(_battleMgr, isPlayer ? card : null);
			});
		}

		private bool IsTarget(BattleCardBase card)
		{
			return card != null && _targetCards != null && _targetCards.Contains(card);
		}

		private BattleCardBase FindCardUnderPointer(Camera camera)
		{
			var cards = (_targetCards ?? Enumerable.Empty<BattleCardBase>()).Concat(new[] { _firstTouchCard })
				.Where(c => c != null && c.BattleCardView != null && c.BattleCardView.GameObject != null)
				.ToList();
			var touched = TouchControl.FindTouchPositionObject(cards.Select(c => c.BattleCardView.GameObject), camera);
			return touched == null ? null : cards.FirstOrDefault(c => c.BattleCardView.GameObject == touched);
		}
	}
}
