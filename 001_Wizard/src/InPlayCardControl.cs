/*
 * Places the in-play cards in a single row centred on the field object, CARD_INTERVAL apart. Each
 * card view moves to its slot either with an iTween ease or instantly.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Battle.View;

/// <summary>
/// 場のカードの並び。場の中心から左右に等間隔で一列に並べる。
/// </summary>
public class InPlayCardControl
{
	/// <summary>カードの間隔</summary>
	public const float CARD_INTERVAL = 150f;

	private readonly GameObject _gameObject;

	public InPlayCardControl(GameObject gameObject)
	{
		_gameObject = gameObject;
	}

	public Transform Transform
	{
		get { return _gameObject.transform; }
	}

	/// <summary>count枚並んだ時のindex番目の位置(場のローカル座標)</summary>
	public Vector3 GetSlotPosition(int index, int count)
	{
		// For three cards, indices 0, 1 and 2 give x = -150, 0 and 150. For four cards, index 0
		// gives (0 - 1.5) * 150 = -225.
		return new Vector3((index - (count - 1) * 0.5f) * CARD_INTERVAL, 0f, 0f);
	}

	/// <summary>場のカードを並びの位置へ動かす。場から外れている、移動中のカードは動かさない</summary>
	public void RearrangePlayerInplay(float time, List<BattleCardView> battleCardViewList)
	{
		int count = battleCardViewList.Count;
		for (int i = 0; i < count; i++)
		{
			BattleCardView cardView = battleCardViewList[i];
			// A skipped card still takes up its index, so the cards after it keep their slots and
			// leave a gap.
			if (cardView.isHiddenFromInPlayView || cardView.GetIsOnMove())
			{
				continue;
			}
			GameObject card = cardView.GameObject;
			Vector3 position = GetSlotPosition(i, count);
			// Stops any running tween first, so the new move does not compete with an earlier one.
			iTween.Stop(card);
			if (time > 0f)
			{
				iTween.MoveTo(card, iTween.Hash("position", position, "time", time, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
			}
			else
			{
				// A time of zero or less sets the position at once.
				card.transform.localPosition = position;
			}
		}
	}
}
