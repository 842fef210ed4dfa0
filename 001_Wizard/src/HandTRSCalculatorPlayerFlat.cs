/*
 * Lays out the player's hand in a straight untilted row from the left, with separate heights and
 * zoom for watch battles.
 */
using UnityEngine;
using Wizard.Battle.View;

public class HandTRSCalculatorPlayerFlat : HandTRSCalculatorBasePlayer
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f;
	private const float ZOOM_POS_X_ADD = 65f;
	private const float ZOOM_POS_Y       = 115f;
	private const float ZOOM_POS_Y_WATCH = 64f;
	
	public HandTRSCalculatorPlayerFlat(Vector3 handPos) : base(handPos) { }

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		// 横一列: 左から等間隔に並べ、傾けない
		float x = (CalcHandIndexRate(handMax, handIndex) - 0.5f) * CalHandAllWidth(handMax);
		// In watch battles focused cards sit at y 64 with scale 1.1 instead of 115 and 1.2, and
		// hidden cards at 23 instead of 40.
		bool isWatch = GameMgr.GetIns().IsWatchBattle;
		if (state == HandControl.HandState.Focus)
		{
			retPos = _handPos + new Vector3(x * (1f + ZOOM_POS_X_COEFFICIENT * handMax) + ZOOM_POS_X_ADD, isWatch ? ZOOM_POS_Y_WATCH : ZOOM_POS_Y, ZOOM_POS_Z);
			retScale = isWatch ? ZOOM_SCALE_WATCH : ZOOM_SCALE;
		}
		else
		{
			retPos = _handPos + new Vector3(x * HIDE_SCALE.x, isWatch ? HIDE_POS_Y_WATCH : HIDE_POS_Y, HIDE_POS_Z);
			retScale = HIDE_SCALE;
		}
		retRot = CARD_ROT;
	}
}
