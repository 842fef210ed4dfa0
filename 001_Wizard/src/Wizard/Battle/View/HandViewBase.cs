/*
 * Keeps the list of card views that make up the hand and lays them out again through the
 * subclass's RearrangeHand whenever the list, a card's hidden flag, the arrange type or the hand
 * state changes. The HandControl is built once in the constructor by the subclass's
 * CreateHandControl and is shared by the arrange-type and focus calls. Batched additions go
 * through AddCardToViewWithoutRearrange and then lay out once. The focus, unfocus and plain
 * rearrange effects put their work inside an InstantVfx, so it happens when the effect is played,
 * not when it is created.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.View
{
	/// <summary>
	/// 手札の表示。手札にあるカードの表示を持ち、加える、取り除く、隠す、注目する時に並べ直す。
	/// </summary>
	public abstract class HandViewBase
	{
		/// <summary>並べ直しにかける時間</summary>
		public const float REARRANGE_TIME = 0.3f;
		/// <summary>観戦時の並べ直しにかける時間</summary>
		public const float WATCH_REARRANGE_TIME = 0.2f;

		protected readonly List<BattleCardView> _battleCardViewList = new List<BattleCardView>();
		protected readonly HandControl _handControl;

		/// <summary>
		/// CreateHandControl is a virtual call made from the base constructor, so a subclass
		/// override runs before the subclass constructor body and must not depend on state that
		/// body sets.
		/// </summary>
		protected HandViewBase(GameObject gameObject, BattleCamera battleCamera)
		{
			_handControl = CreateHandControl(gameObject, battleCamera);
		}

		/// <summary>
		/// The subclass's CreateHandControl then receives a null object and a null camera and must
		/// cope with both.
		/// </summary>
		protected HandViewBase() : this(null, null)
		{
		}

		protected abstract HandControl CreateHandControl(GameObject handGameObject, BattleCamera battleCamera);

		protected abstract void RearrangeHand(float rearrangeTime);

		public HandControl GetHandControl()
		{
			return _handControl;
		}

		public virtual void AddCardToView(BattleCardView cardViewToAdd, float deckRearrangeTime)
		{
			AddCardToViewWithoutRearrange(cardViewToAdd);
			RearrangeHand(deckRearrangeTime);
		}

		/// <summary>
		/// The layout runs once after every card is added, so adding three cards starts one
		/// rearrange instead of three; an empty sequence still rearranges.
		/// </summary>
		public void AddCardsToView(IEnumerable<BattleCardView> cardViewsToAdd, float deckRearrangeTime)
		{
			foreach (BattleCardView cardView in cardViewsToAdd)
			{
				AddCardToViewWithoutRearrange(cardView);
			}
			RearrangeHand(deckRearrangeTime);
		}

		public virtual void AddCardToViewWithoutRearrange(BattleCardView cardViewToAdd)
		{
			// The Contains check keeps the list free of duplicates: adding the same view twice
			// leaves one entry.
			if (!_battleCardViewList.Contains(cardViewToAdd))
			{
				_battleCardViewList.Add(cardViewToAdd);
			}
		}

		public virtual void RemoveCardFromView(BattleCardView cardViewToRemove, float deckRearrangeTime)
		{
			RemoveCardFromViewWithoutRearrange(cardViewToRemove);
			RearrangeHand(deckRearrangeTime);
		}

		public virtual void RemoveCardFromViewWithoutRearrange(BattleCardView cardViewToRemove)
		{
			// Removing a view that is not in the list leaves the list unchanged, but
			// RemoveCardFromView still rearranges.
			_battleCardViewList.Remove(cardViewToRemove);
		}

		/// <summary>手札に置いたまま並びから外す(使う、選ぶ間など)</summary>
		public void HideCardFromView(BattleCardView cardView)
		{
			// The view stays in _battleCardViewList; only its flag changes before the layout runs.
			cardView.isHiddenFromHandView = true;
			RearrangeHand(REARRANGE_TIME);
		}

		public void UnhideCardFromView(BattleCardView cardView)
		{
			cardView.isHiddenFromHandView = false;
			RearrangeHand(REARRANGE_TIME);
		}

		public void ChangeArrangeType(HandControl.ArrangeType type)
		{
			_handControl.ChangeArrangeType(type);
			RearrangeHand(REARRANGE_TIME);
		}

		/// <summary>手札に注目する(大きく並べる)演出</summary>
		public virtual VfxBase HandFocus()
		{
			return ChangeHandStateVfx(HandControl.HandState.Focus);
		}

		/// <summary>手札を通常の並びに戻す演出</summary>
		public virtual VfxBase HandUnfocus()
		{
			return ChangeHandStateVfx(HandControl.HandState.Normal);
		}

		private VfxBase ChangeHandStateVfx(HandControl.HandState state)
		{
			// The state is set and the hand laid out only when the effect plays, so creating the
			// effect and not playing it changes nothing.
			return InstantVfx.Create(() =>
			{
				_handControl.SetHandState(state);
				RearrangeHand(REARRANGE_TIME);
			});
		}

		/// <summary>今の状態のまま並べ直す演出</summary>
		public VfxBase FocusRearrangeHandHand()
		{
			return InstantVfx.Create(() => RearrangeHand(REARRANGE_TIME));
		}

		/// <summary>手札を混ぜる演出。既定では並びは変えない</summary>
		public virtual VfxBase ShuffleHand()
		{
			return NullVfx.GetInstance();
		}

		/// <summary>観戦時に相手がカードに触れた時の演出</summary>
		public virtual VfxBase AsyncTouchCard(GameObject card)
		{
			return NullVfx.GetInstance();
		}

		/// <summary>カードの絵(メッシュ)を隠す演出</summary>
		public static VfxBase CreateHideCardMeshesVfx(IEnumerable<BattleCardBase> cards)
		{
			// The cards are copied into a list now, so the sequence is read once when the effect
			// is created and later changes to it do not change which meshes get hidden.
			List<BattleCardBase> targets = cards.ToList();
			return InstantVfx.Create(() =>
			{
				foreach (BattleCardBase card in targets)
				{
					// Each card must have a BattleCardView; a card whose mesh object is missing is
					// skipped.
					GameObject mesh = card.BattleCardView.GetCardMeshGameObject();
					if (mesh != null)
					{
						mesh.SetActive(false);
					}
				}
			});
		}
	}
}
