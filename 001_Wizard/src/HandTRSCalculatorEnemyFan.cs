/*
 * Lays out the opponent's hand as a fan mirrored from the player's, spreading cards by the eased
 * value t2 and tilting them more as the hand grows.
 */
using UnityEngine;
using Wizard.Battle.View;

public class HandTRSCalculatorEnemyFan : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.04f;
	private const float ZOOM_POS_X_ADD = 130f;
	private const float ZOOM_POS_Y_COEFFICIENT = 40f;
	private const float ZOOM_POS_Y_ADD = -20f;
	private const float ZOOM_POS_Z = -35f;
	
	public HandTRSCalculatorEnemyFan(Vector3 handPos) : base(handPos) { }

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate = 0f, t2 = 0f, t3 = 0f;
		CalcParam(handMax, handIndex, ref rate, ref t2, ref t3);
		float width = CalHandAllWidth(handMax);
		// 右から並べるので、プレイヤーの扇を上下反転した形になる
		float x = (0.5f - t2) * width;
		// With 5 cards, index 0 (rate 1) tilts 0.5*5*3 = 7.5 degrees and the last card -7.5; a
		// single card has rate 0 and tilts -1.5.
		float tilt = (rate - 0.5f) * handMax * 3f;
		bool isOpen = IsOpenCard();
		if (state == HandControl.HandState.Focus)
		{
			// Focus widens the spread by 4% per card and shifts it 130 along x; y is t3*40 - 20,
			// with a further -130 when cards are open.
			retPos = _handPos + new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD, t3 * ZOOM_POS_Y_COEFFICIENT + ZOOM_POS_Y_ADD + (isOpen ? OPEN_ZOOM_POS_OFFSET_Y : 0f), ZOOM_POS_Z);
			retScale = ZOOM_SCALE;
		}
		else
		{
			retPos = _handPos + new Vector3(x * HIDE_SCALE.x, isOpen ? OPEN_NORMAL_POS_Y : HIDE_POS_Y, HIDE_POS_Z);
			retScale = HIDE_SCALE;
		}
		retRot = new Vector3(CARD_ROT.x, isOpen ? OPEN_ROT_Y : CARD_ROT.y, tilt);
	}
}
