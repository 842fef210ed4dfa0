using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Mulligan
{
	/// <summary>
	/// The user's touches on the mulligan screen: a first card is dragged, and dropped on the return
	/// zone it is marked to be returned (dropped elsewhere it is kept).
	/// </summary>
	public class MulliganOperateControl
	{
		protected readonly PlayerMulliganCtrl _mulliganCtrl;
		protected readonly MulliganViewBase _mulliganView;
		BattleCardBase _draggingCard;

		public MulliganOperateControl(PlayerMulliganCtrl mulliganCtrl)
		{
			_mulliganCtrl = mulliganCtrl;
			_mulliganView = mulliganCtrl != null ? mulliganCtrl.MulliganView : null;
		}

		protected IList<BattleCardBase> PlayerFirstDrawCards
		{
			get { return _mulliganCtrl != null ? _mulliganCtrl.FirstDrawList : new List<BattleCardBase>(); }
		}

		public BattleCardBase DraggingCard { get { return _draggingCard; } }

		protected virtual bool IsCardDraggable(BattleCardBase hitCard)
		{
			return hitCard != null && PlayerFirstDrawCards.Contains(hitCard) && !_mulliganCtrl.IsSubmitted;
		}

		protected virtual bool CanMoveCard()
		{
			return _draggingCard != null;
		}

		/// <summary>
		/// Starts dragging a card; returns whether it may be dragged.
		/// </summary>
		public bool TouchCard(BattleCardBase hitCard)
		{
			if (!IsCardDraggable(hitCard))
			{
				return false;
			}
			_draggingCard = hitCard;
			SetCardDragable();
			return true;
		}

		public void Drag(Vector3 mousePosition)
		{
			if (CanMoveCard())
			{
				MoveMulliganCard(mousePosition);
			}
		}

		public VfxBase Release(Vector3 mousePosition)
		{
			if (_draggingCard == null)
			{
				return NullVfx.GetInstance();
			}
			var isAbandon = IsTouchingAbandonZone(mousePosition, true);
			if (isAbandon)
			{
				_mulliganCtrl.RegisterAbandonCard(_draggingCard);
			}
			else
			{
				_mulliganCtrl.UnregisterAbandonCard(_draggingCard);
			}
			return SequentialVfxPlayer.Create(ChangeCardSide(), PutDownCard());
		}

		protected virtual void SetCardDragable()
		{
		}

		protected virtual void MoveMulliganCard(Vector3 mousePosition)
		{
			if (_draggingCard.BattleCardView != null && _draggingCard.BattleCardView.GameObject != null)
			{
				_draggingCard.BattleCardView.GameObject.transform.position = mousePosition;
			}
		}

		/// <summary>
		/// Whether the position is over the zone of the cards to return.
		/// </summary>
		protected bool IsTouchingAbandonZone(Vector3 position, bool isRelease)
		{
			var info = _mulliganCtrl.GetMulliganInfo();
			var zone = info != null ? info.GetAbandonZonePlayer() : null;
			if (zone == null)
			{
				return false;
			}
			var corners = zone.worldCorners;
			return position.x >= corners[0].x && position.x <= corners[2].x && position.y >= corners[0].y && position.y <= corners[2].y;
		}

		protected virtual VfxBase ChangeCardSide()
		{
			return NullVfx.GetInstance();
		}

		protected virtual VfxBase PutDownCard()
		{
			_draggingCard = null;
			return NullVfx.GetInstance();
		}
	}
}
