/*
 * Lays out the opponent's hand in a straight untilted row ordered by the reversed index rate, with
 * lower y values when cards are open.
 */
using UnityEngine;
using Wizard.Battle.View;

public class HandTRSCalculatorEnemyFlat : HandTRSCalculatorBaseEnemy
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f;
	private const float ZOOM_POS_X_ADD = -80f;
	private const float ZOOM_POS_Y       = -130f;
	private const float ZOOM_POS_Z = -35f;
	
	public HandTRSCalculatorEnemyFlat(Vector3 handPos) : base(handPos) { }

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		// 右から等間隔に並べ、傾けない
		float x = (0.5f - CalcHandIndexRate(handMax, handIndex)) * CalHandAllWidth(handMax);
		bool isOpen = IsOpenCard();
		if (state == HandControl.HandState.Focus)
		{
			retPos = _handPos + new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD, ZOOM_POS_Y + (isOpen ? OPEN_ZOOM_POS_OFFSET_Y : 0f), ZOOM_POS_Z);
			retScale = ZOOM_SCALE;
		}
		else
		{
			retPos = _handPos + new Vector3(x * HIDE_SCALE.x, isOpen ? OPEN_NORMAL_POS_Y : HIDE_POS_Y, HIDE_POS_Z);
			retScale = HIDE_SCALE;
		}
		retRot = new Vector3(CARD_ROT.x, isOpen ? OPEN_ROT_Y : CARD_ROT.y, CARD_ROT.z);
	}
}
