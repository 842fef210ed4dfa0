/*
 * Holds the ordered list of card views on the field and asks the subclass to rearrange after each
 * change. The list order is the slot order InPlayCardControl uses, so an index from GetViewIndex
 * maps directly to a slot position. Adding skips views already in the list. Removing and replacing
 * keep the order of the other views.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 場のカードの表示。場にあるカードの表示を持ち、加える、取り除く、入れ替える時に並べ直す。
/// </summary>
public abstract class InPlayViewBase
{
	protected readonly List<BattleCardView> battleCardViewList = new List<BattleCardView>();
	protected readonly InPlayCardControl inPlayCardControl;

	protected InPlayViewBase(GameObject gameObject)
	{
		inPlayCardControl = new InPlayCardControl(gameObject);
	}

	/// <summary>
	/// With this constructor inPlayCardControl stays null, and AttachCardView and the position
	/// getters read it.
	/// </summary>
	protected InPlayViewBase()
	{
	}

	protected abstract void RearrangeInplay(float rearrangeTime);

	public void AttachCardView(BattleCardView cardView)
	{
		cardView.Transform.parent = inPlayCardControl.Transform;
	}

	public void AddCardToView(BattleCardView cardViewToAdd, float rearrangeTime)
	{
		if (!battleCardViewList.Contains(cardViewToAdd))
		{
			battleCardViewList.Add(cardViewToAdd);
		}
		RearrangeInplay(rearrangeTime);
	}

	public void AddCardsToView(IEnumerable<BattleCardView> cardViewsToAdd, float rearrangeTime)
	{
		foreach (BattleCardView cardView in cardViewsToAdd)
		{
			if (!battleCardViewList.Contains(cardView))
			{
				battleCardViewList.Add(cardView);
			}
		}
		RearrangeInplay(rearrangeTime);
	}

	public virtual void RemoveCardFromView(BattleCardView cardViewToRemove, float deckRearrangeTime)
	{
		battleCardViewList.Remove(cardViewToRemove);
		RearrangeInplay(deckRearrangeTime);
	}

	/// <summary>場から何枚か一度に外し、残りを並べ直す演出</summary>
	public VfxBase CreateRemoveCardsFromViewVfx(IEnumerable<BattleCardView> cardViewsToRemove, float rearrangeTime)
	{
		// Copied now because the removal is deferred until the returned vfx runs, and the caller's
		// sequence may change by then.
		var cardViews = cardViewsToRemove.ToList();
		return InstantVfx.Create(() =>
		{
			foreach (var cardView in cardViews)
			{
				battleCardViewList.Remove(cardView);
			}
			RearrangeInplay(rearrangeTime);
		});
	}

	/// <summary>変身したカードを元のカードの位置に置き換える</summary>
	public void Replacement(BattleCardView original, BattleCardView replacement)
	{
		// If the original is not in the list, nothing is replaced and the replacement is not
		// attached.
		int index = battleCardViewList.IndexOf(original);
		if (index < 0)
		{
			return;
		}
		// No rearrange follows, because the replacement takes over the same slot.
		battleCardViewList[index] = replacement;
		AttachCardView(replacement);
	}

	/// <summary>場での並び順。場に無ければ-1</summary>
	public int GetViewIndex(BattleCardView cardView)
	{
		return battleCardViewList.IndexOf(cardView);
	}

	public Vector3 GetPositionInView(BattleCardView cardView, bool isGlobal)
	{
		// A view not in the list gives index -1, one interval left of the first slot. With two
		// cards that is (-1 - 0.5) * 150 = -225.
		return GetPositionInView(GetViewIndex(cardView), isGlobal);
	}

	/// <summary>index番目の位置。isGlobalならワールド座標</summary>
	public Vector3 GetPositionInView(int index, bool isGlobal)
	{
		Vector3 position = inPlayCardControl.GetSlotPosition(index, battleCardViewList.Count);
		return isGlobal ? inPlayCardControl.Transform.TransformPoint(position) : position;
	}

	/// <summary>場に入りきらなかったカードを並びの先に置く位置(ローカル座標)</summary>
	public Vector3 GetPositionInOverflowList(int overflowIndex, bool isPlayer)
	{
		int count = battleCardViewList.Count;
		// Continues the row past the last card. With three cards, overflowIndex 0 becomes slot 3
		// at (3 - 1) * 150 = 300.
		return inPlayCardControl.GetSlotPosition(count + overflowIndex, count);
	}

	/// <summary>一度だけ並べ直す演出</summary>
	public VfxBase OneTimeRearrangeInplay(float rearrangeTime)
	{
		return InstantVfx.Create(() => RearrangeInplay(rearrangeTime));
	}
}
