using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.Mulligan;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// Where one side's first cards stand during the mulligan: side by side in its keep zone, each
	/// in its slot, a card to be returned raised out of the row.
	/// </summary>
	public class MulliganViewBase
	{
		private const float SLOT_INTERVAL = 2.2f;
		private const float ABANDON_OFFSET_Y = 1.5f;
		private const float MOVE_TIME = 0.3f;

		/// <summary>
		/// Called with the effects to play when the user has dragged a card to the return zone.
		/// </summary>
		public Func<VfxBase> OnMulliganDragSuccess;

		private readonly GameObject _keepZone;
		private readonly MulliganInfoControl _mulliganInfo;

		public MulliganViewBase(GameObject keepZone, MulliganInfoControl mulliganInfo)
		{
			_keepZone = keepZone;
			_mulliganInfo = mulliganInfo;
		}

		/// <summary>
		/// The first cards go into the keep zone, in their order.
		/// </summary>
		public VfxBase SortFirstDrawsToKeepZone(IList<BattleCardBase> firstDraws)
		{
			if (_keepZone == null)
			{
				return NullVfx.GetInstance();
			}
			return new PlayerMulliganCardSortOutVfx(_keepZone, firstDraws, _mulliganInfo);
		}

		/// <summary>
		/// Moves the card to its slot of the zone; a card to be returned stands raised, in the
		/// return zone when the info panel has one.
		/// </summary>
		public static VfxBase MoveCardToMulliganZone(BattleCardBase card, GameObject zone, int index, MulliganInfoControl mulliganInfo, bool isAbandon)
		{
			var cardObject = card.BattleCardView == null ? null : card.BattleCardView.GameObject;
			if (cardObject == null || zone == null)
			{
				return NullVfx.GetInstance();
			}
			var position = SlotPosition(index, isAbandon);
			if (isAbandon && mulliganInfo != null && mulliganInfo.AbandonZonePlayer != null)
			{
				// A card to return stands at the height of the return zone.
				position.y = zone.transform.InverseTransformPoint(mulliganInfo.AbandonZonePlayer.transform.position).y;
			}
			if (BattleMgrBase.GetIns() != null && BattleMgrBase.GetIns().IsRecovery)
			{
				return InstantVfx.Create(() => cardObject.transform.localPosition = position);
			}
			return SequentialVfxPlayer.Create(
				InstantVfx.Create(() => iTween.MoveTo(cardObject, iTween.Hash("position", position, "islocal", true, "time", MOVE_TIME))),
				WaitVfx.Create(MOVE_TIME));
		}

		/// <summary>
		/// Each returned card leaves its slot and the card drawn for it takes the slot (the list of
		/// first cards is updated). isPlayer plays the hand's sound; isHideCard keeps the new cards
		/// face down.
		/// </summary>
		public static VfxBase SwapCards(IList<BattleCardBase> firstDrawList, IDictionary<int, BattleCardBase> newList, IList<BattleCardBase> oldList, GameObject zone, MulliganInfoControl mulliganInfo, bool isPlayer, bool isHideCard)
		{
			var result = SequentialVfxPlayer.Create(InstantVfx.Create(() =>
			{
				foreach (var card in oldList)
				{
					if (card.BattleCardView != null && card.BattleCardView.GameObject != null)
					{
						card.BattleCardView.GameObject.SetActive(false);
					}
				}
			}));
			var moves = ParallelVfxPlayer.Create();
			foreach (var pair in newList)
			{
				var card = pair.Value;
				if (pair.Key >= 0 && pair.Key < firstDrawList.Count)
				{
					firstDrawList[pair.Key] = card;
				}
				var template = card.BattleCardView == null ? null : card.BattleCardView.CardTemplate;
				if (template != null && template.CardNormalTemp != null)
				{
					moves.Register(InstantVfx.Create(() => template.CardNormalTemp.gameObject.SetActive(!isHideCard)));
				}
				moves.Register(MoveCardToMulliganZone(card, zone, pair.Key, mulliganInfo, false));
			}
			result.Register(moves);
			if (isPlayer && newList.Count > 0)
			{
				result.Register(InstantVfx.Create(() => GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_CARD_MOVE_SINGLE_1)));
			}
			return result;
		}

		private static Vector3 SlotPosition(int index, bool isAbandon)
		{
			float x = (index - (PlayerMulliganCtrl.FIRST_DRAW_COUNT - 1) / 2f) * SLOT_INTERVAL;
			return new Vector3(x, isAbandon ? ABANDON_OFFSET_Y : 0f, 0f);
		}
	}
}
